namespace com.prideren.rapi
{
	/// <summary>
	/// Context of an order history dates request: the list being built.
	/// </summary>
	class ShowOrderHistoryDatesRqCtx : BaseRqCtx
	{
		protected internal OrderHistoryDatesInfo PRO_oInfo;

		protected internal ShowOrderHistoryDatesRqCtx(BaseConn oConn, object oContext)
		{
			PRO_oInfo = new OrderHistoryDatesInfo();
			PRO_oInfo.Context = oContext;
		}
	}
}
