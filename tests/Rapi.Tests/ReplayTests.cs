using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using com.prideren.rapi;
using Xunit;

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
        private static readonly AccountInfo A100 = new AccountInfo("FCM1", "IB1", "A100");

        /// <summary>A second session of alice on md and ts, following no account.</summary>
        private static REngine Replayer(StandIn s, Recorder oRec)
        {
            return s.Login(oRec, "alice", "alice-pw", true, "md", "ts");
        }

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
                REngine oEngine = OrderTests.Follow(s, oRec, out List<AccountInfo> oAccounts, "A100", "A200");
                oEngine.sendOrder(OrderTests.Market(oAccounts[0], "BNDZ5", Constants.BUY_SELL_TYPE_BUY, 2));
                string sFilled = oRec.WaitFor<OrderFillReport>().OrderNum;
                string sWorking = OrderTests.Rest(oEngine, oRec, oAccounts[0], 3).OrderNum;
                string sCancelled = OrderTests.Rest(oEngine, oRec, oAccounts[0], 1).OrderNum;
                oEngine.cancelOrder(oAccounts[0], sCancelled, Constants.ORDER_ENTRY_TYPE_MANUAL, null, null, null);
                oRec.WaitFor<OrderCancelReport>();
                OrderTests.Rest(oEngine, oRec, oAccounts[1], 1);

                Recorder oReplay = new Recorder();
                REngine oReplayer = Replayer(s, oReplay);
                object oContext = new object();
                oReplayer.replayOpenOrders(A100, oContext);
                OrderReplayInfo oOpen = oReplay.WaitFor<OrderReplayInfo>();
                Assert.Equal(0, oOpen.RpCode);
                Assert.Same(oContext, oOpen.Context);
                LineInfo oLine = Assert.Single(oOpen.Orders);
                Assert.Equal(sWorking, oLine.OrderNum);
                Assert.Equal(Constants.LINE_STATUS_OPEN, oLine.Status);
                Assert.Equal(110, oLine.PriceToFill, 6);
                Assert.Equal(3, oLine.QuantityToFill);
                Assert.Equal(CallbackType.Image, oLine.CallbackType);

                oReplayer.replayAllOrders(A100, 0, 0, null);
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
                REngine oEngine = OrderTests.Follow(s, oRec, out List<AccountInfo> oAccounts, "A100");
                oEngine.sendOrder(OrderTests.Market(oAccounts[0], "BNDZ5", Constants.BUY_SELL_TYPE_BUY, 2));
                OrderFillReport oFill = oRec.WaitFor<OrderFillReport>();
                string sWorking = OrderTests.Rest(oEngine, oRec, oAccounts[0], 3).OrderNum;
                string sToday = Date(oFill.Ssboe);

                Recorder oReplay = new Recorder();
                REngine oReplayer = Replayer(s, oReplay);
                oReplayer.listOrderHistoryDates("dates");
                OrderHistoryDatesInfo oDates = oReplay.WaitFor<OrderHistoryDatesInfo>();
                Assert.Equal(0, oDates.RpCode);
                Assert.Equal("dates", oDates.Context);
                Assert.Contains(sToday, oDates.Dates);

                oReplayer.replayHistoricalOrders(A100, sToday, null);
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
                REngine oEngine = OrderTests.Follow(s, oRec, out List<AccountInfo> oAccounts, "A100");
                string sOrderNum = OrderTests.Rest(oEngine, oRec, oAccounts[0], 2).OrderNum;
                // a buy limit at 113 reaches the last price 112.5: modify, then fill
                oEngine.modifyOrder(new ModifyOrderParams
                {
                    Account = oAccounts[0], Exchange = "EXA", Symbol = "BNDZ5", OrderNum = sOrderNum, Price = 113,
                    EntryType = Constants.ORDER_ENTRY_TYPE_MANUAL
                });
                string sToday = Date(oRec.WaitFor<OrderFillReport>().Ssboe);

                Recorder oReplay = new Recorder();
                REngine oReplayer = Replayer(s, oReplay);
                // without a date the whole history, with one that date's
                foreach (string sDate in new[] { null, sToday })
                {
                    int iBefore = oReplay.All<object>().Count;
                    oReplayer.replaySingleOrder(A100, sOrderNum, sDate, null);
                    oReplay.WaitFor<LineInfo>(o => o.Status == Constants.LINE_STATUS_COMPLETE);
                    List<object> oRows = oReplay.All<object>().Skip(iBefore)
                        .Where(o => o is LineInfo || (o is OrderReport && !(o is OrderFailureReport))).ToList();
                    Assert.Equal(new[] { "status", "line open", "modify", "line open", "fill", "line complete" },
                        oRows.Select(o => o is LineInfo oLine ? "line " + oLine.Status : ((OrderReport)o).ReportType));
                    Assert.All(oRows, o => Assert.Equal(CallbackType.History,
                        o is LineInfo oLine ? oLine.CallbackType : ((OrderReport)o).CallbackType));
                    Assert.All(oRows, o => Assert.Equal(sOrderNum, o is LineInfo oLine ? oLine.OrderNum : ((OrderReport)o).OrderNum));
                    OrderFillReport oFill = oRows.OfType<OrderFillReport>().Single();
                    Assert.Equal(112.5, oFill.FillPrice, 6);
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
                REngine oEngine = OrderTests.Follow(s, oRec, out List<AccountInfo> oAccounts, "A100", "A200");
                oEngine.sendOrder(OrderTests.Market(oAccounts[0], "BNDZ5", Constants.BUY_SELL_TYPE_BUY, 2));
                OrderFillReport oFirst = oRec.WaitFor<OrderFillReport>();
                oEngine.sendOrder(OrderTests.Market(oAccounts[1], "BNDZ5", Constants.BUY_SELL_TYPE_BUY, 1));
                oRec.WaitFor<OrderFillReport>();
                // the next fill comes in a later second than the first
                while (DateTimeOffset.UtcNow.ToUnixTimeSeconds() <= oFirst.Ssboe)
                {
                    Thread.Sleep(20);
                }
                oEngine.sendOrder(OrderTests.Market(oAccounts[0], "BNDZ5", Constants.BUY_SELL_TYPE_SELL, 3));
                OrderFillReport oSecond = oRec.WaitFor<OrderFillReport>();

                Recorder oReplay = new Recorder();
                REngine oReplayer = Replayer(s, oReplay);
                object oContext = new object();
                oReplayer.replayExecutions(A100, 0, 0, oContext);
                ExecutionReplayInfo oAll = oReplay.WaitFor<ExecutionReplayInfo>();
                Assert.Equal(0, oAll.RpCode);
                Assert.Same(oContext, oAll.Context);
                Assert.Equal(new[] { oFirst.OrderNum, oSecond.OrderNum }, oAll.Fills.Select(o => o.OrderNum));
                Assert.Equal(new[] { 2, 3 }, oAll.Fills.Select(o => o.FillSize));
                Assert.All(oAll.Fills, o => Assert.Equal(112.5, o.FillPrice, 6));
                Assert.All(oAll.Fills, o => Assert.Equal(CallbackType.History, o.CallbackType));

                oReplayer.replayExecutions(A100, oSecond.Ssboe, 0, null);
                Assert.Equal(new[] { oSecond.OrderNum }, oReplay.WaitFor<ExecutionReplayInfo>().Fills.Select(o => o.OrderNum));
                oReplayer.replayExecutions(A100, 0, oFirst.Ssboe, null);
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
                REngine oEngine = Replayer(s, oRec);
                AccountInfo oBob = new AccountInfo("FCM1", "IB1", "B100");
                oEngine.replayAllOrders(oBob, 0, 0, null);
                OrderReplayInfo oOrders = oRec.WaitFor<OrderReplayInfo>();
                Assert.Equal(7, oOrders.RpCode);
                Assert.Empty(oOrders.Orders);

                oEngine.replayExecutions(oBob, 0, 0, null);
                Assert.Equal(7, oRec.WaitFor<ExecutionReplayInfo>().RpCode);

                oEngine.replaySingleOrder(A100, "999", null, null);
                Assert.Equal(7, oRec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.ServiceError).RpCode);
            }
        }
    }
}
