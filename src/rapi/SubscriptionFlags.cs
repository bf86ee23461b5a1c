/*
 * Bit flags that select which data kinds a subscription carries; each named member is one bit from
 * 0x0001 to 0x4000, so members can be combined.
 */
using System;

namespace com.prideren.rapi
{


[Flags]
public enum SubscriptionFlags
{
    None            = 0x0000,
    Prints          = 0x0001,
    Quotes          = 0x0002,
    Best            = 0x0004,
    Close           = 0x0008,
    PrintsCond      = 0x0010,
    Settlement      = 0x0020,
    Open            = 0x0040,
    MarketMode      = 0x0080,
    HighLow         = 0x0100,
    TradeVolume     = 0x0200,
    ClosingIndicator= 0x0400,
    OpeningIndicator= 0x0800,
    OpenInterest    = 0x1000,
    RefData         = 0x2000,
    MidPrice        = 0x4000,
    /// <summary>
    /// 0x7fff is the OR of all fifteen single bits 0x0001 through 0x4000.
    /// </summary>
    All             = 0x7fff
}

}
