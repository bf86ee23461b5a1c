// Part of the stand-in for the trading system's servers, used to run and test the library.
using System.Collections.Generic;

namespace TradingServer
{
    /// <summary>
    /// Quotes on the ts port: "submit_quote" keeps one live quote per account and instrument (a
    /// new one takes the place of the old), "submit_quote_cancel" cancels it, "show_quotes" lists
    /// an account's live quotes. Every change is published as a quote line: 54013/54014/54008,
    /// 60018 quote number, 60017 line number, 10101/10100, 25/31 ask, 22/60002 bid (empty when
    /// one-sided), 54347 user message, 64003 status. Prices stay in feed units as sent.
    /// </summary>
    internal static class Quotes
    {
        /// <summary>One quote of an account in one instrument, as its last line shows it.</summary>
        private class Quote
        {
            public Data.Account Account { get; set; }
            public Data.Instrument Instrument { get; set; }
            public int Seq { get; set; }
            public int Line { get; set; }
            public string AskPrice { get; set; }
            public string AskQty { get; set; }
            public string BidPrice { get; set; }
            public string BidQty { get; set; }
            public string UserMsg { get; set; }
            public string Status { get; set; }
        }

        /// <summary>The live quotes by account, exchange and symbol, and the last quote number given.</summary>
        private class Book
        {
            public Dictionary<string, Quote> Live { get; } = new Dictionary<string, Quote>();
            public int LastSeq { get; set; }
        }

        internal static void register(Server oServer)
        {
            Book oBook = new Book();
            oServer.addHandler("ts", "submit_quote", (oClient, oRq) => submit(oServer, oBook, oClient, oRq, false));
            oServer.addHandler("ts", "submit_quote_cancel", (oClient, oRq) => submit(oServer, oBook, oClient, oRq, true));
            oServer.addHandler("ts", "show_quotes", (oClient, oRq) => show(oServer, oBook, oClient, oRq));
        }

        /// <summary>
        /// Per quote (the i-th of each repeated field): a known account of the user and a known
        /// instrument, then a new or replaced live quote ("open") or, with bCancel, the end of the
        /// live one ("cancelled"), its line carrying the request's user message. Publishes each
        /// line, then replies one row per quote {32764 code, 20008 text on failure} and a final
        /// code: the first failure's, else "0". Code "7": unknown account, instrument or (cancel)
        /// live quote.
        /// </summary>
        private static void submit(Server oServer, Book oBook, Client oClient, Msg oRq, bool bCancel)
        {
            List<Msg> oRows = new List<Msg>();
            List<Msg> oLines = new List<Msg>();
            string sFinal = "0";
            lock (oServer.Data)
            {
                for (int i = 0; i < oRq.values(54008).Count; i++)
                {
                    Data.Account oAccount = oServer.Data.accountOf(oClient.User, oRq.at(54013, i), oRq.at(54014, i), oRq.at(54008, i));
                    Data.Instrument oInstr = oServer.Data.findInstrument(oRq, i);
                    Quote oQuote = null;
                    string sText = oAccount == null ? "no account " + oRq.at(54008, i)
                        : oInstr == null ? "no instrument " + oRq.at(10101, i) + " " + oRq.at(10100, i) : null;
                    string sKey = sText == null ? oAccount.Id + " " + oInstr.Exchange + " " + oInstr.Symbol : null;
                    if (sText == null && bCancel && !oBook.Live.TryGetValue(sKey, out oQuote))
                    {
                        sText = "no live quote in " + oInstr.Exchange + " " + oInstr.Symbol;
                    }
                    if (sText != null)
                    {
                        oRows.Add(new Msg().add(32764, "7").add(20008, sText));
                        sFinal = sFinal == "0" ? "7" : sFinal;
                        continue;
                    }
                    if (bCancel)
                    {
                        oBook.Live.Remove(sKey);
                        oQuote.Status = "cancelled";
                    }
                    else
                    {
                        if (!oBook.Live.TryGetValue(sKey, out oQuote))
                        {
                            oQuote = new Quote { Account = oAccount, Instrument = oInstr, Seq = ++oBook.LastSeq };
                            oBook.Live[sKey] = oQuote;
                        }
                        oQuote.AskPrice = oRq.at(25, i);
                        oQuote.AskQty = oRq.at(31, i);
                        oQuote.BidPrice = oRq.at(22, i);
                        oQuote.BidQty = oRq.at(60002, i);
                        oQuote.Status = "open";
                    }
                    oQuote.UserMsg = oRq.at(54347, i);
                    oQuote.Line++;
                    oLines.Add(line(oQuote));
                    oRows.Add(new Msg().add(32764, "0"));
                }
            }
            foreach (Msg oLine in oLines)
            {
                oServer.publish("ts", oLine);
            }
            oClient.reply(oRq, oRows, sFinal);
        }

        /// <summary>One row per live quote of the account, as its last line; final "7" for an unknown account.</summary>
        private static void show(Server oServer, Book oBook, Client oClient, Msg oRq)
        {
            List<Msg> oRows = new List<Msg>();
            lock (oServer.Data)
            {
                Data.Account oAccount = oServer.Data.accountOf(oClient.User, oRq.at(54013, 0), oRq.at(54014, 0), oRq.at(54008, 0));
                if (oAccount == null)
                {
                    oClient.reply(oRq, null, "7");
                    return;
                }
                foreach (Quote oQuote in oBook.Live.Values)
                {
                    if (oQuote.Account == oAccount)
                    {
                        oRows.Add(line(oQuote));
                    }
                }
            }
            oClient.reply(oRq, oRows, "0");
        }

        private static Msg line(Quote oQuote)
        {
            return new Msg().add(54013, oQuote.Account.FcmId).add(54014, oQuote.Account.IbId).add(54008, oQuote.Account.Id)
                .add(60018, oQuote.Seq).add(60017, oQuote.Line)
                .add(10101, oQuote.Instrument.Exchange).add(10100, oQuote.Instrument.Symbol)
                .add(25, oQuote.AskPrice).add(31, oQuote.AskQty).add(22, oQuote.BidPrice).add(60002, oQuote.BidQty)
                .add(54347, oQuote.UserMsg).add(64003, oQuote.Status);
        }
    }
}
