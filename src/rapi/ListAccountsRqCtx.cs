namespace com.prideren.rapi
{
    /// <summary>
    /// Context of an account list request: gathers the accounts of the reply rows.
    /// </summary>
    internal class ListAccountsRqCtx
    {
        protected internal ListAccountsRqCtx(object oContext)
        {
            PRO_oInfo = new AccountListInfo();
            PRO_oInfo.Context = oContext;
        }

        public AccountListInfo AccountListInfo
        {
            get { return PRO_oInfo; }
        }

        protected internal void add(AccountInfo oAccount)
        {
            PRO_oInfo.add(oAccount);
        }

        protected internal AccountListInfo PRO_oInfo;
    }
}
