using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using com.prideren.rapi;
using TradingServer;
using Xunit;

namespace Rapi.Tests
{
    /// <summary>
    /// The stand-in server started in-process on free ports, with its certificate in a temp file,
    /// and the engines a test logs in against it (logged out and stopped on Dispose).
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public Server Server { get; }
        public string CertFile { get; } = Path.GetTempFileName();
        private readonly List<Action> PRI_oCleanUps = new List<Action>();

        public StandIn()
        {
            Server = Server.start(new[] { "--md", "0", "--ts", "0", "--or", "0", "--ind", "0", "--cert", CertFile });
        }

        /// <summary>"127.0.0.1:PORT" of a port name (md, ts, or, ind).</summary>
        public string Point(string sPort)
        {
            return "127.0.0.1:" + Server.Ports[sPort];
        }

        /// <summary>
        /// A new engine logged in as sUser on the named connections ("md", "ts", "or"); with
        /// bWait it waits for LoginComplete on each of them, in whatever order they come, taking
        /// none of the callbacks (a test can still wait for one that came in between).
        /// </summary>
        public REngine Login(Recorder oRec, string sUser, string sPassword, bool bWait, params string[] asConns)
        {
            REngine oEngine = new REngine("rapi-tests", "1.0", CertFile, null);
            PRI_oCleanUps.Add(() => oEngine.logout());
            List<string> oConns = new List<string>(asConns);
            Func<string, string> oPoint = sPort => oConns.Contains(sPort) ? Point(sPort) : null;
            oEngine.login(oRec, sUser, sPassword, oPoint("md"), sUser, sPassword, oPoint("ts"), sUser, sPassword, oPoint("or"));
            foreach (string sConn in bWait ? oConns : new List<string>())
            {
                ConnectionId eConn = sConn == "md" ? ConnectionId.MarketData : sConn == "ts" ? ConnectionId.TradingSystem : ConnectionId.OrderRelease;
                oRec.WaitForAny<AlertInfo>(o => o.AlertType == AlertType.LoginComplete && o.ConnectionId == eConn);
            }
            return oEngine;
        }

        /// <summary>
        /// alice logged in on the connections named in sConns ("md ts", "md ts or"), following
        /// the orders of her accounts asAccounts.
        /// </summary>
        public REngine Follow(Recorder oRec, string sConns, params string[] asAccounts)
        {
            REngine oEngine = Login(oRec, "alice", "alice-pw", true, sConns.Split(' '));
            foreach (string sId in asAccounts)
            {
                oEngine.subscribeOrder(Account(sId));
            }
            return oEngine;
        }

        /// <summary>The account sId of FCM1/IB1, as the data file has every account.</summary>
        public static AccountInfo Account(string sId)
        {
            return new AccountInfo("FCM1", "IB1", sId);
        }

        /// <summary>A day market order on EXA, entered by hand, on the "direct" route.</summary>
        public static MarketOrderParams Market(AccountInfo oAccount, string sSymbol, string sSide, int iQty)
        {
            return new MarketOrderParams
            {
                Account = oAccount, Exchange = "EXA", Symbol = sSymbol, BuySellType = sSide, Qty = iQty,
                Duration = Constants.ORDER_DURATION_DAY, EntryType = Constants.ORDER_ENTRY_TYPE_MANUAL, TradeRoute = "direct"
            };
        }

        /// <summary>As Market, a limit order at dPrice.</summary>
        public static LimitOrderParams Limit(AccountInfo oAccount, string sSymbol, string sSide, int iQty, double dPrice)
        {
            return new LimitOrderParams
            {
                Account = oAccount, Exchange = "EXA", Symbol = sSymbol, BuySellType = sSide, Qty = iQty, Price = dPrice,
                Duration = Constants.ORDER_DURATION_DAY, EntryType = Constants.ORDER_ENTRY_TYPE_MANUAL, TradeRoute = "direct"
            };
        }

        /// <summary>Sends a resting BNDZ5 buy limit at 110 (below the market); returns its status report.</summary>
        public static OrderStatusReport Rest(REngine oEngine, Recorder oRec, AccountInfo oAccount, int iQty)
        {
            oEngine.sendOrder(Limit(oAccount, "BNDZ5", Constants.BUY_SELL_TYPE_BUY, iQty, 110));
            return oRec.WaitFor<OrderStatusReport>();
        }

