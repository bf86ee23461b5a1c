using System;
using System.Collections;
using System.Text;

namespace com.prideren.zenberix.om
{
/// <summary>
/// An outstanding request: the request NM, its id, the replies received so far and its
/// timeout. The id travels in field 32760 and every reply row echoes it; a reply ends with the
/// message that carries a reply code in field 32766.
/// </summary>
internal class OMRequest : Observable
{
    public const int INDEX_FIELD = 32760;
    public const int RP_CODE_FIELD = 32766;

    private OMNM PRI_oRqNM;
    private readonly bool PRI_bIndexed;
    private readonly bool PRI_bStoreRpMsgs;
    private readonly bool PRI_bRpCodeEnds;
    private readonly string PRI_sId;
    private readonly object PRI_oContext;
    private readonly ArrayList PRI_oRps = new ArrayList();
    private OMResponse PRI_oCurRp;
    private bool PRI_bDone;
    private int PRI_iMaxRpCount;
    private long PRI_lTimeOut;
    private DateTime PRI_oClockStart;

    /// <summary>
    /// bIndexed adds field 32760 = sId to (a copy of) the request NM; bStoreRpMsgs keeps the
    /// reply rows; bRpCodeEnds makes a reply end at the message carrying 32766, otherwise every
    /// message is a whole reply.
    /// </summary>
    public OMRequest(OMNM oRqNM, bool bIndexed, bool bStoreRpMsgs, bool bRpCodeEnds, string sId, object oContext)
    {
        if (oRqNM == null || sId == null)
            throw OMErrors.OMcreate(11, this, "OMRequest");
        PRI_bIndexed = bIndexed;
        PRI_bStoreRpMsgs = bStoreRpMsgs;
        PRI_bRpCodeEnds = bRpCodeEnds;
        PRI_sId = sId;
        PRI_oContext = oContext;
        OMsetRqNM(oRqNM);
    }

    /// <summary>
    /// Takes one reply message. Returns false, taking nothing, when the maximum count of
    /// replies (0 = no maximum) has already been reached.
    /// </summary>
    public bool OMconsume(OMNM oNM)
    {
        lock (this)
        {
            if (PRI_iMaxRpCount > 0 && PRI_oRps.Count >= PRI_iMaxRpCount)
                return false;
            if (PRI_oCurRp == null)
                PRI_oCurRp = new OMResponse();
            if (PRI_bRpCodeEnds && oNM.OMgetFieldCount(RP_CODE_FIELD) == 0)
            {
                if (PRI_bStoreRpMsgs)
                    PRI_oCurRp.OMaddRpMsg(oNM);
                PRI_bDone = false;
                return true;
            }
            PRI_oCurRp.OMsetRpCodeMsg(oNM);
            PRI_oRps.Add(PRI_oCurRp);
            PRI_oCurRp = null;
            PRI_bDone = true;
            return true;
        }
    }

    /// <summary>
    /// The request NM for the key set aFlds: the request name, the keys and the request id, so
    /// the reply comes back to this request.
    /// </summary>
    public OMNM OMcreateRqNM(OMField[] aFlds)
    {
        OMNM oNM = new OMNM();
        oNM.OMaddData(0, OMgetRequest());
        oNM.OMaddFields(aFlds);
        if (PRI_bIndexed)
            oNM.OMaddData(INDEX_FIELD, PRI_sId);
        return oNM;
    }

    public void OMdump(bool bAll, StringBuilder sb)
    {
        lock (this)
        {
            sb.Append("Request : ").Append(OMgetRequest()).Append(" (").Append(PRI_sId).Append(")\n");
            sb.Append("Timeout : ").Append(PRI_lTimeOut).Append(" ms\n");
            sb.Append("  Clock : ").Append(PRI_oClockStart.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture)).Append('\n');
            sb.Append("Replies : ").Append(PRI_oRps.Count).Append(PRI_bDone ? " (done)\n" : "\n");
            if (!bAll)
                return;
            sb.Append("\n <Request Message>\n\n");
            PRI_oRqNM.OMdump(sb);
            for (int i = 0; i < PRI_oRps.Count; i++)
            {
                OMResponse oRp = (OMResponse)PRI_oRps[i];
                sb.Append("\n <Reply ").Append(i).Append(">\n\n");
                foreach (OMNM oNM in oRp.OMgetRpMsgs())
                {
                    oNM.OMdump(sb);
                    sb.Append('\n');
                }
                oRp.OMgetRpCodeMsg().OMdump(sb);
            }
        }
    }

    public object OMgetContext()
    {
        return PRI_oContext;
    }

    public string OMgetId()
    {
        return PRI_sId;
    }

    /// <summary>
    /// The request name, field 0 of the request NM.
    /// </summary>
    public string OMgetRequest()
    {
        return PRI_oRqNM.OMgetDataString(0, 0);
    }

    public OMResponse OMgetRp(int i)
    {
        lock (this)
        {
            if (i < 0 || i >= PRI_oRps.Count)
                throw OMErrors.OMcreate(6, this, "OMgetRp");
            return (OMResponse)PRI_oRps[i];
        }
    }

    /// <summary>
    /// The number of complete replies.
    /// </summary>
    public int OMgetRpCount()
    {
        lock (this)
        {
            return PRI_oRps.Count;
        }
    }

    public OMNM OMgetRqNM()
    {
        return PRI_oRqNM;
    }

    public long OMgetTimeOut()
    {
        return PRI_lTimeOut;
    }

    /// <summary>
    /// True when the last message taken ended a reply.
    /// </summary>
    public bool OMisDone()
    {
        lock (this)
        {
            return PRI_bDone;
        }
    }

    /// <summary>
    /// Drops every reply, so the request can be sent again.
    /// </summary>
    public void OMreset()
    {
        lock (this)
        {
            PRI_oRps.Clear();
            PRI_oCurRp = null;
            PRI_bDone = false;
        }
    }

    public void OMsetMaxRpCount(int iMax)
    {
        PRI_iMaxRpCount = iMax;
    }

    public void OMsetRqNM(OMNM oNM)
    {
        OMNM oCopy = oNM.OMcopy();
        if (PRI_bIndexed)
            oCopy.OMaddData(INDEX_FIELD, PRI_sId);
        PRI_oRqNM = oCopy;
    }

    public void OMsetTimeOut(long lTimeOut)
    {
        PRI_lTimeOut = lTimeOut;
    }

    /// <summary>
    /// Marks the send time and marks the request changed, so that a callout expiry tells its
    /// observers about this timeout.
    /// </summary>
    public void OMstartClock()
    {
        PRI_oClockStart = DateTime.Now;
        setChanged();
    }

    public bool OMstoringRpMsgs()
    {
        return PRI_bStoreRpMsgs;
    }
}

}
