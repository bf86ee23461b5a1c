/*
 * Holds one trade route's identity and status, filled either through the properties or by reading
 * the first value of five fields from a message. Dump writes every field, the context included, as
 * labelled lines into a caller's StringBuilder.
 */
using System.Text;
using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// One trade route of an FCM/IB pair to an exchange and its status
	/// (Constants.TRADE_ROUTE_STATUS_UP or Constants.TRADE_ROUTE_STATUS_DOWN).
	/// </summary>
	public class TradeRouteInfo
	{
		#region Members
		private string PRI_sFcmId;
		private string PRI_sIbId;
		private string PRI_sExchange;
		private string PRI_sTradeRoute;
		/// <summary>
		/// Status as read from the TRADING_ALLOWED field, kept as text.
		/// </summary>
		private string PRI_sStatus;
		private object PRI_oUserCtx;

		public string FcmId { get { return PRI_sFcmId; } set { PRI_sFcmId = value; } }
		public string IbId { get { return PRI_sIbId; } set { PRI_sIbId = value; } }
		public string Exchange { get { return PRI_sExchange; } set { PRI_sExchange = value; } }
		public string TradeRoute { get { return PRI_sTradeRoute; } set { PRI_sTradeRoute = value; } }
		public string Status { get { return PRI_sStatus; } set { PRI_sStatus = value; } }
		public object Context { get { return PRI_oUserCtx; } set { PRI_oUserCtx = value; } }
		#endregion

		#region Construction
		/// <summary>
		/// Leaves all fields null for a caller to fill through the properties.
		/// </summary>
		public TradeRouteInfo() { }

		/// <summary>
		/// Reads one route from a route list row or a route status update.
		/// </summary>
		internal TradeRouteInfo(OMNM oNM)
		{
			// Index 0 takes the first value of each field; the context is not read from the
			// message and stays null.
			PRI_sFcmId = oNM.OMgetDataString(Fields.FCM_ID, 0);
			PRI_sIbId = oNM.OMgetDataString(Fields.IB_ID, 0);
			PRI_sExchange = oNM.OMgetDataString(Fields.EXCHANGE, 0);
			PRI_sTradeRoute = oNM.OMgetDataString(Fields.TRADE_ROUTE, 0);
			PRI_sStatus = oNM.OMgetDataString(Fields.TRADING_ALLOWED, 0);
		}
		#endregion

		#region Members
		public void Dump(StringBuilder sb)
		{
			// Each line ends in \n rather than Environment.NewLine, and a null value prints as
			// empty text.
			sb.AppendFormat(" TradeRouteInfo : \n");
			sb.AppendFormat("         fcm id : {0}\n", PRI_sFcmId);
			sb.AppendFormat("          ib id : {0}\n", PRI_sIbId);
			sb.AppendFormat("       exchange : {0}\n", PRI_sExchange);
			sb.AppendFormat("    trade route : {0}\n", PRI_sTradeRoute);
			sb.AppendFormat("         status : {0}\n", PRI_sStatus);
			sb.AppendFormat("        context : {0}\n", PRI_oUserCtx);
		}
		#endregion
	}
}
