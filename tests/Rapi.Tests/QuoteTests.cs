using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.prideren.rapi;
using com.prideren.zenberix.om;
using Xunit;

namespace Rapi.Tests
{
    public class QuoteTests
    {
        private static string Text(QuoteReport o)
        {
            // Prices are rounded to 8 places so conversion noise cannot break the string match. A
            // missing bid prints as NaN, and a null UserMsg prints as nothing, which leaves the
            // double space seen in the expected strings.
            return string.Join(" ", o.Account.AccountId, o.Exchange, o.Symbol, Math.Round(o.AskPrice, 8), o.AskQty,
                Math.Round(o.BidPrice, 8), o.BidQty, o.UserMsg, o.Status, o.CallbackType);
        }

        /// <summary>A quote in "EXCH SYM"; two-sided when a bid is given.</summary>
        private static QuoteParams Quote(AccountInfo oAccount, string sInstr, double dAsk, int iAskQty, double dBid = double.NaN, int iBidQty = 0, string sUserMsg = null)
        {
            // sInstr must hold exactly "EXCH SYM", for example "EXA BNDZ5", because index 0 is
            // taken as the exchange and index 1 as the symbol.
            string[] asInstr = sInstr.Split(' ');
            // Bid is true only when a bid price was passed. The NaN default makes the quote
            // one-sided with a bid size of 0.
            return new QuoteParams { Account = oAccount, Exchange = asInstr[0], Symbol = asInstr[1], AskPrice = dAsk, AskQty = iAskQty,
                Bid = !double.IsNaN(dBid), BidPrice = dBid, BidQty = iBidQty, UserMsg = sUserMsg };
        }

        private static void Send(REngine oEngine, params QuoteParams[] aoQuotes)
        {
            oEngine.sendQuoteList(new ReadOnlyCollection<QuoteParams>(aoQuotes));
        }

        /// <summary>Cancels the account's quote in "EXCH SYM".</summary>
        private static void Cancel(REngine oEngine, AccountInfo oAccount, string sInstr, string sUserMsg = null)
        {
            string[] asInstr = sInstr.Split(' ');
            oEngine.cancelQuoteList(new ReadOnlyCollection<QuoteCancelParams>(new[] {
                new QuoteCancelParams { Account = oAccount, Exchange = asInstr[0], Symbol = asInstr[1], UserMsg = sUserMsg } }));
        }

        private static List<string> Replay(REngine oEngine, Recorder oRec, AccountInfo oAccount, int iRpCode = 0)
        {
            // The context "replay" must come back on the reply together with the expected code.
            oEngine.replayQuotes(oAccount, "replay");
            QuoteReplayInfo oInfo = oRec.WaitFor<QuoteReplayInfo>();
            Assert.Equal((iRpCode, "replay"), (oInfo.RpCode, oInfo.Context));
            return new List<QuoteReport>(oInfo.Quotes).ConvertAll(Text);
        }

