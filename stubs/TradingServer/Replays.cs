// Part of the stand-in for the trading system's servers, used to run and test the library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TradingServer
{
    /// <summary>
    /// Order replays on the trading system port, answered from the orders Orders.cs keeps (those
    /// rejected for an account none of the sender's are left out): om_process_show_orders (the
    /// account's orders whose time is within 53002..53003, each as its current line),
    /// om_process_show_order_history_summary (the account's orders with updates on the date 60013,
    /// each as its line at the end of that date), om_process_show_order_history_dates,
    /// om_process_show_order_history and its _detail form, om_process_roth_fills (the account's
    /// fill reports within 60023..60022, by time). An order's time is that of its first update;
    /// dates are UTC "yyyyMMdd". Requests for an account none of the user's, or an order not found,
    /// end with "7".
    /// </summary>
    internal static class Replays
    {
        internal static void register(Server oServer)
        {
            oServer.addHandler("ts", "om_process_show_orders", (oClient, oRq) => reply(oServer, oClient, oRq, oOrders =>
                oOrders.FindAll(o => inRange(o.History[0], oRq.get(53002), oRq.get(53003))).ConvertAll(o => lastLine(o, null))));
            oServer.addHandler("ts", "om_process_show_order_history_summary", (oClient, oRq) => reply(oServer, oClient, oRq, oOrders =>
                oOrders.FindAll(o => o.History.Exists(m => date(m) == oRq.get(60013)))
                    .ConvertAll(o => lastLine(o, oRq.get(60013)))));
            oServer.addHandler("ts", "om_process_show_order_history", (oClient, oRq) => history(oServer, oClient, oRq));
            oServer.addHandler("ts", "om_process_show_order_history_detail", (oClient, oRq) => history(oServer, oClient, oRq));
            oServer.addHandler("ts", "om_process_roth_fills", (oClient, oRq) => reply(oServer, oClient, oRq, oOrders =>
                oOrders.SelectMany(o => o.History).Where(m => m.get(20001) == "fill" && inRange(m, oRq.get(60023), oRq.get(60022)))
                    .OrderBy(m => Msg.number(m.get(50100))).ThenBy(m => Msg.number(m.get(50101))).ToList()));
            oServer.addHandler("ts", "om_process_show_order_history_dates", (oClient, oRq) => historyDates(oServer, oClient, oRq));
        }

        /// <summary>
        /// Replies the rows oRows makes of the orders of the request's account (54013, 54014,
        /// 54008), in order; final "0", or "7" for an account none of the user's.
        /// </summary>
        private static void reply(Server oServer, Client oClient, Msg oRq, Func<List<Orders.Order>, List<Msg>> oRows)
        {
            List<Msg> oReply = null;
            lock (oServer.Data)
            {
                if (oServer.Data.accountOf(oClient.User, oRq.get(54013), oRq.get(54014), oRq.get(54008)) != null)
                {
                    oReply = oRows(oServer.Data.Orders.FindAll(o => !o.Private && o.AccountId == oRq.get(54008)));
                }
            }
            oClient.reply(oRq, oReply, oReply != null ? "0" : "7");
        }

        /// <summary>
        /// The order 10300 of the account: every report and line of its history in order (of the
        /// date 60013 only, when given).
        /// </summary>
        private static void history(Server oServer, Client oClient, Msg oRq)
        {
            List<Msg> oRows = null;
            lock (oServer.Data)
            {
                Orders.Order oOrder = Orders.find(oServer, oClient, oRq.get(54013), oRq.get(54014), oRq.get(54008), oRq.get(10300));
                if (oOrder != null)
                {
                    oRows = oOrder.History.FindAll(m => !oRq.has(60013) || date(m) == oRq.get(60013));
                }
            }
            oClient.reply(oRq, oRows, oRows != null ? "0" : "7");
        }

        /// <summary>One row {60013} per date, oldest first, with history of an order of the user's accounts; "7" when none.</summary>
        private static void historyDates(Server oServer, Client oClient, Msg oRq)
        {
            List<Msg> oRows;
            lock (oServer.Data)
            {
                List<string> oAccounts = oServer.Data.Users[oClient.User].Accounts;
                oRows = oServer.Data.Orders.Where(o => !o.Private && oAccounts.Contains(o.AccountId))
                    .SelectMany(o => o.History).Select(date).Distinct().OrderBy(s => s, StringComparer.Ordinal)
                    .Select(s => new Msg().add(60013, s)).ToList();
            }
            oClient.reply(oRq, oRows, oRows.Count > 0 ? "0" : "7");
        }

        /// <summary>The order's last line (its state then) up to the end of the date sDate, or of all its history when null.</summary>
        private static Msg lastLine(Orders.Order oOrder, string sDate)
        {
            return oOrder.History.FindLast(m => !m.has(20001) && (sDate == null || string.CompareOrdinal(date(m), sDate) <= 0));
        }

        /// <summary>True when the update's time (50100) is within sStart..sEnd (seconds; missing, empty or "0" = open end).</summary>
        private static bool inRange(Msg oMsg, string sStart, string sEnd)
        {
            long lTime = Msg.number(oMsg.get(50100));
            return lTime >= Msg.number(sStart) && (Msg.number(sEnd) == 0 || lTime <= Msg.number(sEnd));
        }

        /// <summary>The UTC date "yyyyMMdd" of the update's time (50100).</summary>
        private static string date(Msg oMsg)
        {
            return DateTimeOffset.FromUnixTimeSeconds(Msg.number(oMsg.get(50100))).UtcDateTime.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }
    }
}
