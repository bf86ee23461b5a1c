/*
 * Holds an account list reply. The library fills it through add, and readers see the accounts only
 * through a read-only view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace com.prideren.rapi
{
    /// <summary>
    /// Result of an account list request: the accounts, each with its RMS data, the reply code
    /// and the caller's context.
    /// </summary>
    public class AccountListInfo
    {
        public AccountListInfo()
        {
            PRI_oAccounts = new List<AccountInfo>();
        }

        public ReadOnlyCollection<AccountInfo> Accounts
        {
            // AsReadOnly wraps the live list instead of copying it, so accounts added later
            // through add also show in a view taken earlier.
            get { return PRI_oAccounts.AsReadOnly(); }
        }

        public int RpCode
        {
            get { return PRI_iRpCode; }
            set { PRI_iRpCode = value; }
        }

        public object Context
        {
            get { return PRI_oUserCtx; }
            set { PRI_oUserCtx = value; }
        }

        public void Dump(StringBuilder sb)
        {
            // The header shows the account count, and then each account appends its own dump.
            sb.AppendFormat(" AccountListInfo : ({0} total)\n", PRI_oAccounts.Count);
            sb.AppendFormat("         Rp Code : {0}\n", PRI_iRpCode);
            sb.AppendFormat("         Context : {0}\n", PRI_oUserCtx);
            foreach (AccountInfo oAccount in PRI_oAccounts)
            {
                oAccount.Dump(sb);
            }
        }

        internal void add(AccountInfo oAccount)
        {
            PRI_oAccounts.Add(oAccount);
        }

        private List<AccountInfo> PRI_oAccounts;
        private int PRI_iRpCode;
        private object PRI_oUserCtx;
    }
}