        [Fact]
        public void SubmittedQuotesAndTheirCancelComeBackOnTheQuoteWatchInUserPricesAndReplayShowsTheLiveOnes()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oAccount = StandIn.Account("A100");
                // Both instruments' prices are fetched before the list goes out.
                Send(oEngine, Quote(oAccount, "EXA BNDZ5", 112.75, 3, 112.25, 5, "mm"), Quote(oAccount, "EXB OILF6", 71.5, 2));
                Assert.Equal("A100 EXA BNDZ5 112.75 3 112.25 5 mm open Update", Text(oRec.WaitFor<QuoteReport>()));
                // one-sided: no bid
                Assert.Equal("A100 EXB OILF6 71.5 2 NaN 0  open Update", Text(oRec.WaitFor<QuoteReport>()));
                Cancel(oEngine, oAccount, "EXA BNDZ5", "pull");
                Assert.Equal("A100 EXA BNDZ5 112.75 3 112.25 5 pull cancelled Update", Text(oRec.WaitFor<QuoteReport>()));
                // Only the OILF6 quote is still live, and replay reports it as an Image rather
                // than an Update.
                Assert.Equal(new[] { "A100 EXB OILF6 71.5 2 NaN 0  open Image" }, Replay(oEngine, oRec, oAccount));
            }
        }

        [Fact]
        public void EveryQuotePathWaitsForTheInstrumentsPricesInAnotherSession()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oAccount = StandIn.Account("A100");
                Send(oEngine, Quote(oAccount, "EXA BNDZ5", 112.75, 3, 112.25, 5), Quote(oAccount, "EXB GLDG6", 2011.5, 1, 2010.3, 2));
                // Waiting for the GLDG6 report makes sure both quotes are live before the second
                // session starts.
                oRec.WaitFor<QuoteReport>(o => o.Symbol == "GLDG6");

                // A second session of the account knows none of these instruments' prices yet.
                Recorder oRec2 = new Recorder();
                REngine oEngine2 = s.Follow(oRec2, "md ts", "A100");
                AccountInfo oAccount2 = StandIn.Account("A100");
                Cancel(oEngine2, oAccount2, "EXB GLDG6");
                // The second session cancels a quote placed by the first session and gets back its
                // full content in user prices.
                Assert.Equal("A100 EXB GLDG6 2011.5 1 2010.3 2  cancelled Update", Text(oRec2.WaitFor<QuoteReport>()));
                Assert.Equal(new[] { "A100 EXA BNDZ5 112.75 3 112.25 5  open Image" }, Replay(oEngine2, oRec2, oAccount2));
                // without a market data connection the prices cannot come: the replay ends with 11
                Recorder oRec3 = new Recorder();
                // This session has no market data connection, so the replay ends with code 11 and
                // no quotes.
                Assert.Empty(Replay(s.Follow(oRec3, "ts", "A100"), oRec3, oAccount2, 11));
                Send(oEngine, Quote(oAccount, "EXB OILF6", 71.5, 2, 71.2, 4));
                // The second session also receives, as an Update, the new OILF6 quote that the
                // first session sent.
                Assert.Equal("A100 EXB OILF6 71.5 2 71.2 4  open Update", Text(oRec2.WaitFor<QuoteReport>()));
            }
        }

        [Fact]
        public void AQuoteForAnUnknownInstrumentFailsByServiceErrorAlertsThenAtOnce()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oAccount = StandIn.Account("A100");
                Send(oEngine, Quote(oAccount, "EXA NOPE", 112.75, 3));
                AlertInfo oAlert = oRec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.ServiceError);
                // The first alert names the unknown instrument with code 7, and a second alert
                // with code 31 follows.
                Assert.Equal((7, "EXA", "NOPE"), (oAlert.RpCode, oAlert.Exchange, oAlert.Symbol));
                Assert.Equal(31, oRec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.ServiceError).RpCode);
                // A repeat send now throws an OMException carrying 31 at once, and no quote is
                // left for replay.
                Assert.Equal(31, Assert.ThrowsAny<OMException>(() => Send(oEngine, Quote(oAccount, "EXA NOPE", 112.75, 3))).OMgetLastError());
                Assert.Empty(Replay(oEngine, oRec, oAccount));
            }
        }

        [Fact]
        public void TradingSystemRefusalsComeAsServiceErrorAlertsAndAReplayCode()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oAccount = StandIn.Account("A100");
                // bob's account: the watch would show a quote line in it.
                AccountInfo oBobs = StandIn.Account("B100");
                oEngine.subscribeOrder(oBobs);

                // The A100 quote opens. The B100 quote in the same list is refused with a trading
                // system alert.
                Send(oEngine, Quote(oAccount, "EXA IDXZ5", 4501, 1, 4500, 1), Quote(oBobs, "EXA IDXZ5", 4501, 1, 4500, 1));
                Assert.Equal("A100 EXA IDXZ5 4501 1 4500 1  open Update", Text(oRec.WaitFor<QuoteReport>()));
                AlertInfo oAlert = oRec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.ServiceError);
                Assert.Equal((ConnectionId.TradingSystem, 7, "submit_quote error : 7"), (oAlert.ConnectionId, oAlert.RpCode, oAlert.Message));

                // Cancelling a quote that was never sent is refused in the same way.
                Cancel(oEngine, oAccount, "EXB OILF6");
                oAlert = oRec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.ServiceError);
                Assert.Equal((7, "submit_quote_cancel error : 7"), (oAlert.RpCode, oAlert.Message));
                // Neither refusal published a line.
                Assert.Single(oRec.All<QuoteReport>());
                // Replay for B100 ends with code 7 and no quotes.
                Assert.Empty(Replay(oEngine, oRec, oBobs, 7));
            }
        }

        [Fact]
        public void UnsubscribeOrderEndsTheQuoteLines()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Follow(oRec, "md ts", "A100");
                AccountInfo oAccount = StandIn.Account("A100");
                Send(oEngine, Quote(oAccount, "EXA BNDZ5", 112.75, 3));
                oRec.WaitFor<QuoteReport>();

                oEngine.unsubscribeOrder(oAccount);
                // After unsubscribing, no update line comes for this quote, yet replay still shows
                // it at 113 for 4 as an Image.
                Send(oEngine, Quote(oAccount, "EXA BNDZ5", 113, 4));
                // The new quote's line would come before the replay's reply.
                Assert.Equal(new[] { "A100 EXA BNDZ5 113 4 NaN 0  open Image" }, Replay(oEngine, oRec, oAccount));
                // The only report recorded is the one from the first quote.
                Assert.Single(oRec.All<QuoteReport>());
            }
        }
    }
}
