using com.prideren.zenberix.om;

namespace com.prideren.zenberix.callbacks
{
/// <summary>
/// Base of the hooks a channel runs when it opens or starts to close; they are found by name
/// in the callbacks encyclopaedia.
/// </summary>
internal abstract class OMStdOpenCloseCB : OMOpenCloseCallback
{
    public abstract void OMcall(string sDeviceName, object oContext);
}

}
