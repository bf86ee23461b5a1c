using com.prideren.zenberix.omnechannel;

namespace com.prideren.rapi
{
    /// <summary>
    /// The heartbeat listener of one connection: a quiet channel is handed on to the connection,
    /// which raises the QuietHeartbeat alert.
    /// </summary>
    internal class Stethoscope : HeartbeatListener
    {
        public Stethoscope(BaseConn oConn)
        {
            PRI_oConn = oConn;
        }

        public void quietChannel(long lLastMsgRcvd, ZenberixChannel oChannel, object oContext)
        {
            PRI_oConn.quietChannel(lLastMsgRcvd, oChannel, oContext);
        }

        private BaseConn PRI_oConn;
    }
}
