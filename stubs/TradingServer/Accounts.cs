// Part of the stand-in for the trading system's servers, used to run and test the library.
using System.Collections.Generic;

namespace TradingServer
{
    /// <summary>
    /// Trading system login info and account lists, and the "assign USER ACCOUNT" /
    /// "remove USER ACCOUNT" commands.
    /// </summary>
    internal static class Accounts
    {
        internal static void register(Server oServer)
        {
            oServer.addHandler("ts", "om_process_login_info", (oClient, oRq) => loginInfo(oServer, oClient, oRq));
            foreach (string sKind in new[] { "user", "ib", "fcm" })
            {
                oServer.addHandler("ts", "om_process_list_accounts_" + sKind, (oClient, oRq) => listAccounts(oServer, oClient, oRq, sKind));
            }
            oServer.addCommand("assign", asWords => assign(oServer, asWords, true));
            oServer.addCommand("remove", asWords => assign(oServer, asWords, false));
        }

        private static void loginInfo(Server oServer, Client oClient, Msg oRq)
        {
            Msg oRow = new Msg();
            lock (oServer.Data)
            {
                Data.User oUser = oServer.Data.Users[oClient.User];
                oRow.add(54036, oUser.Type).add(54013, oUser.FcmId).add(54014, oUser.IbId);
            }
            oClient.reply(oRq, new List<Msg> { oRow }, "0");
        }

        /// <summary>
        /// One row per account: the user's own (sKind "user"), or every account of the request's
        /// ib ("ib", within its fcm) or fcm ("fcm"); final "7" when there are none.
        /// </summary>
        private static void listAccounts(Server oServer, Client oClient, Msg oRq, string sKind)
        {
            List<Msg> oRows = new List<Msg>();
            lock (oServer.Data)
            {
                Data.User oUser = oServer.Data.Users[oClient.User];
                string sFcm = oRq.get(54013) ?? oUser.FcmId;
                string sIb = oRq.get(54014) ?? oUser.IbId;
                foreach (Data.Account oAccount in oServer.Data.Accounts.Values)
                {
                    if (sKind == "user" ? oUser.Accounts.Contains(oAccount.Id)
                        : oAccount.FcmId == sFcm && (sKind == "fcm" || oAccount.IbId == sIb))
                    {
                        oRows.Add(new Msg().add(54013, oAccount.FcmId).add(54014, oAccount.IbId).add(54008, oAccount.Id)
                            .add(63001, oAccount.BuyLimit).add(63002, oAccount.SellLimit).add(63003, oAccount.LossLimit)
                            .add(63004, oAccount.Currency));
                    }
                }
            }
            oClient.reply(oRq, oRows, oRows.Count > 0 ? "0" : "7");
        }

        /// <summary>assign / remove USER ACCOUNT: changes the user's accounts and publishes it on ts.</summary>
        private static void assign(Server oServer, string[] asWords, bool bAssign)
        {
            if (asWords.Length != 3)
            {
                oServer.print("usage: " + asWords[0] + " USER ACCOUNT");
                return;
            }
            Data.User oUser;
            Data.Account oAccount;
            lock (oServer.Data)
            {
                oServer.Data.Users.TryGetValue(asWords[1], out oUser);
                oServer.Data.Accounts.TryGetValue(asWords[2], out oAccount);
                if (oUser == null || oAccount == null || oUser.Accounts.Contains(oAccount.Id) == bAssign)
                {
                    oServer.print("error: cannot " + asWords[0] + " " + asWords[2] + " for " + asWords[1]);
                    return;
                }
                if (bAssign)
                {
                    oUser.Accounts.Add(oAccount.Id);
                }
                else
                {
                    oUser.Accounts.Remove(oAccount.Id);
                }
            }
            oServer.publish("ts", new Msg().add(31003, oUser.Name)
                .add(54288, bAssign ? "assign_account_to_user" : "remove_account_from_user")
                .add(54013, oAccount.FcmId).add(54014, oAccount.IbId).add(54008, oAccount.Id));
            oServer.print(asWords[0] + " " + asWords[1] + " " + asWords[2] + " done");
        }
    }
}
