using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using com.prideren.rapi;
using Xunit;
using static Rapi.Tests.StandIn;

namespace Rapi.Tests
{
    /// <summary>
    /// Order replays against the stand-in: open and all orders, history dates, a date's summary,
    /// one order's history and executions. The orders are sent by a first session; the replays
    /// run in a second one that follows no account and has no price data yet, so each replay waits
    /// for BNDZ5's (price factor 0.01/100) and converts its prices.
    /// </summary>
    public class ReplayTests
    {
        /// <summary>
        /// Turns a fill's seconds since the Unix epoch into its UTC day as yyyyMMdd, the form the
        /// history dates and date replays use. For example, 0 gives "19700101" and 86400 gives
        /// "19700102". The invariant culture keeps the digits independent of the machine's
        /// settings.
        /// </summary>
        private static string Date(int iSsboe)
        {
            return DateTimeOffset.FromUnixTimeSeconds(iSsboe).UtcDateTime.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        [Fact]
        public void ReplayOpenGivesTheWorkingOrdersAndReplayAllEveryOrderOfTheAccount()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                // Both accounts are followed so the A200 order's status report reaches oRec and
                // Rest can wait for it.
                REngine oEngine = s.Follow(oRec, "md ts", "A100", "A200");
                AccountInfo oA100 = Account("A100");
                AccountInfo oA200 = Account("A200");
                oEngine.sendOrder(Market(oA100, "BNDZ5", Constants.BUY_SELL_TYPE_BUY, 2));
                // The market buy fills at the last price, which the replay later shows as the
                // average fill price.
                string sFilled = oRec.WaitFor<OrderFillReport>().OrderNum;
                string sWorking = Rest(oEngine, oRec, oA100, 3).OrderNum;
                string sCancelled = Rest(oEngine, oRec, oA100, 1).OrderNum;
                // The cancel report is awaited so the replay sees this order already cancelled.
                oEngine.cancelOrder(oA100, sCancelled, Constants.ORDER_ENTRY_TYPE_MANUAL, null, null, null);
                oRec.WaitFor<OrderCancelReport>();
                // An order on A200, which must not appear in A100's replays (checked by the final
                // Assert.All).
                Rest(oEngine, oRec, oA200, 1);

                Recorder oReplay = new Recorder();
                // The replayer follows no account, so every order it sees comes from the replay
                // calls.
                REngine oReplayer = s.Follow(oReplay, "md ts");
                object oContext = new object();
                oReplayer.replayOpenOrders(oA100, oContext);
                OrderReplayInfo oOpen = oReplay.WaitFor<OrderReplayInfo>();
                Assert.Equal(0, oOpen.RpCode);
                Assert.Same(oContext, oOpen.Context);
                // Only the qty 3 order is open: the filled and cancelled ones are done, and the
                // A200 order belongs to another account.
                LineInfo oLine = Assert.Single(oOpen.Orders);
                Assert.Equal(sWorking, oLine.OrderNum);
                Assert.Equal(Constants.LINE_STATUS_OPEN, oLine.Status);
                Assert.Equal(110, oLine.PriceToFill, 6);
                Assert.Equal(3, oLine.QuantityToFill);
                // Open-order replays mark their lines as Image, unlike the History lines of the
                // other replays.
                Assert.Equal(CallbackType.Image, oLine.CallbackType);

                // With 0 and 0, the reply holds all three A100 orders in the order they were sent,
                // including the finished ones.
                oReplayer.replayAllOrders(oA100, 0, 0, null);
                OrderReplayInfo oAll = oReplay.WaitFor<OrderReplayInfo>();
                Assert.Equal(new[] { sFilled, sWorking, sCancelled }, oAll.Orders.Select(o => o.OrderNum));
                Assert.Equal(112.5, oAll.Orders[0].AvgFillPrice, 6);
                Assert.Equal(1, oAll.Orders[2].Cancelled);
                Assert.All(oAll.Orders, o => Assert.Equal("A100", o.Account.AccountId));
            }
        }

