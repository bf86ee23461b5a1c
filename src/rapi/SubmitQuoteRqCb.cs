using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Callback for submit quote requests: a nonzero reply code gives a ServiceError alert; the
	/// quotes themselves arrive on the account's quote watch. The request is always released.
	/// </summary>
	class SubmitQuoteRqCb : DontStoreRqCb
	{
		#region Public Functions
		public SubmitQuoteRqCb(BaseConn oConn) : base(oConn)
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
