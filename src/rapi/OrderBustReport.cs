/*
 * Holds the extra details of a busted fill: fill price, size and type, settlement date and
 * currency, and trade date. extract first runs the base OrderReport.extract to fill the shared
 * fields and find the instrument's price reference data. It then reads its own fields from the
 * same message and scales the fill price by that data's FtoqPrice. Dump writes the base text first
 * and then this block.
 */
using System;
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    public class OrderBustReport : OrderReport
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

        public OrderBustReport()
        {
            // NaN rather than zero marks a fill price that no message has supplied.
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
            sb.AppendFormat("      OrderBustReport : \n");
            sb.AppendFormat("           Fill Price : {0}\n", FillPrice);
            sb.AppendFormat("            Fill Size : {0}\n", FillSize);
            sb.AppendFormat("            Fill Type : {0}\n", FillType);
            sb.AppendFormat("      Settlement Date : {0}\n", SettlementDate);
            sb.AppendFormat("  Settlement Currency : {0}\n", SettlementCurrency);
            sb.AppendFormat("           Trade Date : {0}\n", TradeDate);
        }

        internal override void extract(REngine oEngine, OMNM oNM, int iType, out PriceRefData oPrdOut, out PriceRefData oTriggerPrdOut)
        {
            PriceRefData oPrd = null;
            PriceRefData oTriggerPrd = null;
            double dPrice = Double.NaN;

            // Runs first so the shared fields and price reference lookup are done; its out values
            // are reused and passed back below.
            base.extract(oEngine, oNM, iType, out oPrd, out oTriggerPrd);

            // Looks the instrument up again from the message's exchange and symbol fields when the
            // base call returned no price reference; if either field is empty, no lookup is made.
            if (null == oPrd)
            {
                string sExchange = oNM.OMgetDataString(10101, 0);
                string sSymbol = oNM.OMgetDataString(10100, 0);

                if ((!string.IsNullOrEmpty(sExchange)) && (!string.IsNullOrEmpty(sSymbol)))
                {
                    oPrd = oEngine.addPrd(sExchange, sSymbol);
                }
            }

            // Unlike the base class, which lets a missing FtoqPrice through while a request is
            // pending, a bust needs the factor now: state RpRcvd throws error 31 and any other
            // state throws the price-reference error.
            if (Double.IsNaN(oPrd.FtoqPrice))
            {
                if (oPrd.PRO_eRqState == RqState.RpRcvd)
                {
                    throw OMErrors.OMcreate(31, this, "extract");
                }
                else throw OMErrors.OMcreate(OMErrors.IDX_PRICE_REFDATA, this, "extract");
            }

            Utils.extractDouble(oNM, 10307, 0, out dPrice);
            if (!Double.IsNaN(dPrice))
            {
                // Raw price times the factor, e.g. 2500 with FtoqPrice 0.25 stores 625.
                PRI_dFillPrice = dPrice * oPrd.FtoqPrice;
            }
            else PRI_dFillPrice = Double.NaN;

            // The base extract never sets ReportId, so it is read here from this report's own
            // report-id field.
            ReportId = oNM.OMgetDataString(10311, 0);

            Utils.extractInt32(oNM, 10308, 0, 0, out PRI_iFillSize);
            PRI_sFillType = oNM.OMgetDataString(54054, 0);
            PRI_sSettlementDate = oNM.OMgetDataString(54132, 0);
            PRI_sSettlementCurrency = oNM.OMgetDataString(54143, 0);

            PRI_sTradeDate = oNM.OMgetDataString(16, 0);

            oPrdOut = oPrd;
            oTriggerPrdOut = oTriggerPrd;
        }
    }
}
