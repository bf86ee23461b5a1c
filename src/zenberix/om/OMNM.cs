using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace com.prideren.zenberix.om
{
/// <summary>
/// A name/value message: an ordered list of (field id, value) entries. A field id may repeat,
/// and a field may have no value (a null value), which matches on presence only. Field 0 is the
/// request name.
/// </summary>
/// On the wire a message is one frame: a 4-byte big-endian payload length, then for each entry
/// its 4-byte field id, its 4-byte value length (-1 for no value) and the value bytes in the
/// channel's encoding.
internal class OMNM
{
    /// <summary>
    /// Largest payload accepted when reading a frame.
    /// </summary>
    internal const int MAX_PAYLOAD = 16 * 1024 * 1024;

    private static readonly object PRI_oCodePagesLock = new object();
    private static bool PRI_bCodePages;

    private readonly List<int> PRI_oFlds = new List<int>();
    private readonly List<string> PRI_oData = new List<string>();

    public OMNM()
    {
    }

    public void OMaddData(int iFld, string sData)
    {
        PRI_oFlds.Add(iFld);
        PRI_oData.Add(sData);
    }

    public void OMaddField(int iFld)
    {
        OMaddData(iFld, null);
    }

    /// <summary>
    /// Adds each field of a key set with its value (none for a presence-only field).
    /// </summary>
    internal void OMaddFields(OMField[] aFlds)
    {
        foreach (OMField oFld in aFlds)
            OMaddData(oFld.OMgetFieldId(), oFld.OMgetData());
    }

    public int OMgetFieldCount(int iFld)
    {
        int iCount = 0;
        foreach (int i in PRI_oFlds)
        {
            if (i == iFld)
                iCount++;
        }
        return iCount;
    }

    /// <summary>
    /// The value of the iIdx-th occurrence of iFld, or null when there is no such occurrence
    /// or it has no value.
    /// </summary>
    public string OMgetDataString(int iFld, int iIdx)
    {
        for (int i = 0; i < PRI_oFlds.Count; i++)
        {
            if (PRI_oFlds[i] == iFld && iIdx-- == 0)
                return PRI_oData[i];
        }
        return null;
    }

    public IList OMgetFieldItems(int iFld)
    {
        IList oList = new ArrayList();
        for (int i = 0; i < PRI_oFlds.Count; i++)
        {
            if (PRI_oFlds[i] == iFld)
                oList.Add(PRI_oData[i]);
        }
        return oList;
    }

    /// <summary>
    /// A message holding a copy of this NM as it is now.
    /// </summary>
    public OMMessage OMwriteMsg()
    {
        OMMessage oMsg = new OMMessage();
        oMsg.OMaddNM(OMcopy());
        return oMsg;
    }

    public void OMdump(StringBuilder sb)
    {
        for (int i = 0; i < PRI_oFlds.Count; i++)
            sb.Append(PRI_oFlds[i]).Append(" : ").Append(PRI_oData[i] ?? "<no data>").Append('\n');
    }

    internal int OMgetCount()
    {
        return PRI_oFlds.Count;
    }

    internal int OMgetFieldId(int i)
    {
        return PRI_oFlds[i];
    }

    internal string OMgetData(int i)
    {
        return PRI_oData[i];
    }

    internal OMNM OMcopy()
    {
        OMNM oNM = new OMNM();
        oNM.PRI_oFlds.AddRange(PRI_oFlds);
        oNM.PRI_oData.AddRange(PRI_oData);
        return oNM;
    }

    /// <summary>
    /// The whole frame, length prefix included.
    /// </summary>
    internal byte[] OMencode(Encoding oEnc)
    {
        byte[][] aValues = new byte[PRI_oFlds.Count][];
        int iLen = 0;
        for (int i = 0; i < aValues.Length; i++)
        {
            aValues[i] = PRI_oData[i] == null ? null : oEnc.GetBytes(PRI_oData[i]);
            iLen += 8 + (aValues[i] == null ? 0 : aValues[i].Length);
        }
        byte[] aFrame = new byte[4 + iLen];
        BinaryPrimitives.WriteInt32BigEndian(aFrame, iLen);
        int iPos = 4;
        for (int i = 0; i < aValues.Length; i++)
        {
            BinaryPrimitives.WriteInt32BigEndian(aFrame.AsSpan(iPos), PRI_oFlds[i]);
            BinaryPrimitives.WriteInt32BigEndian(aFrame.AsSpan(iPos + 4), aValues[i] == null ? -1 : aValues[i].Length);
            iPos += 8;
            if (aValues[i] != null)
            {
                aValues[i].CopyTo(aFrame, iPos);
                iPos += aValues[i].Length;
            }
        }
        return aFrame;
    }

    /// <summary>
    /// Reads one frame. Returns null at the end of the stream before a frame starts; a frame cut
    /// short raises an IOException and a malformed one error 6.
    /// </summary>
    internal static OMNM OMread(Stream oStream, Encoding oEnc)
    {
        byte[] aHead = new byte[4];
        int iRead = oStream.ReadAtLeast(aHead, 4, false);
        if (iRead == 0)
            return null;
        if (iRead < 4)
            throw new IOException("frame cut short");
        int iLen = BinaryPrimitives.ReadInt32BigEndian(aHead);
        if (iLen < 0 || iLen > MAX_PAYLOAD)
            throw OMErrors.OMcreate(6, "com.prideren.zenberix.om.OMNM", "OMread");
        byte[] aPayload = new byte[iLen];
        if (oStream.ReadAtLeast(aPayload, iLen, false) < iLen)
            throw new IOException("frame cut short");
        OMNM oNM = new OMNM();
        int iPos = 0;
        while (iPos < iLen)
        {
            if (iLen - iPos < 8)
                throw OMErrors.OMcreate(6, "com.prideren.zenberix.om.OMNM", "OMread");
            int iFld = BinaryPrimitives.ReadInt32BigEndian(aPayload.AsSpan(iPos));
            int iValLen = BinaryPrimitives.ReadInt32BigEndian(aPayload.AsSpan(iPos + 4));
            iPos += 8;
            if (iValLen < -1 || iValLen > iLen - iPos)
                throw OMErrors.OMcreate(6, "com.prideren.zenberix.om.OMNM", "OMread");
            oNM.OMaddData(iFld, iValLen < 0 ? null : oEnc.GetString(aPayload, iPos, iValLen));
            iPos += Math.Max(iValLen, 0);
        }
        return oNM;
    }

    /// <summary>
    /// Encoding 1 is UTF-8 and 2 is Windows-1252; any other value is error 6.
    /// </summary>
    internal static Encoding OMgetEncoding(int iEncoding)
    {
        if (iEncoding == 1)
            return new UTF8Encoding(false);
        if (iEncoding != 2)
            throw OMErrors.OMcreate(6, "com.prideren.zenberix.om.OMNM", "OMgetEncoding");
        lock (PRI_oCodePagesLock)
        {
            if (!PRI_bCodePages)
            {
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                PRI_bCodePages = true;
            }
        }
        return Encoding.GetEncoding(1252);
    }
}

}
