using System.Collections;
using com.prideren.zenberix.callbacks;
using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{
/// <summary>
/// Runs each time the engine's channel opens: every activated watch is sent again, the
/// subscribe once for each distinct key set, and the image request with its reply state reset
/// and its timeout restarted. This is also what first sends the watches added before start.
/// </summary>
internal class ose_finish_open_callback : OMStdOpenCloseCB
{
    public ose_finish_open_callback()
    {
    }

    public override void OMcall(string sDeviceName, object oContext)
    {
        ZenberixStreamEngine oVE = (ZenberixStreamEngine)oContext;

        lock (oVE)
        {
            if (oVE.stopped() || oVE.cleaned())
            {
                return;
            }

            OMSubscriptions oSent = new OMSubscriptions();
            OMMessage oUpdates = new OMMessage();
            IList oImages = new ArrayList();

            foreach (WatchInfo oWatch in oVE.PRO_oWatches)
            {
                if (!oWatch.isActivated())
                {
                    continue;
                }
                foreach (OMField[] aFlds in oWatch.getUpdateKeys())
                {
                    if (oSent.OMfind(aFlds) == null)
                    {
                        oSent.OMadd(aFlds, oWatch);
                        oUpdates.OMappendMsg(oWatch.buildExpandedUpdateRq(aFlds));
                    }
                }
                if (oWatch.PRO_oRequest != null)
                {
                    oImages.Add(oWatch);
                }
            }

            try
            {
                if (oUpdates.OMgetMsgLen() > 0)
                {
                    oVE.PRO_oChannel.sendRawMsg(oUpdates);
                }
                // refreshImage resets the reply state, restarts the timeout (replacing one still
                // queued from an earlier send) and sends the request; the flash setting is kept.
                foreach (WatchInfo oWatch in oImages)
                {
                    oVE.refreshImage(oWatch, oWatch.PRO_bNotifyFlash);
                }
            }
            catch (OMException e)
            {
                // 11: the connection went down again; the next open sends everything anew.
                if (e.OMgetLastError() != 11)
                {
                    throw;
                }
            }
        }
    }
}

}
