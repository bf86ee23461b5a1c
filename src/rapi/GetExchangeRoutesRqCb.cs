using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Collects one trade route per reply row and hands the list, with the reply code, to the
	/// application.
	/// </summary>
	class GetExchangeRoutesRqCb : BaseRqCb
	{
		#region Public Functions
		public GetExchangeRoutesRqCb(BaseConn oConn) : base(oConn)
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
			GetExchangeRoutesRqCtx oCtx = (GetExchangeRoutesRqCtx)oContext;
			TradeRouteInfo oRoute = new TradeRouteInfo(oNM);
			oRoute.Context = oCtx.PRO_oInfo.Context;
			oCtx.PRO_oInfo.TradeRoutes.Add(oRoute);
		}

		protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
		{
			if (null == oContext)
			{
				return;
			}
			GetExchangeRoutesRqCtx oCtx = (GetExchangeRoutesRqCtx)oContext;
			oCtx.PRO_oInfo.RpCode = iRpCode;
			PRO_oEngine.invokeTradeRouteListCb(oCtx.PRO_oInfo);
			removeRq(oRq);
		}
		#endregion
	}
}
