/*
 * Public connection identifiers: zero is Undefined, followed by six named connections.
 */
namespace com.prideren.rapi
{
public enum ConnectionId {
    Undefined     = 0,
    MarketData    = 1,
    TradingSystem = 2,
    History       = 3,
    PnL           = 4,
    Indicator     = 5,
    OrderRelease  = 6
}


}
