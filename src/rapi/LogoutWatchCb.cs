/*
 * Handles a logout watch notification by calling the connection's forcedLogout, whatever message,
 * type, watch or context arrives.
 */
using com.prideren.zenberix.om;
using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
	internal class LogoutWatchCb : BaseWatchCb
	{
		#region Construction
		public LogoutWatchCb(BaseConn oConn) : base(oConn) { }
		#endregion

		#region Members
		protected internal override void protectedNotify(OMNM oNM, int iType, WatchInfo oWatch, object oContext)
		{
			PRO_oConn.forcedLogout();
		}
		#endregion
	}
}
