using System;
using System.Collections.Generic;
using System.Threading;
using com.prideren.rapi;
using com.prideren.zenberix.om;

namespace Example
{
    /// <summary>
    /// Logs in to the market data and trading system servers, prints the account list, follows
    /// one instrument's market data and the first account's orders, sends one market order,
    /// prints what comes for a minute (or until Enter), then logs out.
    /// Arguments: --ts HOST:PORT --md HOST:PORT --cert FILE --user USER --password PASSWORD
    /// </summary>
    internal static class Program
    {
        private const int WAIT_SECS = 60;

        public static int Main(string[] asArgs)
        {
            Dictionary<string, string> oArgs = new Dictionary<string, string>();

            for (int i = 0; i + 1 < asArgs.Length; i += 2)
            {
                oArgs[asArgs[i]] = asArgs[i + 1];
            }
            foreach (string sName in new[] { "--ts", "--md", "--cert", "--user", "--password" })
            {
                if (!oArgs.ContainsKey(sName))
                {
                    Console.Error.WriteLine("usage: Example --ts HOST:PORT --md HOST:PORT --cert FILE --user USER --password PASSWORD");
                    return 2;
                }
            }
            string sUser = oArgs["--user"];
            string sPassword = oArgs["--password"];
            PrintingCallbacks oCallbacks = new PrintingCallbacks(2);
            REngine oEngine = new REngine("RapiExample", "1.0", oArgs["--cert"], null);

            oEngine.login(oCallbacks, sUser, sPassword, oArgs["--md"], sUser, sPassword, oArgs["--ts"], null, null, null);
            oCallbacks.PRO_oReady.Wait(TimeSpan.FromSeconds(10));
            if (!oCallbacks.LoggedIn)
            {
                Console.WriteLine("not logged in, or no accounts");
            }
            else
            {
                AccountInfo oAccount = oCallbacks.PRO_oAccounts.Accounts[0];
                MarketOrderParams oOrder = new MarketOrderParams();

                oOrder.Account = oAccount;
                oOrder.Exchange = "EXA";
                oOrder.Symbol = "IDXZ5";
                oOrder.BuySellType = Constants.BUY_SELL_TYPE_BUY;
                oOrder.Qty = 1;
                oOrder.TradeRoute = "direct";
                oOrder.Duration = Constants.ORDER_DURATION_DAY;
                oOrder.EntryType = Constants.ORDER_ENTRY_TYPE_MANUAL;

                call("subscribe", () => oEngine.subscribe("EXA", "IDXZ5", SubscriptionFlags.Prints | SubscriptionFlags.Best, null));
                call("subscribeOrder", () => oEngine.subscribeOrder(oAccount));
                call("sendOrder", () => oEngine.sendOrder(oOrder));

                ManualResetEventSlim oEnter = new ManualResetEventSlim();
                Thread oReader = new Thread(() => { if (Console.ReadLine() != null) oEnter.Set(); });

                oReader.IsBackground = true;
                oReader.Start();
                oEnter.Wait(TimeSpan.FromSeconds(WAIT_SECS));
            }
            call("logout", oEngine.logout);
            return 0;
        }

        /// <summary>
        /// Runs one library call; an OMException is printed with its error code.
        /// </summary>
        private static void call(string sName, Action oCall)
        {
            try
            {
                oCall();
            }
            catch (OMException oEx)
            {
                Console.WriteLine(sName + " failed: error " + oEx.OMgetLastError() + " " + oEx.Message);
            }
        }
    }
}
