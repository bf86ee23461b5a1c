using System.Collections;

namespace com.prideren.zenberix.om
{
/// <summary>
/// One reply to a request: its rows (kept only when the request stores them) and the final
/// message, which carries the reply code in field 32766.
/// </summary>
internal class OMResponse
{
    private readonly IList PRI_oRpMsgs = new ArrayList();
    private OMNM PRI_oRpCodeMsg;

    public IList OMgetRpMsgs()
    {
        return PRI_oRpMsgs;
    }

    public OMNM OMgetRpCodeMsg()
    {
        return PRI_oRpCodeMsg;
    }

    internal void OMaddRpMsg(OMNM oNM)
    {
        PRI_oRpMsgs.Add(oNM);
    }

    internal void OMsetRpCodeMsg(OMNM oNM)
    {
        PRI_oRpCodeMsg = oNM;
    }
}

}
