/*
 * Reports failures of a trigger request for released orders. processRp handles the final reply: on
 * a non-zero code, every order in the request context gets its own failure report with the code
 * and its description, and then the request is removed. processRqHndl looks at each intermediate
 * message and, when its status is non-zero, reports only the order whose number the message names.
 */
namespace com.prideren.rapi
{
    using com.prideren.zenberix.om;
    using System;
    using System.Text;

    internal class TriggerRequestRqCb : BaseRqCb
    {
        public TriggerRequestRqCb(BaseConn oConn) : base(oConn)
        {
        }

        protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, Int32 iRpCode)
        {
            // Without a context, no reports are sent and removeRq is not called.
            if (null == oContext)
            {
                return;
            }

            TriggerRequestRqCtx oRqCtx = (TriggerRequestRqCtx)oContext;

            if(iRpCode != 0)
            {
                StringBuilder msg = new StringBuilder();
                // The text is built once and shared by all reports, and each report also carries
                // the order's own context, looked up by order number.
                msg.AppendFormat("REngine::releaseHeldOrders() failed with error {0} ({1})",
                    iRpCode, OMErrors.OMgetErrorDesc(iRpCode));
                foreach(ReleaseOrderParams oParams in oRqCtx.PRO_oList)
                {
                    // Each order gets a report of its own, which the application may keep.
                    OrderFailureReport oOrderFailure = new OrderFailureReport();
                    oOrderFailure.OrderNum = oParams.OrderNum;
                    oOrderFailure.Symbol = oParams.Symbol;
                    oOrderFailure.Exchange = oParams.Exchange;
                    oOrderFailure.PriceToFill = oParams.Price;
                    oOrderFailure.OrderDuration = oParams.Duration;
                    oOrderFailure.Text = msg.ToString();
                    oOrderFailure.Context = base.PRO_oEngine.getOrderContext(oOrderFailure.OrderNum);
                    base.PRO_oEngine.invokeFailureReportCb(oOrderFailure);
                }
            }
            removeRq(oRq);
        }

        protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
        {
            if (oContext == null)
            {
                return;
            }

            TriggerRequestRqCtx oRqCtx = (TriggerRequestRqCtx)oContext;

            // An empty status counts as success, while a value that does not parse as an integer
            // becomes OM_UNEXPECTED_FIELD_TYPE and is reported as a failure.
            String sRpCode = oNM.OMgetDataString(OMTags.RqStatus, 0);

            int iRpCode;
            if(String.IsNullOrEmpty(sRpCode))
            {
                // The server must have sent us rMsgSummary instead. Trust that.
                iRpCode = 0;
            }
            else if(!Utils.TryParseInt32(sRpCode, out iRpCode))
            {
                iRpCode = OMErrors.OM_UNEXPECTED_FIELD_TYPE;
            }

            if(iRpCode != 0)
            {
                // A failed message without an order number produces no report.
                String sOrderNum = oNM.OMgetDataString(OMTags.ClientOrderID, 0);
                if (string.IsNullOrEmpty(sOrderNum))
                {
                    return;
                }

                // Order numbers are compared exactly, and the break means only the first matching
                // order is reported, so two orders sharing one number yield one report.
                foreach (ReleaseOrderParams oParams in oRqCtx.PRO_oList)
                {
                    if(sOrderNum == oParams.OrderNum)
                    {
                        OrderFailureReport oOrderFailure = new OrderFailureReport();
                        StringBuilder msg = new StringBuilder();
                        msg.AppendFormat("REngine::releaseHeldOrders() failed with error {0} ({1})",
                            iRpCode, OMErrors.OMgetErrorDesc(iRpCode));
                        oOrderFailure.OrderNum = oParams.OrderNum;
                        oOrderFailure.Symbol = oParams.Symbol;
                        oOrderFailure.Exchange = oParams.Exchange;
                        oOrderFailure.PriceToFill = oParams.Price;
                        oOrderFailure.OrderDuration = oParams.Duration;
                        oOrderFailure.Text = msg.ToString();
                        oOrderFailure.Context = base.PRO_oEngine.getOrderContext(oOrderFailure.OrderNum);
                        base.PRO_oEngine.invokeFailureReportCb(oOrderFailure);
                        break;
                    }
                }
            }
        }
    }
} // namespace com.prideren.rapi
