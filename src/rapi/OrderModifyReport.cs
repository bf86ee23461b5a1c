namespace com.prideren.rapi
{
    /// <summary>
    /// Report that the order was modified; it carries the common order report fields.
    /// </summary>
    public class OrderModifyReport : OrderReport
    {
    }
}
