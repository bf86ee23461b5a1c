// Part of the stand-in for the trading system's servers, used to run and test the library.
using System;

namespace TradingServer
{
    /// <summary>
    /// Starts the server, then runs each standard-input line as a command until "quit" or the end
    /// of input.
    /// </summary>
    internal static class Program
    {
        public static int Main(string[] asArgs)
        {
            Server oServer;
            try
            {
                oServer = Server.start(asArgs, Console.Out);
            }
            catch (ArgumentException oEx)
            {
                Console.Error.WriteLine(oEx.Message);
                return 2;
            }
            string sLine;
            while ((sLine = Console.ReadLine()) != null && sLine.Trim() != "quit")
            {
                oServer.command(sLine);
            }
            oServer.stop();
            return 0;
        }

        /// <summary>Registers every area's request handlers and commands.</summary>
        internal static void register(Server oServer)
        {
            Login.register(oServer);
            Accounts.register(oServer);
            RefData.register(oServer);
            MarketData.register(oServer);
            Indicators.register(oServer);
            Services.register(oServer);
            Orders.register(oServer);
            Quotes.register(oServer);
            Replays.register(oServer);
            Release.register(oServer);
        }
    }
}
