using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{
/// <summary>
/// Told by the callout when a watch's image request times out (the argument is the watch);
/// the watch callback then gets a null message with TIMEOUT_CB.
/// </summary>
internal class TimeOutHandler : Observer
{
    public TimeOutHandler()
    {
    }

    public void update(Observable oObs, object oArg)
    {
        ((WatchInfo)oArg).notifyTimeOut();
    }
}

}
