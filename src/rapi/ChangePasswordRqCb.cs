using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Hands the reply code of a password change to the application.
	/// </summary>
	class ChangePasswordRqCb : BaseRqCb
	{
		#region Public Functions
		public ChangePasswordRqCb(BaseConn oConn) : base(oConn)
		{
		}
		#endregion

		#region Protected Functions
		protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
		{
		}

		protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
		{
			PasswordChangeInfo oInfo = new PasswordChangeInfo();
			oInfo.RpCode = iRpCode;
			PRO_oEngine.invokePasswordChangeCb(oInfo);
			removeRq(oRq);
		}
		#endregion
	}
}
