// Part of the stand-in for the trading system's servers, used to run and test the library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace TradingServer
{
    /// <summary>
    /// The server's data, read from the data file: one record a line, the first word its kind,
    /// "#" starts a comment. Callers lock the Data object while they read or change it.
    /// </summary>
    public class Data
    {
        public class User
        {
            public string Name { get; set; }
            /// <summary>What a login's password hash must equal; a password change replaces it.</summary>
            public string PasswordHash { get; set; }
            public string Type { get; set; }
            public string FcmId { get; set; }
            public string IbId { get; set; }
            /// <summary>Ids of the accounts assigned to the user.</summary>
            public List<string> Accounts { get; } = new List<string>();
        }

        public class Account
        {
            public string FcmId { get; set; }
            public string IbId { get; set; }
            public string Id { get; set; }
            public string Currency { get; set; }
            public string BuyLimit { get; set; }
            public string SellLimit { get; set; }
            public string LossLimit { get; set; }
        }

        /// <summary>An instrument; user price = feed price * Ftoq, feed price = user price * Qtof.</summary>
        public class Instrument
        {
            public string Exchange { get; set; }
            public string Symbol { get; set; }
            public string ProductCode { get; set; }
            public double Ftoq { get; set; }
            public double Qtof { get; set; }
            public string TickType { get; set; }
            /// <summary>The last price, in user units.</summary>
            public double LastPrice { get; set; }

            /// <summary>A user price in feed units, as invariant text; null for NaN (no price).</summary>
            public string feed(double dPrice)
            {
                return double.IsNaN(dPrice) ? null : Math.Round(dPrice * Qtof, 8).ToString(CultureInfo.InvariantCulture);
            }

            /// <summary>A feed price as a user price; NaN when the text is empty or no number.</summary>
            public double user(string sFeed)
            {
                double dFeed;
                return double.TryParse(sFeed, NumberStyles.Float, CultureInfo.InvariantCulture, out dFeed) ? Math.Round(dFeed * Ftoq, 8) : double.NaN;
            }
        }

        /// <summary>One band of a tick size table; "-inf" / "+inf" is an open bound.</summary>
        public class TickBand
        {
            public string Type { get; set; }
            public string MinTick { get; set; }
            public string LowerOp { get; set; }
            public string LowerPrice { get; set; }
            public string UpperOp { get; set; }
            public string UpperPrice { get; set; }
        }

        public class Route
        {
            public string FcmId { get; set; }
            public string IbId { get; set; }
            public string Exchange { get; set; }
            public string Name { get; set; }
            /// <summary>"UP" or "DOWN".</summary>
            public string Status { get; set; }
        }

        /// <summary>An exchange a user may trade on.</summary>
        public class Permission
        {
            public string User { get; set; }
            public string Exchange { get; set; }
        }

        /// <summary>Risk limits of an account for one product code of the instruments.</summary>
        public class ProductRms
        {
            public string Account { get; set; }
            public string ProductCode { get; set; }
            public string BuyLimit { get; set; }
            public string SellLimit { get; set; }
            public string MaxOrderQty { get; set; }
        }

        public class Indicator
        {
            public string Source { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
        }

        public class IndicatorRow
        {
            public string Source { get; set; }
            public string Name { get; set; }
            public string Symbol { get; set; }
            public long Ssboe { get; set; }
            public string Value { get; set; }
        }

        public Dictionary<string, User> Users { get; } = new Dictionary<string, User>();
        /// <summary>Accounts by account id.</summary>
        public Dictionary<string, Account> Accounts { get; } = new Dictionary<string, Account>();
        public List<Instrument> Instruments { get; } = new List<Instrument>();
        public List<TickBand> TickBands { get; } = new List<TickBand>();
        public List<Route> Routes { get; } = new List<Route>();
        public List<Permission> Permissions { get; } = new List<Permission>();
        public List<ProductRms> ProductLimits { get; } = new List<ProductRms>();
        public List<Indicator> Indicators { get; } = new List<Indicator>();
        public List<IndicatorRow> History { get; } = new List<IndicatorRow>();
        /// <summary>Orders sent on the trading system port, by number (order n at n - 1); Orders.cs keeps them.</summary>
        internal List<Orders.Order> Orders { get; } = new List<Orders.Order>();

        public Instrument findInstrument(string sExchange, string sSymbol)
        {
            return Instruments.Find(oInstr => oInstr.Exchange == sExchange && oInstr.Symbol == sSymbol);
        }

        /// <summary>The instrument of a message's iIdx-th exchange (10101) and symbol (10100), or null.</summary>
        public Instrument findInstrument(Msg oMsg, int iIdx = 0)
        {
            return findInstrument(oMsg.at(10101, iIdx), oMsg.at(10100, iIdx));
        }

        /// <summary>The account sAccount when its fcm and ib are sFcm and sIb, else null.</summary>
        public Account findAccount(string sFcm, string sIb, string sAccount)
        {
            Account oAccount;
            return Accounts.TryGetValue(sAccount ?? "", out oAccount) && oAccount.FcmId == sFcm && oAccount.IbId == sIb ? oAccount : null;
        }

        /// <summary>The account as findAccount finds it, when it is one of user sUser's; else null.</summary>
        public Account accountOf(string sUser, string sFcm, string sIb, string sAccount)
        {
            Account oAccount = findAccount(sFcm, sIb, sAccount);
            return oAccount != null && Users[sUser].Accounts.Contains(oAccount.Id) ? oAccount : null;
        }

        internal static Data load(string sFile)
        {
            Data oData = new Data();
            int iLine = 0;
            foreach (string sLine in File.ReadLines(sFile))
            {
                iLine++;
                string[] asW = sLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (asW.Length == 0 || asW[0].StartsWith("#"))
                {
                    continue;
                }
                int[] aiMin = { 6, 9, 9, 7, 6, 4, 6, 3, 6 };
                int iKind = Array.IndexOf(new[] { "user", "account", "instrument", "tick", "route", "indicator", "history", "permission", "rms" }, asW[0]);
                if (iKind < 0 || asW.Length < aiMin[iKind])
                {
                    throw new FormatException(sFile + ":" + iLine + ": bad record: " + sLine);
                }
                switch (iKind)
                {
                    case 0:
                        oData.Users[asW[1]] = new User { Name = asW[1], PasswordHash = Login.hash(asW[2]), Type = asW[3], FcmId = asW[4], IbId = asW[5] };
                        break;
                    case 1:
                        oData.Accounts[asW[4]] = new Account { FcmId = asW[2], IbId = asW[3], Id = asW[4], Currency = asW[5],
                            BuyLimit = asW[6], SellLimit = asW[7], LossLimit = asW[8] };
                        oData.Users[asW[1]].Accounts.Add(asW[4]);
                        break;
                    case 2:
                        oData.Instruments.Add(new Instrument { Exchange = asW[1], Symbol = asW[2], ProductCode = asW[3],
                            Ftoq = number(asW[4]), Qtof = number(asW[5]), TickType = asW[6], LastPrice = number(asW[7]) });
                        break;
                    case 3:
                        oData.TickBands.Add(new TickBand { Type = asW[1], MinTick = asW[2], LowerOp = asW[3], LowerPrice = asW[4],
                            UpperOp = asW[5], UpperPrice = asW[6] });
                        break;
                    case 4:
                        oData.Routes.Add(new Route { FcmId = asW[1], IbId = asW[2], Exchange = asW[3], Name = asW[4], Status = asW[5] });
                        break;
                    case 5:
                        oData.Indicators.Add(new Indicator { Source = asW[1], Name = asW[2], Description = string.Join(" ", asW, 3, asW.Length - 3) });
                        break;
                    case 7:
                        oData.Permissions.Add(new Permission { User = asW[1], Exchange = asW[2] });
                        break;
                    case 8:
                        oData.ProductLimits.Add(new ProductRms { Account = asW[1], ProductCode = asW[2], BuyLimit = asW[3],
                            SellLimit = asW[4], MaxOrderQty = asW[5] });
                        break;
                    default:
                        oData.History.Add(new IndicatorRow { Source = asW[1], Name = asW[2], Symbol = asW[3],
                            Ssboe = long.Parse(asW[4], CultureInfo.InvariantCulture), Value = asW[5] });
                        break;
                }
            }
            return oData;
        }

        private static double number(string sValue)
        {
            return double.Parse(sValue, CultureInfo.InvariantCulture);
        }
    }
}
