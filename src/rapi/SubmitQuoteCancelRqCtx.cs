using System.Collections.ObjectModel;
using System.Diagnostics;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// Context of a quote cancel. Redo, after the price data or tick sizes of its instruments
    /// arrive, sends the same cancels again; if that throws, a ServiceError alert tells why.
    /// </summary>
    internal class SubmitQuoteCancelRqCtx : BaseRqCtx
    {
        protected internal TsConn PRO_oConn;
        protected internal ReadOnlyCollection<QuoteCancelParams> PRO_oList;

        protected internal SubmitQuoteCancelRqCtx(TsConn oConn, ReadOnlyCollection<QuoteCancelParams> oList)
        {
            PRO_oConn = oConn;
            PRO_oList = oList;
        }

        protected internal override void redo()
        {
            try
            {
                PRO_oConn.Engine.log("redo REngine::cancelQuoteList()", TraceEventType.Information);
                PRO_oConn.submitQuoteCancel(PRO_oList);
            }
            catch (OMException oEx)
            {
                AlertInfo oInfo = new AlertInfo();
                oInfo.ConnectionId = PRO_oConn.ConnectionId;
                oInfo.AlertType = AlertType.ServiceError;
                oInfo.RpCode = oEx.OMgetLastError();
                oInfo.Message = "REngine::cancelQuoteList() redo failed with error " + oInfo.RpCode;
                PRO_oConn.invokeAlertCb(oInfo);
            }
        }
    }
}
