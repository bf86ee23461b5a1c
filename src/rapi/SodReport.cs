using System;
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// Start-of-day position of an account in one instrument ("sod", or "sod_modify" when it is
    /// changed during the day): the net quantity and its average open price, already multiplied
    /// by the instrument's price factor.
    /// </summary>
    public class SodReport
    {
        private AccountInfo PRI_oAccount;
        private string PRI_sExchange;
        private string PRI_sSymbol;
        private string PRI_sReportType;
        private int PRI_iPosition;
        private double PRI_dAvgOpenPrice;

        public AccountInfo Account
        {
            get { return PRI_oAccount; }
            set { PRI_oAccount = value; }
        }

        public string Exchange
        {
            get { return PRI_sExchange; }
            set { PRI_sExchange = value; }
        }

        public string Symbol
        {
            get { return PRI_sSymbol; }
            set { PRI_sSymbol = value; }
        }

        public string ReportType
        {
            get { return PRI_sReportType; }
            set { PRI_sReportType = value; }
        }

        /// <summary>
        /// Net quantity: positive long, negative short.
        /// </summary>
        public int Position
        {
            get { return PRI_iPosition; }
            set { PRI_iPosition = value; }
        }

        public double AvgOpenPrice
        {
            get { return PRI_dAvgOpenPrice; }
            set { PRI_dAvgOpenPrice = value; }
        }

        public SodReport()
        {
            PRI_oAccount = null;
            PRI_sExchange = null;
            PRI_sSymbol = null;
            PRI_sReportType = null;
            PRI_iPosition = 0;
            PRI_dAvgOpenPrice = Double.NaN;
        }

        public void Dump(StringBuilder sb)
        {
            sb.AppendFormat("               SodReport : \n");
            if (Account != null)
            {
                sb.AppendFormat("                  FCM ID : {0}\n", Account.FcmId);
                sb.AppendFormat("                   IB ID : {0}\n", Account.IbId);
                sb.AppendFormat("              Account ID : {0}\n", Account.AccountId);
            }
            sb.AppendFormat("                  Symbol : {0}\n", Symbol);
            sb.AppendFormat("                Exchange : {0}\n", Exchange);
            sb.AppendFormat("             Report Type : {0}\n", ReportType);
            sb.AppendFormat("                Position : {0}\n", Position);
            sb.AppendFormat("          Avg Open Price : {0}\n", AvgOpenPrice);
        }

        /// <summary>
        /// Fills this report from a gateway message (64001 net quantity, 64002 average open price
        /// in feed units). Error 17 when the account or instrument is missing. Everything but the
        /// price is filled before error 23 is raised for price data still pending, so the report
        /// can be delivered without its price.
        /// </summary>
        internal void extract(REngine oEngine, OMNM oNM, out PriceRefData oPrdOut)
        {
            string sFcmId = oNM.OMgetDataString(54013, 0);
            string sIbId = oNM.OMgetDataString(54014, 0);
            string sAccountId = oNM.OMgetDataString(54008, 0);
            double dPrice = Double.NaN;

            oPrdOut = null;
            PRI_sReportType = oNM.OMgetDataString(20001, 0);
            PRI_sExchange = oNM.OMgetDataString(10101, 0);
            PRI_sSymbol = oNM.OMgetDataString(10100, 0);
            if (string.IsNullOrEmpty(sFcmId) || string.IsNullOrEmpty(sIbId) ||
                string.IsNullOrEmpty(sAccountId) || string.IsNullOrEmpty(PRI_sExchange) ||
                string.IsNullOrEmpty(PRI_sSymbol))
            {
                throw OMErrors.OMcreate(17, this, "extract");
            }
            PRI_oAccount = new AccountInfo(sFcmId, sIbId, sAccountId);
            Utils.extractInt32(oNM, 64001, 0, 0, out PRI_iPosition);

            oPrdOut = oEngine.addPrd(PRI_sExchange, PRI_sSymbol);
            Utils.extractDouble(oNM, 64002, 0, out dPrice);
            if (!Double.IsNaN(dPrice) && Double.IsNaN(oPrdOut.FtoqPrice) &&
                (oPrdOut.PRO_eRqState != RqState.RpRcvd))
            {
                throw OMErrors.OMcreate(OMErrors.IDX_PRICE_REFDATA, this, "extract");
            }
            PRI_dAvgOpenPrice = dPrice * oPrdOut.FtoqPrice;
        }
    }
}
