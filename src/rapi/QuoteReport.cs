/*
 * Holds one quote as handed to callers and builds it from a gateway message. extract reads the
 * account and instrument, gets the instrument's price reference data from the engine, converts raw
 * prices with its feed-to-user factor, then reads quantities, user message, status and callback
 * type. If a price is present but the factor is missing, extract throws before the account and
 * quantities are set, so the caller can defer the whole message. Once the reply has arrived,
 * prices are converted even when the factor stayed NaN.
 */
using System;
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// One quote of an account in one instrument: its ask side, its bid side (prices NaN and
    /// quantities 0 on a one-sided quote) and its status. Prices are already multiplied by the
    /// instrument's price factor.
    /// </summary>
    public class QuoteReport
    {
        private AccountInfo PRI_oAccount;
        private string PRI_sExchange;
        private string PRI_sSymbol;
        private double PRI_dAskPrice;
        private int PRI_iAskQty;
        private double PRI_dBidPrice;
        private int PRI_iBidQty;
        private string PRI_sUserMsg;
        private string PRI_sStatus;
        private CallbackType PRI_eCallbackType;

        public AccountInfo Account
        {
            get { return PRI_oAccount; }
            set { PRI_oAccount = value; }
        }

        public string Exchange
        {
            get { return PRI_sExchange; }
            set { PRI_sExchange = value; }
        }

        public string Symbol
        {
            get { return PRI_sSymbol; }
            set { PRI_sSymbol = value; }
        }

        public double AskPrice
        {
            get { return PRI_dAskPrice; }
            set { PRI_dAskPrice = value; }
        }

        public int AskQty
        {
            get { return PRI_iAskQty; }
            set { PRI_iAskQty = value; }
        }

        public double BidPrice
        {
            get { return PRI_dBidPrice; }
            set { PRI_dBidPrice = value; }
        }

        public int BidQty
        {
            get { return PRI_iBidQty; }
            set { PRI_iBidQty = value; }
        }

        public string UserMsg
        {
            get { return PRI_sUserMsg; }
            set { PRI_sUserMsg = value; }
        }

        /// <summary>
        /// The quote's state as the trading system names it.
        /// </summary>
        public string Status
        {
            get { return PRI_sStatus; }
            set { PRI_sStatus = value; }
        }

        public CallbackType CallbackType
        {
            get { return PRI_eCallbackType; }
            set { PRI_eCallbackType = value; }
        }

        public QuoteReport()
        {
            PRI_oAccount = null;
            PRI_sExchange = null;
            PRI_sSymbol = null;
            PRI_dAskPrice = Double.NaN;
            PRI_iAskQty = 0;
            PRI_dBidPrice = Double.NaN;
            PRI_iBidQty = 0;
            PRI_sUserMsg = null;
            PRI_sStatus = null;
            // Stays Undefined until extract maps the message type.
            PRI_eCallbackType = CallbackType.Undefined;
        }

        public void Dump(StringBuilder sb)
        {
            sb.AppendFormat("             QuoteReport : \n");
            // Account is null on a report that extract has not filled, so the account lines are
            // skipped then.
            if (Account != null)
            {
                sb.AppendFormat("                  FCM ID : {0}\n", Account.FcmId);
                sb.AppendFormat("                   IB ID : {0}\n", Account.IbId);
                sb.AppendFormat("              Account ID : {0}\n", Account.AccountId);
            }
            sb.AppendFormat("                  Symbol : {0}\n", Symbol);
            sb.AppendFormat("                Exchange : {0}\n", Exchange);
            // AppendFormat here uses the current culture, so the decimal separator and the NaN
            // text follow it.
            sb.AppendFormat("               Ask Price : {0}\n", AskPrice);
            sb.AppendFormat("                 Ask Qty : {0}\n", AskQty);
            sb.AppendFormat("               Bid Price : {0}\n", BidPrice);
            sb.AppendFormat("                 Bid Qty : {0}\n", BidQty);
            sb.AppendFormat("                  Status : {0}\n", Status);
            sb.AppendFormat("                User Msg : {0}\n", UserMsg);
            sb.AppendFormat("           Callback Type : {0}\n", CallbackType);
        }

        /// <summary>
        /// Fills this quote from a gateway message (status in 64003). Error 17 when the account or
        /// instrument is missing; error 23 when a price is given while the instrument's price
        /// data is still pending, so the caller can request it and replay the message.
        /// </summary>
        internal void extract(REngine oEngine, OMNM oNM, int iType)
        {
            // All three account ids are checked before the engine is called, so a message lacking
            // any of them fails without touching the price reference data.
            string sFcmId = oNM.OMgetDataString(Fields.FCM_ID, 0);
            string sIbId = oNM.OMgetDataString(Fields.IB_ID, 0);
            string sAccountId = oNM.OMgetDataString(Fields.ACCOUNT_ID, 0);
            PriceRefData oPrd = null;
            double dAskPrice = Double.NaN;
            double dBidPrice = Double.NaN;

            // Exchange and symbol go into the fields before the check, so on error 17 they stay on
            // this object with whatever the message held.
            PRI_sExchange = oNM.OMgetDataString(Fields.EXCHANGE, 0);
            PRI_sSymbol = oNM.OMgetDataString(Fields.SYMBOL, 0);
            if (string.IsNullOrEmpty(sFcmId) || string.IsNullOrEmpty(sIbId) ||
                string.IsNullOrEmpty(sAccountId) || string.IsNullOrEmpty(PRI_sExchange) ||
                string.IsNullOrEmpty(PRI_sSymbol))
            {
                throw OMErrors.OMcreate(17, this, "extract");
            }

            // Gets the engine's price reference data entry for this instrument; the check below
            // reads its factor and request state.
            oPrd = oEngine.addPrd(PRI_sExchange, PRI_sSymbol);
            Utils.extractDouble(oNM, Fields.ASK_PRICE, 0, out dAskPrice);
            Utils.extractDouble(oNM, Fields.BID_PRICE, 0, out dBidPrice);
            // Throws only when a price is present, the factor is NaN and the reply hasn't arrived.
            // Example: ask 100 with factor NaN and state Init throws, and the message is retried
            // once the data comes. The same message with state RpRcvd after a failed reply does
            // not throw, and the ask becomes NaN.
            if ((!Double.IsNaN(dAskPrice) || !Double.IsNaN(dBidPrice)) &&
                Double.IsNaN(oPrd.FtoqPrice) && (oPrd.PRO_eRqState != RqState.RpRcvd))
            {
                throw OMErrors.OMcreate(OMErrors.IDX_PRICE_REFDATA, this, "extract");
            }
            // Converts feed prices to user prices: with factor 0.01, a feed ask of 12345 becomes
            // 123.45. A side given as NaN stays NaN.
            PRI_dAskPrice = dAskPrice * oPrd.FtoqPrice;
            PRI_dBidPrice = dBidPrice * oPrd.FtoqPrice;

            // The account is created only after the price check, so a deferred message leaves this
            // report without an account.
            PRI_oAccount = new AccountInfo(sFcmId, sIbId, sAccountId);
            // As with the other extractInt32 calls that pass 0, a missing quantity is read as 0.
            Utils.extractInt32(oNM, Fields.ASK_QTY, 0, 0, out PRI_iAskQty);
            Utils.extractInt32(oNM, Fields.BID_QTY, 0, 0, out PRI_iBidQty);
            PRI_sUserMsg = oNM.OMgetDataString(Fields.USER_MSG, 0);
            PRI_sStatus = oNM.OMgetDataString(64003, 0);

            // Type 1 maps to Image, 2 to Update and HISTORY_CB to History; any other type leaves
            // the report Undefined.
            if (iType == 1)
            {
                PRI_eCallbackType = CallbackType.Image;
            }
            else if (iType == 2)
            {
                PRI_eCallbackType = CallbackType.Update;
            }
            else if (iType == Constants.HISTORY_CB)
            {
                PRI_eCallbackType = CallbackType.History;
            }
            else
            {
                PRI_eCallbackType = CallbackType.Undefined;
            }
        }
    }
}
