/*
 * Holds what is needed to reissue a modify-order request: the connection and a ModifyOrderParams
 * built from the caller's parameters. redo logs and calls the engine's modifyOrder again. If that
 * throws OMException, the stored parameters become a failure report instead of letting the
 * exception escape.
 */
namespace com.prideren.rapi
{
    using com.prideren.zenberix.om;
    using System.Diagnostics;
    
    internal class ModifyOrderRqCtx : BaseRqCtx
    {
        protected internal BaseConn PRO_oConn = null;
        protected internal ModifyOrderParams PRO_oParams = null;

        protected internal ModifyOrderRqCtx(BaseConn oConn, ModifyOrderParams oParamsIn)
        {
            this.PRO_oConn = oConn;

            this.PRO_oParams = new ModifyOrderParams(oParamsIn);
        }

        protected internal override void redo()
        {
            try
            {
                this.PRO_oConn.Engine.log("redo REngine::modifyOrder()",
                    System.Diagnostics.TraceEventType.Information);

                this.PRO_oConn.Engine.modifyOrder(this.PRO_oParams);
            }
            catch (OMException)
            {
                OrderFailureReport oOrderFailure = new OrderFailureReport();
                // Here the code passed is 0, while the reply path in ModifyOrderRqCb passes the
                // server's code.
                oOrderFailure.extract(this.PRO_oParams, true, 0);
                this.PRO_oConn.Engine.invokeFailureReportCb(oOrderFailure);
            }
        }
    }
} // namespace com.prideren.rapi
