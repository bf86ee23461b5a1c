using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Collects the exchanges of every reply row (field EXCHANGE, which may repeat) and hands
	/// them, with the reply code, to the application.
	/// </summary>
	class ListExchangePermissionsRqCb : BaseRqCb
	{
		#region Public Functions
		public ListExchangePermissionsRqCb(BaseConn oConn) : base(oConn)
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
			ListExchangePermissionsRqCtx oCtx = (ListExchangePermissionsRqCtx)oContext;
			int iCount = oNM.OMgetFieldCount(Fields.EXCHANGE);
			for (int i = 0; i < iCount; i++)
			{
				oCtx.PRO_oInfo.Exchanges.Add(oNM.OMgetDataString(Fields.EXCHANGE, i));
			}
		}

		protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
		{
			if (null == oContext)
			{
				return;
			}
			ListExchangePermissionsRqCtx oCtx = (ListExchangePermissionsRqCtx)oContext;
			oCtx.PRO_oInfo.RpCode = iRpCode;
			PRO_oEngine.invokeExchangeListCb(oCtx.PRO_oInfo);
			removeRq(oRq);
		}
		#endregion
	}
}
