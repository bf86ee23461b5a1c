using System.Collections.ObjectModel;
using System.Diagnostics;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// Context of a quote submit. Redo, after the price data or tick sizes of its instruments
    /// arrive, submits the same quotes again; if that throws, a ServiceError alert tells why.
    /// </summary>
    internal class SubmitQuoteRqCtx : BaseRqCtx
    {
        protected internal TsConn PRO_oConn;
        protected internal ReadOnlyCollection<QuoteParams> PRO_oList;

        protected internal SubmitQuoteRqCtx(TsConn oConn, ReadOnlyCollection<QuoteParams> oList)
        {
            PRO_oConn = oConn;
            PRO_oList = oList;
        }

        protected internal override void redo()
        {
            try
            {
                PRO_oConn.Engine.log("redo REngine::sendQuoteList()", TraceEventType.Information);
                PRO_oConn.submitQuote(PRO_oList);
            }
            catch (OMException oEx)
            {
                AlertInfo oInfo = new AlertInfo();
                oInfo.ConnectionId = PRO_oConn.ConnectionId;
                oInfo.AlertType = AlertType.ServiceError;
                oInfo.RpCode = oEx.OMgetLastError();
                oInfo.Message = "REngine::sendQuoteList() redo failed with error " + oInfo.RpCode;
                PRO_oConn.invokeAlertCb(oInfo);
            }
        }
    }
}
