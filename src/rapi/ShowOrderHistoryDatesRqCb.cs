using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Collects the order history dates of every reply row (field ORDER_HISTORY_DATE, which may
	/// repeat) and hands them, with the reply code, to the application.
	/// </summary>
	class ShowOrderHistoryDatesRqCb : BaseRqCb
	{
		#region Public Functions
		public ShowOrderHistoryDatesRqCb(BaseConn oConn) : base(oConn)
		{
		}
		#endregion

		#region Protected Functions
		protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
		{
			if (null == oContext)
			{
				return;
			}
			ShowOrderHistoryDatesRqCtx oCtx = (ShowOrderHistoryDatesRqCtx)oContext;
			int iCount = oNM.OMgetFieldCount(Fields.ORDER_HISTORY_DATE);
			for (int i = 0; i < iCount; i++)
			{
				oCtx.PRO_oInfo.Dates.Add(oNM.OMgetDataString(Fields.ORDER_HISTORY_DATE, i));
			}
		}

		protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
		{
			if (null == oContext)
			{
				return;
			}
			ShowOrderHistoryDatesRqCtx oCtx = (ShowOrderHistoryDatesRqCtx)oContext;
			oCtx.PRO_oInfo.RpCode = iRpCode;
			PRO_oEngine.invokeOrderHistoryDatesCb(oCtx.PRO_oInfo);
			removeRq(oRq);
		}
		#endregion
	}
}
