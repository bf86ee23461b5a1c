using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{
/// <summary>
/// Told by the callout when a request times out (the argument is its callback); the callback
/// then gets the request with a null message.
/// </summary>
internal class RqTimeOutHandler : Observer
{
    public RqTimeOutHandler()
    {
    }

    public void update(Observable oObs, object oArg)
    {
        OMRequest oRq = (OMRequest)oObs;
        ((RqCb)oArg).notify(oRq, null, oRq.OMgetContext());
    }
}

}
