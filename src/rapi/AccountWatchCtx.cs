using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
    /// <summary>
    /// The watches of one account's order subscription: its order lines, its order reports and
    /// its quotes, kept so that unsubscribing removes them. The third slot holds a further watch
    /// of the account; subscribeOrder leaves it empty.
    /// </summary>
    internal class AccountWatchCtx
    {
        protected internal WatchInfo PRO_oLineInfoWatch;
        protected internal WatchInfo PRO_oOrderReportWatch;
        protected internal WatchInfo PRO_oOtherWatch;
        protected internal WatchInfo PRO_oQuoteInfoWatch;

        protected internal AccountWatchCtx(WatchInfo oLineInfoWatch, WatchInfo oOrderReportWatch,
            WatchInfo oOtherWatch, WatchInfo oQuoteInfoWatch)
        {
            PRO_oLineInfoWatch = oLineInfoWatch;
            PRO_oOrderReportWatch = oOrderReportWatch;
            PRO_oOtherWatch = oOtherWatch;
            PRO_oQuoteInfoWatch = oQuoteInfoWatch;
        }
    }
}
