namespace com.prideren.rapi
{
	/// <summary>
	/// Context of a trade route list request: the list being built.
	/// </summary>
	class GetExchangeRoutesRqCtx : BaseRqCtx
	{
		protected internal TradeRouteListInfo PRO_oInfo;

		protected internal GetExchangeRoutesRqCtx(object oContext)
		{
			PRO_oInfo = new TradeRouteListInfo();
			PRO_oInfo.Context = oContext;
		}
	}
}
