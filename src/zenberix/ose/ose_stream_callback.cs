/*
 * Stream callback for a ZenberixStreamEngine, passed as context, that handles two kinds of
 * incoming OMNM. Replies that carry field 32760 are matched by the last index value to a watch
 * request or to another pending request. A completed watch reply delivers the image, drops any
 * timeout entry and may start a flash, while other requests notify their RqCb and remove their
 * call-out timer. All other messages advance the engine sequence number, stamp watches reached
 * through matching filters, and notify watches matched by the engine subscriptions. Both paths
 * return at once when the engine is stopped or cleaned.
 */
using System;
using System.Collections;
using com.prideren.zenberix.om;
using com.prideren.zenberix.omnechannel;

namespace com.prideren.zenberix.ose
{

class ose_stream_callback : ZenberixChannelRqRpCB {

    /// <summary>
    /// Field number whose last value in a reply gives the key of the pending request.
    /// </summary>
    private const int MNM_INDEX_FIELD = 32760;
    /// <summary>
    /// Error codes read from OMgetLastError: an entry that is already deleted is tolerated, and not
    /// found ends watch handling.
    /// </summary>
    private const int STD_CALLOUT_ERROR_DELETED = 7;
    private const int STD_CALLOUT_ERROR_NOT_FOUND = 11;
    /// <summary>
    /// Tick count of the Unix epoch, subtracted so that handleFlash stores milliseconds since that
    /// epoch.
    /// </summary>
    private const long UNIX_EPOCH_TICKS = 621355968000000000L;
    
	public ose_stream_callback()
	{
	}

    public override void OMhandleResponse(string sDeviceName, string sResponse,
        OMNM oReadNM, object oContext) {

        ZenberixStreamEngine oVE = (ZenberixStreamEngine)oContext;
        OMRequest oRq = null;
        OMRequest oORq = null;

        int iIndex;
        // Replies without field 32760 are ignored entirely; the key comes from the last
        // occurrence, so with three index values position 2 is read.
        if (((iIndex = oReadNM.OMgetFieldCount(MNM_INDEX_FIELD)) > 0)) {
            String sIndex = oReadNM.OMgetDataString(MNM_INDEX_FIELD, iIndex-1);
    
            // This is checked after reading the index but before any lookup, so a stopped or
            // cleaned engine drops the reply.
            if (oVE.stopped () || oVE.cleaned ()) {
                return;
            }

            // Watch requests take precedence: the other-request table is consulted only when the
            // watch lookup yields null.
            if ((oRq = (OMRequest) oVE.PRO_oWatchRqs[sIndex]) == null) {
                oORq = (OMRequest) oVE.PRO_oOtherRqs[sIndex];
            }

            /* watch rpmsg*/
            if (oRq != null) {
                // Only a reply the request accepts is processed, and a watch acts only once
                // OMisDone reports the request complete.
                if (oRq.OMconsume (oReadNM) == true) {
                    if (oRq.OMisDone()) { 

                        // The request context is the WatchInfo, and it receives the image before
                        // any cleanup.
                        WatchInfo oInfo = (WatchInfo) oRq.OMgetContext ();
                        oInfo.notifyImage (oReadNM);

                        // Image notification may delete the watch, in which case the timeout
                        // cleanup and the flash are both skipped.
                        if (oInfo.PRO_bDeleted) {
                            return;
                        }

                        // A watch with a timeout has its request removed from the call-out once
                        // the image arrives; not found ends handling without a flash, already
                        // deleted falls through, and any other error propagates.
                        if (oInfo.PRO_bTimeOut) {
                            try {
                                oVE.PRO_oCallOut.OMdelete (oInfo.PRO_oRequest);
                            } catch (OMException e) {
                                int iErr = e.OMgetLastError();
                                if (iErr == STD_CALLOUT_ERROR_NOT_FOUND) {
                                    return;
                                } else if (iErr != STD_CALLOUT_ERROR_DELETED) {
                                    throw e;
                                }

                            }
                        }

                        if (oInfo.PRO_bNotifyFlash) {
                            handleFlash (oVE, oReadNM, oInfo);
                        }
                    }
                }
            }               
            /* Non-Watch rpmsgs */
            else if (oORq != null) {
                // A non-watch request notifies its RqCb either when it completes or on every
                // accepted reply if it does not store replies.
                if (oORq.OMconsume (oReadNM)) {
                    if ((oORq.OMisDone()) || 
                        !oORq.OMstoringRpMsgs()) {

                        // The callback is found by request id in PRO_oOtherCbs; any exception from
                        // notify, including one caused by a missing entry, is swallowed so that
                        // timer cleanup still runs.
                        RqCb oCb = (RqCb)oVE.PRO_oOtherCbs [oORq.OMgetId()];
                        try {
                            // Does not handle null
                            oCb.notify (oORq, oReadNM, oORq.OMgetContext());
                        }  catch (System.Exception) {
                        }
                        
                        // Only requests with a positive timeout are removed from the call-out; an
                        // already deleted entry is tolerated and other errors propagate.
                        if (oORq.OMgetTimeOut() > 0) {
                            try {
                                oVE.PRO_oCallOut.OMdelete (oORq);
                            } catch (OMException e) {
                                int iErr = e.OMgetLastError();
                                if (iErr != STD_CALLOUT_ERROR_DELETED) {
                                    throw e;
                                }
                            }
                        }
        
                    }
                }
                
            }
        }
    }
    
