namespace com.prideren.rapi
{
    /// <summary>
    /// Report that the order's trigger was pulled; it carries the common order report fields.
    /// </summary>
    public class OrderTriggerPulledReport : OrderReport
    {
    }
}
