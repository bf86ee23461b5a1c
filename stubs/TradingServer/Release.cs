// Part of the stand-in for the trading system's servers, used to run and test the library.
using System.Collections.Generic;

namespace TradingServer
{
    /// <summary>
    /// The order release request on the or port (om_process_trigger_request). Each order named in
    /// it (10300, with its duration 12005, entry type 54710 and price 10306, feed units or empty,
    /// at the same index) that is a held open order of the client's user takes the price and
    /// duration given, when not empty, and is released through Orders.release: its line goes to
    /// the account's watches on ts and it fills or rests as a new order. Any other order gets a
    /// row {32764, 10300}: "7" when the user has no such order, "1011" when it is not held or
    /// complete. Final "0"; when no order was released, the request fails as a whole: no rows,
    /// and the first order's code as the final.
    /// </summary>
    internal static class Release
    {
        internal static void register(Server oServer)
        {
            oServer.addHandler("or", "om_process_trigger_request", (oClient, oRq) => release(oServer, oClient, oRq));
        }

        private static void release(Server oServer, Client oClient, Msg oRq)
        {
            List<Msg> oRows = new List<Msg>();
            List<string> asNums = oRq.values(10300);
            for (int i = 0; i < asNums.Count; i++)
            {
                string sNum = asNums[i];
                Orders.Order oOrder;
                lock (oServer.Data)
                {
                    oOrder = oServer.Data.Orders.Find(o => !o.Private && o.Number == sNum && o.User == oClient.User);
                }
                if (oOrder == null || !Orders.release(oServer, oOrder, oRq.at(10306, i), oRq.at(12005, i)))
                {
                    oRows.Add(new Msg().add(32764, oOrder == null ? "7" : "1011").add(10300, sNum));
                }
            }
            bool bSome = oRows.Count < asNums.Count || oRows.Count == 0;
            oClient.reply(oRq, bSome ? oRows : null, bSome ? "0" : oRows[0].get(32764));
        }
    }
}
