/*
 * Page whose OMrunPage does nothing and leaves the reply message untouched.
 */
using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{
internal class ok : OseStdPage {

    public ok()
    {
    }

    public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM,
        OMMessage oWriteMsg, string sLang) {
    }
}

}
