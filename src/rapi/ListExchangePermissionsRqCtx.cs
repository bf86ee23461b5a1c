namespace com.prideren.rapi
{
	/// <summary>
	/// Context of an exchange permissions request: the list being built.
	/// </summary>
	class ListExchangePermissionsRqCtx : BaseRqCtx
	{
		protected internal ExchangeListInfo PRO_oInfo;

		protected internal ListExchangePermissionsRqCtx(object oContext)
		{
			PRO_oInfo = new ExchangeListInfo();
			PRO_oInfo.Context = oContext;
		}
	}
}
