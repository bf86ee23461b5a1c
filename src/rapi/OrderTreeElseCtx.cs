using com.prideren.zenberix.om;
using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
    /// <summary>
    /// A watch message put aside while the price data of its instruments is fetched. Redo hands
    /// the message again to the watch callback that received it, as if it had just arrived.
    /// </summary>
    internal class OrderTreeElseCtx : BaseRqCtx
    {
        protected internal BaseWatchCb PRO_oWatchCb;
        protected internal OMNM PRO_oNM;
        protected internal int PRO_iType;
        protected internal WatchInfo PRO_oWatch;
        protected internal object PRO_oContext;

        protected internal OrderTreeElseCtx(BaseWatchCb oWatchCb, OMNM oNM, int iType,
            WatchInfo oWatch, object oContext)
        {
            PRO_oWatchCb = oWatchCb;
            PRO_oNM = oNM;
            PRO_iType = iType;
            PRO_oWatch = oWatch;
            PRO_oContext = oContext;
        }

        protected internal override void redo()
        {
            ((WatchCb)PRO_oWatchCb).notify(PRO_oNM, PRO_iType, PRO_oWatch, PRO_oContext);
        }
    }
}
