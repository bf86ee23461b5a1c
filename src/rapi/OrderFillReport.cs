/*
 * Builds a fill report from an order message. The base OrderReport extract fills the common fields
 * and hands back the price data for the instrument and for the trigger; then this class reads the
 * fill price, size, type, settlement date and currency, trade date and report id. The fill price
 * is multiplied by the instrument's FtoqPrice factor, and a present price without a known factor
 * stops the extract with an error. A fresh report starts with a NaN fill price and null strings,
 * and Dump appends the fill lines after the base report's lines.
 */
using System;
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// Fill report: adds the fill (price, size, type, settlement date and currency, trade date)
    /// to the common order report fields. The fill price is already multiplied by the
    /// instrument's price factor.
    /// </summary>
    public class OrderFillReport : OrderReport
    {
        private double PRI_dFillPrice;
        private int PRI_iFillSize;
        private string PRI_sFillType;
        private string PRI_sSettlementDate;
        private string PRI_sSettlementCurrency;
        private string PRI_sTradeDate;

        public double FillPrice
        {
            get { return PRI_dFillPrice; }
            set { PRI_dFillPrice = value; }
        }
        public int FillSize
        {
            get { return PRI_iFillSize; }
            set { PRI_iFillSize = value; }
        }
        public string FillType
        {
            get { return PRI_sFillType; }
            set { PRI_sFillType = value; }
        }
        public string SettlementDate
        {
            get { return PRI_sSettlementDate; }
            set { PRI_sSettlementDate = value; }
        }
        public string SettlementCurrency
        {
            get { return PRI_sSettlementCurrency; }
            set { PRI_sSettlementCurrency = value; }
        }
        public string TradeDate
        {
            get { return PRI_sTradeDate; }
            set { PRI_sTradeDate = value; }
        }

        /// <summary>
        /// A NaN fill price means none was read, so it cannot be confused with a fill at 0.
        /// </summary>
        public OrderFillReport()
        {
            PRI_dFillPrice = Double.NaN;
            PRI_iFillSize = 0;
            PRI_sFillType = null;
            PRI_sSettlementDate = null;
            PRI_sSettlementCurrency = null;
            PRI_sTradeDate = null;
        }

        public override void Dump(StringBuilder sb)
        {
            base.Dump(sb);
            // GetType().Name prints the runtime class name, so a subclass's dump is headed with
            // its own name.
            sb.AppendFormat("      {0} : \n", GetType().Name);
            sb.AppendFormat("           Fill Price : {0}\n", FillPrice);
            sb.AppendFormat("            Fill Size : {0}\n", FillSize);
            sb.AppendFormat("            Fill Type : {0}\n", FillType);
            sb.AppendFormat("      Settlement Date : {0}\n", SettlementDate);
            sb.AppendFormat("  Settlement Currency : {0}\n", SettlementCurrency);
            sb.AppendFormat("           Trade Date : {0}\n", TradeDate);
        }

        /// <summary>
        /// A fill price needs the instrument's price factor: error 23 while its reference data
        /// is pending, 31 when the reply brought no factor.
        /// </summary>
        internal override void extract(REngine oEngine, OMNM oNM, int iType, out PriceRefData oPrdOut, out PriceRefData oTriggerPrdOut)
        {
            PriceRefData oPrd = null;
            PriceRefData oTriggerPrd = null;
            double dPrice = Double.NaN;

            // The base reads the common fields first and supplies oPrd; both price data objects
            // are handed on to the caller unchanged.
            base.extract(oEngine, oNM, iType, out oPrd, out oTriggerPrd);
            oPrdOut = oPrd;
            oTriggerPrdOut = oTriggerPrd;

            Utils.extractDouble(oNM, 10307, 0, out dPrice);
            // Only a present price needs the factor; a NaN price skips this check and stays NaN
            // after the multiplication below.
            if (!Double.IsNaN(dPrice) && Double.IsNaN(oPrd.FtoqPrice))
            {
                // The code is chosen only by whether the request state is RpRcvd; any other state
                // gives 23.
                throw OMErrors.OMcreate((oPrd.PRO_eRqState == RqState.RpRcvd) ? 31 : 23, this, "extract");
            }
            // A raw price of 4512 with a factor of 0.25 gives a fill price of 1128.
            PRI_dFillPrice = dPrice * oPrd.FtoqPrice;

            ReportId = oNM.OMgetDataString(10311, 0);
            // A missing fill size reads as 0, the fourth argument.
            Utils.extractInt32(oNM, 10308, 0, 0, out PRI_iFillSize);
            PRI_sFillType = oNM.OMgetDataString(54054, 0);
            PRI_sSettlementDate = oNM.OMgetDataString(54132, 0);
            PRI_sSettlementCurrency = oNM.OMgetDataString(54143, 0);
            PRI_sTradeDate = oNM.OMgetDataString(16, 0);
        }
    }
}
