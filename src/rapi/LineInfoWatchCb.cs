/*
 * Handles order-line notifications. When a notification has no ORDER_TREE_FIELD_ACTION rows and
 * its line state is complete, modify-failed or cancel-failed, a failure report is passed to the
 * engine first. A LineInfo is then built from the same notification and handed to the line-update
 * callback. If building it fails only for missing price reference data, the handler requests that
 * data with a context carrying the notification, and returns without an update.
 */
using System;
using System.Collections.Generic;

using com.prideren.zenberix.om;
using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
  internal class LineInfoWatchCb : BaseWatchCb
  {
    public LineInfoWatchCb(BaseConn oConn) : base(oConn)
    {
    }

    protected internal override void protectedNotify(OMNM oNM, int iType, WatchInfo oWatch, object oContext)
    {
      OrderFailureReport oReport = null;

      string sStatus = null;

      int iRows = 0;

      iRows = oNM.OMgetFieldCount(Consts.ORDER_TREE_FIELD_ACTION);
      if (iRows <= 0)
      {
        sStatus = oNM.OMgetDataString(Consts.ORDER_LINE_STATE, 0);
        if (String.IsNullOrEmpty(sStatus))
        {
          return;
        }
        if (sStatus == com.prideren.rapi.Constants.LINE_STATUS_COMPLETE ||
          sStatus == com.prideren.rapi.Constants.LINE_STATUS_MODIFY_FAILED ||
          sStatus == com.prideren.rapi.Constants.LINE_STATUS_CANCEL_FAILED)
        {
          // invoke OrderFailureReportCb 
          try
          {
            oReport = new OrderFailureReport();
            oReport.extract(PRO_oEngine, oNM, iType);
            PRO_oEngine.invokeFailureReportCb(oReport);
            oReport = null;
          }
          catch (OMException oEx)
          {
            // Errors building or delivering the failure report are dropped after reading the first
            // error code, so the line update below still runs.
            oEx.OMgetFirstError();
          }
        }
      }
      LineInfo oLine = new LineInfo();
      try
      {
        oLine.extract(PRO_oEngine, oNM, iType);
      }
      catch (OMException oEx)
      {
        int iCode = oEx.OMgetFirstError();
        if (iCode == OMErrors.IDX_PRICE_REFDATA)
        {
          PriceRefData oPrd = null;
          PriceRefData oTrigPrd = null;

          Dictionary<string, PriceRefData> oMap = new Dictionary<string, PriceRefData>();

          string sExch = oNM.OMgetDataString(Consts.ORDER_TREE_EXCHANGE, 0);
          string sSym  = oNM.OMgetDataString(Consts.ORDER_TREE_INSTR_ID, 0);
          if (!String.IsNullOrEmpty(sExch) && !String.IsNullOrEmpty(sSym))
          {
            oPrd = PRO_oEngine.addPrd(sExch, sSym);
          }
          if (oPrd != null)
          {
            oMap.Add(oPrd.PRO_sKey, oPrd);
          }
          string sTExch = oNM.OMgetDataString(Consts.ORDER_TREE_TRIG_EXCHANGE, 0);
          string sTSym = oNM.OMgetDataString(Consts.ORDER_TREE_TRIG_INSTR_ID, 0);
          if (!String.IsNullOrEmpty(sTExch) && !String.IsNullOrEmpty(sTSym))
          {
            oTrigPrd = PRO_oEngine.addPrd(sTExch, sTSym);
          }
          if (oTrigPrd != null)
          {
            // The indexer is used instead of Add so a trigger instrument with the same key as the
            // order instrument replaces the entry rather than throwing on a duplicate key.
            oMap[oTrigPrd.PRO_sKey] = oTrigPrd;
          }

          if (oMap.Count > 0)
          {
            OrderTreeElseCtx oElse = new OrderTreeElseCtx(this, oNM, iType, oWatch, oContext);
            PriceRefDataRqCtx oPrdCtx = new PriceRefDataRqCtx(oElse, oMap);
            PRO_oEngine.priceRefData(oPrdCtx);
          }
          return;
        }
        else
        {
          // Any error code other than IDX_PRICE_REFDATA is rethrown with its original stack, and
          // no line update is sent.
          throw;
        }
      }

      PRO_oEngine.invokeLineUpdateCb(oLine);
    }
  }
}
