/*
 * Handles the reply to a release-wave request. On a non-success code it sends one failure report
 * per ClientOrderID in the original request message, and it always removes the request.
 */
namespace com.prideren.rapi
{
    using com.prideren.zenberix.om;

    internal class ReleaseWaveRqCb : BaseRqCb
    {
        public ReleaseWaveRqCb(BaseConn oConn) : base(oConn)
        {
        }

        protected override void prepareForRp(OMRequest oRq, OMNM oNM, object oContext)
        {
        }

        protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
        {
            if(iRpCode != OMErrors.OM_SUCCESS)
            {
                OMNM oRqNM = oRq.OMgetRqNM();
                // Reports are indexed by field position, so three ClientOrderID fields yield
                // reports for indexes 0, 1 and 2.
                int iCount = oRqNM.OMgetFieldCount(OMTags.ClientOrderID);
                for (int i = 0; i < iCount; i++)
                {
                    OrderFailureReport oOrderFailure = new OrderFailureReport();
                    oOrderFailure.extract(base.PRO_oEngine, oRq, i, iRpCode);
                    base.PRO_oConn.Engine.invokeFailureReportCb(oOrderFailure);
                }
            }
            removeRq(oRq);
        }

        protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
        {
        }
    }
} // namespace com.prideren.rapi
