namespace com.prideren.rapi
{
    /// <summary>
    /// Trade correct report: the corrected fill of an order, read as a fill report is.
    /// </summary>
    public class OrderTradeCorrectReport : OrderFillReport
    {
    }
}
