namespace com.prideren.rapi
{
    /// <summary>
    /// Report that a modify request was refused; it carries the common order report fields.
    /// </summary>
    public class OrderNotModifiedReport : OrderReport
    {
    }
}
