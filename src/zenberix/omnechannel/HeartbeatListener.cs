/*
 * Receives quietChannel calls that carry a long last-received value, the ZenberixChannel and a
 * context.
 */
using System;

namespace com.prideren.zenberix.omnechannel
{


internal interface HeartbeatListener
{
    void quietChannel (long lLastMsgRcvd, ZenberixChannel oChannel, System.Object oContext); 
}

}
