using com.prideren.zenberix.om;
using com.prideren.zenberix.omnechannel;

namespace com.prideren.zenberix.ose
{
/// <summary>
/// A page served by an engine's own encyclopaedia, which links it to the engine and its
/// channel each time it is handed out.
/// </summary>
internal abstract class OseStdPage : OMPage
{
    protected ZenberixChannel PRO_oChannel;
    protected ZenberixStreamEngine PRO_oEngine;

    public void setChannel(ZenberixChannel oChannel)
    {
        PRO_oChannel = oChannel;
    }

    public void setEngine(ZenberixStreamEngine oEngine)
    {
        PRO_oEngine = oEngine;
    }

    protected ZenberixStreamEngine getEngine()
    {
        return PRO_oEngine;
    }
}

}
