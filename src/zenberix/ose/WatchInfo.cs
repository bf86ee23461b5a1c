using System.Collections;
using System.Text;
using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{
/// <summary>
/// One watch of an engine: its type (image, updates or both), its key sets, its image request,
/// its flags, and the delivery of images, updates, timeouts and flashes to its callback.
/// </summary>
/// Key sets made from an RqInfo are in PRO_oKeysList (the first is the initial one); key sets
/// given as fields and data are in PRO_oFldsList.
internal class WatchInfo
{
    protected internal ZenberixStreamEngine PRO_oEngine;
    protected internal int PRO_iType;
    protected internal RqInfo PRO_oRqInfo;
    protected internal WatchCb PRO_oCb;
    protected internal string PRO_sUpdateRq;
    protected internal string PRO_sUpdateCancelRq;
    protected internal object PRO_oContext;
    protected internal IList PRO_oKeysList;
    protected internal IList PRO_oFldsList;
    protected internal OMRequest PRO_oRequest;
    protected internal Flasher PRO_oFlasher = new Flasher();
    protected internal bool PRO_bTimeOut;
    protected internal bool PRO_bNotifyFlash;
    protected internal long PRO_lFlashInterval;
    protected internal bool PRO_bFlashState;
    protected internal bool PRO_bEnabled;
    protected internal bool PRO_bActivated;
    protected internal bool PRO_bPolled;
    protected internal bool PRO_bDeleted;
    protected internal int PRO_iFilters;
    protected internal int PRO_iFindMark;
    protected internal long PRO_lLastMsg;
    protected internal long PRO_lLastProcSeqNum = ZenberixStreamEngine.INITIAL_SEQ_NUM;
    protected internal OMNM PRO_oPolledNM;
    protected internal long PRO_lImages;
    protected internal long PRO_lUpdates;
    protected internal long PRO_lTimeOuts;
    protected internal long PRO_lFlashes;

    /// <summary>
    /// An updates watch on the key set aiFlds/asData; a null data entry matches any value.
    /// </summary>
    public WatchInfo(ZenberixStreamEngine oEngine, int[] aiFlds, string[] asData, WatchCb oCb, string sUpdateRq,
                     string sUpdateCancelRq, object oContext, bool bFlash, long lFlashInterval, bool bEnabled, bool bActivated)
    {
        if (aiFlds == null || asData == null)
            throw OMErrors.OMcreate(11, this, "WatchInfo");
        init(oEngine, WatchCb.UPDATES_ONLY, oCb, sUpdateRq, sUpdateCancelRq, oContext, false, bFlash, lFlashInterval, bEnabled, bActivated);
        PRO_oFldsList = new ArrayList();
        PRO_oFldsList.Add(keySet(aiFlds, asData));
    }

    /// <summary>
    /// A watch of type iType on the keys asKeys of oRqInfo; only image types can time out.
    /// </summary>
    public WatchInfo(ZenberixStreamEngine oEngine, RqInfo oRqInfo, string[] asKeys, int iType, WatchCb oCb, string sUpdateRq,
                     string sUpdateCancelRq, object oContext, bool bTimeOut, bool bFlash, long lFlashInterval, bool bEnabled,
                     bool bActivated)
    {
        if (oRqInfo == null || asKeys == null)
            throw OMErrors.OMcreate(11, this, "WatchInfo");
        if (iType < WatchCb.IMAGE_ONLY || iType > WatchCb.IMAGE_AND_UPDATES)
            throw OMErrors.OMcreate(6, this, "WatchInfo");
        init(oEngine, iType, oCb, sUpdateRq, sUpdateCancelRq, oContext, bTimeOut && iType != WatchCb.UPDATES_ONLY, bFlash,
             lFlashInterval, bEnabled, bActivated);
        PRO_oRqInfo = oRqInfo;
        PRO_oKeysList = new ArrayList();
        PRO_oKeysList.Add(keySet(oRqInfo.getKeys(), asKeys));
    }

    private void init(ZenberixStreamEngine oEngine, int iType, WatchCb oCb, string sUpdateRq, string sUpdateCancelRq,
                      object oContext, bool bTimeOut, bool bFlash, long lFlashInterval, bool bEnabled, bool bActivated)
    {
        if (oCb == null)
            throw OMErrors.OMcreate(11, this, "WatchInfo");
        PRO_oEngine = oEngine;
        PRO_iType = iType;
        PRO_oCb = oCb;
        PRO_sUpdateRq = sUpdateRq;
        PRO_sUpdateCancelRq = sUpdateCancelRq;
        PRO_oContext = oContext;
        PRO_bTimeOut = bTimeOut;
        PRO_bNotifyFlash = bFlash;
        PRO_lFlashInterval = lFlashInterval;
        PRO_bEnabled = bEnabled;
        PRO_bActivated = bActivated;
    }

    /// <summary>
    /// Error 6 unless there is one data entry for each field.
    /// </summary>
    private OMField[] keySet(int[] aiFlds, string[] asData)
    {
        if (aiFlds.Length != asData.Length)
            throw OMErrors.OMcreate(6, this, "WatchInfo");
        OMField[] aFlds = new OMField[aiFlds.Length];
        for (int i = 0; i < aFlds.Length; i++)
            aFlds[i] = new OMField(aiFlds[i], asData[i]);
        return aFlds;
    }

    public int getType()
    {
        return PRO_iType;
    }

    public OMRequest getRqObj()
    {
        return PRO_oRequest;
    }

    public RqInfo getRqInfo()
    {
        return PRO_oRqInfo;
    }

    public bool isActivated()
    {
        return PRO_bActivated;
    }

    public bool isEnabled()
    {
        return PRO_bEnabled;
    }

    public bool isPolled()
    {
        return PRO_bPolled;
    }

    public void activate()
    {
        PRO_bActivated = true;
    }

    public void enable()
    {
        PRO_bEnabled = true;
    }

    public void disable()
    {
        PRO_bEnabled = false;
    }

    /// <summary>
    /// Updates are kept and delivered by the engine's poll timer, the latest one each tick.
    /// </summary>
    public void setPolled()
    {
        PRO_bPolled = true;
    }

    public void setAsync()
    {
        PRO_bPolled = false;
        PRO_oPolledNM = null;
    }

    public void enableFlash()
    {
        PRO_bNotifyFlash = true;
    }

    public void disableFlash()
    {
        PRO_bNotifyFlash = false;
    }

    /// <summary>
    /// The image request: the request name, then the fields of each of the watch's key sets.
    /// </summary>
    public OMNM buildImageRq()
    {
        OMNM oNM = new OMNM();
        oNM.OMaddData(0, PRO_oRqInfo.PRO_sRqName);
        foreach (OMField[] aFlds in PRO_oKeysList)
            oNM.OMaddFields(aFlds);
        return oNM;
    }

    /// <summary>
    /// The image request for the keys asKeys of oRqInfo; a null key is sent as a field with no
    /// value.
    /// </summary>
    public OMNM buildImageRq(RqInfo oRqInfo, string[] asKeys)
    {
        OMNM oNM = new OMNM();
        oNM.OMaddData(0, oRqInfo.PRO_sRqName);
        oNM.OMaddFields(keySet(oRqInfo.getKeys(), asKeys));
        return oNM;
    }

    /// <summary>
    /// One subscribe NM for each key set the watch takes updates on.
    /// </summary>
    public OMMessage buildUpdatesRq()
    {
        OMMessage oMsg = new OMMessage();
        foreach (OMField[] aFlds in getUpdateKeys())
            oMsg.OMappendMsg(updateRq(PRO_sUpdateRq, aFlds));
        return oMsg;
    }

    /// <summary>
    /// One unsubscribe NM for each key set the watch took updates on that oSubs no longer
    /// holds; empty when other watches still use them all.
    /// </summary>
    public OMMessage buildCancelUpdatesRq(OMSubscriptions oSubs)
    {
        OMMessage oMsg = new OMMessage();
        foreach (OMField[] aFlds in getUpdateKeys())
        {
            if (oSubs.OMfind(aFlds) == null)
                oMsg.OMappendMsg(updateRq(PRO_sUpdateCancelRq, aFlds));
        }
        return oMsg;
    }

    public OMMessage buildExpandedUpdateRq(OMField[] aFlds)
    {
        return updateRq(PRO_sUpdateRq, aFlds);
    }

    public OMMessage buildContractedUpdateRq(OMField[] aFlds)
    {
        return updateRq(PRO_sUpdateCancelRq, aFlds);
    }

    /// <summary>
    /// Adds a key set to the image; false if the watch already has it.
    /// </summary>
    public bool expandKeys(OMField[] aFlds, OMSubscriptions oSubs)
    {
        if (indexOf(PRO_oKeysList, aFlds) >= 0)
            return false;
        PRO_oKeysList.Add(aFlds);
        return true;
    }

    public bool contractKeys(OMField[] aFlds)
    {
        int iIdx = indexOf(PRO_oKeysList, aFlds);
        if (iIdx < 0)
            return false;
        PRO_oKeysList.RemoveAt(iIdx);
        return true;
    }

    /// <summary>
    /// Adds a key set to the updates; false if the watch already has it.
    /// </summary>
    public bool expandSub(OMField[] aFlds, OMSubscriptions oSubs)
    {
        if (PRO_oFldsList == null)
            PRO_oFldsList = new ArrayList();
        if (indexOf(PRO_oFldsList, aFlds) >= 0)
            return false;
        PRO_oFldsList.Add(aFlds);
        return true;
    }

    public bool contractSub(OMField[] aFlds)
    {
        int iIdx = indexOf(PRO_oFldsList, aFlds);
        if (iIdx < 0)
            return false;
        PRO_oFldsList.RemoveAt(iIdx);
        return true;
    }

    /// <summary>
    /// The image request is rebuilt over the key sets the watch now has, so a later refresh
    /// asks for all of them.
    /// </summary>
    public void expandImage(OMField[] aFlds)
    {
        PRO_oRequest.OMsetRqNM(buildImageRq());
    }

    public void contractImage(OMField[] aFlds)
    {
        PRO_oRequest.OMsetRqNM(buildImageRq());
    }

    /// <summary>
    /// Error 7 if the filter is not attached to this watch.
    /// </summary>
    public void detachFilter(FilterInfo oFilter)
    {
        if (!oFilter.PRO_oWatchList.Contains(this))
            throw OMErrors.OMcreate(7, this, "detachFilter");
        oFilter.PRO_oWatchList.Remove(this);
        oFilter.PRO_iAssocWatches--;
        PRO_iFilters--;
    }

    public void notifyImage(OMNM oNM)
    {
        if (!PRO_bEnabled || PRO_bDeleted)
            return;
        PRO_lImages++;
        PRO_oCb.notify(oNM, ZenberixStreamEngine.IMAGE_CB, this, PRO_oContext);
    }

    /// <summary>
    /// An update with the engine's sequence number lSeqNum. It is dropped when one of the
    /// watch's filters matched it (the filter marks the watch with that number), kept for the
    /// poll timer when the watch is polled, and delivered otherwise.
    /// </summary>
    public void notifyAsync(OMNM oNM, long lSeqNum)
    {
        if (PRO_bDeleted || (PRO_iFilters > 0 && PRO_lLastProcSeqNum == lSeqNum))
            return;
        if (PRO_bPolled)
        {
            PRO_oPolledNM = oNM;
            return;
        }
        if (!PRO_bEnabled)
            return;
        PRO_lUpdates++;
        PRO_oCb.notify(oNM, ZenberixStreamEngine.UPDATE_CB, this, PRO_oContext);
    }

    public void notifyFlashOn(OMNM oNM)
    {
        PRO_bFlashState = true;
        PRO_oFlasher.change();
        if (!PRO_bEnabled)
            return;
        PRO_lFlashes++;
        PRO_oCb.notify(oNM, ZenberixStreamEngine.FLASH_ON_CB, this, PRO_oContext);
    }

    internal void notifyFlashOff()
    {
        PRO_bFlashState = false;
        if (PRO_bEnabled && !PRO_bDeleted)
            PRO_oCb.notify(null, ZenberixStreamEngine.FLASH_OFF_CB, this, PRO_oContext);
    }

    internal void notifyTimeOut()
    {
        if (!PRO_bEnabled || PRO_bDeleted)
            return;
        PRO_lTimeOuts++;
        PRO_oCb.notify(null, ZenberixStreamEngine.TIMEOUT_CB, this, PRO_oContext);
    }

    /// <summary>
    /// Delivers the update kept since the last poll, if any.
    /// </summary>
    internal void notifyPolled()
    {
        OMNM oNM = PRO_oPolledNM;
        PRO_oPolledNM = null;
        if (oNM == null || !PRO_bEnabled || PRO_bDeleted)
            return;
        PRO_lUpdates++;
        PRO_oCb.notify(oNM, ZenberixStreamEngine.UPDATE_CB, this, PRO_oContext);
    }

    /// <summary>
    /// The key sets the watch takes updates on.
    /// </summary>
    internal IList getUpdateKeys()
    {
        ArrayList oList = new ArrayList();
        if (PRO_iType != WatchCb.IMAGE_ONLY && PRO_oKeysList != null)
            oList.AddRange(PRO_oKeysList);
        if (PRO_oFldsList != null)
            oList.AddRange(PRO_oFldsList);
        return oList;
    }

    public void resetMeters()
    {
        PRO_lImages = PRO_lUpdates = PRO_lTimeOuts = PRO_lFlashes = 0;
    }

    internal void dumpMeters(StringBuilder sb)
    {
        sb.Append("  Images : ").Append(PRO_lImages).Append('\n');
        sb.Append(" Updates : ").Append(PRO_lUpdates).Append('\n');
        sb.Append("Timeouts : ").Append(PRO_lTimeOuts).Append('\n');
        sb.Append(" Flashes : ").Append(PRO_lFlashes).Append('\n');
    }

    /// <summary>
    /// Type, flags and key sets; with bAll also the image request and the meters.
    /// </summary>
    public void dump(StringBuilder sb, bool bAll)
    {
        string[] asTypes = { "unknown", "image", "updates", "image and updates" };
        sb.Append("Type : ").Append(asTypes[PRO_iType]).Append('\n');
        sb.Append("Enabled ").Append(PRO_bEnabled).Append(", activated ").Append(PRO_bActivated).Append(", polled ")
          .Append(PRO_bPolled).Append(", flash ").Append(PRO_bNotifyFlash).Append(", timeout ").Append(PRO_bTimeOut).Append('\n');
        foreach (OMField[] aFlds in PRO_oKeysList ?? new ArrayList())
            sb.Append("Keys : [").Append(string.Join<OMField>(", ", aFlds)).Append("]\n");
        foreach (OMField[] aFlds in PRO_oFldsList ?? new ArrayList())
            sb.Append("Fields : [").Append(string.Join<OMField>(", ", aFlds)).Append("]\n");
        if (!bAll)
            return;
        if (PRO_oRequest != null)
            PRO_oRequest.OMdump(true, sb);
        dumpMeters(sb);
    }

    private OMMessage updateRq(string sRq, OMField[] aFlds)
    {
        OMNM oNM = new OMNM();
        oNM.OMaddData(0, sRq);
        oNM.OMaddFields(aFlds);
        return oNM.OMwriteMsg();
    }

    /// <summary>
    /// Where an equal key set (the same fields, in any order, as the engine's subscriptions
    /// compare them) is in oList, or -1.
    /// </summary>
    private static int indexOf(IList oList, OMField[] aFlds)
    {
        if (oList == null)
            return -1;
        string sKey = OMSubscriptions.keyOf(aFlds);
        for (int i = 0; i < oList.Count; i++)
        {
            if (OMSubscriptions.keyOf((OMField[])oList[i]) == sKey)
                return i;
        }
        return -1;
    }
}

}
