namespace com.prideren.rapi
{
    /// <summary>
    /// Report that the order's trigger condition was met; it carries the common order report fields.
    /// </summary>
    public class OrderTriggerReport : OrderReport
    {
    }
}
