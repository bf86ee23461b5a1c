/*
 * Page that sets the quiet flag on the engine returned by getEngine and then tells the engine's
 * command callback, if one is set, with code QUIET_MODE.
 */
using System;
using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{

internal class enable_quiet_mode : OseStdPage {

    private const int QUIET_MODE = 1;

    public enable_quiet_mode()
    {
    }

    public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM,
        OMMessage oWriteMsg, string sLang) {

        ZenberixStreamEngine oVE = getEngine();
        oVE.PRO_bQuietMode = true;

        if (oVE.PRO_oCmdCb != null) {
            // Exceptions from the callback are swallowed, so the flag stays set and the page still
            // completes normally.
            try {
                oVE.PRO_oCmdCb.notify(QUIET_MODE, null);
            } catch (System.Exception) {
            }
        }
    }
}

}
