using com.prideren.zenberix.om;
using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
	/// <summary>
	/// Trade route status watch callback: each update becomes a TradeRouteInfo for the
	/// application.
	/// </summary>
	internal class TradeRouteWatchCb : BaseWatchCb
	{
		public TradeRouteWatchCb(BaseConn oConn) : base(oConn)
		{
		}

		protected internal override void protectedNotify(OMNM oNM, int iType, WatchInfo oWatch, object oContext)
		{
			TradeRouteInfo oInfo = new TradeRouteInfo(oNM);
			if (null != oContext)
			{
				oInfo.Context = ((TradeRouteWatchCtx)oContext).Context;
			}
			PRO_oEngine.invokeTradeRouteCb(oInfo);
		}
	}
}
