using com.prideren.zenberix.om;

namespace com.prideren.zenberix.omnechannel
{
/// <summary>
/// A channel's service callback that splits what arrives: a reply to a request (a message
/// carrying the request index, field 32760) goes to OMhandleResponse with the index of its last
/// occurrence, anything else to OMhandleElse.
/// </summary>
internal abstract class ZenberixChannelRqRpCB : OMNmCallback
{
    public void OMcall(string sDeviceName, OMNM oNm, object oContext)
    {
        int iCount = oNm.OMgetFieldCount(OMRequest.INDEX_FIELD);
        if (iCount > 0)
            OMhandleResponse(sDeviceName, oNm.OMgetDataString(OMRequest.INDEX_FIELD, iCount - 1), oNm, oContext);
        else
            OMhandleElse(sDeviceName, oNm, oContext);
    }

    public abstract void OMhandleResponse(string sDeviceName, string sResponse, OMNM oReadNM, object oContext);

    public abstract void OMhandleElse(string sDeviceName, OMNM oReadNM, object oContext);
}

}
