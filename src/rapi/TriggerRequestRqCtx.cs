/*
 * Keeps what is needed to resend a trigger request: the connection and private copies of the
 * orders. redo calls the engine's releaseHeldOrders with those copies. If that throws OMException,
 * each order becomes a failure report instead.
 */
namespace com.prideren.rapi
{
    using com.prideren.zenberix.om;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    internal class TriggerRequestRqCtx : BaseRqCtx
    {
        protected internal BaseConn             PRO_oConn   = null;
        protected internal List<ReleaseOrderParams> PRO_oList = null;

        protected internal TriggerRequestRqCtx(BaseConn oConn, ReadOnlyCollection<ReleaseOrderParams> oList)
        {
            this.PRO_oConn = oConn;

            // Each order is copied through the ReleaseOrderParams copy constructor, so later
            // changes the caller makes to its own objects do not reach this list. A null list
            // throws at oList.Count.
            this.PRO_oList = new List<ReleaseOrderParams>(oList.Count);

            foreach (ReleaseOrderParams oOrig in oList)
            {
                ReleaseOrderParams oCopy = new ReleaseOrderParams(oOrig);
                this.PRO_oList.Add(oCopy);
            }
        }

        protected internal override void redo()
        {
            try
            {
                this.PRO_oConn.Engine.log("redo REngine::releaseHeldOrders()",
                    System.Diagnostics.TraceEventType.Information);

                PRO_oConn.Engine.releaseHeldOrders(this.PRO_oList.AsReadOnly());
            }
            catch (OMException)
            {
                foreach(ReleaseOrderParams oParams in PRO_oList)
                {
                    OrderFailureReport oOrderFailure = new OrderFailureReport();
                    oOrderFailure.extract(oParams, true, 0);
                    this.PRO_oConn.Engine.invokeFailureReportCb(oOrderFailure);
                }
            }
        }
    }
} // namespace com.prideren.rapi
