/*
 * Keeps three integer counters (total, good and bad) for each of many engine request kinds, plus a
 * start timestamp, and turns them into fixed-width text reports. The class never increments its
 * counters itself. They are protected internal fields that code in the same assembly or in derived
 * classes reads and writes directly. reset zeroes the counters it lists and stamps PRO_oDt with
 * the current local time, and the constructor calls it, so a new instance starts at zero with its
 * measuring window opening at construction. display appends raw counts in ten-character columns.
 * displayRates divides the same counts by the seconds elapsed since PRO_oDt and appends them with
 * two decimals in twelve-character columns.
 */
namespace com.prideren.rapi
{
    /// <summary>
    /// Has no synchronization of its own. Each report reads a field once, at the moment its row is
    /// formatted, so a report shows whatever values the fields hold as each row is built.
    /// </summary>
    internal class REngineMeters
    {
        /// <summary>
        /// Start of the rate window. The initializer yields DateTime.MinValue, but the
        /// constructor's reset call replaces it with DateTime.Now before any method can read it.
        /// Each later reset moves it forward again. displayRates measures its elapsed seconds from
        /// this instant, so it is the shared divisor base for every rate row.
        /// </summary>
        protected internal System.DateTime PRO_oDt = default(System.DateTime);
        /// <summary>
        /// From here on the fields come in threes per request kind: the plain name is the total
        /// column, and the Good and Bad suffixes are the two columns printed beside it. Nothing in
        /// this class links the three values. A total equals good plus bad only if the updating
        /// code keeps it so.
        /// </summary>
        protected internal int PRO_iLogin = default(int);
        protected internal int PRO_iLoginGood = default(int);
        protected internal int PRO_iLoginBad = default(int);
        protected internal int PRO_iLogout = default(int);
        protected internal int PRO_iLogoutGood = default(int);
        protected internal int PRO_iLogoutBad = default(int);
        /// <summary>
        /// All counters are 32-bit ints. In C#'s default unchecked context, adding past
        /// int.MaxValue (2147483647) wraps to int.MinValue, and the reports would then show a large
        /// negative count and a negative rate.
        /// </summary>
        protected internal int PRO_iSubscribe = default(int);
        protected internal int PRO_iSubscribeGood = default(int);
        protected internal int PRO_iSubscribeBad = default(int);
        protected internal int PRO_iSubscribeByUnderlying = default(int);
        protected internal int PRO_iSubscribeByUnderlyingGood = default(int);
        protected internal int PRO_iSubscribeByUnderlyingBad = default(int);
        protected internal int PRO_iUnsubscribe = default(int);
        protected internal int PRO_iUnsubscribeGood = default(int);
        protected internal int PRO_iUnsubscribeBad = default(int);
        protected internal int PRO_iUnsubscribeByUnderlying = default(int);
        protected internal int PRO_iUnsubscribeByUnderlyingGood = default(int);
        protected internal int PRO_iUnsubscribeByUnderlyingBad = default(int);
        protected internal int PRO_iListBinaryContracts = default(int);
        protected internal int PRO_iListBinaryContractsGood = default(int);
        protected internal int PRO_iListBinaryContractsBad = default(int);
        protected internal int PRO_iGetEquityOptionStrategyList = default(int);
        protected internal int PRO_iGetEquityOptionStrategyListGood = default(int);
        protected internal int PRO_iGetEquityOptionStrategyListBad = default(int);
        protected internal int PRO_iGetInstrumentByUnderlying = default(int);
        protected internal int PRO_iGetInstrumentByUnderlyingGood = default(int);
        protected internal int PRO_iGetInstrumentByUnderlyingBad = default(int);
        protected internal int PRO_iGetOptionList = default(int);
        protected internal int PRO_iGetOptionListGood = default(int);
        protected internal int PRO_iGetOptionListBad = default(int);
        protected internal int PRO_iGetPriceInfo = default(int);
        protected internal int PRO_iGetPriceInfoGood = default(int);
        protected internal int PRO_iGetPriceInfoBad = default(int);
        protected internal int PRO_iGetRefData = default(int);
        protected internal int PRO_iGetRefDataGood = default(int);
        protected internal int PRO_iGetRefDataBad = default(int);
        protected internal int PRO_iGetStrategy = default(int);
        protected internal int PRO_iGetStrategyGood = default(int);
        protected internal int PRO_iGetStrategyBad = default(int);
        protected internal int PRO_iGetStrategyList = default(int);
        protected internal int PRO_iGetStrategyListGood = default(int);
        protected internal int PRO_iGetStrategyListBad = default(int);
        protected internal int PRO_iRebuildBook = default(int);
        protected internal int PRO_iRebuildBookGood = default(int);
        protected internal int PRO_iRebuildBookBad = default(int);
        protected internal int PRO_iReplayTrades = default(int);
        protected internal int PRO_iReplayTradesGood = default(int);
        protected internal int PRO_iReplayTradesBad = default(int);
        /// <summary>
        /// The Reconnect triple gets a block of its own in both reports, set off by blank lines
        /// between the reference-data group and the account group.
        /// </summary>
        protected internal int PRO_iReconnect = default(int);
        protected internal int PRO_iReconnectGood = default(int);
        protected internal int PRO_iReconnectBad = default(int);
        protected internal int PRO_iGetOrderContext = default(int);
        protected internal int PRO_iGetOrderContextGood = default(int);
        protected internal int PRO_iGetOrderContextBad = default(int);
        protected internal int PRO_iSetOrderContext = default(int);
        protected internal int PRO_iSetOrderContextGood = default(int);
        protected internal int PRO_iSetOrderContextBad = default(int);
        protected internal int PRO_iCancelAllOrders = default(int);
        protected internal int PRO_iCancelAllOrdersGood = default(int);
        protected internal int PRO_iCancelAllOrdersBad = default(int);
        protected internal int PRO_iCancelOrder = default(int);
        protected internal int PRO_iCancelOrderGood = default(int);
        protected internal int PRO_iCancelOrderBad = default(int);
        protected internal int PRO_iCancelOrderList = default(int);
        protected internal int PRO_iCancelOrderListGood = default(int);
        protected internal int PRO_iCancelOrderListBad = default(int);
        protected internal int PRO_iCancelQuoteList = default(int);
        protected internal int PRO_iCancelQuoteListGood = default(int);
        protected internal int PRO_iCancelQuoteListBad = default(int);
        /// <summary>
        /// The ChangePassword triple is also printed alone between blank lines in both reports,
        /// after the order-context pair.
        /// </summary>
        protected internal int PRO_iChangePassword = default(int);
        protected internal int PRO_iChangePasswordGood = default(int);
        protected internal int PRO_iChangePasswordBad = default(int);
        protected internal int PRO_iGetAccounts = default(int);
        protected internal int PRO_iGetAccountsGood = default(int);
        protected internal int PRO_iGetAccountsBad = default(int);
        protected internal int PRO_iGetProductRmsInfo = default(int);
        protected internal int PRO_iGetProductRmsInfoGood = default(int);
        protected internal int PRO_iGetProductRmsInfoBad = default(int);
        protected internal int PRO_iListExchanges = default(int);
        protected internal int PRO_iListExchangesGood = default(int);
        protected internal int PRO_iListExchangesBad = default(int);
        protected internal int PRO_iListOrderHistoryDates = default(int);
        protected internal int PRO_iListOrderHistoryDatesGood = default(int);
        protected internal int PRO_iListOrderHistoryDatesBad = default(int);
        protected internal int PRO_iListTradeRoutes = default(int);
        protected internal int PRO_iListTradeRoutesGood = default(int);
        protected internal int PRO_iListTradeRoutesBad = default(int);
        protected internal int PRO_iModifyOrder = default(int);
        protected internal int PRO_iModifyOrderGood = default(int);
        protected internal int PRO_iModifyOrderBad = default(int);
        protected internal int PRO_iModifyOrderList = default(int);
        protected internal int PRO_iModifyOrderListGood = default(int);
        protected internal int PRO_iModifyOrderListBad = default(int);
        protected internal int PRO_iModifyOrderRefData = default(int);
        protected internal int PRO_iModifyOrderRefDataGood = default(int);
        protected internal int PRO_iModifyOrderRefDataBad = default(int);
        protected internal int PRO_iReplayAllOrders = default(int);
        protected internal int PRO_iReplayAllOrdersGood = default(int);
        protected internal int PRO_iReplayAllOrdersBad = default(int);
        protected internal int PRO_iReplayExecutions = default(int);
        protected internal int PRO_iReplayExecutionsGood = default(int);
        protected internal int PRO_iReplayExecutionsBad = default(int);
        protected internal int PRO_iReplayHistoricalOrders = default(int);
        protected internal int PRO_iReplayHistoricalOrdersGood = default(int);
        protected internal int PRO_iReplayHistoricalOrdersBad = default(int);
        protected internal int PRO_iReplayOpenOrders = default(int);
        protected internal int PRO_iReplayOpenOrdersGood = default(int);
        protected internal int PRO_iReplayOpenOrdersBad = default(int);
        protected internal int PRO_iReplayPnl = default(int);
        protected internal int PRO_iReplayPnlGood = default(int);
        protected internal int PRO_iReplayPnlBad = default(int);
        protected internal int PRO_iReplayQuotes = default(int);
        protected internal int PRO_iReplayQuotesGood = default(int);
        protected internal int PRO_iReplayQuotesBad = default(int);
        protected internal int PRO_iReplaySingleOrder = default(int);
        protected internal int PRO_iReplaySingleOrderGood = default(int);
        protected internal int PRO_iReplaySingleOrderBad = default(int);
        protected internal int PRO_iSendLimitOrder = default(int);
        protected internal int PRO_iSendLimitOrderGood = default(int);
        protected internal int PRO_iSendLimitOrderBad = default(int);
        protected internal int PRO_iSendMarketOrder = default(int);
        protected internal int PRO_iSendMarketOrderGood = default(int);
        protected internal int PRO_iSendMarketOrderBad = default(int);
        protected internal int PRO_iSendOrderList = default(int);
        protected internal int PRO_iSendOrderListGood = default(int);
        protected internal int PRO_iSendOrderListBad = default(int);
        protected internal int PRO_iSendStopLimitOrder = default(int);
        protected internal int PRO_iSendStopLimitOrderGood = default(int);
        protected internal int PRO_iSendStopLimitOrderBad = default(int);
        protected internal int PRO_iSendStopMarketOrder = default(int);
        protected internal int PRO_iSendStopMarketOrderGood = default(int);
        protected internal int PRO_iSendStopMarketOrderBad = default(int);
        protected internal int PRO_iSubmitQuoteList = default(int);
        protected internal int PRO_iSubmitQuoteListGood = default(int);
        protected internal int PRO_iSubmitQuoteListBad = default(int);
        protected internal int PRO_iSubscribeOrder = default(int);
        protected internal int PRO_iSubscribeOrderGood = default(int);
        protected internal int PRO_iSubscribeOrderBad = default(int);
        protected internal int PRO_iSubscribePnl = default(int);
        protected internal int PRO_iSubscribePnlGood = default(int);
        protected internal int PRO_iSubscribePnlBad = default(int);
        protected internal int PRO_iSubscribeTradeRoute = default(int);
        protected internal int PRO_iSubscribeTradeRouteGood = default(int);
        protected internal int PRO_iSubscribeTradeRouteBad = default(int);
        protected internal int PRO_iUnsubscribeOrder = default(int);
        protected internal int PRO_iUnsubscribeOrderGood = default(int);
        protected internal int PRO_iUnsubscribeOrderBad = default(int);
        protected internal int PRO_iUnsubscribePnl = default(int);
        protected internal int PRO_iUnsubscribePnlGood = default(int);
        protected internal int PRO_iUnsubscribePnlBad = default(int);
        protected internal int PRO_iUnsubscribeTradeRoute = default(int);
        protected internal int PRO_iUnsubscribeTradeRouteGood = default(int);
        protected internal int PRO_iUnsubscribeTradeRouteBad = default(int);
        /// <summary>
        /// Field initializers run before this body, so every counter is already zero on entry. The
        /// reset call matters for PRO_oDt, which would otherwise still hold DateTime.MinValue.
        /// Without it, the first displayRates would divide by the seconds since year one, on the
        /// order of 6e10, and every rate would print as 0.00.
        /// </summary>
        public REngineMeters()
        {
            // Routing construction through reset means a counter that is added to reset is also
            // cleared here, and the window start is set by the same statement in both cases.
            reset();
        }

