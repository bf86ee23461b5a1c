using System;
using System.Globalization;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// Price reference data of one instrument: the factors between feed prices and user prices
    /// (user price = feed price * FtoqPrice, feed price = user price * QtofPrice) and the tick
    /// size type. The factors are NaN until the "mrv_refdata" reply has brought them.
    /// </summary>
    internal class PriceRefData
    {
        internal PriceRefData(string sExchange, string sSymbol)
        {
            PRO_sExchange = sExchange;
            PRO_sSymbol = sSymbol;
            PRO_sKey = Utils.getHash(sExchange, sSymbol);
            PRO_dFtoqPrice = Double.NaN;
            PRO_dQtofPrice = Double.NaN;
            PRO_eRqState = RqState.Init;
        }

        public string Key { get { return PRO_sKey; } }
        public string Exchange { get { return PRO_sExchange; } }
        public string Symbol { get { return PRO_sSymbol; } }
        public double FtoqPrice { get { return PRO_dFtoqPrice; } }
        public double QtofPrice { get { return PRO_dQtofPrice; } }

        /// <summary>
        /// Reads a reply row: 63010 feed-to-user factor, 63011 user-to-feed factor, 63012 tick
        /// size type.
        /// </summary>
        internal void extract(OMNM oNM)
        {
            Utils.extractDouble(oNM, 63010, 0, out PRO_dFtoqPrice);
            Utils.extractDouble(oNM, 63011, 0, out PRO_dQtofPrice);
            PRO_sTstKey = oNM.OMgetDataString(63012, 0);
        }

        /// <summary>
        /// The number of decimals a feed price is written with: those of the minimum tick of the
        /// tick size row the price falls in, scaled to feed units; the feed price's own when no
        /// row is known.
        /// </summary>
        internal int getFeedPricePrecision(double dFeedPrice)
        {
            TickSizeTable oTst = PRO_oTst;
            TickSizeRow oRow = (oTst == null) ? null : oTst.getRow(dFeedPrice * PRO_dFtoqPrice);
            double dStep = (oRow == null) ? dFeedPrice : oRow.PRO_dMinTick * PRO_dQtofPrice;

            return Utils.getPrecision(Math.Round(dStep, 10).ToString("0.##########", CultureInfo.InvariantCulture));
        }

        protected internal string PRO_sKey;
        protected internal string PRO_sExchange;
        protected internal string PRO_sSymbol;
        protected internal double PRO_dFtoqPrice;
        protected internal double PRO_dQtofPrice;
        protected internal RqState PRO_eRqState;
        protected internal int PRO_iRpCode;

        /// <summary>
        /// The tick size type named by the reply, and the engine's table for it (set by verifyPrd).
        /// </summary>
        protected internal string PRO_sTstKey;
        protected internal TickSizeTable PRO_oTst;
    }
}
