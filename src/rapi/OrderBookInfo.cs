using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// The limit order book of one symbol, as the order book request returns it: the bid and ask
	/// levels, best first, prices in user units (feed price * FtoqPrice).
	/// </summary>
	public class OrderBookInfo
	{
		#region Members
		private string PRI_sExchange;
		private string PRI_sSymbol;
		private List<BidInfo> PRI_oBids;
		private List<AskInfo> PRI_oAsks;
		private CallbackType PRI_eCallbackType;
		private int PRI_iSsboe;
		private int PRI_iUsecs;
		private object PRI_oUserCtx;

		public CallbackType CallbackType { get { return PRI_eCallbackType; } set { PRI_eCallbackType = value; } }
		public string Exchange { get { return PRI_sExchange; } set { PRI_sExchange = value; } }
		public string Symbol { get { return PRI_sSymbol; } set { PRI_sSymbol = value; } }
		public Collection<BidInfo> Bids { get { return new Collection<BidInfo>(PRI_oBids); } }
		public Collection<AskInfo> Asks { get { return new Collection<AskInfo>(PRI_oAsks); } }
		public int Ssboe { get { return PRI_iSsboe; } set { PRI_iSsboe = value; } }
		public int Usecs { get { return PRI_iUsecs; } set { PRI_iUsecs = value; } }
		public object Context { get { return PRI_oUserCtx; } set { PRI_oUserCtx = value; } }
		#endregion

		#region Construction
		public OrderBookInfo()
		{
			PRI_oBids = new List<BidInfo>();
			PRI_oAsks = new List<AskInfo>();
		}
		#endregion

		#region Members
		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat(" OrderBookInfo : \n");
			sb.AppendFormat("        symbol : {0}\n", PRI_sSymbol);
			sb.AppendFormat("      exchange : {0}\n", PRI_sExchange);
			sb.AppendFormat(" callback type : {0}\n", PRI_eCallbackType);
			sb.AppendFormat("       context : {0}\n", PRI_oUserCtx);
			sb.AppendFormat("     timestamp : {0}.{1:000000}\n", PRI_iSsboe, PRI_iUsecs);
			foreach (BidInfo oBid in PRI_oBids)
			{
				oBid.Dump(sb);
			}
			foreach (AskInfo oAsk in PRI_oAsks)
			{
				oAsk.Dump(sb);
			}
		}
		#endregion

		#region Members
		/// <summary>
		/// Bid levels are the repeated fields 65002 (price), 65003 (size) and 65004 (orders); ask
		/// levels 54284, 54285 and 54402. The i-th size and order count belong to the i-th price;
		/// a missing one is 0.
		/// </summary>
		internal void extract(OMNM oNM, PriceRefData oPrd)
		{
			if (oNM == null)
			{
				throw OMErrors.OMcreate(6, this, "extract");
			}
			PRI_sExchange = oNM.OMgetDataString(10101, 0);
			PRI_sSymbol = oNM.OMgetDataString(10100, 0);
			PRI_oBids.Clear();
			PRI_oAsks.Clear();

			int iSize;
			int iNumOrders;
			double dPrice;
			int iCount = oNM.OMgetFieldCount(65002);
			for (int i = 0; i < iCount; i++)
			{
				BidInfo oBid = new BidInfo();
				Utils.extractDouble(oNM, 65002, i, out dPrice);
				Utils.extractInt32(oNM, 65003, i, 0, out iSize);
				Utils.extractInt32(oNM, 65004, i, 0, out iNumOrders);
				oBid.Exchange = PRI_sExchange;
				oBid.Symbol = PRI_sSymbol;
				oBid.Price = dPrice * oPrd.FtoqPrice;
				oBid.Size = iSize;
				oBid.NumOrders = iNumOrders;
				PRI_oBids.Add(oBid);
			}
			iCount = oNM.OMgetFieldCount(54284);
			for (int i = 0; i < iCount; i++)
			{
				AskInfo oAsk = new AskInfo();
				Utils.extractDouble(oNM, 54284, i, out dPrice);
				Utils.extractInt32(oNM, 54285, i, 0, out iSize);
				Utils.extractInt32(oNM, 54402, i, 0, out iNumOrders);
				oAsk.Exchange = PRI_sExchange;
				oAsk.Symbol = PRI_sSymbol;
				oAsk.Price = dPrice * oPrd.FtoqPrice;
				oAsk.Size = iSize;
				oAsk.NumOrders = iNumOrders;
				PRI_oAsks.Add(oAsk);
			}
			Utils.extractInt32(oNM, 50100, 0, 0, out PRI_iSsboe);
			Utils.extractInt32(oNM, 50101, 0, 0, out PRI_iUsecs);
		}

		/// <summary>
		/// The order book is an image (the reply to the order book request) carrying its number of
		/// levels in 65015, 0 for an empty book.
		/// </summary>
		internal static bool isMatch(OMNM oNM, int iType)
		{
			if (iType != (int)CallbackType.Image)
			{
				return false;
			}
			return (oNM.OMgetFieldCount(65015) > 0);
		}
		#endregion
	}
}
