/*
 * Page that dumps a stream engine's call-out object as text into the reply. It reads the engine
 * name from parameter 23001, fetches the object stored under that name, and writes the OMdump text
 * as field 20008 of a new OMNM that it appends to the write message.
 */
using System.Text;
using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{
internal class display_callout_info : ZenberixStreamEnginePage {

    public display_callout_info()
    {
    }

    public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM,
        OMMessage oWriteMsg, string sLang) {

        // The engine is looked up by name with the ":ZenberixStreamEngine" suffix; missing and
        // wrong-type objects raise different errors.
        string sEngineName = OMPage.getParam(oReadNM, 23001);
        object oObject = oVerse.OMfetchObject(sEngineName + ":ZenberixStreamEngine");
        if (oObject == null) {
            throw OMErrors.OMcreate(7, this, "display_callout_info");
        }

        ZenberixStreamEngine oVE = oObject as ZenberixStreamEngine;
        if (oVE == null) {
            throw OMErrors.OMcreate(6, this, "display_callout_info");
        }

        // OMdump writes into the builder, and whatever text it produced becomes the reply field,
        // even when that text is short.
        StringBuilder oDump = new StringBuilder();
        oVE.PRO_oCallOut.OMdump(oDump);

        // The reply is a single field, 20008, in a fresh OMNM; it is serialized by OMwriteMsg and
        // appended, so content already in oWriteMsg is kept.
        OMNM oNM = new OMNM();
        oNM.OMaddData(20008, oDump.ToString());
        oWriteMsg.OMappendMsg(oNM.OMwriteMsg());
    }
}

}
