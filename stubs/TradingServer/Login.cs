// Part of the stand-in for the trading system's servers, used to run and test the library.
using System;
using System.Security.Cryptography;
using System.Text;

namespace TradingServer
{
    /// <summary>
    /// Login on every port (user 31003, password hash 30004, source 10999 on ind) and the
    /// "logout USER" command.
    /// </summary>
    internal static class Login
    {
        internal static void register(Server oServer)
        {
            foreach (string sPort in Server.PortNames)
            {
                oServer.addHandler(sPort, Server.LOGIN_RQ, (oClient, oRq) => login(oServer, oClient, oRq));
            }
            oServer.addCommand("logout", asWords => logout(oServer, asWords));
        }

        /// <summary>Final "0" when the user exists and the MD5 of the password matches, else "13".</summary>
        private static void login(Server oServer, Client oClient, Msg oRq)
        {
            string sUser = oRq.get(31003);
            Data.User oUser = null;
            lock (oServer.Data)
            {
                if (sUser != null)
                {
                    oServer.Data.Users.TryGetValue(sUser, out oUser);
                }
            }
            bool bOk = oUser != null
                && oUser.PasswordHash == oRq.get(30004);
            if (bOk)
            {
                oClient.User = sUser;
                oClient.Source = oRq.get(10999);
            }
            oClient.reply(oRq, null, bOk ? "0" : "13");
        }

        /// <summary>The hash a client sends for a password: MD5 of its UTF-8 bytes, "X2" hex joined by "-".</summary>
        internal static string hash(string sPassword)
        {
            return BitConverter.ToString(MD5.HashData(Encoding.UTF8.GetBytes(sPassword)));
        }

        /// <summary>logout USER: sends the logout message to the user's clients on every port.</summary>
        private static void logout(Server oServer, string[] asWords)
        {
            if (asWords.Length != 2)
            {
                oServer.print("usage: logout USER");
                return;
            }
            var oClients = oServer.clientsOf(asWords[1]);
            foreach (Client oClient in oClients)
            {
                Msg oMsg = new Msg().add(31003, asWords[1]).add(54342, "");
                if (oClient.Port == "ind")
                {
                    oMsg.add(10999, oClient.Source);
                }
                oClient.send(oMsg);
            }
            oServer.print("logout " + asWords[1] + " sent to " + oClients.Count);
        }
    }
}
