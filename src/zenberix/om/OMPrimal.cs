namespace com.prideren.zenberix.om
{
/// <summary>
/// Root class of the framework's engine objects.
/// </summary>
internal class OMPrimal
{
    public OMPrimal()
    {
    }
}

}
