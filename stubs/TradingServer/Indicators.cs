// Part of the stand-in for the trading system's servers, used to run and test the library.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TradingServer
{
    /// <summary>
    /// The indicator service on the ind port: a source's indicator list ("list_indicators"), an
    /// indicator's history ("get_indicator"), and the "indicator SOURCE NAME SYM VALUE" command
    /// that publishes a new value and adds it to the history.
    /// </summary>
    internal static class Indicators
    {
        internal static void register(Server oServer)
        {
            oServer.addHandler("ind", "list_indicators", (oClient, oRq) => listIndicators(oServer, oClient, oRq));
            oServer.addHandler("ind", "get_indicator", (oClient, oRq) => getIndicator(oServer, oClient, oRq));
            oServer.addCommand("indicator", asWords => indicator(oServer, asWords));
        }

        /// <summary>
        /// One row with 32764 "0", the 10999 source's indicator names (57703) and their
        /// descriptions (3), repeated in the same order; final "7" when the source has none.
        /// </summary>
        private static void listIndicators(Server oServer, Client oClient, Msg oRq)
        {
            Msg oRow = new Msg().add(32764, "0");
            lock (oServer.Data)
            {
                List<Data.Indicator> oList = oServer.Data.Indicators.FindAll(oInd => oInd.Source == oRq.get(10999));
                oList.ForEach(oInd => oRow.add(57703, oInd.Name));
                oList.ForEach(oInd => oRow.add(3, oInd.Description));
                if (oList.Count == 0)
                {
                    oRow = null;
                }
            }
            oClient.reply(oRq, oRow == null ? null : new List<Msg> { oRow }, oRow == null ? "7" : "0");
        }

        /// <summary>
        /// One indicator row per history value of the source, indicator and symbol whose time is
        /// within 53002 start and 53003 end (an empty bound is open), oldest first; final "7" for
        /// an indicator the source does not have.
        /// </summary>
        private static void getIndicator(Server oServer, Client oClient, Msg oRq)
        {
            string sSource = oRq.get(10999), sName = oRq.get(57703), sSymbol = oRq.get(10100);
            long lStart = bound(oRq.get(53002), long.MinValue);
            long lEnd = bound(oRq.get(53003), long.MaxValue);
            List<Msg> oRows = new List<Msg>();
            lock (oServer.Data)
            {
                if (!oServer.Data.Indicators.Exists(oInd => oInd.Source == sSource && oInd.Name == sName))
                {
                    oRows = null;
                }
                else
                {
                    List<Data.IndicatorRow> oHistory = oServer.Data.History.FindAll(oRow => oRow.Source == sSource
                        && oRow.Name == sName && oRow.Symbol == sSymbol && oRow.Ssboe >= lStart && oRow.Ssboe <= lEnd);
                    oHistory.Sort((oA, oB) => oA.Ssboe.CompareTo(oB.Ssboe));
                    oRows = oHistory.ConvertAll(row);
                }
            }
            oClient.reply(oRq, oRows, oRows == null ? "7" : "0");
        }

        /// <summary>indicator SOURCE NAME SYM VALUE: a new value, published on ind and kept in the history.</summary>
        private static void indicator(Server oServer, string[] asWords)
        {
            double dValue;
            if (asWords.Length != 5 || !double.TryParse(asWords[4], NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
            {
                oServer.print("usage: indicator SOURCE NAME SYM VALUE");
                return;
            }
            Data.IndicatorRow oRow = new Data.IndicatorRow { Source = asWords[1], Name = asWords[2], Symbol = asWords[3],
                Ssboe = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), Value = asWords[4] };
            lock (oServer.Data)
            {
                if (!oServer.Data.Indicators.Exists(oInd => oInd.Source == oRow.Source && oInd.Name == oRow.Name))
                {
                    oServer.print("error: unknown indicator " + oRow.Name + " of " + oRow.Source);
                    return;
                }
                oServer.Data.History.Add(oRow);
            }
            oServer.publish("ind", row(oRow));
            oServer.print("indicator " + oRow.Source + " " + oRow.Name + " " + oRow.Symbol + " done");
        }

        /// <summary>An indicator row or update: 10999 source, 57703 name, 10100 symbol, 65014 value, 50100/50101 time.</summary>
        private static Msg row(Data.IndicatorRow oRow)
        {
            return new Msg().add(10999, oRow.Source).add(57703, oRow.Name).add(10100, oRow.Symbol).add(65014, oRow.Value)
                .add(50100, oRow.Ssboe).add(50101, "0");
        }

        /// <summary>A time bound of a request: its seconds, or lOpen when it is empty or absent.</summary>
        private static long bound(string sValue, long lOpen)
        {
            return string.IsNullOrEmpty(sValue) ? lOpen : long.Parse(sValue, CultureInfo.InvariantCulture);
        }
    }
}
