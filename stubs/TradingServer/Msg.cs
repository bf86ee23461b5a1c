// Part of the stand-in for the trading system's servers, used to run and test the library.
using System.Collections.Generic;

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
