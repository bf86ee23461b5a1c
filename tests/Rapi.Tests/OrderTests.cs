/*
 * Each test starts a StandIn, follows a Recorder through an REngine with market data and trading
 * system connections, places orders for account A100, then waits on the recorder for the status,
 * fill, trigger, cancel, modify and line reports in the order the engine publishes them. Account,
 * Market, Limit, Rest, Modify and ListRoutes come from StandIn through the static import, and
 * Touched sends a one-order list. Some tests must show that a report never came. These send a
 * later order, wait for that order's report as a marker, and then count every report of that type
 * the recorder holds.
 */
using System;
using System.Collections.Generic;
using com.prideren.rapi;
using Xunit;
using static Rapi.Tests.StandIn;

namespace Rapi.Tests
{
    /// <summary>
    /// Orders against the stand-in: submit (market, limit, stop, lists), cancel, cancel all,
    /// modify and modify reference data, through REngine. BNDZ5 (price factor 0.01/100, last price
    /// 112.5) shows the conversion between user and feed prices.
    /// </summary>
    public class OrderTests
    {
        /// <summary>
        /// An IOC market buy of 3 BNDZ5 must fill in full at the last price 112.5, given back in
        /// user units. The Context object set on the params must come back by reference on the
        /// status, the fill and the completed line.
        /// </summary>
        [Fact]
        public void MarketOrderGivesStatusThenFillAtTheLastPriceWithTheOrderContext()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oA100 = Account("A100");
                // A fresh object lets Assert.Same prove that the engine hands back this exact
                // reference, not just an equal value.
                object oContext = new object();
                MarketOrderParams oParams = Market(oA100, "BNDZ5", Constants.BUY_SELL_TYPE_BUY, 3);
                oParams.Context = oContext;
                oParams.Duration = Constants.ORDER_DURATION_IOC;
                oEngine.sendOrder(oParams);

