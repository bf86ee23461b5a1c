// Part of the stand-in for the trading system's servers, used to run and test the library.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TradingServer
{
    /// <summary>
    /// Market data on the md port: the image of an instrument's current prices
    /// ("market_data_image"), its order book ("get_order_book"), a trade update for every trade
    /// (typed or made by a fill) and best bid/ask updates for every "quote EXCH SYM BID BIDSIZE
    /// ASK ASKSIZE" typed. Prices go out in feed units (user price * Qtof).
    /// </summary>
    internal static class MarketData
    {
        /// <summary>An instrument's market state beside its last price; prices in user units, NaN while unknown.</summary>
        private class Market
        {
            public double Bid { get; set; } = double.NaN;
            public int BidSize { get; set; }
            public double Ask { get; set; } = double.NaN;
            public int AskSize { get; set; }
            public int LastSize { get; set; }
            public int Volume { get; set; }
            public double Open { get; set; } = double.NaN;
            public double High { get; set; } = double.NaN;
            public double Low { get; set; } = double.NaN;
        }

        internal static void register(Server oServer)
        {
            Dictionary<Data.Instrument, Market> oMarkets = new Dictionary<Data.Instrument, Market>();
            oServer.addHandler("md", "market_data_image", (oClient, oRq) => reply(oServer, oMarkets, oClient, oRq, image));
            oServer.addHandler("md", "get_order_book", (oClient, oRq) => reply(oServer, oMarkets, oClient, oRq, orderBook));
            oServer.addCommand("quote", asWords => quote(oServer, oMarkets, asWords));
            oServer.Traded += (oInstr, dPrice, iSize) => traded(oServer, oMarkets, oInstr, dPrice, iSize);
        }

        /// <summary>Replies the one row oRow makes of the request's instrument and its market; final "7" for an unknown instrument.</summary>
        private static void reply(Server oServer, Dictionary<Data.Instrument, Market> oMarkets, Client oClient, Msg oRq,
                                  Func<Data.Instrument, Market, Msg> oRow)
        {
            Msg oMsg = null;
            lock (oServer.Data)
            {
                Data.Instrument oInstr = oServer.Data.findInstrument(oRq);
                if (oInstr != null)
                {
                    oMsg = oRow(oInstr, market(oMarkets, oInstr));
                }
            }
            oClient.reply(oRq, oMsg == null ? null : new List<Msg> { oMsg }, oMsg == null ? "7" : "0");
        }

        /// <summary>
        /// The image row: 6 last price (178 its size once traded), 32 total volume, 65008/65009/13
        /// open, high and low once traded, 22/60002 best bid and 25/31 best ask once quoted.
        /// </summary>
        private static Msg image(Data.Instrument oInstr, Market oMarket)
        {
            Msg oRow = head(oInstr).add(6, oInstr.feed(oInstr.LastPrice));
            if (oMarket.LastSize > 0)
            {
                oRow.add(178, oMarket.LastSize);
            }
            oRow.add(32, oMarket.Volume);
            if (!double.IsNaN(oMarket.Open))
            {
                oRow.add(65008, oInstr.feed(oMarket.Open)).add(65009, oInstr.feed(oMarket.High)).add(13, oInstr.feed(oMarket.Low));
            }
            return double.IsNaN(oMarket.Bid) ? oRow : addBest(oRow, oInstr, oMarket);
        }

        /// <summary>
        /// The order book row: the book's number of levels (65015) and its levels, best first:
        /// 65002/65003 bids, 54284/54285 asks (one level each side, from the last quote; none
        /// before a quote).
        /// </summary>
        private static Msg orderBook(Data.Instrument oInstr, Market oMarket)
        {
            bool bQuoted = !double.IsNaN(oMarket.Bid);
            Msg oRow = head(oInstr).add(65015, bQuoted ? "1" : "0");
            return bQuoted ? addDepth(oRow, oInstr, oMarket) : oRow;
        }

        /// <summary>
        /// quote EXCH SYM BID BIDSIZE ASK ASKSIZE (user prices): the new best bid and ask, sent as
        /// one update with the best fields and the depth fields of the one-level book.
        /// </summary>
        private static void quote(Server oServer, Dictionary<Data.Instrument, Market> oMarkets, string[] asWords)
        {
            Msg oUpdate;
            lock (oServer.Data)
            {
                Data.Instrument oInstr = asWords.Length == 7 ? oServer.Data.findInstrument(asWords[1], asWords[2]) : null;
                if (oInstr == null)
                {
                    oServer.print("usage: quote EXCH SYM BID BIDSIZE ASK ASKSIZE (a known instrument)");
                    return;
                }
                Market oMarket = market(oMarkets, oInstr);
                oMarket.Bid = double.Parse(asWords[3], CultureInfo.InvariantCulture);
                oMarket.BidSize = int.Parse(asWords[4], CultureInfo.InvariantCulture);
                oMarket.Ask = double.Parse(asWords[5], CultureInfo.InvariantCulture);
                oMarket.AskSize = int.Parse(asWords[6], CultureInfo.InvariantCulture);
                oUpdate = addDepth(addBest(head(oInstr), oInstr, oMarket), oInstr, oMarket).add(57608, "Solo");
            }
            oServer.publish("md", oUpdate);
            oServer.print("quote " + asWords[1] + " " + asWords[2] + " done");
        }

        /// <summary>
        /// A trade: the update carries 6 price, 178 size and 32 total volume, and 65008 open,
        /// 65009 high or 13 low when the trade sets them.
        /// </summary>
        private static void traded(Server oServer, Dictionary<Data.Instrument, Market> oMarkets, Data.Instrument oInstr, double dPrice, int iSize)
        {
            Msg oUpdate;
            lock (oServer.Data)
            {
                Market oMarket = market(oMarkets, oInstr);
                oMarket.LastSize = iSize;
                oMarket.Volume += iSize;
                oUpdate = head(oInstr).add(6, oInstr.feed(dPrice)).add(178, iSize)
                    .add(32, oMarket.Volume);
                if (double.IsNaN(oMarket.Open))
                {
                    oMarket.Open = dPrice;
                    oUpdate.add(65008, oInstr.feed(dPrice));
                }
                if (!(dPrice <= oMarket.High))
                {
                    oMarket.High = dPrice;
                    oUpdate.add(65009, oInstr.feed(dPrice));
                }
                if (!(dPrice >= oMarket.Low))
                {
                    oMarket.Low = dPrice;
                    oUpdate.add(13, oInstr.feed(dPrice));
                }
            }
            oServer.publish("md", oUpdate);
        }

        private static Market market(Dictionary<Data.Instrument, Market> oMarkets, Data.Instrument oInstr)
        {
            Market oMarket;
            if (!oMarkets.TryGetValue(oInstr, out oMarket))
            {
                oMarket = new Market();
                oMarkets.Add(oInstr, oMarket);
            }
            return oMarket;
        }

        /// <summary>10101, 10100 and the time now.</summary>
        private static Msg head(Data.Instrument oInstr)
        {
            return new Msg().add(10101, oInstr.Exchange).add(10100, oInstr.Symbol).stamp();
        }

        private static Msg addBest(Msg oMsg, Data.Instrument oInstr, Market oMarket)
        {
            return oMsg.add(22, oInstr.feed(oMarket.Bid)).add(60002, oMarket.BidSize)
                .add(25, oInstr.feed(oMarket.Ask)).add(31, oMarket.AskSize);
        }

        private static Msg addDepth(Msg oMsg, Data.Instrument oInstr, Market oMarket)
        {
            return oMsg.add(65002, oInstr.feed(oMarket.Bid)).add(65003, oMarket.BidSize)
                .add(54284, oInstr.feed(oMarket.Ask)).add(54285, oMarket.AskSize);
        }
    }
}
