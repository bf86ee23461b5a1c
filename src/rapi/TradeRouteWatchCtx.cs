using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
	/// <summary>
	/// Trade route status watch of one FCM/IB pair: the watch, while it is on, and the caller's
	/// context given back with each status.
	/// </summary>
	class TradeRouteWatchCtx
	{
		private WatchInfo PRI_oWatch;
		private object PRI_oUserCtx;

		protected internal TradeRouteWatchCtx(object oUserCtx)
		{
			PRI_oWatch = null;
			PRI_oUserCtx = oUserCtx;
		}

		public WatchInfo Watch
		{
			get { return PRI_oWatch; }
			set { PRI_oWatch = value; }
		}

		public object Context
		{
			get { return PRI_oUserCtx; }
		}
	}
}