        /// <summary>A modify of the EXA BNDZ5 order sOrderNum to the price dPrice.</summary>
        public static ModifyOrderParams Modify(AccountInfo oAccount, string sOrderNum, double dPrice)
        {
            return new ModifyOrderParams
            {
                Account = oAccount, Exchange = "EXA", Symbol = "BNDZ5", OrderNum = sOrderNum, Price = dPrice,
                EntryType = Constants.ORDER_ENTRY_TYPE_MANUAL
            };
        }

        /// <summary>
        /// Asks for the route list on ts and waits for it; when it comes, every message the server
        /// sent on ts before it has been handled.
        /// </summary>
        public static TradeRouteListInfo ListRoutes(REngine oEngine, Recorder oRec, object oContext = null)
        {
            oEngine.listTradeRoutes(oContext);
            return oRec.WaitFor<TradeRouteListInfo>();
        }

        /// <summary>Waits until the engine's event loop has run everything posted to it before now.</summary>
        public static void WaitForLoop(REngine oEngine)
        {
            ManualResetEventSlim oDone = new ManualResetEventSlim();
            oEngine.ZENBERIXVerse.OMpost(oDone.Set);
            Assert.True(oDone.Wait(Recorder.WAIT_MS), "the engine's loop did not come round");
        }

        /// <summary>The ids of the accounts the engine knows, sorted.</summary>
        public static List<string> AccountIds(REngine oEngine)
        {
            lock (oEngine.INT_oAccounts)
            {
                List<string> oIds = new List<AccountInfo>(oEngine.INT_oAccounts.Values).ConvertAll(o => o.AccountId);
                oIds.Sort();
                return oIds;
            }
        }

        /// <summary>Runs a standard-input command on the server.</summary>
        public void Command(string sLine)
        {
            Server.command(sLine);
        }

        /// <summary>Waits for a line the server prints that starts with sStart.</summary>
        public string WaitForLine(string sStart)
        {
            return Take(Server.Lines, sLine => sLine.StartsWith(sStart), "line " + sStart);
        }

        /// <summary>
        /// Takes items from the queue until one matches (the first one when oMatch is null),
        /// waiting up to 10 s for each, and returns it; fails with "no " + sWhat.
        /// </summary>
        public static T Take<T>(BlockingCollection<T> oQueue, Func<T, bool> oMatch = null, string sWhat = "item")
        {
            T oItem;
            do
            {
                Assert.True(oQueue.TryTake(out oItem, Recorder.WAIT_MS), "no " + sWhat);
            }
            while (oMatch != null && !oMatch(oItem));
            return oItem;
        }

