using System.Diagnostics;

using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
    /// <summary>
    /// The command listener of one connection's engine: the quiet mode the server turns on or off
    /// (the engine's enable_quiet_mode / disable_quiet_mode pages) is logged by the REngine.
    /// </summary>
    internal class CmdListener : CmdCb
    {
        public CmdListener(BaseConn oConn)
        {
            PRI_oConn = oConn;
        }

        public void notify(int iCmd, object oContext)
        {
            PRI_oConn.Engine.log("CmdListener::notify() : quiet mode " +
                                 (iCmd == ZenberixStreamEngine.ENABLE_QUIET_MODE ? "enabled" : "disabled") +
                                 " (" + PRI_oConn.ConnectionId + ")", TraceEventType.Information);
        }

        private BaseConn PRI_oConn;
    }
}
