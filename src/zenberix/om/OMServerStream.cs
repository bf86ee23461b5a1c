namespace com.prideren.zenberix.om
{
/// <summary>
/// The server side stream a connector hands to its OMConnectorCallback.
/// </summary>
internal class OMServerStream
{
}

}
