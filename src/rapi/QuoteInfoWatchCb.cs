using com.prideren.zenberix.om;
using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
  /// <summary>
  /// Watch callback for an account's quote lines: each update becomes a quote report. While the
  /// instrument's price data is missing (code 23) it is requested and the message is handled
  /// again once the data arrives.
  /// </summary>
  internal class QuoteInfoWatchCb : BaseWatchCb
  {
    public QuoteInfoWatchCb(BaseConn oConn) : base(oConn)
    {
    }

    protected internal override void protectedNotify(OMNM oNM, int iType, WatchInfo oWatch, object oContext)
    {
      QuoteReport oReport = new QuoteReport();
      try
      {
        oReport.extract(PRO_oEngine, oNM, iType);
      }
      catch (OMException oEx)
      {
        if (oEx.OMgetFirstError() != OMErrors.IDX_PRICE_REFDATA)
        {
          throw;
        }
        PriceRefData oPrd = PRO_oEngine.addPrd(oNM.OMgetDataString(10101, 0), oNM.OMgetDataString(10100, 0));
        OrderTreeElseCtx oElse = new OrderTreeElseCtx(this, oNM, iType, oWatch, oContext);
        PRO_oEngine.priceRefData(new PriceRefDataRqCtx(oElse, oPrd));
        return;
      }
      PRO_oEngine.invokeQuoteCb(oReport);
    }
  }
}
