// Part of the stand-in for the trading system's servers, used to run and test the library.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TradingServer
{
    /// <summary>
    /// One message: an ordered list of (field id, value) entries. Ids may repeat; a null value is
    /// a field with no value (a wildcard key).
    /// </summary>
    public class Msg
    {
        public List<KeyValuePair<int, string>> Entries { get; } = new List<KeyValuePair<int, string>>();

        /// <summary>Appends an entry and returns this message.</summary>
        public Msg add(int iFid, string sValue)
        {
            Entries.Add(new KeyValuePair<int, string>(iFid, sValue));
            return this;
        }

        /// <summary>Appends the time now: 50100 seconds since the epoch, 50101 microseconds; returns this message.</summary>
        public Msg stamp()
        {
            long lTicks = DateTime.UtcNow.Ticks - DateTime.UnixEpoch.Ticks;
            return add(50100, lTicks / TimeSpan.TicksPerSecond).add(50101, lTicks % TimeSpan.TicksPerSecond / 10);
        }

        /// <summary>Appends a whole number as invariant text; returns this message.</summary>
        public Msg add(int iFid, long lValue)
        {
            return add(iFid, lValue.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>A whole number's text as the number; 0 when it is empty or no whole number.</summary>
        public static long number(string sValue)
        {
            long lValue;
            return long.TryParse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue) ? lValue : 0;
        }

        public bool has(int iFid)
        {
            return Entries.Exists(oEntry => oEntry.Key == iFid);
        }

        /// <summary>The last value of the field, or null when it is absent or has no value.</summary>
        public string get(int iFid)
        {
            int iIdx = Entries.FindLastIndex(oEntry => oEntry.Key == iFid);
            return iIdx < 0 ? null : Entries[iIdx].Value;
        }

        public List<string> values(int iFid)
        {
            return Entries.FindAll(oEntry => oEntry.Key == iFid).ConvertAll(oEntry => oEntry.Value);
        }

        /// <summary>The iIdx-th value of a field repeated once per item of a list request, or null.</summary>
        public string at(int iFid, int iIdx)
        {
            List<string> asValues = values(iFid);
            return iIdx < asValues.Count ? asValues[iIdx] : null;
        }
    }
}
