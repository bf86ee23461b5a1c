/*
 * Carries which account's quote to cancel, in which exchange and symbol, plus a user message; it
 * only stores the values and checks none of them.
 */
namespace com.prideren.rapi
{
    /// <summary>
    /// Parameters for cancelling the account's quote in one instrument.
    /// </summary>
    public class QuoteCancelParams
    {
        #region Private fields

        private AccountInfo PRI_oAccount;
        private string PRI_sExchange;
        private string PRI_sSymbol;
        private string PRI_sUserMsg;

        #endregion

        #region Public properties

        public AccountInfo Account { get { return PRI_oAccount; } set { PRI_oAccount = value; } }
        public string Exchange { get { return PRI_sExchange; } set { PRI_sExchange = value; } }
        public string Symbol { get { return PRI_sSymbol; } set { PRI_sSymbol = value; } }
        public string UserMsg { get { return PRI_sUserMsg; } set { PRI_sUserMsg = value; } }

        #endregion

        /// <summary>
        /// The constructor sets nothing, so every field starts null.
        /// </summary>
        public QuoteCancelParams() { }
    }
}
