using System.Collections;
using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{
/// <summary>
/// The engine's poll timer: each tick delivers to every polled watch the latest update it
/// got since the last tick, if any.
/// </summary>
internal class CompactTimerCB : OMTimerCallback
{
    public CompactTimerCB()
    {
    }

    public void OMcall(string sDeviceName, object oContext)
    {
        ZenberixStreamEngine oVE = (ZenberixStreamEngine)oContext;
        IList oWatches;
        lock (oVE)
        {
            oWatches = new ArrayList(oVE.PRO_oPolledWatches);
        }
        foreach (WatchInfo oWatch in oWatches)
            oWatch.notifyPolled();
    }
}

}
