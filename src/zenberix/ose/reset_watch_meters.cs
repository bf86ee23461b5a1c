/*
 * Page that resets the meters of every watch in a named stream engine. The engine name comes from
 * parameter 23001 and is looked up with the ":ZenberixStreamEngine" suffix; error 7 is raised when
 * nothing is stored under that name, and error 6 when the object has another type.
 */
using System.Collections;
using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{
internal class reset_watch_meters : ZenberixStreamEnginePage {

    public reset_watch_meters()
    {
    }

    public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM,
        OMMessage oWriteMsg, string sLang) {

        string sEngineName = OMPage.getParam(oReadNM, 23001);
        object oObject = oVerse.OMfetchObject(sEngineName + ":ZenberixStreamEngine");
        if (oObject == null) {
            throw OMErrors.OMcreate(7, this, "reset_watch_meters");
        }

        ZenberixStreamEngine oVE = oObject as ZenberixStreamEngine;
        if (oVE == null) {
            throw OMErrors.OMcreate(6, this, "reset_watch_meters");
        }

        // Every watch from getWatchList gets resetMeters, and an empty list simply does nothing.
        IList oWatchList = oVE.getWatchList();
        foreach (WatchInfo oWatch in oWatchList) {
            oWatch.resetMeters();
        }
    }
}

}