        [Fact]
        public void HistoryDatesIncludeTodayAndTodaysSummaryGivesEveryOrderAsHistory()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oA100 = Account("A100");
                oEngine.sendOrder(Market(oA100, "BNDZ5", Constants.BUY_SELL_TYPE_BUY, 2));
                OrderFillReport oFill = oRec.WaitFor<OrderFillReport>();
                string sWorking = Rest(oEngine, oRec, oA100, 3).OrderNum;
                // The date is taken from the server's own fill time, not the local clock, so it
                // matches the server's day.
                string sToday = Date(oFill.Ssboe);

                Recorder oReplay = new Recorder();
                REngine oReplayer = s.Follow(oReplay, "md ts");
                oReplayer.listOrderHistoryDates("dates");
                OrderHistoryDatesInfo oDates = oReplay.WaitFor<OrderHistoryDatesInfo>();
                Assert.Equal(0, oDates.RpCode);
                Assert.Equal("dates", oDates.Context);
                Assert.Contains(sToday, oDates.Dates);

                // Replaying today's date lists both A100 orders, the filled one as complete and
                // the resting one at its limit price.
                oReplayer.replayHistoricalOrders(oA100, sToday, null);
                OrderReplayInfo oSummary = oReplay.WaitFor<OrderReplayInfo>();
                Assert.Equal(0, oSummary.RpCode);
                Assert.Equal(sToday, oSummary.Date);
                Assert.Equal(new[] { oFill.OrderNum, sWorking }, oSummary.Orders.Select(o => o.OrderNum));
                Assert.Equal(Constants.LINE_STATUS_COMPLETE, oSummary.Orders[0].Status);
                Assert.Equal(110, oSummary.Orders[1].PriceToFill, 6);
                Assert.All(oSummary.Orders, o => Assert.Equal(CallbackType.History, o.CallbackType));
            }
        }

        [Fact]
        public void SingleOrderHistoryGivesItsReportsAndLinesInOrderAsHistory()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oA100 = Account("A100");
                // A two-lot buy limit at 110, below the last price, so it rests until modified.
                string sOrderNum = Rest(oEngine, oRec, oA100, 2).OrderNum;
                // a buy limit at 113 reaches the last price 112.5: modify, then fill
                oEngine.modifyOrder(Modify(oA100, sOrderNum, 113));
                // The fill's time supplies the date used by the second replay pass.
                string sToday = Date(oRec.WaitFor<OrderFillReport>().Ssboe);

                Recorder oReplay = new Recorder();
                REngine oReplayer = s.Follow(oReplay, "md ts");
                // without a date the whole history, with one that date's
                foreach (string sDate in new[] { null, sToday })
                {
                    // The callbacks recorded before this pass are counted, so the rows are read
                    // only from this replay's callbacks and not from the previous pass.
                    int iBefore = oReplay.All<object>().Count;
                    oReplayer.replaySingleOrder(oA100, sOrderNum, sDate, null);
                    // Waits for the final complete line of this pass. WaitFor consumes callbacks,
                    // so the second pass cannot match the first pass's line.
                    oReplay.WaitFor<LineInfo>(o => o.Status == Constants.LINE_STATUS_COMPLETE);
                    // Keeps line updates and order reports and leaves out failure reports. This
                    // gives the expected six rows in arrival order.
                    List<object> oRows = oReplay.All<object>().Skip(iBefore)
                        .Where(o => o is LineInfo || (o is OrderReport && !(o is OrderFailureReport))).ToList();
                    // Lines are shown as "line " plus their status and reports by their
                    // ReportType, so the full sequence is status, open, modify, open, fill,
                    // complete.
                    Assert.Equal(new[] { "status", "line open", "modify", "line open", "fill", "line complete" },
                        oRows.Select(o => o is LineInfo oLine ? "line " + oLine.Status : ((OrderReport)o).ReportType));
                    Assert.All(oRows, o => Assert.Equal(CallbackType.History,
                        o is LineInfo oLine ? oLine.CallbackType : ((OrderReport)o).CallbackType));
                    Assert.All(oRows, o => Assert.Equal(sOrderNum, o is LineInfo oLine ? oLine.OrderNum : ((OrderReport)o).OrderNum));
                    OrderFillReport oFill = oRows.OfType<OrderFillReport>().Single();
                    Assert.Equal(112.5, oFill.FillPrice, 6);
                    // The modify report carries the new price of 113, while the fill itself came
                    // at the last price of 112.5.
                    Assert.Equal(113, oRows.OfType<OrderModifyReport>().Single().PriceToFill, 6);
                }
            }
        }

        [Fact]
        public void ExecutionReplayGivesTheAccountsFillsInTheTimeRange()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100", "A200");
                AccountInfo oA100 = Account("A100");
                AccountInfo oA200 = Account("A200");
                oEngine.sendOrder(Market(oA100, "BNDZ5", Constants.BUY_SELL_TYPE_BUY, 2));
                OrderFillReport oFirst = oRec.WaitFor<OrderFillReport>();
                oEngine.sendOrder(Market(oA200, "BNDZ5", Constants.BUY_SELL_TYPE_BUY, 1));
                // The A200 fill falls between the two A100 fills but must not appear in A100's
                // execution replay.
                oRec.WaitFor<OrderFillReport>();
                // the next fill comes in a later second than the first
                while (DateTimeOffset.UtcNow.ToUnixTimeSeconds() <= oFirst.Ssboe)
                {
                    Thread.Sleep(20);
                }
                oEngine.sendOrder(Market(oA100, "BNDZ5", Constants.BUY_SELL_TYPE_SELL, 3));
                OrderFillReport oSecond = oRec.WaitFor<OrderFillReport>();

                Recorder oReplay = new Recorder();
                REngine oReplayer = s.Follow(oReplay, "md ts");
                object oContext = new object();
                // With 0 and 0, the replay returns every A100 fill, the buy of 2 and the sell of
                // 3.
                oReplayer.replayExecutions(oA100, 0, 0, oContext);
                ExecutionReplayInfo oAll = oReplay.WaitFor<ExecutionReplayInfo>();
                Assert.Equal(0, oAll.RpCode);
                Assert.Same(oContext, oAll.Context);
                Assert.Equal(new[] { oFirst.OrderNum, oSecond.OrderNum }, oAll.Fills.Select(o => o.OrderNum));
                Assert.Equal(new[] { 2, 3 }, oAll.Fills.Select(o => o.FillSize));
                Assert.All(oAll.Fills, o => Assert.Equal(112.5, o.FillPrice, 6));
                Assert.All(oAll.Fills, o => Assert.Equal(CallbackType.History, o.CallbackType));

                // Starting at the second fill's second leaves out the first fill, whose second is
                // earlier.
                oReplayer.replayExecutions(oA100, oSecond.Ssboe, 0, null);
                Assert.Equal(new[] { oSecond.OrderNum }, oReplay.WaitFor<ExecutionReplayInfo>().Fills.Select(o => o.OrderNum));
                // Ending at the first fill's second keeps that fill, stamped at exactly that
                // second, and drops the later sell.
                oReplayer.replayExecutions(oA100, 0, oFirst.Ssboe, null);
                ExecutionReplayInfo oUntil = oReplay.WaitFor<ExecutionReplayInfo>();
                Assert.Equal(new[] { oFirst.OrderNum }, oUntil.Fills.Select(o => o.OrderNum));
            }
        }

        [Fact]
        public void ReplaysOfAnotherUsersAccountOrAnUnknownOrderEndWithTheServersCode()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts");
                // B100 is not one of alice's accounts, so the server refuses replays of it.
                AccountInfo oBob = Account("B100");
                oEngine.replayAllOrders(oBob, 0, 0, null);
                OrderReplayInfo oOrders = oRec.WaitFor<OrderReplayInfo>();
                // The server's code is passed on unchanged, and the order list is empty rather
                // than null.
                Assert.Equal(7, oOrders.RpCode);
                Assert.Empty(oOrders.Orders);

                oEngine.replayExecutions(oBob, 0, 0, null);
                Assert.Equal(7, oRec.WaitFor<ExecutionReplayInfo>().RpCode);

                // An unknown order in a single-order replay produces a ServiceError alert carrying
                // the server's code, not a replay reply.
                oEngine.replaySingleOrder(Account("A100"), "999", null, null);
                Assert.Equal(7, oRec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.ServiceError).RpCode);
            }
        }
    }
}
