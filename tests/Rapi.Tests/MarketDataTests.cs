/*
 * Checks an REngine's market-data features against a StandIn server: the image given on subscribe,
 * live trades and quotes, unsubscribing, an unknown instrument, order-book depth, and price
 * reference data with tick size tables. Market events are made on the server with s.Command, the
 * engine's callbacks land in a Recorder, and each test waits for them by type. Prices are rounded
 * to 8 decimals before comparing so small floating-point differences in the prices given back do
 * not fail an exact match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using com.prideren.rapi;
using Xunit;

namespace Rapi.Tests
{
    public class MarketDataTests
    {
        /// <summary>Sets an event when the engine runs the wait's redo.</summary>
        private class RedoEvent : BaseRqCtx
        {
            /// <summary>
            /// Set from the engine's side; the test waits on it with a timeout instead of sleeping.
            /// </summary>
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();

            protected internal override void redo()
            {
                Done.Set();
            }
        }

        [Fact]
        public void SubscriptionGetsTheImageThenTradesAndQuotesInUserPrices()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "alice", "alice-pw", true, "md");
                // The quote is set before subscribing so the image already holds a bid and an ask;
                // the fields are bid price, bid size, ask price, ask size, as the asserts below
                // show.
                s.Command("quote EXA BNDZ5 112.25 5 112.75 7");
                oEngine.subscribe("EXA", "BNDZ5", SubscriptionFlags.Prints | SubscriptionFlags.Best | SubscriptionFlags.HighLow | SubscriptionFlags.TradeVolume, "ctx");

                TradeInfo oTrade = oRec.WaitFor<TradeInfo>();
                Assert.Equal((CallbackType.Image, 112.5, "ctx"), (oTrade.CallbackType, Math.Round(oTrade.Price, 8), oTrade.Context));
                AskInfo oAsk = oRec.WaitFor<AskInfo>();
                Assert.Equal((CallbackType.Image, 112.75, 7), (oAsk.CallbackType, Math.Round(oAsk.Price, 8), oAsk.Size));
                BidInfo oBid = oRec.WaitFor<BidInfo>();
                Assert.Equal((CallbackType.Image, 112.25, 5), (oBid.CallbackType, Math.Round(oBid.Price, 8), oBid.Size));
                // No trade has been made yet, so total volume starts at 0.
                Assert.Equal(0, oRec.WaitFor<TradeVolumeInfo>().TotalVolume);

                s.Command("trade EXA BNDZ5 113.25 4");
                oTrade = oRec.WaitFor<TradeInfo>();
                Assert.Equal((CallbackType.Update, 113.25, 4, "BNDZ5"), (oTrade.CallbackType, Math.Round(oTrade.Price, 8), oTrade.Size, oTrade.Symbol));
                // The first trade, 113.25, sets both high and low.
                Assert.Equal(113.25, Math.Round(oRec.WaitFor<HighPriceInfo>().Price, 8));
                Assert.Equal(113.25, Math.Round(oRec.WaitFor<LowPriceInfo>().Price, 8));
                // Volume adds up trade sizes: 0 + 4 = 4.
                Assert.Equal(4, oRec.WaitFor<TradeVolumeInfo>().TotalVolume);

                s.Command("quote EXA BNDZ5 113 2 113.5 3");
                oAsk = oRec.WaitFor<AskInfo>();
                Assert.Equal((CallbackType.Update, 113.5, 3), (oAsk.CallbackType, Math.Round(oAsk.Price, 8), oAsk.Size));
                oBid = oRec.WaitFor<BidInfo>();
                Assert.Equal((CallbackType.Update, 113.0, 2), (oBid.CallbackType, Math.Round(oBid.Price, 8), oBid.Size));
            }
        }

        [Fact]
        public void UnsubscribeStopsTheUpdatesAndAllowsANewSubscription()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "alice", "alice-pw", true, "md");
                // Prints only; each wait below sees that symbol's image trade before anything else
                // is sent.
                oEngine.subscribe("EXA", "BNDZ5", SubscriptionFlags.Prints, null);
                oRec.WaitFor<TradeInfo>(o => o.Symbol == "BNDZ5");
                oEngine.subscribe("EXA", "IDXZ5", SubscriptionFlags.Prints, null);
                oRec.WaitFor<TradeInfo>(o => o.Symbol == "IDXZ5");

                oEngine.unsubscribe("EXA", "BNDZ5");
                s.Command("trade EXA BNDZ5 111 1");
                s.Command("trade EXA IDXZ5 4501 1");
                // The BNDZ5 trade was sent first, so once the IDXZ5 update arrives the BNDZ5 one,
                // had it been delivered, would already be recorded.
                oRec.WaitFor<TradeInfo>(o => o.Symbol == "IDXZ5" && o.CallbackType == CallbackType.Update);
                // The only BNDZ5 trade recorded is the image from the first subscription.
                Assert.Single(oRec.All<TradeInfo>(), o => o.Symbol == "BNDZ5");

                oEngine.subscribe("EXA", "BNDZ5", SubscriptionFlags.Prints, null);
                // Resubscribing gives a fresh image, whose trade is the 111 x 1 trade made while
                // unsubscribed.
                TradeInfo oTrade = oRec.WaitFor<TradeInfo>(o => o.Symbol == "BNDZ5");
                Assert.Equal((CallbackType.Image, 111.0, 1), (oTrade.CallbackType, Math.Round(oTrade.Price, 8), oTrade.Size));
            }
        }

        [Fact]
        public void SubscriptionToAnUnknownInstrumentRaisesAServiceError()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "alice", "alice-pw", true, "md");
                // An unknown symbol throws nothing here; the failure comes as a ServiceError alert
                // with code 7 naming the exchange and symbol.
                oEngine.subscribe("EXA", "NOPEZ5", SubscriptionFlags.All, null);
                AlertInfo oAlert = oRec.WaitFor<AlertInfo>(o => o.AlertType == AlertType.ServiceError);
                Assert.Equal((ConnectionId.MarketData, "EXA", "NOPEZ5", 7), (oAlert.ConnectionId, oAlert.Exchange, oAlert.Symbol, oAlert.RpCode));
            }
        }

        [Fact]
        public void QuotesFlagGivesTheOrderBookThenDepthQuotes()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "alice", "alice-pw", true, "md");
                oEngine.subscribe("EXA", "IDXZ5", SubscriptionFlags.Quotes, "empty");
                // IDXZ5 has no quotes at this point, so the book comes back with no bids.
                Assert.Empty(oRec.WaitFor<OrderBookInfo>().Bids);
                s.Command("quote EXA IDXZ5 4500 1 4501 2");
                // Depth updates carry the subscription's context, "empty" here.
                Assert.Equal("empty", oRec.WaitFor<AskInfo>().Context);

                // This quote before the subscribe puts one level on each side, which the book
                // shows.
                s.Command("quote EXA BNDZ5 112.25 5 112.75 7");
                oEngine.subscribe("EXA", "BNDZ5", SubscriptionFlags.Quotes, "book");

                OrderBookInfo oBook = oRec.WaitFor<OrderBookInfo>();
                Assert.Equal("book", oBook.Context);
                Assert.Equal((112.25, 5), (Math.Round(oBook.Bids[0].Price, 8), oBook.Bids[0].Size));
                Assert.Equal((112.75, 7), (Math.Round(oBook.Asks[0].Price, 8), oBook.Asks[0].Size));

                s.Command("quote EXA BNDZ5 112.5 1 113 2");
                AskInfo oAsk = oRec.WaitFor<AskInfo>();
                Assert.Equal((113.0, 2, UpdateType.Solo, "book"), (Math.Round(oAsk.Price, 8), oAsk.Size, oAsk.UpdateType, oAsk.Context));
                BidInfo oBid = oRec.WaitFor<BidInfo>();
                Assert.Equal((112.5, 1), (Math.Round(oBid.Price, 8), oBid.Size));
            }
        }

        [Fact]
        public void TickSizeRowsGiveTheTickOfEachBand()
        {
            using (StandIn s = new StandIn())
            {
                Recorder oRec = new Recorder();
                REngine oEngine = s.Login(oRec, "alice", "alice-pw", true, "md");
                PriceRefData oPrd;
                TickSizeTable oTst;
                int iRc;
                bool bPrdNeeded;
                bool bTstNeeded;

                // As an order does: the price reference data first, then its tick size table.
                oEngine.verifyPrd("EXB", "OILF6", out oPrd, out oTst, out iRc, out bPrdNeeded, out bTstNeeded);
                // Nothing is loaded yet for EXB OILF6, so the price reference data is needed
                // first; oPrd from this call is passed into the request.
                Assert.True(bPrdNeeded);
                RedoEvent oPrdWait = new RedoEvent();
                oEngine.priceRefData(new PriceRefDataRqCtx(oPrdWait, oPrd));
                // The redo marks the reply handled; without waiting, the next verifyPrd could
                // still find no data.
                Assert.True(oPrdWait.Done.Wait(Recorder.WAIT_MS));
                oEngine.verifyPrd("EXB", "OILF6", out oPrd, out oTst, out iRc, out bPrdNeeded, out bTstNeeded);
                Assert.True(bTstNeeded);
                RedoEvent oTstWait = new RedoEvent();
                // The table is requested under oTst.Key, the key the loaded price reference data
                // gave.
                oEngine.giveTstypeTbl(new TstDefRqCtx(oTstWait, new Dictionary<string, TickSizeTable> { { oTst.Key, oTst } }));
                Assert.True(oTstWait.Done.Wait(Recorder.WAIT_MS));
                oEngine.verifyPrd("EXB", "OILF6", out oPrd, out oTst, out iRc, out bPrdNeeded, out bTstNeeded);
                // With both loaded neither is needed any more, and oTst holds the full table.
                Assert.False(bTstNeeded);

                // T2: 0.01 below 1000, 0.1 from 1000 up.
                Assert.Equal(new[] { 0.01, 0.01, 0.1, 0.1 }, new[] { 0.5, 999.99, 1000, 2500 }.Select(d => oTst.getRow(d).PRO_dMinTick));
                // Feed prices (user * 10) are written with the decimals of the tick in feed units.
                Assert.Equal((1, 0), (oPrd.getFeedPricePrecision(713), oPrd.getFeedPricePrecision(15000)));
            }
        }
    }
}
