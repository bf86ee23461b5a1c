namespace com.prideren.zenberix.om
{
internal interface OMCallback {
}

/// <summary>
/// Type codes for callbacks, so a receiver can check which kind it was given.
/// </summary>
internal struct OMCallback_Fields {
    /* callback types so user can sanity check on the cb */
    public const int CONNECTOR_CALLBACK  = 1;
    public const int TIMER_CALLBACK      = 2;
    public const int STREAM_CALLBACK     = 3;
    public const int NM_CALLBACK         = 4;
    public const int OPEN_CLOSE_CALLBACK = 5;
}

}
