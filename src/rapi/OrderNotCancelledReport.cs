namespace com.prideren.rapi
{
    /// <summary>
    /// Report that a cancel request was refused; it carries the common order report fields.
    /// </summary>
    public class OrderNotCancelledReport : OrderReport
    {
    }
}
