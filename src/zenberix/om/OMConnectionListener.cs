/*
 * Listener contract that receives connection events through statusChange.
 */
namespace com.prideren.zenberix.om
{
internal interface OMConnectionListener
{
    void statusChange (OMConnectionEvent oEvent);
}

}