                OrderStatusReport oStatus = oRec.WaitFor<OrderStatusReport>();
                OrderFillReport oFill = oRec.WaitFor<OrderFillReport>();
                // The predicate picks the line whose status is complete, so the line shows the
                // final filled quantity and average price.
                LineInfo oLine = oRec.WaitFor<LineInfo>(o => o.Status == Constants.LINE_STATUS_COMPLETE);
                Assert.Equal(3, oStatus.ConfirmedSize);
                Assert.Equal(oStatus.OrderNum, oFill.OrderNum);
                // Six decimal places of tolerance absorb the rounding left by converting the feed
                // price back through BNDZ5's price factor.
                Assert.Equal(112.5, oFill.FillPrice, 6);
                Assert.Equal(3, oFill.FillSize);
                Assert.Equal(3, oLine.Filled);
                Assert.Equal(112.5, oLine.AvgFillPrice, 6);
                Assert.Same(oContext, oStatus.Context);
                Assert.Same(oContext, oFill.Context);
                Assert.Same(oContext, oLine.Context);
            }
        }

        /// <summary>
        /// A sell limit at 113.75 sits above the 112.5 last price, so it must stay open. Its line
        /// must show its price, its quantity and the FCM, IB and account ids of A100.
        /// </summary>
        [Fact]
        public void LimitOrderAwayFromTheMarketRestsOpenOnItsAccountsLine()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oA100 = Account("A100");
                oEngine.sendOrder(Limit(oA100, "BNDZ5", Constants.BUY_SELL_TYPE_SELL, 2, 113.75));

                OrderStatusReport oStatus = oRec.WaitFor<OrderStatusReport>();
                // Matching on this order's number skips lines for any other order.
                LineInfo oLine = oRec.WaitFor<LineInfo>(o => o.OrderNum == oStatus.OrderNum);
                Assert.Equal(Constants.LINE_STATUS_OPEN, oLine.Status);
                Assert.Equal(113.75, oLine.PriceToFill, 6);
                Assert.Equal(2, oLine.QuantityToFill);
                // Comparing two arrays checks all three account fields in one assertion.
                Assert.Equal(new[] { "FCM1", "IB1", "A100" }, new[] { oLine.Account.FcmId, oLine.Account.IbId, oLine.Account.AccountId });

                // a later order's fill is the marker: the limit order got none
                oEngine.sendOrder(Market(oA100, "BNDZ5", Constants.BUY_SELL_TYPE_BUY, 1));
                // The fill that arrives belongs to the later market buy, so its number must differ
                // from the resting limit's number.
                Assert.NotEqual(oStatus.OrderNum, oRec.WaitFor<OrderFillReport>().OrderNum);
                // With only the marker's fill recorded, the limit order can have had no fill, not
                // even one that came before the marker.
                Assert.Single(oRec.All<OrderFillReport>());
            }
        }

        /// <summary>
        /// A buy stop-market at 113 and a sell stop-limit at 112 with limit 111.5 must each trigger
        /// only on a trade at or through their trigger price. Each then fills at that trade's
        /// price.
        /// </summary>
        [Fact]
        public void StopOrdersTriggerOnATradeAtOrThroughTheirPriceThenFill()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oA100 = Account("A100");
                // Until a trade reaches 113, the buy stop's line reports trigger pending.
                oEngine.sendOrder(new StopMarketOrderParams
                {
                    Account = oA100, Exchange = "EXA", Symbol = "BNDZ5", BuySellType = Constants.BUY_SELL_TYPE_BUY,
                    Qty = 2, TriggerPrice = 113, Duration = Constants.ORDER_DURATION_DAY,
                    EntryType = Constants.ORDER_ENTRY_TYPE_MANUAL, TradeRoute = "direct"
                });
                string sBuyStop = oRec.WaitFor<OrderStatusReport>().OrderNum;
                Assert.Equal(Constants.LINE_STATUS_TRIGGER_PENDING, oRec.WaitFor<LineInfo>().Status);
                // The sell stop-limit triggers at 112, and after that it may fill at any price at
                // or above 111.5.
                oEngine.sendOrder(new StopLimitOrderParams
                {
                    Account = oA100, Exchange = "EXA", Symbol = "BNDZ5", BuySellType = Constants.BUY_SELL_TYPE_SELL,
                    Qty = 1, TriggerPrice = 112, Price = 111.5, Duration = Constants.ORDER_DURATION_DAY,
                    EntryType = Constants.ORDER_ENTRY_TYPE_MANUAL, TradeRoute = "direct"
                });
                string sSellStop = oRec.WaitFor<OrderStatusReport>().OrderNum;

                // 112.75 reaches neither; 113.25 passes the buy stop's 113 only
                s.Command("trade EXA BNDZ5 112.75 1");
                // 113.25 is at or above 113, so only the buy stop triggers. It fills its 2 lots at
                // the trade price 113.25, not at its trigger price.
                s.Command("trade EXA BNDZ5 113.25 1");
                OrderTriggerReport oTrigger = oRec.WaitFor<OrderTriggerReport>();
                OrderFillReport oFill = oRec.WaitFor<OrderFillReport>();
                Assert.Equal(sBuyStop, oTrigger.OrderNum);
                // The trigger report carries the stop's own trigger price 113. The fill below
                // carries the trade price.
                Assert.Equal(113, oTrigger.TriggerPrice, 6);
                Assert.Equal(sBuyStop, oFill.OrderNum);
                Assert.Equal(113.25, oFill.FillPrice, 6);
                Assert.Equal(2, oFill.FillSize);

                // 111.75 reaches the sell stop at 112; its limit 111.5 is then marketable
                s.Command("trade EXA BNDZ5 111.75 1");
                Assert.Equal(sSellStop, oRec.WaitFor<OrderTriggerReport>().OrderNum);
                // The fill is at the triggering trade's price 111.75, which is above the 111.5
                // limit.
                oFill = oRec.WaitFor<OrderFillReport>();
                Assert.Equal(sSellStop, oFill.OrderNum);
                Assert.Equal(111.75, oFill.FillPrice, 6);
            }
        }

        /// <summary>Sends A100 a touched buy limit order on sSymbol at dPrice, triggered by sTriggerSymbol at dTrigger; returns its number.</summary>
        private static string Touched(REngine oEngine, Recorder oRec, string sExchange, string sSymbol, double dPrice,
                                      string sTriggerExchange, string sTriggerSymbol, double dTrigger)
        {
            // Wrapping Limit's params in OrderParams lets the initializer turn it into a
            // limit-if-touched order with its own exchange and a trigger on another instrument.
            // The list holds this single order.
            oEngine.sendOrderList(Array.AsReadOnly(new[] { new OrderParams(Limit(Account("A100"), sSymbol, Constants.BUY_SELL_TYPE_BUY, 1, dPrice))
            {
                Exchange = sExchange, OrderType = Constants.ORDER_TYPE_LMT_IF_TOUCHED, TriggerPrice = dTrigger,
                TriggerExchange = sTriggerExchange, TriggerSymbol = sTriggerSymbol
            } }));
            // Only a status report for sSymbol is accepted, so reports for orders on other
            // instruments are passed over.
            return oRec.WaitFor<OrderStatusReport>(o => o.Symbol == sSymbol).OrderNum;
        }

        /// <summary>
        /// Trigger prices of touched orders must be converted with the trigger instrument's price
        /// factor, not the ordered instrument's. A session without the instruments' prices must
        /// fetch them before it can show these orders.
        /// </summary>
        [Fact]
        public void TouchedOrdersTriggerPricesGoInTheTriggerInstrumentsUnits()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                // 71.37 is 713.7 in OILF6's feed units; BNDZ5's precision would send 714
                string sOil = Touched(oEngine, oRec, "EXA", "BNDZ5", 110, "EXB", "OILF6", 71.37);
                // The line must give 71.37 back unchanged, which proves OILF6's precision was used
                // both ways.
                Assert.Equal(71.37, oRec.WaitFor<LineInfo>(o => o.OrderNum == sOil).TriggerPrice, 6);
                // IDXZ5 trades on EXA like BNDZ5, so this trigger shares the order's exchange but
                // not its instrument.
                string sIdx = Touched(oEngine, oRec, "EXA", "BNDZ5", 110, "EXA", "IDXZ5", 4400);

                // a session with no price data replays them: the trigger instrument of the same exchange is fetched too
                Recorder oOther = new Recorder();
                // This engine follows no account, so it has no instrument prices before the
                // replay.
                REngine oReplayer = s.Follow(oOther, "md ts");
                oReplayer.replayOpenOrders(Account("A100"), null);
                // Find picks the IDXZ5-triggered order out of all the replayed A100 lines.
                LineInfo oReplayed = new List<LineInfo>(oOther.WaitFor<OrderReplayInfo>().Orders).Find(o => o.OrderNum == sIdx);
                Assert.Equal(4400, oReplayed.TriggerPrice, 6);

                // it gets the line of an order that its own instrument triggers once it has that instrument's data
                oReplayer.subscribeOrder(Account("A100"));
                ListRoutes(oReplayer, oOther);
                // GLDG6 is both the ordered and the trigger instrument, on EXB, with trigger 2001
                // above the limit 2000.
                string sGold = Touched(oEngine, oRec, "EXB", "GLDG6", 2000, "EXB", "GLDG6", 2001);
                Assert.Equal(2001, oOther.WaitFor<LineInfo>(o => o.OrderNum == sGold).TriggerPrice, 6);
                // The placing session still sees the order waiting for its trigger.
                Assert.Equal(Constants.LINE_STATUS_TRIGGER_PENDING, oRec.WaitFor<LineInfo>(o => o.OrderNum == sGold).Status);
            }
        }

        /// <summary>
        /// A three-order list must give one status report per order, in list order, with three
        /// distinct numbers. Only the OILF6 market buy fills, and the order given the hold release
        /// command rests open.
        /// </summary>
        [Fact]
        public void OrderListGivesOneReportPerOrderAndHoldsAnOrderWithAReleaseCommand()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oA100 = Account("A100");
                MarketOrderParams oOil = Market(oA100, "OILF6", Constants.BUY_SELL_TYPE_BUY, 4);
                oOil.Exchange = "EXB";
                // Wrapping the market params in OrderParams lets ReleaseCommand be set on this one
                // order only.
                OrderParams oHeld = new OrderParams(Market(oA100, "BNDZ5", Constants.BUY_SELL_TYPE_SELL, 1));
                oHeld.ReleaseCommand = Constants.RELEASE_COMMAND_HOLD_ORDER;
                oEngine.sendOrderList(Array.AsReadOnly(new[] {
                    new OrderParams(Limit(oA100, "IDXZ5", Constants.BUY_SELL_TYPE_BUY, 1, 4400)), oHeld, new OrderParams(oOil) }));

                List<OrderStatusReport> oStatus = new List<OrderStatusReport> {
                    oRec.WaitFor<OrderStatusReport>(), oRec.WaitFor<OrderStatusReport>(), oRec.WaitFor<OrderStatusReport>() };
                // Status reports come back in the list's order: IDXZ5, then BNDZ5, then OILF6.
                Assert.Equal(new[] { "IDXZ5", "BNDZ5", "OILF6" }, oStatus.ConvertAll(o => o.Symbol));
                // Putting the numbers in a HashSet proves that each order got its own number.
                Assert.Equal(3, new HashSet<string>(oStatus.ConvertAll(o => o.OrderNum)).Count);
                OrderFillReport oFill = oRec.WaitFor<OrderFillReport>();
                // The first fill belongs to the third order, the OILF6 buy on EXB, at 71.3.
                Assert.Equal(oStatus[2].OrderNum, oFill.OrderNum);
                Assert.Equal(71.3, oFill.FillPrice, 6);
                LineInfo oHeldLine = oRec.WaitForAny<LineInfo>(o => o.OrderNum == oStatus[1].OrderNum);
                Assert.Equal(Constants.LINE_STATUS_OPEN, oHeldLine.Status);
                // The held sell's single lot shows as release pending, not filled.
                Assert.Equal(1, oHeldLine.ReleasePendingSize);

                // a later order's fill is the marker: the held market order got none
                oEngine.sendOrder(Market(oA100, "IDXZ5", Constants.BUY_SELL_TYPE_BUY, 1));
                Assert.Equal("IDXZ5", oRec.WaitFor<OrderFillReport>().Symbol);
                // Two fills in all, the OILF6 buy and this IDXZ5 marker, so the held BNDZ5 order
                // never filled.
                Assert.Equal(2, oRec.All<OrderFillReport>().Count);
            }
        }

        /// <summary>
        /// An unknown symbol ends in a failure report that carries the caller's context. An order
        /// in account B100, which this session does not follow, is rejected and then fails with
        /// code 7.
        /// </summary>
        [Fact]
        public void OrderForAnUnknownInstrumentFailsAndForAnotherUsersAccountIsRejected()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oA100 = Account("A100");
                object oContext = new object();
                MarketOrderParams oParams = Market(oA100, "NOPE", Constants.BUY_SELL_TYPE_BUY, 1);
                oParams.Context = oContext;
                oEngine.sendOrder(oParams);
                // An unknown instrument produces a failure, not a reject, and the context still
                // comes back on it.
                OrderFailureReport oFailure = oRec.WaitFor<OrderFailureReport>();
                Assert.Equal("NOPE", oFailure.Symbol);
                Assert.Same(oContext, oFailure.Context);

                AccountInfo oBob = Account("B100");
                // The session subscribes to B100's orders before it sends an order in that
                // account.
                oEngine.subscribeOrder(oBob);
                oEngine.sendOrder(Market(oBob, "BNDZ5", Constants.BUY_SELL_TYPE_BUY, 1));
                // The reject covers the full size of 1, and a separate failure with code 7 and
                // text about an unknown account follows it.
                OrderRejectReport oReject = oRec.WaitFor<OrderRejectReport>();
                Assert.Equal("B100", oReject.Account.AccountId);
                Assert.Equal(1, oReject.RejectedSize);
                oFailure = oRec.WaitFor<OrderFailureReport>(o => o.RpCode == 7);
                Assert.Equal("B100", oFailure.Account.AccountId);
                Assert.Contains("unknown account", oFailure.Text);
            }
        }

        [Fact]
        public void CancelEndsAnOpenOrder()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oA100 = Account("A100");
                // Rest places an open order of 4 and returns its status report, whose number is
                // what cancelOrder needs.
                string sOrderNum = Rest(oEngine, oRec, oA100, 4).OrderNum;
                object oContext = new object();
                // The two nulls leave cancelOrder's optional arguments unset, and only the context
                // is passed.
                oEngine.cancelOrder(oA100, sOrderNum, Constants.ORDER_ENTRY_TYPE_MANUAL, null, null, oContext);

                OrderCancelReport oCancel = oRec.WaitFor<OrderCancelReport>();
                LineInfo oLine = oRec.WaitFor<LineInfo>(o => o.Status == Constants.LINE_STATUS_COMPLETE);
                Assert.Equal(sOrderNum, oCancel.OrderNum);
                // The cancel report and then the completed line both count all 4 lots as
                // cancelled, with cancel as the completion reason.
                Assert.Equal(4, oCancel.CancelledSize);
                Assert.Same(oContext, oCancel.Context);
                Assert.Equal(4, oLine.Cancelled);
                Assert.Equal(Constants.COMPLETION_REASON_CANCEL, oLine.CompletionReason);
            }
        }

        [Fact]
        public void FinishedOrUnknownOrdersAreNeitherCancelledNorModified()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oA100 = Account("A100");
                oEngine.sendOrder(Market(oA100, "BNDZ5", Constants.BUY_SELL_TYPE_BUY, 1));
                // Waiting for the fill makes sure the order has finished before cancel and modify
                // are tried on it.
                string sOrderNum = oRec.WaitFor<OrderFillReport>().OrderNum;

                oEngine.cancelOrder(oA100, sOrderNum, Constants.ORDER_ENTRY_TYPE_MANUAL, null, null, null);
                // Cancelling a filled order gives a not-cancelled report followed by a failure
                // with a nonzero code.
                Assert.Equal(sOrderNum, oRec.WaitFor<OrderNotCancelledReport>().OrderNum);
                OrderFailureReport oFailure = oRec.WaitFor<OrderFailureReport>();
                Assert.Equal(sOrderNum, oFailure.OrderNum);
                Assert.NotEqual(0, oFailure.RpCode);

                oEngine.modifyOrder(Modify(oA100, sOrderNum, 111));
                Assert.Equal(sOrderNum, oRec.WaitFor<OrderNotModifiedReport>().OrderNum);
                oFailure = oRec.WaitFor<OrderFailureReport>();
                Assert.Equal(sOrderNum, oFailure.OrderNum);
                // The failure echoes the requested price 111, so callers can see which modify was
                // refused.
                Assert.Equal(111, oFailure.PriceToFill, 6);

                // The number "999" was never issued, so cancelling it gives a failure with code 7.
                oEngine.cancelOrder(oA100, "999", Constants.ORDER_ENTRY_TYPE_MANUAL, null, null, null);
                oFailure = oRec.WaitFor<OrderFailureReport>();
                Assert.Equal("999", oFailure.OrderNum);
                Assert.Equal(7, oFailure.RpCode);
                // For that unknown order no not-cancelled report comes; the only one recorded is
                // for the filled order.
                Assert.Single(oRec.All<OrderNotCancelledReport>());
            }
        }

        /// <summary>
        /// cancelAllOrders for A100 must cancel both of A100's open orders and leave the A200 order
        /// open.
        /// </summary>
        [Fact]
        public void CancelAllOrdersCancelsEveryOpenOrderOfTheAccountOnly()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100", "A200");
                AccountInfo oA100 = Account("A100");
                AccountInfo oA200 = Account("A200");
                string sFirst = Rest(oEngine, oRec, oA100, 1).OrderNum;
                string sSecond = Rest(oEngine, oRec, oA100, 2).OrderNum;
                string sOther = Rest(oEngine, oRec, oA200, 3).OrderNum;
                oEngine.cancelAllOrders(oA100, Constants.ORDER_ENTRY_TYPE_MANUAL, null);
                // Cancel reports come in the order the two orders were placed.
                Assert.Equal(sFirst, oRec.WaitFor<OrderCancelReport>().OrderNum);
                Assert.Equal(sSecond, oRec.WaitFor<OrderCancelReport>().OrderNum);

                // the A200 order's own cancel is the marker: cancel all left it open, so the next
                // cancel report is the one this cancel (its context) caused
                object oMarker = new object();
                oEngine.cancelOrder(oA200, sOther, Constants.ORDER_ENTRY_TYPE_MANUAL, null, null, oMarker);
                OrderCancelReport oOther = oRec.WaitFor<OrderCancelReport>();
                Assert.Equal(sOther, oOther.OrderNum);
                Assert.Same(oMarker, oOther.Context);
                // Three cancels in all: two from cancel all and one from the marker, so cancel all
                // sent none for A200.
                Assert.Equal(3, oRec.All<OrderCancelReport>().Count);
            }
        }

        [Fact]
        public void ModifyChangesPriceAndQuantityAndAMarketableLimitFills()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oA100 = Account("A100");
                string sOrderNum = Rest(oEngine, oRec, oA100, 2).OrderNum;
                // The price goes straight into Modify. QtyFlag marks Qty 5 as part of the same
                // change.
                ModifyOrderParams oParams = Modify(oA100, sOrderNum, 111.25);
                oParams.QtyFlag = true;
                oParams.Qty = 5;
                oEngine.modifyOrder(oParams);

                OrderModifyReport oModify = oRec.WaitFor<OrderModifyReport>();
                LineInfo oLine = oRec.WaitFor<LineInfo>();
                Assert.Equal(sOrderNum, oModify.OrderNum);
                Assert.Equal(111.25, oModify.PriceToFill, 6);
                // The modify report and the line that follows both show the new price 111.25 and 5
                // lots unfilled.
                Assert.Equal(5, oModify.TotalUnfilled);
                Assert.Equal(111.25, oLine.PriceToFill, 6);
                Assert.Equal(5, oLine.QuantityToFill);

                // a buy limit at 113 reaches the last price 112.5
                oEngine.modifyOrder(Modify(oA100, sOrderNum, 113));
                // The fill is at the last price 112.5, not at the limit 113, and covers the whole
                // modified size of 5.
                OrderFillReport oFill = oRec.WaitFor<OrderFillReport>();
                Assert.Equal(sOrderNum, oFill.OrderNum);
                Assert.Equal(112.5, oFill.FillPrice, 6);
                Assert.Equal(5, oFill.FillSize);
            }
        }

        [Fact]
        public void ModifyReferenceDataChangesTheLinesUserMessageAndTag()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oA100 = Account("A100");
                // A resting order of 1 is needed, because reference data is changed only on an
                // existing order.
                string sOrderNum = Rest(oEngine, oRec, oA100, 1).OrderNum;
                oEngine.modifyOrderRefData(oA100, sOrderNum, "hedge", "t-7");

                // The predicate waits for the line that carries the new message, since this
                // order's earlier lines lack it.
                LineInfo oLine = oRec.WaitFor<LineInfo>(o => o.UserMsg == "hedge");
                Assert.Equal(sOrderNum, oLine.OrderNum);
                Assert.Equal("t-7", oLine.UserTag);
                // Changing the message and tag leaves the order open.
                Assert.Equal(Constants.LINE_STATUS_OPEN, oLine.Status);

                // For an unknown order the refusal comes as a service error alert with code 7, not
                // as an order report.
                oEngine.modifyOrderRefData(oA100, "999", "hedge", null);
                AlertInfo oAlert = oRec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.ServiceError);
                Assert.Equal(7, oAlert.RpCode);
            }
        }
    }
}
