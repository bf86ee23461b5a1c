/*
 * Holds what a caller sets for one quote: account, instrument, ask price and quantity, an optional
 * bid side and a user message. It only stores the values and checks none of them.
 */
using System;

namespace com.prideren.rapi
{
    /// <summary>
    /// Parameters of one quote. The ask side is always sent; the bid side only when Bid is set
    /// (a two-sided quote). Prices are NaN until set.
    /// </summary>
    public class QuoteParams
    {
        #region Private fields

        private AccountInfo PRI_oAccount;
        private string PRI_sExchange;
        private string PRI_sSymbol;
        private double PRI_dAskPrice;
        private int PRI_iAskQty;
        private bool PRI_bBid;
        private double PRI_dBidPrice;
        private int PRI_iBidQty;
        private string PRI_sUserMsg;

        #endregion

        #region Public properties

        public AccountInfo Account { get { return PRI_oAccount; } set { PRI_oAccount = value; } }
        public string Exchange { get { return PRI_sExchange; } set { PRI_sExchange = value; } }
        public string Symbol { get { return PRI_sSymbol; } set { PRI_sSymbol = value; } }
        public double AskPrice { get { return PRI_dAskPrice; } set { PRI_dAskPrice = value; } }
        public int AskQty { get { return PRI_iAskQty; } set { PRI_iAskQty = value; } }
        /// <summary>
        /// Bid starts false, so a new quote is one-sided until Bid is set to true; BidPrice and
        /// BidQty are still kept when Bid is false.
        /// </summary>
        public bool Bid { get { return PRI_bBid; } set { PRI_bBid = value; } }
        public double BidPrice { get { return PRI_dBidPrice; } set { PRI_dBidPrice = value; } }
        public int BidQty { get { return PRI_iBidQty; } set { PRI_iBidQty = value; } }
        public string UserMsg { get { return PRI_sUserMsg; } set { PRI_sUserMsg = value; } }

        #endregion

        public QuoteParams()
        {
            // Starting prices at NaN lets an unset price be told apart from a real 0; the
            // quantities keep their default of 0.
            PRI_dAskPrice = Double.NaN;
            PRI_dBidPrice = Double.NaN;
        }
    }
}
