/*
 * Handles the response to a cancel order request: a failed response raises failure reports, and
 * every response removes the request.
 */
using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	class CancelOrderRqCb : BaseRqCb
	{
		#region Public Functions
		public CancelOrderRqCb(BaseConn oConn) : base(oConn)
		{
		}
		#endregion
		
		#region Protected Functions
		protected override void prepareForRp(OMRequest oRq, OMNM oNM, object oContext)
		{
		}

		protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
		{
			// A nonzero code yields one OrderFailureReport for each occurrence of field 10300 in
			// the original request. With no occurrences, no report is sent.
			if (0 != iRpCode)
			{
				OMNM oRqNM = oRq.OMgetRqNM();
				int iCount = oRqNM.OMgetFieldCount(10300);
				for (int i = 0; i < iCount; ++i)
				{
					OrderFailureReport oOfr = new OrderFailureReport();
					oOfr.extract(PRO_oEngine, oRq, i, iRpCode);
					PRO_oConn.Engine.invokeFailureReportCb(oOfr);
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
