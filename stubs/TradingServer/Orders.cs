// Part of the stand-in for the trading system's servers, used to run and test the library.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TradingServer
{
    /// <summary>
    /// Orders on the trading system port: om_process_submit_order and its list form,
    /// om_process_cancel_order_list, om_process_pull_orders, om_process_modify_order_list and
    /// modify_order_reference_data. Each order gets a number and is kept in Data.Orders with every
    /// report and line sent for it. Market orders, and limit orders whose price reaches the last
    /// price, fill whole at the instrument's last price (a trade on the server); other limit orders
    /// rest; stop orders wait for a trade at or through their trigger price, touched orders for a
    /// trade of their trigger instrument at or through theirs; an order sent with a release
    /// command is held until release(). Updates are published on ts, so they reach the
    /// account's watches.
    /// </summary>
    internal static class Orders
    {
        public const string OPEN = "open";
        public const string TRIGGER_PENDING = "trigger pending";
        public const string COMPLETE = "complete";
        /// <summary>The durations an order may have.</summary>
        private static readonly string[] DURATIONS = { "DAY", "GTC", "FOK", "IOC" };

        /// <summary>
        /// One order. Prices are in user units (NaN when none). History holds every report and
        /// line sent for the order, in order, each with its time (50100/50101).
        /// </summary>
        public class Order
        {
            /// <summary>"1", "2"...: order n is Data.Orders[n - 1].</summary>
            public string Number { get; set; }
            /// <summary>The client that sent the order.</summary>
            public Client Sender { get; set; }
            /// <summary>The account is none of the sender's: the order was rejected and its updates went to the sender only.</summary>
            public bool Private { get; set; }
            public string User { get; set; }
            public string FcmId { get; set; }
            public string IbId { get; set; }
            public string AccountId { get; set; }
            public string Exchange { get; set; }
            public string Symbol { get; set; }
            /// <summary>Null when the instrument is unknown (the order was rejected).</summary>
            public Data.Instrument Instrument { get; set; }
            /// <summary>A touched order's trigger instrument (54452, 54451), else null: its trigger price is in that instrument's units.</summary>
            public Data.Instrument TriggerInstrument { get; set; }
            public string BuySell { get; set; }
            public string OrderType { get; set; }
            public string Duration { get; set; }
            public string EntryType { get; set; }
            public string TradeRoute { get; set; }
            public string Algorithm { get; set; }
            public string Tag { get; set; }
            public string UserTag { get; set; }
            public string UserMsg { get; set; }
            /// <summary>The submit's platform context (60015), echoed on every update of the order.</summary>
            public string PlatformCtx { get; set; }
            public string ReleaseCmd { get; set; }
            public int Qty { get; set; }
            public int Filled { get; set; }
            public int Cancelled { get; set; }
            public double Price { get; set; } = double.NaN;
            public double TriggerPrice { get; set; } = double.NaN;
            public double AvgFillPrice { get; set; } = double.NaN;
            /// <summary>Sent with a release command and not released yet: it rests unfilled.</summary>
            public bool Held { get; set; }
            /// <summary>A stop or touched order whose trigger price was reached.</summary>
            public bool Triggered { get; set; }
            /// <summary>Line status: OPEN, TRIGGER_PENDING or COMPLETE.</summary>
            public string Status { get; set; }
            /// <summary>Why a complete order closed: "F" filled, "C" cancelled, "FA" failed.</summary>
            public string CloseReason { get; set; }
            /// <summary>The reason of a failure, sent on the line.</summary>
            public string Text { get; set; }
            public List<Msg> History { get; } = new List<Msg>();

            public bool Open
            {
                get { return Status != COMPLETE; }
            }
        }

        internal static void register(Server oServer)
        {
            oServer.addHandler("ts", "om_process_submit_order", (oClient, oRq) => submit(oServer, oClient, oRq));
            oServer.addHandler("ts", "om_process_submit_order_list", (oClient, oRq) => submit(oServer, oClient, oRq));
            oServer.addHandler("ts", "om_process_cancel_order_list", (oClient, oRq) =>
                change(oServer, oClient, oRq, "not cancelled", (oOrder, i, oFilled) => cancel(oServer, oOrder)));
            oServer.addHandler("ts", "om_process_modify_order_list", (oClient, oRq) =>
                change(oServer, oClient, oRq, "not modified", (oOrder, i, oFilled) => modify(oServer, oRq, i, oOrder, oFilled)));
            oServer.addHandler("ts", "om_process_pull_orders", (oClient, oRq) => pull(oServer, oClient, oRq));
            oServer.addHandler("ts", "modify_order_reference_data", (oClient, oRq) => modifyRefData(oServer, oClient, oRq));
            oServer.Traded += (oInstrument, dPrice, iSize) => traded(oServer, oInstrument, dPrice);
        }

        /// <summary>
        /// Releases a held order: the price (feed units) and duration given, when not empty,
        /// replace the order's; it is no longer held, its line is sent, and it runs as a new order
        /// would (fills, rests or waits for its trigger). False when it is not held and open.
        /// </summary>
        internal static bool release(Server oServer, Order oOrder, string sPrice, string sDuration)
        {
            List<Order> oFilled = new List<Order>();
            lock (oServer.Data)
            {
                if (!oOrder.Held || !oOrder.Open)
                {
                    return false;
                }
                double dPrice = oOrder.Instrument.user(sPrice);
                oOrder.Price = double.IsNaN(dPrice) ? oOrder.Price : dPrice;
                oOrder.Duration = string.IsNullOrEmpty(sDuration) ? oOrder.Duration : sDuration;
                oOrder.Held = false;
                emit(oServer, oOrder, line(oOrder));
                match(oServer, oOrder, oFilled);
            }
            trades(oServer, oFilled);
            return true;
        }

        /// <summary>A report of type sType (20001) with the order's fields as they are now.</summary>
        internal static Msg report(Order oOrder, string sType)
        {
            return fields(oOrder, new Msg().add(20001, sType));
        }

        /// <summary>
        /// The order's line as it is now: no 20001; line sequence (60010) "1", an order being one
        /// line; a held order has its quantity release pending (61022).
        /// </summary>
        internal static Msg line(Order oOrder)
        {
            Msg oMsg = fields(oOrder, new Msg()).add(60010, "1").add(61001, oOrder.Status)
                .add(61017, oOrder.Qty).add(61019, oOrder.Cancelled);
            optional(oMsg, 61002, oOrder.CloseReason);
            optional(oMsg, 61008, oOrder.TradeRoute);
            optional(oMsg, 61016, oOrder.Algorithm);
            optional(oMsg, 61006, oOrder.ReleaseCmd);
            optional(oMsg, 20008, oOrder.Text);
            return oOrder.Held ? oMsg.add(61022, oOrder.Qty) : oMsg;
        }

        /// <summary>
        /// One order per symbol (10100) in the request, its other fields at the same index. An
        /// account none of the user's, an unknown instrument or an unknown duration gives a reject
        /// report, a failed line and row code "7" with the reason; else a status report and an open
        /// line (trigger pending for a stop or touched order), then a market or marketable limit
        /// order fills. One row per order {32764, 20008 on failure}, final "0".
        /// </summary>
        private static void submit(Server oServer, Client oClient, Msg oRq)
        {
            List<Msg> oRows = new List<Msg>();
            List<Order> oFilled = new List<Order>();
            lock (oServer.Data)
            {
                for (int i = 0; i < oRq.values(10100).Count; i++)
                {
                    Order oOrder = new Order
                    {
                        Number = (oServer.Data.Orders.Count + 1).ToString(CultureInfo.InvariantCulture), Sender = oClient, User = oClient.User,
                        FcmId = oRq.at(54013, i), IbId = oRq.at(54014, i), AccountId = oRq.at(54008, i),
                        Exchange = oRq.at(10101, i), Symbol = oRq.at(10100, i),
                        Instrument = oServer.Data.findInstrument(oRq, i),
                        TriggerInstrument = oServer.Data.findInstrument(oRq.at(54452, i), oRq.at(54451, i)),
                        BuySell = oRq.at(12003, i), OrderType = oRq.at(12008, i), Duration = oRq.at(12005, i),
                        EntryType = oRq.at(54710, i), TradeRoute = oRq.at(60025, i), Algorithm = oRq.at(60004, i),
                        Tag = oRq.at(54120, i), UserTag = oRq.at(54119, i), UserMsg = oRq.at(54347, i),
                        PlatformCtx = oRq.at(60015, i), ReleaseCmd = oRq.at(60019, i), Qty = (int)Msg.number(oRq.at(60016, i))
                    };
                    oOrder.Price = oOrder.Instrument?.user(oRq.at(10306, i)) ?? double.NaN;
                    oOrder.TriggerPrice = trigger(oOrder)?.user(oRq.at(49247, i)) ?? double.NaN;
                    oOrder.Private = oServer.Data.accountOf(oClient.User, oOrder.FcmId, oOrder.IbId, oOrder.AccountId) == null;
                    oServer.Data.Orders.Add(oOrder);
                    oOrder.Text = oOrder.Private ? "unknown account " + oOrder.AccountId
                        : oOrder.Instrument == null ? "unknown instrument " + oOrder.Exchange + " " + oOrder.Symbol
                        : Array.IndexOf(DURATIONS, oOrder.Duration) < 0 ? "unknown duration " + oOrder.Duration : null;
                    if (oOrder.Text != null)
                    {
                        oOrder.Status = COMPLETE;
                        oOrder.CloseReason = "FA";
                        emit(oServer, oOrder, report(oOrder, "reject").add(10321, reportId(oOrder)).add(10318, oOrder.Qty)
                            .add(20008, oOrder.Text));
                        emit(oServer, oOrder, line(oOrder));
                        oRows.Add(new Msg().add(32764, "7").add(20008, oOrder.Text));
                        continue;
                    }
                    oOrder.Held = !string.IsNullOrEmpty(oOrder.ReleaseCmd);
                    oOrder.Status = isStop(oOrder) ? TRIGGER_PENDING : OPEN;
                    emit(oServer, oOrder, report(oOrder, "status").add(10330, reportId(oOrder)).add(10329, oOrder.Qty));
                    emit(oServer, oOrder, line(oOrder));
                    match(oServer, oOrder, oFilled);
                    oRows.Add(new Msg().add(32764, "0"));
                }
            }
            oClient.reply(oRq, oRows, "0");
            trades(oServer, oFilled);
        }

        /// <summary>
        /// Runs oChange on each open order of a cancel or modify list request (order numbers
        /// 10300, the account at the same index) and replies one row {32764, 10300} per order. An
        /// order not found for that account, or an account none of the user's, gets "7"; a
        /// complete order gets an sNotDone report and "1011". The final code is "0" when some order
        /// was changed, else the first order's code (the library then fails every order).
        /// </summary>
        private static void change(Server oServer, Client oClient, Msg oRq, string sNotDone, Action<Order, int, List<Order>> oChange)
        {
            List<Msg> oRows = new List<Msg>();
            List<Order> oFilled = new List<Order>();
            lock (oServer.Data)
            {
                List<string> asNums = oRq.values(10300);
                for (int i = 0; i < asNums.Count; i++)
                {
                    Order oOrder = find(oServer, oClient, oRq.at(54013, i), oRq.at(54014, i), oRq.at(54008, i), asNums[i]);
                    string sCode = oOrder == null ? "7" : oOrder.Open ? "0" : "1011";
                    if (sCode == "0")
                    {
                        oChange(oOrder, i, oFilled);
                    }
                    else if (oOrder != null)
                    {
                        emit(oServer, oOrder, report(oOrder, sNotDone).add(20008, "order " + oOrder.Number + " is complete"));
                    }
                    oRows.Add(new Msg().add(32764, sCode).add(10300, asNums[i]));
                }
            }
            bool bSome = oRows.Count == 0 || oRows.Exists(oRow => oRow.get(32764) == "0");
            oClient.reply(oRq, oRows, bSome ? "0" : oRows[0].get(32764));
            trades(oServer, oFilled);
        }

        /// <summary>Cancels an open order: cancel report with the cancelled size, then its complete line.</summary>
        private static void cancel(Server oServer, Order oOrder)
        {
            oOrder.Cancelled = oOrder.Qty - oOrder.Filled;
            oOrder.Status = COMPLETE;
            oOrder.CloseReason = "C";
            emit(oServer, oOrder, report(oOrder, "cancel").add(10321, reportId(oOrder)).add(10318, oOrder.Cancelled));
            emit(oServer, oOrder, line(oOrder));
        }

        /// <summary>
        /// Modifies the i-th order of a modify list: each of quantity (60016), price (10306),
        /// trigger price (49247), order type, duration and user message that is not empty replaces
        /// the order's; modify report, line, then the order fills if it now can.
        /// </summary>
        private static void modify(Server oServer, Msg oRq, int i, Order oOrder, List<Order> oFilled)
        {
            if (!string.IsNullOrEmpty(oRq.at(60016, i)))
            {
                oOrder.Qty = (int)Msg.number(oRq.at(60016, i));
            }
            if (!string.IsNullOrEmpty(oRq.at(10306, i)))
            {
                oOrder.Price = oOrder.Instrument.user(oRq.at(10306, i));
            }
            if (!string.IsNullOrEmpty(oRq.at(49247, i)))
            {
                oOrder.TriggerPrice = trigger(oOrder).user(oRq.at(49247, i));
            }
            oOrder.OrderType = string.IsNullOrEmpty(oRq.at(12008, i)) ? oOrder.OrderType : oRq.at(12008, i);
            oOrder.Duration = string.IsNullOrEmpty(oRq.at(12005, i)) ? oOrder.Duration : oRq.at(12005, i);
            oOrder.UserMsg = string.IsNullOrEmpty(oRq.at(54347, i)) ? oOrder.UserMsg : oRq.at(54347, i);
            emit(oServer, oOrder, report(oOrder, "modify"));
            emit(oServer, oOrder, line(oOrder));
            match(oServer, oOrder, oFilled);
        }

        /// <summary>
        /// Cancels every open order of the account (of the trading algorithm 60004 when given);
        /// the entry type (54710) is that of the request. Final "7" for an account none of the
        /// user's.
        /// </summary>
        private static void pull(Server oServer, Client oClient, Msg oRq)
        {
            string sCode = "7";
            string sAlgorithm = oRq.get(60004);
            lock (oServer.Data)
            {
                if (oServer.Data.accountOf(oClient.User, oRq.get(54013), oRq.get(54014), oRq.get(54008)) != null)
                {
                    sCode = "0";
                    foreach (Order oOrder in oServer.Data.Orders.FindAll(o => !o.Private && o.Open && o.AccountId == oRq.get(54008)
                        && (string.IsNullOrEmpty(sAlgorithm) || o.Algorithm == sAlgorithm)))
                    {
                        cancel(oServer, oOrder);
                    }
                }
            }
            oClient.reply(oRq, null, sCode);
        }

        /// <summary>
        /// Sets the order's user message (54347) and/or user tag (54119) and sends its line; final
        /// "7" for an order not found for the account.
        /// </summary>
        private static void modifyRefData(Server oServer, Client oClient, Msg oRq)
        {
            string sCode = "7";
            lock (oServer.Data)
            {
                Order oOrder = find(oServer, oClient, oRq.get(54013), oRq.get(54014), oRq.get(54008), oRq.get(10300));
                if (oOrder != null)
                {
                    oOrder.UserMsg = oRq.has(54347) ? oRq.get(54347) : oOrder.UserMsg;
                    oOrder.UserTag = oRq.has(54119) ? oRq.get(54119) : oOrder.UserTag;
                    emit(oServer, oOrder, line(oOrder));
                    sCode = "0";
                }
            }
            oClient.reply(oRq, null, sCode);
        }

        /// <summary>
        /// A trade at dPrice triggers the waiting stop orders of the instrument, and the touched
        /// orders whose trigger instrument it is, that it reaches (a buy stop or sell touched
        /// order at or above its trigger price, a sell stop or buy touched order at or below):
        /// trigger report and open line, then each runs as a market or limit order.
        /// </summary>
        private static void traded(Server oServer, Data.Instrument oInstrument, double dPrice)
        {
            List<Order> oFilled = new List<Order>();
            lock (oServer.Data)
            {
                foreach (Order oOrder in oServer.Data.Orders.FindAll(o => trigger(o) == oInstrument && o.Open && !o.Held
                    && isStop(o) && !o.Triggered && ((o.BuySell == "B") == (o.OrderType == "STP" || o.OrderType == "SLMT") ? dPrice >= o.TriggerPrice : dPrice <= o.TriggerPrice)))
                {
                    oOrder.Triggered = true;
                    oOrder.Status = OPEN;
                    emit(oServer, oOrder, report(oOrder, "trigger"));
                    emit(oServer, oOrder, line(oOrder));
                    match(oServer, oOrder, oFilled);
                }
            }
            trades(oServer, oFilled);
        }

        /// <summary>
        /// Fills an open order that is neither held nor waiting for its trigger, when it is a
        /// market (or triggered stop market) order or a limit order whose price reaches the last
        /// price (a buy at or above it, a sell at or below): whole, at the last price; fill report,
        /// then its complete line. The order is added to oFilled for its trade.
        /// </summary>
        private static void match(Server oServer, Order oOrder, List<Order> oFilled)
        {
            double dLast = oOrder.Instrument.LastPrice;
            bool bMarket = oOrder.OrderType == "M" || oOrder.OrderType == "STP" || oOrder.OrderType == "MIT";
            if (!oOrder.Open || oOrder.Held || (isStop(oOrder) && !oOrder.Triggered)
                || !(bMarket || (oOrder.BuySell == "B" ? oOrder.Price >= dLast : oOrder.Price <= dLast)))
            {
                return;
            }
            string sDate = DateTime.UtcNow.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            oOrder.Filled = oOrder.Qty;
            oOrder.AvgFillPrice = dLast;
            oOrder.Status = COMPLETE;
            oOrder.CloseReason = "F";
            emit(oServer, oOrder, report(oOrder, "fill").add(10307, oOrder.Instrument.feed(dLast)).add(10308, oOrder.Qty)
                .add(10311, reportId(oOrder)).add(54054, "F").add(54132, sDate)
                .add(54143, oServer.Data.Accounts[oOrder.AccountId].Currency).add(16, sDate));
            emit(oServer, oOrder, line(oOrder));
            oFilled.Add(oOrder);
        }

        /// <summary>The trades of the fills (outside the data lock: Traded may trigger stop orders).</summary>
        private static void trades(Server oServer, List<Order> oFilled)
        {
            foreach (Order oOrder in oFilled)
            {
                oServer.trade(oOrder.Instrument, oOrder.AvgFillPrice, oOrder.Filled);
            }
        }

        /// <summary>Stamps an update with the time, keeps it in the order's history and publishes it on ts.</summary>
        private static void emit(Server oServer, Order oOrder, Msg oMsg)
        {
            oOrder.History.Add(oMsg.stamp());
            if (!oOrder.Private)
            {
                oServer.publish("ts", oMsg);
            }
            else if (oOrder.Sender.matches(oMsg))
            {
                oOrder.Sender.send(oMsg);
            }
        }

        /// <summary>The fields reports and lines share (prices in feed units).</summary>
        private static Msg fields(Order oOrder, Msg oMsg)
        {
            foreach (var oField in new[] { (54013, oOrder.FcmId), (54014, oOrder.IbId), (54008, oOrder.AccountId),
                (10101, oOrder.Exchange), (10100, oOrder.Symbol), (10300, oOrder.Number), (12003, oOrder.BuySell),
                (12005, oOrder.Duration), (12008, oOrder.OrderType), (54710, oOrder.EntryType), (31003, oOrder.User),
                (54347, oOrder.UserMsg), (54119, oOrder.UserTag), (54120, oOrder.Tag), (60015, oOrder.PlatformCtx),
                (10306, oOrder.Instrument?.feed(oOrder.Price)), (49247, trigger(oOrder)?.feed(oOrder.TriggerPrice)),
                (54452, oOrder.TriggerInstrument?.Exchange), (54451, oOrder.TriggerInstrument?.Symbol),
                (10322, oOrder.Instrument?.feed(oOrder.AvgFillPrice)) })
            {
                optional(oMsg, oField.Item1, oField.Item2);
            }
            return oMsg.add(54111, oOrder.Filled).add(54112, oOrder.Open ? oOrder.Qty - oOrder.Filled : 0);
        }

        /// <summary>The order numbered sNumber of the account, when the account is one of the client's user's.</summary>
        internal static Order find(Server oServer, Client oClient, string sFcm, string sIb, string sAccount, string sNumber)
        {
            return oServer.Data.accountOf(oClient.User, sFcm, sIb, sAccount) != null
                ? oServer.Data.Orders.Find(o => !o.Private && o.Number == sNumber && o.AccountId == sAccount) : null;
        }

        private static bool isStop(Order oOrder)
        {
            return oOrder.OrderType == "STP" || oOrder.OrderType == "SLMT" || oOrder.OrderType == "LIT" || oOrder.OrderType == "MIT";
        }

        /// <summary>The instrument whose trades and units the order's trigger price follows.</summary>
        private static Data.Instrument trigger(Order oOrder)
        {
            return oOrder.TriggerInstrument ?? oOrder.Instrument;
        }

        /// <summary>A report id unique on the server: the order number and the update's place in its history.</summary>
        private static string reportId(Order oOrder)
        {
            return oOrder.Number + "." + (oOrder.History.Count + 1).ToString(CultureInfo.InvariantCulture);
        }

        private static void optional(Msg oMsg, int iFid, string sValue)
        {
            if (!string.IsNullOrEmpty(sValue))
            {
                oMsg.add(iFid, sValue);
            }
        }
    }
}