        public void Dispose()
        {
            foreach (Action oCleanUp in PRI_oCleanUps)
            {
                try
                {
                    oCleanUp();
                }
                catch (Exception)
                {
                }
            }
            Server.stop();
            File.Delete(CertFile);
        }
    }

    /// <summary>
    /// Records every callback the engine makes, in order, and lets a test wait for one.
    /// </summary>
    public class Recorder : RCallbacks
    {
        public const int WAIT_MS = 10000;
        private readonly List<object> PRI_oItems = new List<object>();
        private int PRI_iTaken;

        /// <summary>
        /// Waits (up to 10 s) for the next callback of type T, after the last one taken, that
        /// matches, and takes it; the callbacks before it are passed over.
        /// </summary>
        public T WaitFor<T>(Func<T, bool> oMatch = null)
        {
            return wait(oMatch, true);
        }

        /// <summary>
        /// Waits (up to 10 s) for a callback of type T that matches, among all received so far
        /// and to come; takes nothing, so it neither passes over nor uses up any callback.
        /// </summary>
        public T WaitForAny<T>(Func<T, bool> oMatch)
        {
            return wait(oMatch, false);
        }

        private T wait<T>(Func<T, bool> oMatch, bool bTake)
        {
            DateTime oEnd = DateTime.UtcNow.AddMilliseconds(WAIT_MS);
            lock (PRI_oItems)
            {
                while (true)
                {
                    for (int i = bTake ? PRI_iTaken : 0; i < PRI_oItems.Count; i++)
                    {
                        if (PRI_oItems[i] is T oItem && (oMatch == null || oMatch(oItem)))
                        {
                            PRI_iTaken = bTake ? i + 1 : PRI_iTaken;
                            return oItem;
                        }
                    }
                    TimeSpan oLeft = oEnd - DateTime.UtcNow;
                    Assert.True(oLeft > TimeSpan.Zero, "no " + typeof(T).Name + " callback");
                    Monitor.Wait(PRI_oItems, oLeft);
                }
            }
        }

        /// <summary>Every callback of type T received so far.</summary>
        public List<T> All<T>()
        {
            lock (PRI_oItems)
            {
                return PRI_oItems.FindAll(o => o is T).ConvertAll(o => (T)o);
            }
        }

        internal void add(object oItem)
        {
            lock (PRI_oItems)
            {
                PRI_oItems.Add(oItem);
                Monitor.PulseAll(PRI_oItems);
            }
        }

        public override void Alert(AlertInfo o) { add(o); }
        public override void AccountList(AccountListInfo o) { add(o); }
        public override void LineUpdate(LineInfo o) { add(o); }
        public override void FailureReport(OrderFailureReport o) { add(o); }
        public override void StatusReport(OrderStatusReport o) { add(o); }
        public override void CancelReport(OrderCancelReport o) { add(o); }
        public override void FillReport(OrderFillReport o) { add(o); }
        public override void ModifyReport(OrderModifyReport o) { add(o); }
        public override void RejectReport(OrderRejectReport o) { add(o); }
        public override void NotCancelledReport(OrderNotCancelledReport o) { add(o); }
        public override void NotModifiedReport(OrderNotModifiedReport o) { add(o); }
        public override void TriggerReport(OrderTriggerReport o) { add(o); }
        public override void TriggerPulledReport(OrderTriggerPulledReport o) { add(o); }
        public override void BustReport(OrderBustReport o) { add(o); }
        public override void TradeCorrectReport(OrderTradeCorrectReport o) { add(o); }
        public override void SodUpdate(SodReport o) { add(o); }
        public override void OtherReport(OrderReport o) { add(o); }
        public override void Quote(QuoteReport o) { add(o); }
        public override void QuoteReplay(QuoteReplayInfo o) { add(o); }
        public override void OrderReplay(OrderReplayInfo o) { add(o); }
        public override void OrderHistoryDates(OrderHistoryDatesInfo o) { add(o); }
        public override void ExecutionReplay(ExecutionReplayInfo o) { add(o); }
        public override void TradeRouteList(TradeRouteListInfo o) { add(o); }
        public override void TradeRoute(TradeRouteInfo o) { add(o); }
        public override void ExchangeList(ExchangeListInfo o) { add(o); }
        public override void ProductRmsList(ProductRmsListInfo o) { add(o); }
        public override void PasswordChange(PasswordChangeInfo o) { add(o); }
        public override void AskQuote(AskInfo o) { add(o); }
        public override void BidQuote(BidInfo o) { add(o); }
        public override void EndQuote(EndQuoteInfo o) { add(o); }
        public override void LimitOrderBook(OrderBookInfo o) { add(o); }
        public override void TradePrint(TradeInfo o) { add(o); }
        public override void BestAskQuote(AskInfo o) { add(o); }
        public override void BestBidQuote(BidInfo o) { add(o); }
        public override void ClosePrice(ClosePriceInfo o) { add(o); }
        public override void TradeCondition(TradeInfo o) { add(o); }
        public override void SettlementPrice(SettlementPriceInfo o) { add(o); }
        public override void OpenPrice(OpenPriceInfo o) { add(o); }
        public override void HighPrice(HighPriceInfo o) { add(o); }
        public override void LowPrice(LowPriceInfo o) { add(o); }
        public override void MarketMode(MarketModeInfo o) { add(o); }
        public override void TradeVolume(TradeVolumeInfo o) { add(o); }
        public override void OpenInterest(OpenInterestInfo o) { add(o); }
        public override void OpeningIndicator(OpeningIndicatorInfo o) { add(o); }
        public override void ClosingIndicator(ClosingIndicatorInfo o) { add(o); }
    }
}
