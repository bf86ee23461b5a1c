using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Callback for submit order requests. Each reply row is the result of one order, in request
	/// order: a nonzero row code (32764) gives that order a failure report. A nonzero final code
	/// gives one to each order that got no row.
	/// </summary>
	class SubmitOrderRqCb : DontStoreRqCb
	{
		#region Public Functions
		public SubmitOrderRqCb(BaseConn oConn) : base(oConn)
		{
		}
		#endregion

		#region Protected Functions
		protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
		{
			SubmitOrderRqCtx oCtx = (SubmitOrderRqCtx)oContext;
			int iIdx = oCtx.PRO_iRows++;
			int iRpCode;

			Utils.extractInt32(oNM, 32764, 0, 0, out iRpCode);
			if (0 != iRpCode)
			{
				reportFailure(oRq, oNM, iIdx, iRpCode);
			}
		}

		protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
		{
			if (0 != iRpCode)
			{
				SubmitOrderRqCtx oCtx = (SubmitOrderRqCtx)oContext;
				for (int i = oCtx.PRO_iRows; i < oCtx.PRO_oList.Count; ++i)
				{
					reportFailure(oRq, oNM, i, iRpCode);
				}
			}

			removeRq(oRq);
		}
		#endregion

		#region Private Functions
		/// <summary>
		/// The reply's text (20008), when it has one, says why the order failed.
		/// </summary>
		private void reportFailure(OMRequest oRq, OMNM oNM, int iIdx, int iRpCode)
		{
			OrderFailureReport oOfr = new OrderFailureReport();
			string sText = oNM.OMgetDataString(20008, 0);

			oOfr.extract(PRO_oEngine, oRq, iIdx, iRpCode);
			if (!string.IsNullOrEmpty(sText))
			{
				oOfr.Text = sText;
			}
			PRO_oEngine.invokeFailureReportCb(oOfr);
		}
		#endregion
	}
}
