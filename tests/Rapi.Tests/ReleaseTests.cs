using System;
using System.Linq;
using com.prideren.rapi;
using com.prideren.zenberix.om;
using Xunit;
using static Rapi.Tests.StandIn;

namespace Rapi.Tests
{
    /// <summary>
    /// Releasing held orders through the order release connection, against the stand-in: orders
    /// are sent held on ts, released on or, and their lines and fills come back on the account's
    /// watches. BNDZ5 (0.01/100, last 112.5) and OILF6 (0.1/10, last 71.3) show the conversion of a
    /// release price to feed units.
    /// </summary>
    public class ReleaseTests
    {
        /// <summary>Sends alice's A100 a held order (a buy limit at dPrice, or a market buy when NaN); returns its number.</summary>
        private static string Hold(REngine oEngine, Recorder oRec, string sExchange, string sSymbol, double dPrice)
        {
            Send(oEngine, sExchange, sSymbol, dPrice, Constants.RELEASE_COMMAND_HOLD_ORDER, null);
            return oRec.WaitFor<OrderStatusReport>(o => o.Symbol == sSymbol).OrderNum;
        }

        private static void Send(REngine oEngine, string sExchange, string sSymbol, double dPrice, string sReleaseCmd, object oContext)
        {
            OrderParams oParams = Double.IsNaN(dPrice)
                ? new OrderParams(Market(Account("A100"), sSymbol, Constants.BUY_SELL_TYPE_BUY, 2))
                : new OrderParams(Limit(Account("A100"), sSymbol, Constants.BUY_SELL_TYPE_BUY, 2, dPrice));
            oParams.Exchange = sExchange;
            oParams.Context = oContext;
            oParams.ReleaseCommand = sReleaseCmd;
            oEngine.sendOrderList(Array.AsReadOnly(new[] { oParams }));
        }

        private static ReleaseOrderParams Params(string sOrderNum)
        {
            return new ReleaseOrderParams { OrderNum = sOrderNum, EntryType = Constants.ORDER_ENTRY_TYPE_MANUAL };
        }

        private static void Release(REngine oEngine, params ReleaseOrderParams[] aParams)
        {
            oEngine.releaseHeldOrders(Array.AsReadOnly(aParams));
        }

        [Fact]
        public void HeldOrderIsReleasedThenFills()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts or", "A100");
                string sNum = Hold(oEngine, oRec, "EXA", "BNDZ5", Double.NaN);
                Assert.Equal(2, oRec.WaitFor<LineInfo>(o => o.OrderNum == sNum).ReleasePendingSize);

