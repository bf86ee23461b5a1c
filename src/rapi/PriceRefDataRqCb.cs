using System;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// Reply of "mrv_refdata" for one instrument (the request context is its PriceRefData): the
    /// row gives the price factors and the tick size type. A non-zero reply code leaves the entry
    /// without factors and raises a ServiceError alert naming the instrument. Either way the
    /// entry is then replied, and the engine runs the waits that are complete.
    /// </summary>
    internal class PriceRefDataRqCb : BaseRqCb
    {
        public PriceRefDataRqCb(BaseConn oConn) : base(oConn)
        {
        }

        protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
        {
            ((PriceRefData)oContext).extract(oNM);
        }

        protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
        {
            PriceRefData oPrd = (PriceRefData)oContext;

            if (iRpCode != 0)
            {
                oPrd.PRO_dFtoqPrice = Double.NaN;
                oPrd.PRO_dQtofPrice = Double.NaN;
                processServiceError(oRq, iRpCode);
            }
            oPrd.PRO_iRpCode = iRpCode;
            removeRq(oRq);

            PRO_oEngine.prdReplied(oPrd);
        }
    }
}
