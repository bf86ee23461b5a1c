/*
 * Public enumeration of alert kinds numbered 0 to 11, with Undefined as zero, covering connection,
 * login, heartbeat, trading and shutdown.
 */
namespace com.prideren.rapi
{
public enum AlertType {
    Undefined = 0,
    ConnectionOpened  = 1,
    ConnectionClosed  = 2,
    ConnectionBroken  = 3,
    LoginComplete     = 4,
    LoginFailed       = 5,
    ServiceError      = 6,
    ForcedLogout      = 7,
    QuietHeartbeat    = 8,
    TradingDisabled   = 9,
    TradingEnabled    = 10,
    ShutdownSignal    = 11
}

}