                Release(oEngine, Params(sNum));
                LineInfo oReleased = oRec.WaitFor<LineInfo>(o => o.OrderNum == sNum);
                OrderFillReport oFill = oRec.WaitFor<OrderFillReport>();
                Assert.Equal(Constants.LINE_STATUS_OPEN, oReleased.Status);
                Assert.Equal(0, oReleased.ReleasePendingSize);
                Assert.Equal(sNum, oFill.OrderNum);
                Assert.Equal(112.5, oFill.FillPrice, 6);
                Assert.Equal(2, oFill.FillSize);
            }
        }

        [Fact]
        public void ReleasePricesWaitForReferenceDataThenGoInFeedUnitsWithTheNewDuration()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                string sBond = Hold(oEngine, oRec, "EXA", "BNDZ5", 110);
                string sOil = Hold(oEngine, oRec, "EXB", "OILF6", 70);

                // a second engine, on md and or only, has no reference data for either instrument yet
                Recorder oReleaseRec = new Recorder();
                REngine oReleaser = s.Login(oReleaseRec, "alice", "alice-pw", true, "md", "or");
                ReleaseOrderParams oBond = Params(sBond);
                oBond.Exchange = "EXA";
                oBond.Symbol = "BNDZ5";
                oBond.Price = 111;
                oBond.Duration = Constants.ORDER_DURATION_GTC;
                ReleaseOrderParams oOil = Params(sOil);
                oOil.Exchange = "EXB";
                oOil.Symbol = "OILF6";
                oOil.Price = 72;
                Release(oReleaser, oBond, oOil);

                // the bond rests at its new price; the oil order, now above the market, fills
                LineInfo oBondLine = oRec.WaitFor<LineInfo>(o => o.OrderNum == sBond && o.ReleasePendingSize == 0);
                Assert.Equal(Constants.LINE_STATUS_OPEN, oBondLine.Status);
                Assert.Equal(111, oBondLine.PriceToFill, 6);
                Assert.Equal(Constants.ORDER_DURATION_GTC, oBondLine.OrderDuration);
                Assert.Equal(72, oRec.WaitFor<LineInfo>(o => o.OrderNum == sOil && o.ReleasePendingSize == 0).PriceToFill, 6);
                OrderFillReport oFill = oRec.WaitFor<OrderFillReport>();
                Assert.Equal(sOil, oFill.OrderNum);
                Assert.Equal(71.3, oFill.FillPrice, 6);

                // a later release of an unknown order is the marker on the releaser's connection: its
                // failure comes after any the first release would have had
                Release(oReleaser, Params("999"));
                Assert.Equal("999", oReleaseRec.WaitFor<OrderFailureReport>().OrderNum);
                Assert.Single(oReleaseRec.All<OrderFailureReport>());
            }
        }

        [Fact]
        public void UnknownOrNotHeldOrderGetsAFailureReportNamingItWhileTheOthersAreReleased()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts or", "A100");
                string sHeld = Hold(oEngine, oRec, "EXA", "BNDZ5", Double.NaN);
                object oContext = new object();
                Send(oEngine, "EXA", "IDXZ5", 4400, null, oContext);
                string sResting = oRec.WaitFor<OrderStatusReport>(o => o.Symbol == "IDXZ5").OrderNum;

                // a failure row of the held order would come before the two others'
                Release(oEngine, Params(sHeld), Params("999"), Params(sResting));
                OrderFailureReport oUnknown = oRec.WaitFor<OrderFailureReport>();
                OrderFailureReport oNotHeld = oRec.WaitFor<OrderFailureReport>();
                Assert.Equal("999", oUnknown.OrderNum);
                Assert.Contains("error 7 ", oUnknown.Text);
                Assert.Equal(sResting, oNotHeld.OrderNum);
                Assert.Contains("error 1011 ", oNotHeld.Text);
                Assert.Same(oContext, oNotHeld.Context);
                Assert.Equal(2, oRec.All<OrderFailureReport>().Count);
                oRec.WaitForAny<OrderFillReport>(o => o.OrderNum == sHeld);

                // a price on an instrument with no reference data: the release fails once the data is refused
                ReleaseOrderParams oNoData = Params(sResting);
                oNoData.Exchange = "EXA";
                oNoData.Symbol = "NOPE";
                oNoData.Price = 1;
                Release(oEngine, oNoData);
                OrderFailureReport oRedo = oRec.WaitFor<OrderFailureReport>();
                Assert.Equal(sResting, oRedo.OrderNum);
                Assert.Equal("NOPE", oRedo.Symbol);
                Assert.Contains("redo failed", oRedo.Text);

                // none released: the request fails as a whole, and each order gets a report of its own
                Release(oEngine, Params("998"), Params("999"));
                OrderFailureReport[] aoFailed = { oRec.WaitFor<OrderFailureReport>(), oRec.WaitFor<OrderFailureReport>() };
                Assert.Equal(new[] { "998", "999" }, aoFailed.Select(o => o.OrderNum));
            }
        }

        [Fact]
        public void ReleaseIsRefusedWithoutTheOrderReleaseConnectionAndWhileItIsDown()
        {
            using (StandIn s = new StandIn())
            {
                REngine oTsOnly = s.Login(new Recorder(), "alice", "alice-pw", true, "md", "ts");
                Assert.Equal(OMErrors.OM_LOGON_WAIT,
                    Assert.ThrowsAny<OMException>(() => Release(oTsOnly, Params("1"))).OMgetLastError());

                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts or", "A100");
                Assert.Contains(oRec.All<AlertInfo>(), o => o.AlertType == AlertType.TradingEnabled);
                string sNum = Hold(oEngine, oRec, "EXA", "BNDZ5", Double.NaN);

                // holding the server's data keeps it from answering the reconnect's login
                lock (s.Server.Data)
                {
                    s.Command("drop or");
                    oRec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.TradingDisabled);
                    Assert.Equal(OMErrors.OM_LOGON_WAIT,
                        Assert.ThrowsAny<OMException>(() => Release(oEngine, Params(sNum))).OMgetLastError());
                }

                // logged in again, the order is still held and is released
                oRec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.TradingEnabled);
                Release(oEngine, Params(sNum));
                Assert.Equal(sNum, oRec.WaitFor<OrderFillReport>().OrderNum);
            }
        }
    }
}
