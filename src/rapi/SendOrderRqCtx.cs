using System.Collections.ObjectModel;
using System.Diagnostics;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// An order submit put aside while the price data or tick sizes of its instruments are
    /// fetched. Redo submits the same orders again; if that throws, each order gets a failure
    /// report.
    /// </summary>
    internal class SendOrderRqCtx : BaseRqCtx
    {
        protected internal TsConn PRO_oConn;
        protected internal string PRO_sRq;
        protected internal string PRO_sOrderOpType;
        protected internal bool PRO_bAcctOnce;
        protected internal ReadOnlyCollection<OrderParams> PRO_oList;

        protected internal SendOrderRqCtx(TsConn oConn, string sRq, string sOrderOpType,
            bool bAcctOnce, ReadOnlyCollection<OrderParams> oList)
        {
            PRO_oConn = oConn;
            PRO_sRq = sRq;
            PRO_sOrderOpType = sOrderOpType;
            PRO_bAcctOnce = bAcctOnce;
            PRO_oList = oList;
        }

        protected internal override void redo()
        {
            try
            {
                PRO_oConn.Engine.log("redo REngine::sendOrder()", TraceEventType.Information);
                PRO_oConn.submitOrder(PRO_sRq, PRO_sOrderOpType, PRO_bAcctOnce, PRO_oList);
            }
            catch (OMException oEx)
            {
                foreach (OrderParams oParams in PRO_oList)
                {
                    OrderFailureReport oOrderFailure = new OrderFailureReport();
                    oOrderFailure.extract(oParams, true, oEx.OMgetLastError());
                    PRO_oConn.Engine.invokeFailureReportCb(oOrderFailure);
                }
            }
        }
    }
}
