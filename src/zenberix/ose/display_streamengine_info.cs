/*
 * Looks up the stream engine named by field 23001 in the verse and writes its state and counters
 * into the reply as one multi-line text. If nothing is stored under the name, it raises error 7.
 * If the object found is not a ZenberixStreamEngine, it raises error 6.
 */
using System.Text;
using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{
/// <summary>
/// Admin page that writes the engine's state, connection status and counters as text into the
/// reply.
/// </summary>
internal class display_streamengine_info : ZenberixStreamEnginePage {

    public display_streamengine_info()
    {
    }

    public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM,
        OMMessage oWriteMsg, string sLang) {

        string sEngineName = OMPage.getParam(oReadNM, 23001);
        object oObject = oVerse.OMfetchObject(sEngineName + ":ZenberixStreamEngine");
        if (oObject == null) {
            throw OMErrors.OMcreate(7, this, "display_streamengine_info");
        }

        // The "as" cast yields null instead of throwing, so a wrong type is caught by the null
        // check below and still gives error 6, as the try/catch casts in the other pages do.
        ZenberixStreamEngine oVE = oObject as ZenberixStreamEngine;
        if (oVE == null) {
            throw OMErrors.OMcreate(6, this, "display_streamengine_info");
        }

        StringBuilder oDump = new StringBuilder();
        // The engine's own ToString comes first, then one labelled line per value, with the labels
        // right-aligned so the colons line up.
        oDump.Append(oVE.ToString()).Append('\n');
        oDump.Append("         device : ").Append(oVE.PRO_sDevice).Append('\n');
        oDump.Append("     connection : ").Append(oVE.getConnectionStatus()).Append('\n');
        oDump.Append("     quiet mode : ").Append(oVE.inQuietMode()).Append('\n');
        oDump.Append("        seq num : ").Append(oVE.getCurSeqNum()).Append('\n');
        // Each kind of item puts both counts on one line, for example "  watches added : 5,
        // removed 2".
        oDump.Append("  watches added : ").Append(oVE.PRO_lWatchesAdded).Append(", removed ").Append(oVE.PRO_lWatchesRemoved).Append('\n');
        oDump.Append(" requests added : ").Append(oVE.PRO_lRequestsAdded).Append(", removed ").Append(oVE.PRO_lRequestsRemoved).Append('\n');
        oDump.Append("  filters added : ").Append(oVE.PRO_lFiltersAdded).Append(", removed ").Append(oVE.PRO_lFiltersRemoved).Append('\n');
        oDump.Append("       services : ").Append(oVE.PRO_lSvcsRegistered).Append(" registered, ")
             .Append(oVE.PRO_lSvcsUnregistered).Append(" unregistered\n");

        // The whole dump goes into the single field 20008 of one new message, so the reply gets
        // exactly one message.
        OMNM oNM = new OMNM();
        oNM.OMaddData(20008, oDump.ToString());
        oWriteMsg.OMappendMsg(oNM.OMwriteMsg());
    }
}

}
