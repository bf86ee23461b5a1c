using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// Parsing, formatting, hashing and conversion helpers shared by the engine, the connections
    /// and the info classes. Numbers are read and written in the invariant culture.
    /// </summary>
    internal static class Utils
    {
        internal static bool TryParseInt32(string sValue, out int iValue)
        {
            return Int32.TryParse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue);
        }

        internal static bool TryParseInt64(string sValue, out long lValue)
        {
            return Int64.TryParse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue);
        }

        internal static bool TryParseDouble(string sValue, out double dValue)
        {
            return Double.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
        }

        /// <summary>
        /// The iIdx-th value of the field as a double; NaN and false when it is absent, empty or
        /// not a number.
        /// </summary>
        internal static bool extractDouble(OMNM oNM, int iFid, int iIdx, out double dValue)
        {
            string sValue = oNM.OMgetDataString(iFid, iIdx);

            if (!String.IsNullOrEmpty(sValue) && TryParseDouble(sValue, out dValue))
            {
                return true;
            }
            dValue = Double.NaN;
            return false;
        }

        /// <summary>
        /// The iIdx-th value of the field as an int; iDefault and false when it is absent, empty
        /// or not a number.
        /// </summary>
        internal static bool extractInt32(OMNM oNM, int iFid, int iIdx, int iDefault, out int iValue)
        {
            string sValue = oNM.OMgetDataString(iFid, iIdx);

            if (!String.IsNullOrEmpty(sValue) && TryParseInt32(sValue, out iValue))
            {
                return true;
            }
            iValue = iDefault;
            return false;
        }

        internal static void addStringOrEmpty(OMNM oNM, int iFid, string sValue)
        {
            oNM.OMaddData(iFid, sValue ?? String.Empty);
        }

        /// <summary>
        /// MD5 of the UTF-8 bytes of sData, each byte written with sFormat ("X2" or "x2") and the
        /// bytes joined by sSeparator.
        /// </summary>
        internal static string EncryptDataToMd5HashAndFormat(string sData, string sFormat, string sSeparator)
        {
            byte[] aHash = MD5.HashData(Encoding.UTF8.GetBytes(sData));
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < aHash.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(sSeparator);
                }
                sb.Append(aHash[i].ToString(sFormat, CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The current time as seconds and microseconds since the epoch.
        /// </summary>
        internal static void getTimestamp(out int iSecs, out int iUsecs)
        {
            long lTicks = DateTime.UtcNow.Ticks - DateTime.UnixEpoch.Ticks;

            iSecs = (int)(lTicks / TimeSpan.TicksPerSecond);
            iUsecs = (int)((lTicks % TimeSpan.TicksPerSecond) / (TimeSpan.TicksPerSecond / 1000000));
        }

        internal static string formatDouble(double dValue, int iPrecision)
        {
            return dValue.ToString("F" + iPrecision.ToString(CultureInfo.InvariantCulture),
                                   CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The number of digits written after the decimal point ("0.010" gives 3).
        /// </summary>
        internal static int getPrecision(string sValue)
        {
            int iPoint = sValue.IndexOf('.');

            return (iPoint < 0) ? 0 : sValue.Length - iPoint - 1;
        }

        internal static string getHash(string sFirst, string sSecond)
        {
            return getHash(new List<string> { sFirst, sSecond });
        }

        /// <summary>
        /// A key made of each value prefixed with its length, so that different lists never give
        /// the same key ("AB","C" differs from "A","BC"). A null value counts as empty.
        /// </summary>
        internal static string getHash(List<string> oValues)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string sValue in oValues)
            {
                string sItem = sValue ?? String.Empty;

                sb.Append(OMMisc.OMtoString(OMMisc.OMconvertIntToBytes(sItem.Length), 0, 4));
                sb.Append(sItem);
            }
            return sb.ToString();
        }

        internal static string convertToString(PriceOperator eOperator)
        {
            switch (eOperator)
            {
                case PriceOperator.EqualTo:              return "=";
                case PriceOperator.LessThan:             return "<";
                case PriceOperator.GreaterThan:          return ">";
                case PriceOperator.LessThanOrEqualTo:    return "<=";
                case PriceOperator.GreaterThanOrEqualTo: return ">=";
                case PriceOperator.NotEqualTo:           return "!=";
                case PriceOperator.NotGreaterThan:       return "!>";
                case PriceOperator.NotLessThan:          return "!<";
                case PriceOperator.InfinityFirst:        return "-inf";
                case PriceOperator.InfinityLast:         return "+inf";
                default:                                 return String.Empty;
            }
        }

        /// <summary>
        /// The operator written as convertToString writes it; anything else is None.
        /// </summary>
        internal static PriceOperator convertToPriceOperator(string sOperator)
        {
            switch (sOperator)
            {
                case "=":    return PriceOperator.EqualTo;
                case "<":    return PriceOperator.LessThan;
                case ">":    return PriceOperator.GreaterThan;
                case "<=":   return PriceOperator.LessThanOrEqualTo;
                case ">=":   return PriceOperator.GreaterThanOrEqualTo;
                case "!=":   return PriceOperator.NotEqualTo;
                case "!>":   return PriceOperator.NotGreaterThan;
                case "!<":   return PriceOperator.NotLessThan;
                case "-inf": return PriceOperator.InfinityFirst;
                case "+inf": return PriceOperator.InfinityLast;
                default:     return PriceOperator.None;
            }
        }

        /// <summary>
        /// The update type named by its number or its name ("3" or "Middle"); Undefined for
        /// anything else.
        /// </summary>
        internal static UpdateType getUpdateType(string sValue)
        {
            UpdateType eType;

            if (Enum.TryParse(sValue, true, out eType) && Enum.IsDefined(typeof(UpdateType), eType))
            {
                return eType;
            }
            return UpdateType.Undefined;
        }

        /// <summary>
        /// Splits an application encoding (1 UTF-8, 2 Windows-1252, 3 UTF-8 over TLS,
        /// 4 Windows-1252 over TLS) into the channel encoding (1 or 2) and the TLS flag.
        /// </summary>
        internal static void convertEncoding(int iAppEncoding, out int iOseEncoding, out bool bEncrypt)
        {
            if (iAppEncoding < 1 || iAppEncoding > 4)
            {
                throw OMErrors.OMcreate(6, "com.prideren.rapi.Utils", "convertEncoding");
            }
            iOseEncoding = (iAppEncoding % 2 == 1) ? 1 : 2;
            bEncrypt = (iAppEncoding > 2);
        }

        /// <summary>
        /// The channel encoding and security as text, e.g. "UTF-8, TLS".
        /// </summary>
        internal static string getEncodingString(int iOseEncoding, bool bSecure)
        {
            string sEncoding = (iOseEncoding == 1) ? "UTF-8" :
                               (iOseEncoding == 2) ? "Windows-1252" : "unknown";

            return sEncoding + (bSecure ? ", TLS" : ", plain");
        }
    }
}
