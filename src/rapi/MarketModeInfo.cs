/*
 * Holds one market-mode update for a symbol, read from a message that isMatch accepts when field
 * 54106 is present. extract copies exchange, symbol, the mode string and timestamp, and although
 * it takes reference data like LowPriceInfo, it never reads it. Dump prints every field, including
 * the caller-set Context.
 */
using System;
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	public class MarketModeInfo
	{
		#region Members
		private string PRI_sExchange;
		private string PRI_sSymbol;
		private string PRI_sMarketMode; // String, not int, to accomodate information from other exchanges.
		private CallbackType PRI_eCallbackType;
		private int PRI_iSsboe;
		private int PRI_iUsecs;
		private object PRI_oUserCtx;

		public CallbackType CallbackType { get { return PRI_eCallbackType; } set { PRI_eCallbackType = value; } }
		public string Exchange { get { return PRI_sExchange; } set { PRI_sExchange = value; } }
		public string MarketMode { get { return PRI_sMarketMode; } set { PRI_sMarketMode = value; } }
		public string Symbol { get { return PRI_sSymbol; } set { PRI_sSymbol = value; } }
		public int Ssboe { get { return PRI_iSsboe; } set { PRI_iSsboe = value; } }
		public int Usecs { get { return PRI_iUsecs; } set { PRI_iUsecs = value; } }
		public object Context { get { return PRI_oUserCtx; } set { PRI_oUserCtx = value; } }

		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat("  MarketModeInfo : \n");
			sb.AppendFormat("          symbol : {0}\n", PRI_sSymbol);
			sb.AppendFormat("        exchange : {0}\n", PRI_sExchange);
			sb.AppendFormat("     market mode : {0}\n", PRI_sMarketMode);
			sb.AppendFormat("   callback type : {0}\n", PRI_eCallbackType);
			sb.AppendFormat("         context : {0}\n", PRI_oUserCtx);
			// Usecs is padded to six digits after the dot, e.g. Ssboe 3 with Usecs 7 prints as
			// 3.000007.
			sb.AppendFormat("       timestamp : {0}.{1:000000}\n", PRI_iSsboe, PRI_iUsecs);
		}
		#endregion

		#region Construction
		public MarketModeInfo() { }
		#endregion

		#region Members
		internal MarketModeInfo(OMNM oNM, PriceRefData oPrd)
		{
			extract(oNM, oPrd);
		}

		/// <summary>
		/// Only the message must be non-null (error 6), and a null oPrd is accepted because nothing
		/// here reads it. The mode is kept as the string received.
		/// </summary>
		internal void extract(OMNM oNM, PriceRefData oPrd)
		{
			if (oNM == null)
			{
				throw OMErrors.OMcreate(6, this, "extract");
			}

			PRI_sExchange = oNM.OMgetDataString(10101, 0);
			PRI_sSymbol = oNM.OMgetDataString(10100, 0);

			PRI_sMarketMode = oNM.OMgetDataString(54106, 0);

			Utils.extractInt32(oNM, 50100, 0, 0, out PRI_iSsboe);
			Utils.extractInt32(oNM, 50101, 0, 0, out PRI_iUsecs);

		}

		internal static bool isMatch(OMNM oNM)
		{
			int iCount;

			// MarketMode is okay.
			iCount = oNM.OMgetFieldCount(54106);
			// A zero or negative count means the message has no market-mode field, so it is not
			// this kind of update.
			if (iCount <= 0)
			{
				return false;
			}
			
			return true;
		}
		#endregion
	}
}
