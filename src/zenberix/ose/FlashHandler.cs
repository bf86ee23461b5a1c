using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{
/// <summary>
/// Told by the callout when a watch's flash interval is over (the argument is the watch); ends
/// the flash unless the engine has stopped.
/// </summary>
internal class FlashHandler : Observer
{
    private readonly ZenberixStreamEngine PRI_oEngine;

    public FlashHandler(ZenberixStreamEngine oEngine)
    {
        PRI_oEngine = oEngine;
    }

    public void update(Observable oObs, object oArg)
    {
        if (PRI_oEngine.stopped())
            return;
        ((WatchInfo)oArg).notifyFlashOff();
    }
}

}
