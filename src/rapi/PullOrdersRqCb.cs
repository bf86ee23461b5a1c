using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Callback for pull orders (cancel all orders) requests: a nonzero reply code gives a
	/// ServiceError alert; the cancels arrive on the account's watches. The request is always
	/// released.
	/// </summary>
	class PullOrdersRqCb : BaseRqCb
	{
		#region Public Functions
		public PullOrdersRqCb(BaseConn oConn) : base(oConn)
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
