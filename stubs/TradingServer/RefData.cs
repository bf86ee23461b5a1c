// Part of the stand-in for the trading system's servers, used to run and test the library.
using System.Collections.Generic;
using System.Globalization;

namespace TradingServer
{
    /// <summary>
    /// Market data reference data: the price reference data of an instrument ("mrv_refdata") and
    /// the rows of a tick size table ("give_tstype_tbl"), from the data file.
    /// </summary>
    internal static class RefData
    {
        internal static void register(Server oServer)
        {
            oServer.addHandler("md", "mrv_refdata", (oClient, oRq) => priceRefData(oServer, oClient, oRq));
            oServer.addHandler("md", "give_tstype_tbl", (oClient, oRq) => tickSizeTable(oServer, oClient, oRq));
        }

        /// <summary>
        /// One row: exchange, symbol, 63010 feed-to-user and 63011 user-to-feed price factors and
        /// 63012 tick size type; final "7" for an unknown instrument.
        /// </summary>
        private static void priceRefData(Server oServer, Client oClient, Msg oRq)
        {
            Data.Instrument oInstr;
            lock (oServer.Data)
            {
                oInstr = oServer.Data.findInstrument(oRq);
            }
            if (oInstr == null)
            {
                oClient.reply(oRq, null, "7");
                return;
            }
            Msg oRow = new Msg().add(10101, oInstr.Exchange).add(10100, oInstr.Symbol)
                .add(63010, oInstr.Ftoq.ToString("R", CultureInfo.InvariantCulture))
                .add(63011, oInstr.Qtof.ToString("R", CultureInfo.InvariantCulture))
                .add(63012, oInstr.TickType);
            oClient.reply(oRq, new List<Msg> { oRow }, "0");
        }

        /// <summary>
        /// One row per band of the 63012 tick size type: 63020 min tick, 63021/63022 lower operator
        /// and price, 63023/63024 upper operator and price; an open bound is sent as the operator
        /// "-inf" or "+inf" with no price. Final "7" for an unknown type.
        /// </summary>
        private static void tickSizeTable(Server oServer, Client oClient, Msg oRq)
        {
            List<Msg> oRows = new List<Msg>();
            lock (oServer.Data)
            {
                foreach (Data.TickBand oBand in oServer.Data.TickBands.FindAll(oBand => oBand.Type == oRq.get(63012)))
                {
                    bool bLowOpen = oBand.LowerPrice == "-inf";
                    bool bHighOpen = oBand.UpperPrice == "+inf";
                    oRows.Add(new Msg().add(63020, oBand.MinTick)
                        .add(63021, bLowOpen ? "-inf" : oBand.LowerOp).add(63022, bLowOpen ? "" : oBand.LowerPrice)
                        .add(63023, bHighOpen ? "+inf" : oBand.UpperOp).add(63024, bHighOpen ? "" : oBand.UpperPrice));
                }
            }
            oClient.reply(oRq, oRows, oRows.Count > 0 ? "0" : "7");
        }
    }
}
