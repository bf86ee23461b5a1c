namespace com.prideren.rapi
{
	/// <summary>
	/// Context of a quote replay: the replay being built for the account.
	/// </summary>
	class ShowQuotesRqCtx : BasePrdRqCtx
	{
		#region Protected Attributes
		protected internal QuoteReplayInfo PRO_oInfo;
		#endregion

		#region Protected Functions
		protected internal ShowQuotesRqCtx(BaseConn oConn, AccountInfo oAccount, object oContext)
		{
			PRO_oInfo = new QuoteReplayInfo();
			PRO_oInfo.Account = oAccount;
			PRO_oInfo.Context = oContext;
		}
		#endregion
	}
}
