/*
 * Switches one watch of the named engine to polled delivery. It finds the engine as the other
 * pages do, then reads the required index from field 53005. It passes the watch at that position
 * of the current list to the engine's setPolled, not to the watch itself.
 */
using System;
using System.Collections;
using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{

/// <summary>
/// Admin page that switches the watch at a given list index to polled delivery.
/// </summary>
internal class set_watch_polled : ZenberixStreamEnginePage {

    public set_watch_polled()
    {
        OMsetHelp("MNM_OMNESTREAMENGINE_NAME 1 data MNM_INDEX_FIELD 1 data + \n");
    }

    public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM,
        OMMessage oWriteMsg, string sLang) {

        string sEngineName = OMPage.getParam(oReadNM, 23001);
        object oObject = oVerse.OMfetchObject(sEngineName + ":ZenberixStreamEngine");
        if (oObject == null) {
            throw OMErrors.OMcreate(7, this, "set_watch_polled");
        }

        ZenberixStreamEngine oVE = oObject as ZenberixStreamEngine;
        if (oVE == null) {
            throw OMErrors.OMcreate(6, this, "set_watch_polled");
        }

        // getParam is used here because the index is required.
        string sIndex = OMPage.getParam(oReadNM, 53005);
        int iIndex;
        try {
            iIndex = Convert.ToInt32(sIndex);
        } catch (FormatException) {
            throw OMErrors.OMcreate(6, this, "set_watch_polled");
        }

        IList oWatchList = oVE.getWatchList();
        // With four watches, index 4 is rejected with error 6, as is a non-numeric index.
        if (iIndex < 0 || iIndex >= oWatchList.Count) {
            throw OMErrors.OMcreate(6, this, "set_watch_polled");
        }

        oVE.setPolled((WatchInfo) oWatchList[iIndex]);
    }
}

}
