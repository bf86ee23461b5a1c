namespace com.prideren.rapi
{
	/// <summary>
	/// Context of a product risk settings request: the account's list being built.
	/// </summary>
	class GetProductRmsSettingsRqCtx : BaseRqCtx
	{
		protected internal ProductRmsListInfo PRO_oInfo;

		protected internal GetProductRmsSettingsRqCtx(AccountInfo oAccount, object oContext)
		{
			PRO_oInfo = new ProductRmsListInfo();
			PRO_oInfo.Account = oAccount;
			PRO_oInfo.Context = oContext;
		}
	}
}
