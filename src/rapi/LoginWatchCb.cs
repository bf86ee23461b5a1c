using System;

using com.prideren.zenberix.om;
using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
	/// <summary>
	/// Passes each login state message to the connection, which handles both a successful login and
	/// a shutdown.
	/// </summary>
	internal class LoginWatchCb : BaseWatchCb
	{
		#region Construction
		public LoginWatchCb(BaseConn oConn) : base(oConn) { }
		#endregion

		#region Members
		protected internal override void protectedNotify(OMNM oNM, int iType, WatchInfo oWatch, object oContext)
		{
			if (oNM == null)
			{
				return;
			}

			try
			{
				// Throws before the connection is called if field 32766 cannot be read.
				string sLoginState = oNM.OMgetDataString(32766, 0);

				// Process in connection BCB (Base Connection BCB)... to process message.
				// Handles both new connection (if login succeeded)
				// and shutdown (if account logged off somewhere else and not logged in).
				PRO_oConn.processLoginRp(oNM, iType, oWatch, oContext, sLoginState);

				return;
			}
			catch (OMException oEx)
			{
				int iError = oEx.OMgetLastError();
				// Error 8 and a null reference are swallowed, so the message is dropped silently.
				if (iError != 8)
				{
					throw;
				}
			}
			catch(NullReferenceException) { }

		}
		#endregion
	}
}
