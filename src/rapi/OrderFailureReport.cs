using System;
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// Failure report: an order request that failed, or an order line that ended in failure. It
    /// adds the failure's code to the common order report fields; Text says what failed.
    /// </summary>
    public class OrderFailureReport : OrderReport
    {
        private int PRI_iRpCode;

        public int RpCode
        {
            get { return PRI_iRpCode; }
            set { PRI_iRpCode = value; }
        }

        public OrderFailureReport()
        {
            PRI_iRpCode = 0;
            ReportType = Constants.REPORT_TYPE_FAILURE;
        }

        public override void Dump(StringBuilder sb)
        {
            base.Dump(sb);
            sb.AppendFormat("   OrderFailureReport : \n");
            sb.AppendFormat("              Rp Code : {0}\n", PRI_iRpCode);
        }

        /// <summary>
        /// The iIdx-th order of a failed order list request (cancel, submit or release). Each
        /// per-order field is repeated once per order in the request, so its iIdx-th occurrence
        /// belongs to that order. Prices are turned back into user prices when the instrument's
        /// price data is known.
        /// </summary>
        internal void extract(REngine oEngine, OMRequest oRq, int iIdx, int iRpCode)
        {
            OMNM oNM = oRq.OMgetRqNM();
            string sFcmId = oNM.OMgetDataString(Fields.FCM_ID, iIdx);
            string sIbId = oNM.OMgetDataString(Fields.IB_ID, iIdx);
            string sAccountId = oNM.OMgetDataString(Fields.ACCOUNT_ID, iIdx);

            if (!string.IsNullOrEmpty(sFcmId) && !string.IsNullOrEmpty(sIbId) &&
                !string.IsNullOrEmpty(sAccountId))
            {
                Account = new AccountInfo(sFcmId, sIbId, sAccountId);
            }
            Exchange = oNM.OMgetDataString(Fields.EXCHANGE, iIdx);
            Symbol = oNM.OMgetDataString(Fields.SYMBOL, iIdx);
            OrderNum = oNM.OMgetDataString(Fields.BASKET_ID, iIdx);
            OrderType = oNM.OMgetDataString(Fields.ORDER_TYPE, iIdx);
            BuySellType = oNM.OMgetDataString(Fields.BUY_OR_SELL, iIdx);
            OrderDuration = oNM.OMgetDataString(Fields.DURATION, iIdx);
            EntryType = oNM.OMgetDataString(Fields.ENTRY_TYPE, iIdx);
            TriggerExchange = oNM.OMgetDataString(Fields.TRIGGER_EXCH, iIdx);
            TriggerSymbol = oNM.OMgetDataString(Fields.TRIGGER_SYM, iIdx);
            PriceToFill = userPrice(oEngine, oNM, Fields.PRICE, iIdx, Exchange, Symbol);
            TriggerPrice = string.IsNullOrEmpty(TriggerSymbol) ?
                userPrice(oEngine, oNM, Fields.TRIGGER_PRICE, iIdx, Exchange, Symbol) :
                userPrice(oEngine, oNM, Fields.TRIGGER_PRICE, iIdx, TriggerExchange, TriggerSymbol);
            Tag = oNM.OMgetDataString(Fields.TAG, iIdx);
            UserTag = oNM.OMgetDataString(Fields.USER_TAG, iIdx);
            UserMsg = oNM.OMgetDataString(Fields.USER_MSG, iIdx);
            Context = oEngine.findOrderNumContext(oNM, iIdx);
            setFailure(oRq.OMgetRequest(), false, iRpCode);
        }

        /// <summary>
        /// An order line in a failed state: modification or cancellation failed, or complete
        /// with a failure as its close reason. A line complete for any other reason is no failure
        /// (error 7); a line without its account gives error 17. Price data errors are those of
        /// LineInfo.
        /// </summary>
        internal void extract(REngine oEngine, OMNM oNM, int iType)
        {
            LineInfo oLine = new LineInfo();

            oLine.extract(oEngine, oNM, iType);
            if (oLine.Account == null)
            {
                throw OMErrors.OMcreate(17, this, "extract");
            }
            if ((oLine.Status == Constants.LINE_STATUS_COMPLETE) &&
                (oLine.CompletionReason != Constants.COMPLETION_REASON_FAILURE))
            {
                throw OMErrors.OMcreate(7, this, "extract");
            }
            Account = oLine.Account;
            Exchange = oLine.Exchange;
            Symbol = oLine.Symbol;
            OrderNum = oLine.OrderNum;
            OriginalOrderNum = oLine.OriginalOrderNum;
            InitialSequenceNumber = oLine.InitialSequenceNumber;
            CurrentSequenceNumber = oLine.CurrentSequenceNumber;
            ExchOrdId = oLine.ExchOrdId;
            OmnibusAccount = oLine.OmnibusAccount;
            OrderType = oLine.OrderType;
            BuySellType = oLine.BuySellType;
            OrderDuration = oLine.OrderDuration;
            EntryType = oLine.EntryType;
            PriceToFill = oLine.PriceToFill;
            TriggerPrice = oLine.TriggerPrice;
            TriggerExchange = oLine.TriggerExchange;
            TriggerSymbol = oLine.TriggerSymbol;
            TriggerCmpOperator = oLine.TriggerCmpOperator;
            TriggerPriceId = oLine.TriggerPriceId;
            TotalFilled = oLine.Filled;
            TotalUnfilled = oLine.Unfilled;
            AvgFillPrice = oLine.AvgFillPrice;
            Text = oLine.Text;
            Tag = oLine.Tag;
            UserTag = oLine.UserTag;
            UserMsg = oLine.UserMsg;
            User = oLine.User;
            Context = oLine.Context;
            GatewayBufferBytesBehind = oLine.GatewayBufferBytesBehind;
            GatewaySsboe = oLine.GatewaySsboe;
            GatewayUsecs = oLine.GatewayUsecs;
            Ssboe = oLine.Ssboe;
            Usecs = oLine.Usecs;
            CallbackType = oLine.CallbackType;
            PRI_iRpCode = oLine.RpCode;
        }

        /// <summary>
        /// A failed modify. bRedo tells that the modify failed when it was sent again after its
        /// price data arrived.
        /// </summary>
        internal void extract(ModifyOrderParams oParams, bool bRedo, int iRpCode)
        {
            Account = oParams.Account;
            Exchange = oParams.Exchange;
            Symbol = oParams.Symbol;
            OrderNum = oParams.OrderNum;
            OrderType = oParams.OrderType;
            OrderDuration = oParams.Duration;
            EntryType = oParams.EntryType;
            PriceToFill = oParams.Price;
            TriggerPrice = oParams.TriggerPrice;
            TriggerExchange = oParams.TriggerExchange;
            TriggerSymbol = oParams.TriggerSymbol;
            TriggerCmpOperator = oParams.TriggerCmpOperator;
            TriggerPriceId = oParams.TriggerPriceId;
            UserMsg = oParams.UserMsg;
            Context = oParams.Context;
            setFailure("REngine::modifyOrder()", bRedo, iRpCode);
        }

        /// <summary>
        /// A failed release of a held order; bRedo as for a modify.
        /// </summary>
        internal void extract(ReleaseOrderParams oParams, bool bRedo, int iRpCode)
        {
            OrderNum = oParams.OrderNum;
            Exchange = oParams.Exchange;
            Symbol = oParams.Symbol;
            PriceToFill = oParams.Price;
            OrderDuration = oParams.Duration;
            EntryType = oParams.EntryType;
            setFailure("REngine::releaseHeldOrders()", bRedo, iRpCode);
        }

        /// <summary>
        /// An order that could not be sent; bRedo as for a modify.
        /// </summary>
        internal void extract(OrderParams oParams, bool bRedo, int iRpCode)
        {
            Account = oParams.Account;
            Exchange = oParams.Exchange;
            Symbol = oParams.Symbol;
            OrderType = oParams.OrderType;
            BuySellType = oParams.BuySellType;
            OrderDuration = oParams.Duration;
            EntryType = oParams.EntryType;
            PriceToFill = oParams.Price;
            TriggerPrice = oParams.TriggerPrice;
            TriggerExchange = oParams.TriggerExchange;
            TriggerSymbol = oParams.TriggerSymbol;
            TriggerCmpOperator = oParams.TriggerCmpOperator;
            TriggerPriceId = oParams.TriggerPriceId;
            Tag = oParams.Tag;
            UserTag = oParams.UserTag;
            UserMsg = oParams.UserMsg;
            Context = oParams.Context;
            setFailure("REngine::sendOrder()", bRedo, iRpCode);
        }

        /// <summary>
        /// Sets the code and a text such as "REngine::modifyOrder() failed with error 6 (invalid
        /// parameter or usage)".
        /// </summary>
        private void setFailure(string sWhat, bool bRedo, int iRpCode)
        {
            PRI_iRpCode = iRpCode;
            Text = sWhat + (bRedo ? " redo failed" : " failed") + ((iRpCode == 0) ? String.Empty :
                String.Format(" with error {0} ({1})", iRpCode, OMErrors.OMgetErrorDesc(iRpCode)));
        }

        /// <summary>
        /// A feed price of a request as a user price; NaN when absent or the instrument's price
        /// data is not known.
        /// </summary>
        private static double userPrice(REngine oEngine, OMNM oNM, int iFid, int iIdx,
            string sExchange, string sSymbol)
        {
            PriceRefData oPrd = null;
            double dPrice = Double.NaN;

            if (Utils.extractDouble(oNM, iFid, iIdx, out dPrice) &&
                oEngine.TryGetPrd(Utils.getHash(sExchange, sSymbol), out oPrd))
            {
                return dPrice * oPrd.FtoqPrice;
            }
            return Double.NaN;
        }
    }
}
