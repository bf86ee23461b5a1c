using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// Risk limits of one account, as an account list row gives them: buy and sell limits (in
    /// contracts), the loss limit and the account's currency.
    /// </summary>
    public class RmsInfo
    {
        public RmsInfo() {}

        public int BuyLimit
        {
            get { return PRI_iBuyLimit; }
            set { PRI_iBuyLimit = value; }
        }

        public int SellLimit
        {
            get { return PRI_iSellLimit; }
            set { PRI_iSellLimit = value; }
        }

        public double LossLimit
        {
            get { return PRI_dLossLimit; }
            set { PRI_dLossLimit = value; }
        }

        public string Currency
        {
            get { return PRI_sCurrency; }
            set { PRI_sCurrency = value; }
        }

        public void Dump(StringBuilder sb)
        {
            sb.AppendFormat("   buy limit : {0}\n", PRI_iBuyLimit);
            sb.AppendFormat("  sell limit : {0}\n", PRI_iSellLimit);
            sb.AppendFormat("  loss limit : {0}\n", PRI_dLossLimit);
            sb.AppendFormat("    currency : {0}\n", PRI_sCurrency);
        }

        /// <summary>
        /// Reads 63001 buy limit, 63002 sell limit, 63003 loss limit and 63004 currency; absent
        /// limits are 0 (loss limit NaN).
        /// </summary>
        internal void extract(OMNM oNM)
        {
            Utils.extractInt32(oNM, 63001, 0, 0, out PRI_iBuyLimit);
            Utils.extractInt32(oNM, 63002, 0, 0, out PRI_iSellLimit);
            Utils.extractDouble(oNM, 63003, 0, out PRI_dLossLimit);
            PRI_sCurrency = oNM.OMgetDataString(63004, 0);
        }

        private int PRI_iBuyLimit;
        private int PRI_iSellLimit;
        private double PRI_dLossLimit;
        private string PRI_sCurrency;
    }
}
