using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Callback for modify order reference data requests: a nonzero reply code gives a
	/// ServiceError alert; the changed lines arrive on the account's watches. The request is
	/// always released.
	/// </summary>
	class ModifyOrderRefDataRqCb : BaseRqCb
	{
		#region Public Functions
		public ModifyOrderRefDataRqCb(BaseConn oConn) : base(oConn)
		{
		}
		#endregion

		#region Protected Functions
		protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
		{
			if (0 != iRpCode)
			{
				processServiceError(oRq, iRpCode);
			}

			removeRq(oRq);
		}

		protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
		{
		}
		#endregion
	}
}
