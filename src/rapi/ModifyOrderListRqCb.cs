using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Callback for modify order list requests: a nonzero reply code gives one failure report per
	/// order of the list. The request is always released.
	/// </summary>
	class ModifyOrderListRqCb : BaseRqCb
	{
		#region Public Functions
		public ModifyOrderListRqCb(BaseConn oConn) : base(oConn)
		{
		}
		#endregion

		#region Protected Functions
		protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
		{
			if (0 != iRpCode)
			{
				foreach (ModifyOrderParams oParams in ((ModifyOrderListRqCtx)oContext).PRO_oList)
				{
					OrderFailureReport oOfr = new OrderFailureReport();
					oOfr.extract(oParams, false, iRpCode);
					PRO_oEngine.invokeFailureReportCb(oOfr);
				}
			}

			removeRq(oRq);
		}

		protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
		{
		}
		#endregion
	}
}
