/*
 * Handles the reply to a modify-order request. On a non-success code it turns the request's stored
 * parameters into one failure report and passes it to the engine's failure callback. It then
 * removes the request.
 */
namespace com.prideren.rapi
{
    using com.prideren.zenberix.om;
    using System;

    internal class ModifyOrderRqCb : BaseRqCb
    {
        public ModifyOrderRqCb(BaseConn oConn) : base(oConn)
        {
        }

        protected override void prepareForRp(OMRequest oRq, OMNM oNM, object oContext)
        {
        }

        protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, Int32 iRpCode)
        {
            // Without a context, nothing is reported and removeRq is not reached.
            if (null == oContext)
            {
                return;
            }
            ModifyOrderRqCtx oRqCtx = (ModifyOrderRqCtx)oContext;

            if (iRpCode != OMErrors.OM_SUCCESS)
            {
                OrderFailureReport oOrderFailure = new OrderFailureReport();
                oOrderFailure.extract(oRqCtx.PRO_oParams, false, iRpCode);
                base.PRO_oConn.Engine.invokeFailureReportCb(oOrderFailure);
            }

            removeRq(oRq);
        }

        protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
        {
        }
    }
} // namespace com.prideren.rapi
