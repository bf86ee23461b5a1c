/*
 * Open/close callback that casts its context to ZenberixStreamEngine and does nothing else; a
 * context of another type throws InvalidCastException.
 */
using com.prideren.zenberix.callbacks;

namespace com.prideren.zenberix.ose
{
internal class ose_start_close_callback : OMStdOpenCloseCB {

    public ose_start_close_callback()
    {
    }

    public override void OMcall(string sDeviceName, object oContext) {
        ZenberixStreamEngine oVE = (ZenberixStreamEngine) oContext;
    }
}

}
