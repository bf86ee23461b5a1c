using System.Collections;
using System.IO;
using System.Text;

namespace com.prideren.zenberix.om
{
/// <summary>
/// A run of zero or more NM frames, sent as one write. The values are encoded when the
/// message is written, in the encoding of the channel that writes it.
/// </summary>
internal class OMMessage
{
    private readonly ArrayList PRI_oNMs = new ArrayList();

    public OMMessage()
    {
    }

    public void OMappendMsg(OMMessage oMsg)
    {
        PRI_oNMs.AddRange(oMsg.PRI_oNMs);
    }

    /// <summary>
    /// Length in bytes of the frames written in UTF-8; 0 means there is nothing to send.
    /// </summary>
    public int OMgetMsgLen()
    {
        return OMencode(Encoding.UTF8).Length;
    }

    internal void OMaddNM(OMNM oNM)
    {
        PRI_oNMs.Add(oNM);
    }

    internal IList OMgetNMs()
    {
        return ArrayList.ReadOnly(PRI_oNMs);
    }

    internal byte[] OMencode(Encoding oEnc)
    {
        MemoryStream oBuf = new MemoryStream();
        foreach (OMNM oNM in PRI_oNMs)
            oBuf.Write(oNM.OMencode(oEnc));
        return oBuf.ToArray();
    }
}

}
