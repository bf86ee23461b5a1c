namespace com.prideren.rapi
{
	/// <summary>
	/// Context of an executions replay: the replay being built.
	/// </summary>
	class RothFillsRqCtx : BasePrdRqCtx
	{
		protected internal ExecutionReplayInfo PRO_oInfo;

		protected internal RothFillsRqCtx(BaseConn oConn, AccountInfo oAccount, int iStartSsboe,
			int iEndSsboe, object oContext)
		{
			PRO_oInfo = new ExecutionReplayInfo();
			PRO_oInfo.Account = oAccount;
			PRO_oInfo.StartSsboe = iStartSsboe;
			PRO_oInfo.EndSsboe = iEndSsboe;
			PRO_oInfo.Context = oContext;
		}
	}
}
