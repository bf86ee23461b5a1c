using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// Context of a modify order list. It keeps its own copies of the parameters (null entries,
    /// which modifyOrderList refuses, left out), so a retry or a failure report sees the values as
    /// they were submitted. Redo, after the price data or tick sizes arrive, sends the list again;
    /// if that throws, each order gets a failure report.
    /// </summary>
    internal class ModifyOrderListRqCtx : BaseRqCtx
    {
        protected internal TsConn PRO_oConn;
        protected internal List<ModifyOrderParams> PRO_oList;

        protected internal ModifyOrderListRqCtx(TsConn oConn, ReadOnlyCollection<ModifyOrderParams> oList)
        {
            PRO_oConn = oConn;
            PRO_oList = new List<ModifyOrderParams>();
            if (oList != null)
            {
                foreach (ModifyOrderParams oParams in oList)
                {
                    if (oParams != null)
                    {
                        PRO_oList.Add(new ModifyOrderParams(oParams));
                    }
                }
            }
        }

        protected internal override void redo()
        {
            try
            {
                PRO_oConn.Engine.log("redo REngine::modifyOrderList()", TraceEventType.Information);
                PRO_oConn.modifyOrderList(PRO_oList.AsReadOnly());
            }
            catch (OMException oEx)
            {
                foreach (ModifyOrderParams oParams in PRO_oList)
                {
                    OrderFailureReport oOrderFailure = new OrderFailureReport();
                    oOrderFailure.extract(oParams, true, oEx.OMgetLastError());
                    PRO_oConn.Engine.invokeFailureReportCb(oOrderFailure);
                }
            }
        }
    }
}
