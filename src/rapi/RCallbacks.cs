/*
 * Defines the object the engine calls with each kind of result: alerts, account and order reports,
 * replays, lists, risk limits, password changes and market data. Every method except Alert has an
 * empty body, so a result whose method is not overridden is simply dropped.
 */
namespace com.prideren.rapi
{
    /// <summary>
    /// Receives what the engine reports: alerts, accounts, orders, replays, trade routes and
    /// market data. Subclasses must implement Alert and override the others they want.
    /// </summary>
    public abstract class RCallbacks
    {
        //----------------------------------------------------------------------
        // construction
        protected RCallbacks() {}

        //----------------------------------------------------------------------
        // public API

        public abstract void Alert(AlertInfo oInfo);
        public virtual void AccountList(AccountListInfo oInfo) {}
        public virtual void LineUpdate(LineInfo oInfo) {}
        /// <summary>
        /// The order report methods take the specific report types; OtherReport takes the base
        /// OrderReport type.
        /// </summary>
        public virtual void FailureReport(OrderFailureReport oInfo) {}
        public virtual void StatusReport(OrderStatusReport oInfo) {}
        public virtual void CancelReport(OrderCancelReport oInfo) {}
        /// <summary>
        /// Overriding FillReport does not also handle TradeCorrectReport, even though
        /// OrderTradeCorrectReport derives from OrderFillReport; both methods must be overridden to
        /// get both kinds.
        /// </summary>
        public virtual void FillReport(OrderFillReport oInfo) {}
        public virtual void ModifyReport(OrderModifyReport oInfo) {}
        public virtual void RejectReport(OrderRejectReport oInfo) {}
        public virtual void NotCancelledReport(OrderNotCancelledReport oInfo) {}
        public virtual void NotModifiedReport(OrderNotModifiedReport oInfo) {}
        public virtual void TriggerReport(OrderTriggerReport oInfo) {}
        public virtual void TriggerPulledReport(OrderTriggerPulledReport oInfo) {}
        public virtual void BustReport(OrderBustReport oInfo) {}
        public virtual void TradeCorrectReport(OrderTradeCorrectReport oInfo) {}
        /// <summary>
        /// SodUpdate takes a SodReport, not an OrderReport, so it stays separate from the order
        /// report methods.
        /// </summary>
        public virtual void SodUpdate(SodReport oInfo) {}
        public virtual void OtherReport(OrderReport oInfo) {}
        public virtual void Quote(QuoteReport oInfo) {}
        /// <summary>
        /// QuoteReplay gets a QuoteReplayInfo whose Quotes collection holds the replayed
        /// QuoteReport objects.
        /// </summary>
        public virtual void QuoteReplay(QuoteReplayInfo oInfo) {}
        public virtual void OrderReplay(OrderReplayInfo oInfo) {}
        public virtual void OrderHistoryDates(OrderHistoryDatesInfo oInfo) {}
        public virtual void ExecutionReplay(ExecutionReplayInfo oInfo) {}
        public virtual void TradeRouteList(TradeRouteListInfo oInfo) {}
        public virtual void TradeRoute(TradeRouteInfo oInfo) {}
        public virtual void ExchangeList(ExchangeListInfo oInfo) {}
        public virtual void ProductRmsList(ProductRmsListInfo oInfo) {}
        public virtual void PasswordChange(PasswordChangeInfo oInfo) {}
        /// <summary>
        /// Some market data methods share a type: AskQuote and BestAskQuote both take AskInfo,
        /// BidQuote and BestBidQuote take BidInfo, and TradePrint and TradeCondition take
        /// TradeInfo, so one handler can serve both of a pair.
        /// </summary>
        public virtual void AskQuote(AskInfo oInfo) {}
        public virtual void BidQuote(BidInfo oInfo) {}
        public virtual void EndQuote(EndQuoteInfo oInfo) {}
        public virtual void LimitOrderBook(OrderBookInfo oInfo) {}
        public virtual void TradePrint(TradeInfo oInfo) {}
        public virtual void BestAskQuote(AskInfo oInfo) {}
        public virtual void BestBidQuote(BidInfo oInfo) {}
        public virtual void ClosePrice(ClosePriceInfo oInfo) {}
        public virtual void TradeCondition(TradeInfo oInfo) {}
        public virtual void SettlementPrice(SettlementPriceInfo oInfo) {}
        public virtual void OpenPrice(OpenPriceInfo oInfo) {}
        public virtual void HighPrice(HighPriceInfo oInfo) {}
        public virtual void LowPrice(LowPriceInfo oInfo) {}
        public virtual void MarketMode(MarketModeInfo oInfo) {}
        public virtual void TradeVolume(TradeVolumeInfo oInfo) {}
        public virtual void OpenInterest(OpenInterestInfo oInfo) {}
        public virtual void OpeningIndicator(OpeningIndicatorInfo oInfo) {}
        public virtual void ClosingIndicator(ClosingIndicatorInfo oInfo) {}
    } // end of CLASS RCallbacks
}
