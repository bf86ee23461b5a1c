/*
 * Holds one settlement price message for a symbol, converted into the instrument's price units.
 * isMatch tells whether a message carries a settlement price in field 65006. extract, which the
 * internal constructor calls, reads that message and needs price reference data whose price factor
 * is already known.
 */
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Settlement price for one symbol and its type (Constants.SETTLEMENT_PRICE_TYPE_*), with the
	/// timestamp as seconds plus microseconds.
	/// </summary>
	public class SettlementPriceInfo
	{
		#region Members
		private string PRI_sExchange;
		private string PRI_sSymbol;
		private double PRI_dPrice;
		private string PRI_sPriceType;
		private CallbackType PRI_eCallbackType;
		private int PRI_iSsboe;
		private int PRI_iUsecs;
		private object PRI_oUserCtx;

		public CallbackType CallbackType { get { return PRI_eCallbackType; } set { PRI_eCallbackType = value; } }
		public string Exchange { get { return PRI_sExchange; } set { PRI_sExchange = value; } }
		public double Price { get { return PRI_dPrice; } set { PRI_dPrice = value; } }
		public string PriceType { get { return PRI_sPriceType; } set { PRI_sPriceType = value; } }
		public string Symbol { get { return PRI_sSymbol; } set { PRI_sSymbol = value; } }
		public int Ssboe { get { return PRI_iSsboe; } set { PRI_iSsboe = value; } }
		public int Usecs { get { return PRI_iUsecs; } set { PRI_iUsecs = value; } }
		public object Context { get { return PRI_oUserCtx; } set { PRI_oUserCtx = value; } }
		#endregion

		#region Construction
		public SettlementPriceInfo() { }
		#endregion

		#region Members
		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat(" SettlementPriceInfo : \n");
			sb.AppendFormat("        symbol : {0}\n", PRI_sSymbol);
			sb.AppendFormat("      exchange : {0}\n", PRI_sExchange);
			sb.AppendFormat("         price : {0}\n", PRI_dPrice);
			sb.AppendFormat("    price type : {0}\n", PRI_sPriceType);
			sb.AppendFormat(" callback type : {0}\n", PRI_eCallbackType);
			sb.AppendFormat("       context : {0}\n", PRI_oUserCtx);
			// Microseconds are padded to six digits, so Ssboe 12 with Usecs 5 prints as 12.000005.
			sb.AppendFormat("     timestamp : {0}.{1:000000}\n", PRI_iSsboe, PRI_iUsecs);
		}
		#endregion

		#region Members
		internal SettlementPriceInfo(OMNM oNM, PriceRefData oPrd)
		{
			extract(oNM, oPrd);
		}

		/// <summary>
		/// Error 6 comes when the message or the reference data is null, and error 11 when the
		/// reference data has no price factor yet; nothing is read until both checks pass.
		/// </summary>
		internal void extract(OMNM oNM, PriceRefData oPrd)
		{
			if (oNM == null ||
				oPrd == null)
			{
				throw OMErrors.OMcreate(6, this, "extract");
			}
			if (double.IsNaN(oPrd.FtoqPrice))
			{
				throw OMErrors.OMcreate(11, this, "extract");
			}
			PRI_sExchange = oNM.OMgetDataString(10101, 0);
			PRI_sSymbol = oNM.OMgetDataString(10100, 0);
			double dPrice;
			Utils.extractDouble(oNM, 65006, 0, out dPrice);
			// A message without a price keeps NaN instead of being multiplied by the factor.
			if (double.IsNaN(dPrice))
			{
				PRI_dPrice = double.NaN;
			}
			else
			{
				// The raw price is multiplied by the factor: 10125 with a factor of 0.01 gives
				// 101.25.
				PRI_dPrice = dPrice * oPrd.FtoqPrice;
			}
			PRI_sPriceType = oNM.OMgetDataString(65007, 0);
			// Seconds and microseconds read as 0 when the message lacks them.
			Utils.extractInt32(oNM, 50100, 0, 0, out PRI_iSsboe);
			Utils.extractInt32(oNM, 50101, 0, 0, out PRI_iUsecs);

		}

		/// <summary>
		/// A message qualifies when it carries at least one value in field 65006.
		/// </summary>
		internal static bool isMatch(OMNM oNM)
		{
			int iCount;

			// SETTLEMENT is okay.
			iCount = oNM.OMgetFieldCount(65006);
			if (iCount <= 0)
			{
				return false;
			}
			
			return true;
		}
		#endregion
	}
}