        /// <summary>
        /// Appends a snapshot table of raw counts to sb. Each row is a request kind with its total,
        /// good and bad columns, and blank lines separate the groups. It only appends and never
        /// clears sb, so two calls on the same builder produce two stacked tables. A null sb throws
        /// NullReferenceException at the first AppendFormat, before any text is written.
        /// </summary>
        public void display(System.Text.StringBuilder sb)
        {
            // Title line. It has no placeholders, so AppendFormat copies it unchanged. Any literal
            // brace later added to these format strings must be doubled as {{ or }}, or
            // AppendFormat throws FormatException while parsing.
            sb.AppendFormat("                  REngine Meters : \n");
            // Column header. Each heading is right-aligned in ten characters: "total" becomes five
            // spaces followed by "total". This puts it flush over the right-aligned numbers below.
            // The leading spaces stand in for the label column so the headings start where the
            // values do.
            sb.AppendFormat("                                   {0} {1} {2}\n", "total".PadLeft(10), "good".PadLeft(10), "bad".PadLeft(10));
            // Login row. Each int is formatted with InvariantCulture, so no digit grouping appears
            // whatever the thread culture: 1234567 prints as 1234567, left-padded to ten
            // characters. PadLeft never truncates. An eleven-character value such as int.MinValue
            // (-2147483648) therefore pushes the following columns one place to the right.
            sb.AppendFormat("                           Login : {0} {1} {2}\n", PRO_iLogin.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iLoginGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iLoginBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            // Labels are right-aligned by their hand-written leading spaces so that every colon
            // falls in the same column. A renamed or new label needs its spacing adjusted to the
            // same total width to keep that alignment.
            sb.AppendFormat("                          Logout : {0} {1} {2}\n", PRO_iLogout.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iLogoutGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iLogoutBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            // AppendLine writes Environment.NewLine, while each formatted row ends with a literal
            // \n. On platforms where the two differ, the blank separator lines and the row endings
            // use different characters.
            sb.AppendLine();
            // Subscribe row, worked: with total 12, good 10 and bad 2, the three fields become "
            // 12", "        10" and "         2". Each is ten characters wide, and single spaces
            // join them after the label.
            sb.AppendFormat("                       Subscribe : {0} {1} {2}\n", PRO_iSubscribe.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iSubscribeGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iSubscribeBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            // Unsubscribe shares a blank-line group with Subscribe. The next group gathers the
            // lookup and reference-data requests.
            sb.AppendFormat("                     Unsubscribe : {0} {1} {2}\n", PRO_iUnsubscribe.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iUnsubscribeGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iUnsubscribeBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendLine();
            // The label "Get Binary Contract List" prints the ListBinaryContracts triple. Label
            // and field name use different words, so trace a printed value by the field named in
            // this line, not by the text.
            sb.AppendFormat("        Get Binary Contract List : {0} {1} {2}\n", PRO_iListBinaryContracts.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iListBinaryContractsGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iListBinaryContractsBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            // This is the longest label, with a single leading space. The other labels carry
            // enough spaces to reach the same width, so a longer new label would need every other
            // label widened.
            sb.AppendFormat(" Get Equity Option Strategy List : {0} {1} {2}\n", PRO_iGetEquityOptionStrategyList.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetEquityOptionStrategyListGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetEquityOptionStrategyListBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            // Prints the GetInstrumentByUnderlying triple under a label that matches the field
            // name. displayRates shows the same three fields under a different label.
            sb.AppendFormat("    Get Instrument By Underlying : {0} {1} {2}\n", PRO_iGetInstrumentByUnderlying.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetInstrumentByUnderlyingGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetInstrumentByUnderlyingBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            // GetOptionList triple. Like every row here, it is formatted with the invariant
            // culture and a width of ten.
            sb.AppendFormat("                 Get Option List : {0} {1} {2}\n", PRO_iGetOptionList.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetOptionListGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetOptionListBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            // GetPriceInfo triple. A count of 0 prints as nine spaces and "0", so idle request
            // kinds still get a full-width row rather than being skipped.
            sb.AppendFormat("                  Get Price Info : {0} {1} {2}\n", PRO_iGetPriceInfo.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetPriceInfoGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetPriceInfoBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            // GetRefData triple, printed in the same reference-data group.
            sb.AppendFormat("                    Get Ref Data : {0} {1} {2}\n", PRO_iGetRefData.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetRefDataGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetRefDataBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            // GetStrategy and the next row, GetStrategyList, are separate triples. A
            // single-strategy request and a list request are counted independently and never
            // summed here.
            sb.AppendFormat("                    Get Strategy : {0} {1} {2}\n", PRO_iGetStrategy.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetStrategyGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetStrategyBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendFormat("               Get Strategy List : {0} {1} {2}\n", PRO_iGetStrategyList.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetStrategyListGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetStrategyListBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            // RebuildBook triple. With 5 total, 5 good and 0 bad, the bad column reads nine spaces
            // and "0".
            sb.AppendFormat("                    Rebuild Book : {0} {1} {2}\n", PRO_iRebuildBook.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iRebuildBookGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iRebuildBookBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            // ReplayTrades closes the reference-data group. The blank line that follows opens the
            // reconnect block.
            sb.AppendFormat("                   Replay Trades : {0} {1} {2}\n", PRO_iReplayTrades.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReplayTradesGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReplayTradesBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendLine();
            // Reconnect triple, isolated by the blank lines on either side.
            sb.AppendFormat("                       Reconnect : {0} {1} {2}\n", PRO_iReconnect.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReconnectGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReconnectBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendLine();
            // "Subscribe Account" and the next row print the SubscribeOrder and UnsubscribeOrder
            // triples. displayRates prints the same fields under "Subscribe Order" and
            // "Unsubscribe Order", so the two reports name one counter differently.
            sb.AppendFormat("               Subscribe Account : {0} {1} {2}\n", PRO_iSubscribeOrder.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iSubscribeOrderGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iSubscribeOrderBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendFormat("             Unsubscribe Account : {0} {1} {2}\n", PRO_iUnsubscribeOrder.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iUnsubscribeOrderGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iUnsubscribeOrderBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            // GetAccounts triple, grouped with the account subscription rows.
            sb.AppendFormat("                    Get Accounts : {0} {1} {2}\n", PRO_iGetAccounts.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetAccountsGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetAccountsBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendLine();
            // Trade route group. It pairs subscribe and unsubscribe with the ListTradeRoutes
            // request, each using its own triple.
            sb.AppendFormat("           Subscribe Trade Route : {0} {1} {2}\n", PRO_iSubscribeTradeRoute.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iSubscribeTradeRouteGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iSubscribeTradeRouteBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendFormat("         Unsubscribe Trade Route : {0} {1} {2}\n", PRO_iUnsubscribeTradeRoute.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iUnsubscribeTradeRouteGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iUnsubscribeTradeRouteBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            // ListTradeRoutes closes the trade route group.
            sb.AppendFormat("               List Trade Routes : {0} {1} {2}\n", PRO_iListTradeRoutes.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iListTradeRoutesGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iListTradeRoutesBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendLine();
            // ListExchanges and ListOrderHistoryDates form a two-row group of their own.
            sb.AppendFormat("                  List Exchanges : {0} {1} {2}\n", PRO_iListExchanges.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iListExchangesGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iListExchangesBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendFormat("        List Order History Dates : {0} {1} {2}\n", PRO_iListOrderHistoryDates.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iListOrderHistoryDatesGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iListOrderHistoryDatesBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendLine();
            // Order context group: the get and set requests are counted separately, each with its
            // own good and bad columns.
            sb.AppendFormat("               Get Order Context : {0} {1} {2}\n", PRO_iGetOrderContext.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetOrderContextGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iGetOrderContextBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendFormat("               Set Order Context : {0} {1} {2}\n", PRO_iSetOrderContext.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iSetOrderContextGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iSetOrderContextBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendLine();
            // ChangePassword triple, set off by blank lines above and below.
            sb.AppendFormat("                 Change Password : {0} {1} {2}\n", PRO_iChangePassword.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iChangePasswordGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iChangePasswordBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendLine();
            // Cancel group: cancel all, single cancel, cancel of an order list and cancel of a
            // quote list are four independent triples. One list request adds to the list row only,
            // not to the single-cancel row, unless the updating code counts it in both.
            sb.AppendFormat("               Cancel All Orders : {0} {1} {2}\n", PRO_iCancelAllOrders.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iCancelAllOrdersGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iCancelAllOrdersBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendFormat("                    Cancel Order : {0} {1} {2}\n", PRO_iCancelOrder.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iCancelOrderGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iCancelOrderBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendFormat("               Cancel Order List : {0} {1} {2}\n", PRO_iCancelOrderList.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iCancelOrderListGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iCancelOrderListBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendFormat("               Cancel Quote List : {0} {1} {2}\n", PRO_iCancelQuoteList.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iCancelQuoteListGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iCancelQuoteListBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendLine();
            // Modify group: single modify, list modify and the ref-data modify, each its own
            // triple.
            sb.AppendFormat("                    Modify Order : {0} {1} {2}\n", PRO_iModifyOrder.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iModifyOrderGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iModifyOrderBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendFormat("               Modify Order List : {0} {1} {2}\n", PRO_iModifyOrderList.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iModifyOrderListGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iModifyOrderListBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendFormat("           Modify Order Ref Data : {0} {1} {2}\n", PRO_iModifyOrderRefData.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iModifyOrderRefDataGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iModifyOrderRefDataBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendLine();
            // SendOrderList and SubmitQuoteList form this group. The single-order send triples
            // declared above are zeroed by reset but get no row in this table.
            sb.AppendFormat("                 Send Order List : {0} {1} {2}\n", PRO_iSendOrderList.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iSendOrderListGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iSendOrderListBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendFormat("               Submit Quote List : {0} {1} {2}\n", PRO_iSubmitQuoteList.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iSubmitQuoteListGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iSubmitQuoteListBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendLine();
            // Replay group, listed in a different order from the field declarations. Row order
            // here is set only by the order of these statements.
            sb.AppendFormat("               Replay Executions : {0} {1} {2}\n", PRO_iReplayExecutions.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReplayExecutionsGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReplayExecutionsBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendFormat("               Replay All Orders : {0} {1} {2}\n", PRO_iReplayAllOrders.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReplayAllOrdersGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReplayAllOrdersBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendFormat("              Replay Open Orders : {0} {1} {2}\n", PRO_iReplayOpenOrders.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReplayOpenOrdersGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReplayOpenOrdersBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendFormat("                      Replay Pnl : {0} {1} {2}\n", PRO_iReplayPnl.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReplayPnlGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReplayPnlBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            sb.AppendFormat("                   Replay Quotes : {0} {1} {2}\n", PRO_iReplayQuotes.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReplayQuotesGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReplayQuotesBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
            // Last row. The method returns without a trailing blank line, so text the caller
            // appends next follows straight after this row's \n.
            sb.AppendFormat("             Replay Single Order : {0} {1} {2}\n", PRO_iReplaySingleOrder.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReplaySingleOrderGood.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10), PRO_iReplaySingleOrderBad.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(10));
        }

        /// <summary>
        /// Appends per-second rates: each counter is divided by the seconds elapsed since PRO_oDt.
        /// The divisor is computed once before any row, so every row shares it and rates in one
        /// report are comparable with each other. Like display, it only appends to sb. Called right
        /// after reset, it divides by a tiny interval and shows very large rates for any counter
        /// that has moved.
        /// </summary>
        public void displayRates(System.Text.StringBuilder sb)
        {
            // PRO_oDt is formatted twice by OMgetFmtTime with two different mode arguments. The
            // start-time line below prints sDate first and sStart second.
            string sStart = com.prideren.zenberix.om.OMMisc.OMgetFmtTime(PRO_oDt, 1);
            string sDate = com.prideren.zenberix.om.OMMisc.OMgetFmtTime(PRO_oDt, 3);
            // Both operands are local times from DateTime.Now. A system clock change between reset
            // and this call shifts the measured interval by the same amount.
            System.TimeSpan diff = System.DateTime.Now - PRO_oDt;
            // TotalSeconds is a double with a fractional part, such as 90.5 for a minute and a
            // half. If it is zero, a positive count divided by it gives positive infinity and a
            // zero count gives NaN. These print as the invariant culture's infinity and NaN
            // symbols, not as digits.
            double seconds = diff.TotalSeconds;
            sb.AppendFormat("                   REngine Rates : \n");
            // The window start is printed so a reader can see which interval the rates cover.
            sb.AppendFormat("                 rate start time : {0} {1}\n", sDate, sStart);
            // F6 keeps six decimal places with the invariant decimal point, so 90.5 prints as
            // 90.500000 under any thread culture.
            sb.AppendFormat("              elapsed time (sec) : {0}\n", seconds.ToString("F6", System.Globalization.CultureInfo.InvariantCulture));
            // Headings here are twelve wide, two more than in display, which leaves room for a
            // decimal point and two decimals in the values below.
            sb.AppendFormat("                                   {0} {1} {2}\n", "total".PadLeft(12), "good".PadLeft(12), "bad".PadLeft(12));
            // An int divided by a double is computed in double, so no integer truncation occurs.
            // For example, 7 logins over 2.0 seconds gives 3.5, which F2 prints as 3.50,
            // left-padded to twelve characters. F2 rounds, so 1 over 3.0 seconds prints 0.33 and 2
            // over 3.0 prints 0.67.
            sb.AppendFormat("                           Login : {0} {1} {2}\n", (PRO_iLogin / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iLoginGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iLoginBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            // Logout rates, worked: total 10, good 9 and bad 1 over 4.0 seconds print 2.50, 2.25
            // and 0.25.
            sb.AppendFormat("                          Logout : {0} {1} {2}\n", (PRO_iLogout / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iLogoutGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iLogoutBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendLine();
            // With 600 subscriptions over 300.0 seconds, the total column shows 2.00. Fewer than
            // one event per second shows a value below 1, such as 0.05 for 15 over 300.0.
            sb.AppendFormat("                       Subscribe : {0} {1} {2}\n", (PRO_iSubscribe / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iSubscribeGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iSubscribeBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            // Unsubscribe rates share the same divisor as the Subscribe row above, so their ratio
            // equals the ratio of the raw counts.
            sb.AppendFormat("                     Unsubscribe : {0} {1} {2}\n", (PRO_iUnsubscribe / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iUnsubscribeGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iUnsubscribeBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendLine();
            // The row labelled "Get Equity Option List" is computed from the
            // GetInstrumentByUnderlying triple, which display shows as "Get Instrument By
            // Underlying".
            sb.AppendFormat("          Get Equity Option List : {0} {1} {2}\n", (PRO_iGetInstrumentByUnderlying / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetInstrumentByUnderlyingGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetInstrumentByUnderlyingBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            // GetEquityOptionStrategyList rates. Its label keeps the single leading space that
            // sets the label column width in this report too.
            sb.AppendFormat(" Get Equity Option Strategy List : {0} {1} {2}\n", (PRO_iGetEquityOptionStrategyList / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetEquityOptionStrategyListGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetEquityOptionStrategyListBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            // GetOptionList rates, worked: 3 requests over 1200.0 seconds is 0.0025, which F2
            // rounds to 0.00. Very low-frequency requests therefore show as zero even when their
            // count is not.
            sb.AppendFormat("                 Get Option List : {0} {1} {2}\n", (PRO_iGetOptionList / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetOptionListGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetOptionListBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            // GetPriceInfo rates. Because the count is converted to double before dividing, a
            // count of 0 over any positive interval prints 0.00.
            sb.AppendFormat("                  Get Price Info : {0} {1} {2}\n", (PRO_iGetPriceInfo / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetPriceInfoGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetPriceInfoBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendFormat("                    Get Ref Data : {0} {1} {2}\n", (PRO_iGetRefData / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetRefDataGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetRefDataBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            // GetStrategy and GetStrategyList rates are computed from their own triples and are
            // not combined.
            sb.AppendFormat("                    Get Strategy : {0} {1} {2}\n", (PRO_iGetStrategy / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetStrategyGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetStrategyBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendFormat("               Get Strategy List : {0} {1} {2}\n", (PRO_iGetStrategyList / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetStrategyListGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetStrategyListBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            // RebuildBook rates, worked: 45 rebuilds over 30.0 seconds print 1.50.
            sb.AppendFormat("                    Rebuild Book : {0} {1} {2}\n", (PRO_iRebuildBook / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iRebuildBookGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iRebuildBookBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            // ReplayTrades rates close the reference-data group, as in display.
            sb.AppendFormat("                   Replay Trades : {0} {1} {2}\n", (PRO_iReplayTrades / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReplayTradesGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReplayTradesBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendLine();
            // Reconnect rates. A handful of reconnects over a long window prints as 0.00 once the
            // rate falls below 0.005 per second.
            sb.AppendFormat("                       Reconnect : {0} {1} {2}\n", (PRO_iReconnect / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReconnectGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReconnectBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendLine();
            // Order subscription rates, worked: 300 over 120.0 seconds shows 2.50 in the total
            // column.
            sb.AppendFormat("                 Subscribe Order : {0} {1} {2}\n", (PRO_iSubscribeOrder / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iSubscribeOrderGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iSubscribeOrderBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            // Order unsubscription rates, read from the UnsubscribeOrder triple.
            sb.AppendFormat("               Unsubscribe Order : {0} {1} {2}\n", (PRO_iUnsubscribeOrder / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iUnsubscribeOrderGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iUnsubscribeOrderBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            // GetAccounts rates, in the account group as in display.
            sb.AppendFormat("                    Get Accounts : {0} {1} {2}\n", (PRO_iGetAccounts / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetAccountsGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetAccountsBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendLine();
            // Trade route group rates. Each row uses the same divisor as every other row in this
            // call.
            sb.AppendFormat("           Subscribe Trade Route : {0} {1} {2}\n", (PRO_iSubscribeTradeRoute / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iSubscribeTradeRouteGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iSubscribeTradeRouteBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendFormat("         Unsubscribe Trade Route : {0} {1} {2}\n", (PRO_iUnsubscribeTradeRoute / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iUnsubscribeTradeRouteGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iUnsubscribeTradeRouteBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            // ListTradeRoutes rates close the trade route group.
            sb.AppendFormat("               List Trade Routes : {0} {1} {2}\n", (PRO_iListTradeRoutes / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iListTradeRoutesGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iListTradeRoutesBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendLine();
            // ListExchanges and ListOrderHistoryDates rates, grouped as in display.
            sb.AppendFormat("                  List Exchanges : {0} {1} {2}\n", (PRO_iListExchanges / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iListExchangesGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iListExchangesBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendFormat("        List Order History Dates : {0} {1} {2}\n", (PRO_iListOrderHistoryDates / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iListOrderHistoryDatesGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iListOrderHistoryDatesBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendLine();
            // Order context rates. Get and set are divided separately, so a burst of one does not
            // show in the other.
            sb.AppendFormat("               Get Order Context : {0} {1} {2}\n", (PRO_iGetOrderContext / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetOrderContextGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iGetOrderContextBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendFormat("               Set Order Context : {0} {1} {2}\n", (PRO_iSetOrderContext / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iSetOrderContextGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iSetOrderContextBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendLine();
            // ChangePassword rates, alone in their block.
            sb.AppendFormat("                 Change Password : {0} {1} {2}\n", (PRO_iChangePassword / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iChangePasswordGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iChangePasswordBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendLine();
            // Cancel group rates, worked: 1000 cancel-all requests over 8.0 seconds show 125.00,
            // which at twelve wide still leaves six leading spaces.
            sb.AppendFormat("               Cancel All Orders : {0} {1} {2}\n", (PRO_iCancelAllOrders / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iCancelAllOrdersGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iCancelAllOrdersBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            // A rate too wide for twelve characters, such as 1234567890.12 (13 characters), is not
            // cut by PadLeft and shifts the later columns right.
            sb.AppendFormat("                    Cancel Order : {0} {1} {2}\n", (PRO_iCancelOrder / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iCancelOrderGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iCancelOrderBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            // CancelOrderList and CancelQuoteList rates, each from its own triple.
            sb.AppendFormat("               Cancel Order List : {0} {1} {2}\n", (PRO_iCancelOrderList / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iCancelOrderListGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iCancelOrderListBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendFormat("               Cancel Quote List : {0} {1} {2}\n", (PRO_iCancelQuoteList / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iCancelQuoteListGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iCancelQuoteListBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendLine();
            // Modify group rates: single modify, list modify and ref-data modify.
            sb.AppendFormat("                    Modify Order : {0} {1} {2}\n", (PRO_iModifyOrder / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iModifyOrderGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iModifyOrderBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendFormat("               Modify Order List : {0} {1} {2}\n", (PRO_iModifyOrderList / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iModifyOrderListGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iModifyOrderListBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendFormat("           Modify Order Ref Data : {0} {1} {2}\n", (PRO_iModifyOrderRefData / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iModifyOrderRefDataGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iModifyOrderRefDataBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendLine();
            // SendOrderList and SubmitQuoteList rates. The single-order send triples have no row
            // here either.
            sb.AppendFormat("                 Send Order List : {0} {1} {2}\n", (PRO_iSendOrderList / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iSendOrderListGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iSendOrderListBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendFormat("               Submit Quote List : {0} {1} {2}\n", (PRO_iSubmitQuoteList / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iSubmitQuoteListGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iSubmitQuoteListBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendLine();
            // Replay group rates in the same order as display's replay group, so the two reports
            // can be read line against line.
            sb.AppendFormat("               Replay Executions : {0} {1} {2}\n", (PRO_iReplayExecutions / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReplayExecutionsGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReplayExecutionsBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendFormat("               Replay All Orders : {0} {1} {2}\n", (PRO_iReplayAllOrders / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReplayAllOrdersGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReplayAllOrdersBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendFormat("              Replay Open Orders : {0} {1} {2}\n", (PRO_iReplayOpenOrders / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReplayOpenOrdersGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReplayOpenOrdersBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendFormat("                      Replay Pnl : {0} {1} {2}\n", (PRO_iReplayPnl / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReplayPnlGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReplayPnlBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            sb.AppendFormat("                   Replay Quotes : {0} {1} {2}\n", (PRO_iReplayQuotes / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReplayQuotesGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReplayQuotesBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            // Final rate row. As in display, no blank line follows, so the caller's next text
            // starts right after it.
            sb.AppendFormat("             Replay Single Order : {0} {1} {2}\n", (PRO_iReplaySingleOrder / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReplaySingleOrderGood / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12), (PRO_iReplaySingleOrderBad / seconds).ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
        }

        /// <summary>
        /// Zeroes each counter triple it lists, then restarts the rate window at the current local
        /// time. PRO_oDt is written last, so the window opens after the counters are cleared, and a
        /// following displayRates covers only activity since this call. Every statement is a plain
        /// assignment, so calling it twice in a row leaves the same state as calling it once.
        /// </summary>
        public void reset()
        {
            // A counter added to the class needs a matching line here. Otherwise its value
            // survives reset while PRO_oDt moves forward, and its rate in displayRates would
            // divide activity from before the window by the new, shorter interval.
            PRO_iLogin = 0;
            PRO_iLoginGood = 0;
            PRO_iLoginBad = 0;
            PRO_iLogout = 0;
            PRO_iLogoutGood = 0;
            PRO_iLogoutBad = 0;
            PRO_iSubscribe = 0;
            PRO_iSubscribeGood = 0;
            PRO_iSubscribeBad = 0;
            PRO_iUnsubscribe = 0;
            PRO_iUnsubscribeGood = 0;
            PRO_iUnsubscribeBad = 0;
            // The order here does not follow the declaration order or the report order. Each
            // assignment is independent, so the order has no effect on the resulting state.
            PRO_iGetInstrumentByUnderlying = 0;
            PRO_iGetInstrumentByUnderlyingGood = 0;
            PRO_iGetInstrumentByUnderlyingBad = 0;
            PRO_iGetEquityOptionStrategyList = 0;
            PRO_iGetEquityOptionStrategyListGood = 0;
            PRO_iGetEquityOptionStrategyListBad = 0;
            PRO_iGetOptionList = 0;
            PRO_iGetOptionListGood = 0;
            PRO_iGetOptionListBad = 0;
            PRO_iGetPriceInfo = 0;
            PRO_iGetPriceInfoGood = 0;
            PRO_iGetPriceInfoBad = 0;
            PRO_iGetRefData = 0;
            PRO_iGetRefDataGood = 0;
            PRO_iGetRefDataBad = 0;
            PRO_iGetStrategy = 0;
            PRO_iGetStrategyGood = 0;
            PRO_iGetStrategyBad = 0;
            PRO_iGetStrategyList = 0;
            PRO_iGetStrategyListGood = 0;
            PRO_iGetStrategyListBad = 0;
            PRO_iRebuildBook = 0;
            PRO_iRebuildBookGood = 0;
            PRO_iRebuildBookBad = 0;
            PRO_iReplayTrades = 0;
            PRO_iReplayTradesGood = 0;
            PRO_iReplayTradesBad = 0;
            // The Reconnect triple is cleared like the others, so reconnects before a reset are
            // not counted in the next window.
            PRO_iReconnect = 0;
            PRO_iReconnectGood = 0;
            PRO_iReconnectBad = 0;
            PRO_iGetOrderContext = 0;
            PRO_iGetOrderContextGood = 0;
            PRO_iGetOrderContextBad = 0;
            PRO_iSetOrderContext = 0;
            PRO_iSetOrderContextGood = 0;
            PRO_iSetOrderContextBad = 0;
            PRO_iCancelAllOrders = 0;
            PRO_iCancelAllOrdersGood = 0;
            PRO_iCancelAllOrdersBad = 0;
            PRO_iCancelOrder = 0;
            PRO_iCancelOrderGood = 0;
            PRO_iCancelOrderBad = 0;
            // ChangePassword and GetAccounts are reset along with the order-related triples, so
            // all groups start from zero together.
            PRO_iChangePassword = 0;
            PRO_iChangePasswordGood = 0;
            PRO_iChangePasswordBad = 0;
            PRO_iGetAccounts = 0;
            PRO_iGetAccountsGood = 0;
            PRO_iGetAccountsBad = 0;
            // The GetProductRmsInfo triple is cleared here too, so it starts each window at zero
            // alongside the rest.
            PRO_iGetProductRmsInfo = 0;
            PRO_iGetProductRmsInfoGood = 0;
            PRO_iGetProductRmsInfoBad = 0;
            PRO_iListExchanges = 0;
            PRO_iListExchangesGood = 0;
            PRO_iListExchangesBad = 0;
            PRO_iListOrderHistoryDates = 0;
            PRO_iListOrderHistoryDatesGood = 0;
            PRO_iListOrderHistoryDatesBad = 0;
            PRO_iListTradeRoutes = 0;
            PRO_iListTradeRoutesGood = 0;
            PRO_iListTradeRoutesBad = 0;
            PRO_iModifyOrder = 0;
            PRO_iModifyOrderGood = 0;
            PRO_iModifyOrderBad = 0;
            PRO_iReplayAllOrders = 0;
            PRO_iReplayAllOrdersGood = 0;
            PRO_iReplayAllOrdersBad = 0;
            PRO_iReplayExecutions = 0;
            PRO_iReplayExecutionsGood = 0;
            PRO_iReplayExecutionsBad = 0;
            PRO_iReplayOpenOrders = 0;
            PRO_iReplayOpenOrdersGood = 0;
            PRO_iReplayOpenOrdersBad = 0;
            PRO_iReplayPnl = 0;
            PRO_iReplayPnlGood = 0;
            PRO_iReplayPnlBad = 0;
            PRO_iReplayQuotes = 0;
            PRO_iReplayQuotesGood = 0;
            PRO_iReplayQuotesBad = 0;
            PRO_iReplaySingleOrder = 0;
            PRO_iReplaySingleOrderGood = 0;
            PRO_iReplaySingleOrderBad = 0;
            // The single-order send triples are zeroed here even though neither report prints
            // them, so a report added later for them would start each window at zero.
            PRO_iSendLimitOrder = 0;
            PRO_iSendLimitOrderGood = 0;
            PRO_iSendLimitOrderBad = 0;
            PRO_iSendMarketOrder = 0;
            PRO_iSendMarketOrderGood = 0;
            PRO_iSendMarketOrderBad = 0;
            PRO_iSendOrderList = 0;
            PRO_iSendOrderListGood = 0;
            PRO_iSendOrderListBad = 0;
            PRO_iSendStopLimitOrder = 0;
            PRO_iSendStopLimitOrderGood = 0;
            PRO_iSendStopLimitOrderBad = 0;
            PRO_iSendStopMarketOrder = 0;
            PRO_iSendStopMarketOrderGood = 0;
            PRO_iSendStopMarketOrderBad = 0;
            PRO_iSubmitQuoteList = 0;
            PRO_iSubmitQuoteListGood = 0;
            PRO_iSubmitQuoteListBad = 0;
            PRO_iSubscribeOrder = 0;
            PRO_iSubscribeOrderGood = 0;
            PRO_iSubscribeOrderBad = 0;
            PRO_iUnsubscribeOrder = 0;
            PRO_iUnsubscribeOrderGood = 0;
            PRO_iUnsubscribeOrderBad = 0;
            // CancelOrderList and CancelQuoteList appear after the subscription triples in this
            // method, not beside the other cancel fields. Their position here has no effect.
            PRO_iCancelOrderList = 0;
            PRO_iCancelOrderListGood = 0;
            PRO_iCancelOrderListBad = 0;
            PRO_iCancelQuoteList = 0;
            PRO_iCancelQuoteListGood = 0;
            PRO_iCancelQuoteListBad = 0;
            // ListBinaryContracts, the list modifies and the historical replay triples are cleared
            // in this later run of assignments. Keep them when editing so no triple is left out of
            // the reset.
            PRO_iListBinaryContracts = 0;
            PRO_iListBinaryContractsGood = 0;
            PRO_iListBinaryContractsBad = 0;
            PRO_iModifyOrderList = 0;
            PRO_iModifyOrderListGood = 0;
            PRO_iModifyOrderListBad = 0;
            PRO_iModifyOrderRefData = 0;
            PRO_iModifyOrderRefDataGood = 0;
            PRO_iModifyOrderRefDataBad = 0;
            PRO_iReplayHistoricalOrders = 0;
            PRO_iReplayHistoricalOrdersGood = 0;
            PRO_iReplayHistoricalOrdersBad = 0;
            // The by-underlying and PnL subscription triples are cleared together in this final
            // block.
            PRO_iSubscribeByUnderlying = 0;
            PRO_iSubscribeByUnderlyingGood = 0;
            PRO_iSubscribeByUnderlyingBad = 0;
            PRO_iSubscribePnl = 0;
            PRO_iSubscribePnlGood = 0;
            PRO_iSubscribePnlBad = 0;
            PRO_iSubscribeTradeRoute = 0;
            PRO_iSubscribeTradeRouteGood = 0;
            PRO_iSubscribeTradeRouteBad = 0;
            PRO_iUnsubscribeByUnderlying = 0;
            PRO_iUnsubscribeByUnderlyingGood = 0;
            PRO_iUnsubscribeByUnderlyingBad = 0;
            PRO_iUnsubscribePnl = 0;
            PRO_iUnsubscribePnlGood = 0;
            PRO_iUnsubscribePnlBad = 0;
            // The last counter triple cleared before the timestamp. Any counter reset after the
            // next line would start its zero slightly later than the window it is measured
            // against.
            PRO_iUnsubscribeTradeRoute = 0;
            PRO_iUnsubscribeTradeRouteGood = 0;
            PRO_iUnsubscribeTradeRouteBad = 0;
            // DateTime.Now is local time, matching the DateTime.Now that displayRates subtracts
            // from. The stamp both opens the new rate window and replaces DateTime.MinValue when
            // called from the constructor.
            PRO_oDt = System.DateTime.Now;
        }
    }
}
