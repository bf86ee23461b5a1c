using System.Collections;

using com.prideren.zenberix.om;
using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
	/// <summary>
	/// Handles the login info response: stores user type, Fcm and Ib ids on the engine, starts the
	/// account assignment watch, then requests the account list.
	/// </summary>
	internal class LoginInfoRqCb : RqCb
	{
		#region Members
		protected internal REngine PRO_oEngine = null;

		protected internal BaseConn PRO_oConn = null;
		#endregion

		#region Construction
		public LoginInfoRqCb(BaseConn oConn)
		{
			if (oConn == null)
			{
				throw OMErrors.OMcreate(6, this, "constructor");
			}

			PRO_oConn = oConn;
			PRO_oEngine = PRO_oConn.Engine;
		}
		#endregion

		#region Members
		void RqCb.notify(OMRequest oRq, OMNM oNM, object oContext)
		{
			// test for premature connection shutdown
			SessionState eSessionState = PRO_oEngine.SessionState;
			// A response arriving during or after logout is dropped so no follow-up requests go
			// out on a closing session.
			if (eSessionState == SessionState.InLogoutRoutine
				|| eSessionState == SessionState.LogoutInProgress
				|| eSessionState == SessionState.NotLoggedIn
				|| eSessionState == SessionState.Shutdown
				)
			{
				return;
			}

			// All engine fields below are written under the engine lock.
			lock (PRO_oEngine)
			{
				int iRpCount = oRq.OMgetRpCount();
				// No response or an empty message list leaves the request registered and changes
				// nothing.
				if (iRpCount < 1)
				{
					return;
				}
				OMResponse oRp = oRq.OMgetRp(0);
				IList oMsgList = oRp.OMgetRpMsgs();
				if (oMsgList.Count == 0)
				{
					return;
				}
				OMNM oReceivedNM = (OMNM)oMsgList[0];

				IList oFieldItems = null;

				// --------------------------
				// Extract and store user type.
				// --------------------------
				oFieldItems = oReceivedNM.OMgetFieldItems(54036);
				if (oFieldItems.Count > 0)
				{
					// User type keeps its old value when the field is absent, unlike Fcm and Ib
					// ids, which are cleared to null.
					PRO_oEngine.UserType = oReceivedNM.OMgetDataString(54036, 0);
				}

				// -------------------------
				// Extract and store Fcm id.
				// -------------------------
				oFieldItems = oReceivedNM.OMgetFieldItems(54013);
				if (oFieldItems.Count > 0)
				{
					PRO_oEngine.FcmId = oReceivedNM.OMgetDataString(54013, 0);
				}
				else
				{
					PRO_oEngine.FcmId = null;
				}

				// -------------------------
				// Extract and store Ib id.
				// -------------------------
				oFieldItems = oReceivedNM.OMgetFieldItems(54014);
				if (oFieldItems.Count > 0)
				{
					PRO_oEngine.IbId = oReceivedNM.OMgetDataString(54014, 0);
				}
				else
				{
					PRO_oEngine.IbId = null;
				}

				// Establish the watch here rather than at session start.
				//  This allows the user to login to accounts that may not be assigned to them yet.
				//  Until the watch is turned on, this can't happen.
				try
				{
					// The watch is set up here, not at session start, so accounts assigned after
					// login still arrive.
					PRO_oConn.Engine.TsConn.addAssignAccountWatch();
				}
				catch (OMException e)
				{
					// Error 8 is tolerated and login continues; any other error propagates.
					if (e.OMgetLastError() != 8) throw;
				}

				// --------------------------------------
				// List accounts will always request data
				// from RMS.
				// --------------------------------------
				PRO_oConn.Engine.TsConn.listAccounts();

				// Request procesed remove request.
				ZenberixStreamEngine oOse = PRO_oConn.Ose;
				if (oOse != null)
				{
					try
					{
						oOse.removeRq(oRq);
					}
					catch (OMException oEx)
					{
						int iErrorCode = oEx.OMgetLastError();
						// Error 11 on removal is ignored, any other is rethrown.
						if (iErrorCode != 11)
						{
							throw; // else unexpected error
						}
					}
				}
			}
		}
		#endregion
	}
}
