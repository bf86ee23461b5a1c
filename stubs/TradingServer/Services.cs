// Part of the stand-in for the trading system's servers, used to run and test the library.
using System.Collections.Generic;

namespace TradingServer
{
    /// <summary>
    /// Trading system services on the ts port: the trade routes ("get_exchange_routes") and the
    /// "route FCM IB EXCH ROUTE UP|DOWN" command that changes one and publishes it, the user's
    /// exchange permissions, an account's per-product risk limits, the password change and the
    /// reference data load.
    /// </summary>
    internal static class Services
    {
        internal static void register(Server oServer)
        {
            oServer.addHandler("ts", "get_exchange_routes", (oClient, oRq) => exchangeRoutes(oServer, oClient, oRq));
            oServer.addHandler("ts", "list_exchange_permissions", (oClient, oRq) => exchangePermissions(oServer, oClient, oRq));
            oServer.addHandler("ts", "om_process_get_product_code_rms_settings_all", (oClient, oRq) => productRms(oServer, oClient, oRq));
            oServer.addHandler("ts", "om_process_change_password", (oClient, oRq) => changePassword(oServer, oClient, oRq));
            oServer.addHandler("ts", "load_reference_data", (oClient, oRq) => loadRefData(oServer, oRq));
            oServer.addCommand("route", asWords => route(oServer, asWords));
        }

        /// <summary>One row per trade route of the user's fcm and ib; final "7" when there are none.</summary>
        private static void exchangeRoutes(Server oServer, Client oClient, Msg oRq)
        {
            List<Msg> oRows = new List<Msg>();
            lock (oServer.Data)
            {
                Data.User oUser = oServer.Data.Users[oClient.User];
                foreach (Data.Route oRoute in oServer.Data.Routes.FindAll(o => o.FcmId == oUser.FcmId && o.IbId == oUser.IbId))
                {
                    oRows.Add(routeMsg(oRoute));
                }
            }
            oClient.reply(oRq, oRows, oRows.Count > 0 ? "0" : "7");
        }

        /// <summary>A route row or update: 54013 fcm, 54014 ib, 10101 exchange, 60025 route, 60026 status.</summary>
        private static Msg routeMsg(Data.Route oRoute)
        {
            return new Msg().add(54013, oRoute.FcmId).add(54014, oRoute.IbId).add(10101, oRoute.Exchange)
                .add(60025, oRoute.Name).add(60026, oRoute.Status);
        }

        /// <summary>route FCM IB EXCH ROUTE UP|DOWN: sets a known route's status and publishes it on ts.</summary>
        private static void route(Server oServer, string[] asWords)
        {
            if (asWords.Length != 6 || (asWords[5] != "UP" && asWords[5] != "DOWN"))
            {
                oServer.print("usage: route FCM IB EXCH ROUTE UP|DOWN");
                return;
            }
            Msg oUpdate;
            lock (oServer.Data)
            {
                Data.Route oRoute = oServer.Data.Routes.Find(o => o.FcmId == asWords[1] && o.IbId == asWords[2]
                    && o.Exchange == asWords[3] && o.Name == asWords[4]);
                if (oRoute == null)
                {
                    oServer.print("error: no route " + string.Join(" ", asWords, 1, 4));
                    return;
                }
                oRoute.Status = asWords[5];
                oUpdate = routeMsg(oRoute);
            }
            oServer.publish("ts", oUpdate);
            oServer.print(string.Join(" ", asWords) + " done");
        }

        /// <summary>One row per exchange the 31003 user may trade on; final "7" when there are none.</summary>
        private static void exchangePermissions(Server oServer, Client oClient, Msg oRq)
        {
            List<Msg> oRows;
            lock (oServer.Data)
            {
                oRows = oServer.Data.Permissions.FindAll(o => o.User == oRq.get(31003))
                    .ConvertAll(o => new Msg().add(10101, o.Exchange));
            }
            oClient.reply(oRq, oRows, oRows.Count > 0 ? "0" : "7");
        }

        /// <summary>
        /// One row per product code of the instruments that the account has limits for: 10101
        /// exchange, 65012 product code, 63001 buy limit, 63002 sell limit, 65013 max order
        /// quantity. Final "7" for an account the fcm, ib and id do not name.
        /// </summary>
        private static void productRms(Server oServer, Client oClient, Msg oRq)
        {
            List<Msg> oRows = new List<Msg>();
            lock (oServer.Data)
            {
                Data.Account oAccount = oServer.Data.findAccount(oRq.get(54013), oRq.get(54014), oRq.get(54008));
                if (oAccount == null)
                {
                    oRows = null;
                }
                else
                {
                    HashSet<string> oDone = new HashSet<string>();
                    foreach (Data.Instrument oInstr in oServer.Data.Instruments)
                    {
                        Data.ProductRms oRms = oServer.Data.ProductLimits.Find(o => o.Account == oAccount.Id
                            && o.ProductCode == oInstr.ProductCode);
                        if (oRms != null && oDone.Add(oInstr.Exchange + " " + oInstr.ProductCode))
                        {
                            oRows.Add(new Msg().add(10101, oInstr.Exchange).add(65012, oRms.ProductCode)
                                .add(63001, oRms.BuyLimit).add(63002, oRms.SellLimit).add(65013, oRms.MaxOrderQty));
                        }
                    }
                }
            }
            oClient.reply(oRq, oRows, oRows == null ? "7" : "0");
        }

        /// <summary>
        /// Final "0" when 30004 is the hash of the user's password, which becomes the 60003 hash
        /// from the next login on; else "13" and the password stays.
        /// </summary>
        private static void changePassword(Server oServer, Client oClient, Msg oRq)
        {
            bool bOk;
            lock (oServer.Data)
            {
                Data.User oUser = oServer.Data.Users[oClient.User];
                bOk = oUser.PasswordHash == oRq.get(30004) && !string.IsNullOrEmpty(oRq.get(60003));
                if (bOk)
                {
                    oUser.PasswordHash = oRq.get(60003);
                }
            }
            oClient.reply(oRq, null, bOk ? "0" : "13");
        }

        /// <summary>No reply: prints "refdata EXCH SYM loaded" for a known instrument, else an error line.</summary>
        private static void loadRefData(Server oServer, Msg oRq)
        {
            Data.Instrument oInstr;
            lock (oServer.Data)
            {
                oInstr = oServer.Data.findInstrument(oRq);
            }
            oServer.print(oInstr == null ? "error: no instrument " + oRq.get(10101) + " " + oRq.get(10100)
                : "refdata " + oInstr.Exchange + " " + oInstr.Symbol + " loaded");
        }
    }
}
