namespace com.prideren.rapi
{
    /// <summary>
    /// One FCM/IB pair used by the user's accounts, with its trade route subscription when there
    /// is one.
    /// </summary>
    internal class FcmIb
    {
        internal FcmIb(string sFcmId, string sIbId)
        {
            PRI_sFcmId = sFcmId;
            PRI_sIbId = sIbId;
        }

        public string FcmId { get { return PRI_sFcmId; } }
        public string IbId { get { return PRI_sIbId; } }

        public TradeRouteWatchCtx TradeRouteWatchCtx
        {
            get { return PRI_oTradeRouteWatchCtx; }
            set { PRI_oTradeRouteWatchCtx = value; }
        }

        private string PRI_sFcmId;
        private string PRI_sIbId;
        private TradeRouteWatchCtx PRI_oTradeRouteWatchCtx;
    }
}
