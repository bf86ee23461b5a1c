/*
 * Turns a feed message carrying an opening indicator price (field 65011) into an
 * OpeningIndicatorInfo, in the same way OpenPriceInfo handles field 65008. isMatch tests for the
 * field, and extract scales the raw price by the instrument's FtoqPrice factor from PriceRefData.
 * Both arguments must be non-null and the factor known, or extract throws before changing any
 * field.
 */
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Opening indicator price for one symbol, with the timestamp as seconds plus microseconds.
	/// </summary>
	public class OpeningIndicatorInfo
	{
		#region Members
		private string PRI_sExchange;
		private string PRI_sSymbol;
		private double PRI_dPrice;
		private CallbackType PRI_eCallbackType;
		private int PRI_iSsboe;
		private int PRI_iUsecs;
		private object PRI_oUserCtx;

		public CallbackType CallbackType { get { return PRI_eCallbackType; } set { PRI_eCallbackType = value; } }
		public string Exchange { get { return PRI_sExchange; } set { PRI_sExchange = value; } }
		public double Price { get { return PRI_dPrice; } set { PRI_dPrice = value; } }
		public string Symbol { get { return PRI_sSymbol; } set { PRI_sSymbol = value; } }
		public int Ssboe { get { return PRI_iSsboe; } set { PRI_iSsboe = value; } }
		public int Usecs { get { return PRI_iUsecs; } set { PRI_iUsecs = value; } }
		public object Context { get { return PRI_oUserCtx; } set { PRI_oUserCtx = value; } }
		#endregion

		#region Construction
		public OpeningIndicatorInfo() { }
		#endregion

		#region Members
		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat("  OpeningIndicatorInfo : \n");
			sb.AppendFormat("        symbol : {0}\n", PRI_sSymbol);
			sb.AppendFormat("      exchange : {0}\n", PRI_sExchange);
			sb.AppendFormat("         price : {0}\n", PRI_dPrice);
			sb.AppendFormat(" callback type : {0}\n", PRI_eCallbackType);
			sb.AppendFormat("       context : {0}\n", PRI_oUserCtx);
			sb.AppendFormat("     timestamp : {0}.{1:000000}\n", PRI_iSsboe, PRI_iUsecs);
		}
		#endregion

		#region Members
		internal OpeningIndicatorInfo(OMNM oNM, PriceRefData oPrd)
		{
			extract(oNM, oPrd);
		}

		internal void extract(OMNM oNM, PriceRefData oPrd)
		{
			if (oNM == null ||
				oPrd == null)
			{
				throw OMErrors.OMcreate(6, this, "extract");
			}
			// A NaN factor gives error 11, distinct from error 6 for a null argument, and is
			// checked before any field is written.
			if (double.IsNaN(oPrd.FtoqPrice))
			{
				throw OMErrors.OMcreate(11, this, "extract");
			}
			PRI_sExchange = oNM.OMgetDataString(10101, 0);
			PRI_sSymbol = oNM.OMgetDataString(10100, 0);
			double dPrice;
			Utils.extractDouble(oNM, 65011, 0, out dPrice);
			// A NaN price is kept as NaN; otherwise it is scaled, so a raw 2050 with a factor of
			// 0.25 becomes 512.5.
			if (double.IsNaN(dPrice))
			{
				PRI_dPrice = double.NaN;
			}
			else
			{
				PRI_dPrice = dPrice * oPrd.FtoqPrice;
			}
			Utils.extractInt32(oNM, 50100, 0, 0, out PRI_iSsboe);
			// The fourth argument 0 is the value used when the timestamp field is missing.
			Utils.extractInt32(oNM, 50101, 0, 0, out PRI_iUsecs);

		}

		/// <summary>
		/// A message qualifies when it carries at least one value in field 65011.
		/// </summary>
		internal static bool isMatch(OMNM oNM)
		{
			int iCount;

			// OPENING INDICATOR is okay.
			iCount = oNM.OMgetFieldCount(65011);
			// Any count above 0 matches; the price value itself is only read later in extract.
			if (iCount <= 0)
			{
				return false;
			}
			
			return true;
		}
		#endregion
	}
}