    public override void OMhandleElse(string sDeviceName, OMNM oReadNM,
        object oContext) {

        ZenberixStreamEngine oVE = (ZenberixStreamEngine) oContext;

        if (oVE.stopped () || oVE.cleaned ()) {
            return;
        }

        // Each message advances the sequence number by one before matching, so every watch stamped
        // or notified for this message sees the same value.
        oVE.PRO_lSeqNum++;

        /* Process filters */
        if (oVE.PRO_oFilters.Count > 0) {
            IList oMatches;
            OMSubscriptions oSubs = oVE.PRO_oFilterSubs;
            // The lock covers only OMmatch, and the matched lists are walked after it is released.
            lock(oSubs)
            {
                oMatches = oVE.PRO_oFilterSubs.OMmatch(oReadNM);
            }

            for (int i = 0, m = oMatches.Count; i < m; ++i) {
                IList oFilterList = (IList)oMatches[i];
                for (int j = 0, n = oFilterList.Count; j < n; ++j) {
                    FilterInfo oFilter = (FilterInfo)oFilterList[j];
                    IList oWatchList = oFilter.PRO_oWatchList;
                    for (int k = 0, l = oWatchList.Count; k < l; ++k) {
                        WatchInfo oWatch = (WatchInfo) oWatchList[k];
                        oWatch.PRO_lLastProcSeqNum = oVE.PRO_lSeqNum;
                    }                    
                }
            }
        }

        OMSubscriptions oWatchSubs = oVE.PRO_oSubs;
        IList oWatches;
        // As with the filters, only the match runs under the lock on the subscription set.
        lock(oWatchSubs)
        {
            oWatches = oVE.PRO_oSubs.OMmatch(oReadNM);
        }
            
        // Each matched entry is a list of WatchInfo, and every watch in it goes through
        // notifyWatch.
        for (int i = 0; i < oWatches.Count; i++) {
            IList oWatchList = (IList) oWatches[i];

            for (int j = 0, n = oWatchList.Count; j < n; ++j){
                notifyWatch (oVE, (WatchInfo) oWatchList[j] , oReadNM);

            }
        }
        
    }

    /// <summary>
    /// Delivers the update tagged with the current sequence number, then starts a flash unless the
    /// notification deleted the watch.
    /// </summary>
    protected void notifyWatch (ZenberixStreamEngine oVE, WatchInfo oWatch, OMNM oReadNM) {
        oWatch.notifyAsync(oReadNM, oVE.PRO_lSeqNum);

        if (oWatch.PRO_bDeleted) {
            return;
        }

        if (oWatch.PRO_bNotifyFlash) {
            handleFlash (oVE, oReadNM, oWatch);
        }
    }

    /// <summary>
    /// Starts a flash only when the watch is not already flashing: it calls notifyFlashOn,
    /// schedules the watch's Flasher in the call-out with PRO_lFlashInterval, and records the time;
    /// a flashing watch is left unchanged.
    /// </summary>
    protected virtual void handleFlash (ZenberixStreamEngine oVE, OMNM oReadNM, WatchInfo oWatch) {
        if (oWatch.PRO_bFlashState == false)  {            
            oWatch.notifyFlashOn (oReadNM);

            if (!oWatch.PRO_bDeleted) {
                oVE.PRO_oCallOut.OMinsert (oWatch.PRO_oFlasher, oWatch, false,
                    oWatch.PRO_lFlashInterval);
                // Worked example: UtcNow ticks exceeding the epoch by 15,000,000,000,000,000
                // divided by 10,000 ticks per millisecond gives 1,500,000,000,000 ms.
                oWatch.PRO_lLastMsg = (DateTime.UtcNow.Ticks - UNIX_EPOCH_TICKS) / TimeSpan.TicksPerMillisecond;
            }
        }
    }
}


}
