/*
 * Holds the fields common to every order report and fills them from an incoming OMNM message.
 * extract reads the report type, account ids, exchange and symbol. It finds price reference data
 * for the instrument and, when a trigger exchange and symbol are present, for the trigger
 * instrument too, then multiplies raw prices by the matching FtoqPrice before storing them. Both
 * price references are returned through out parameters, so the bust and cancel subclasses call
 * this method first and build on what it found. Dump writes every field as aligned text into a
 * caller's StringBuilder; the subclasses override both methods and call the base version before
 * adding their own part.
 */
using System;
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    public class OrderReport
    {
        /// <summary>
        /// Built fresh by extract from the FCM, IB and account ids; null until then.
        /// </summary>
        private AccountInfo PRI_oAccount;

        private string PRI_sExchange;
        private string PRI_sSymbol;
        private string PRI_sOrderNum;
        private string PRI_sOriginalOrderNum;

        private string PRI_sInitialSequenceNumber;
        private string PRI_sCurrentSequenceNumber;
        private string PRI_sExchOrdId;

        private string PRI_sOmnibusAccount;
        private string PRI_sPositionDisposition;

        private string PRI_sOrderType;
        private string PRI_sBuySellType;
        private string PRI_sOrderDuration;
        private string PRI_sEntryType;

        /// <summary>
        /// Stored already multiplied by the instrument's FtoqPrice; NaN until a message supplies
        /// the raw price.
        /// </summary>
        private double PRI_dPriceToFill;
        /// <summary>
        /// Scaled by the trigger instrument's factor when a trigger exchange and symbol were given,
        /// otherwise by the instrument's own.
        /// </summary>
        private double PRI_dTriggerPrice;

        private string PRI_sTriggerExchange;
        private string PRI_sTriggerSymbol;
        /// <summary>
        /// Converted from the message's operator text by Utils.convertToPriceOperator.
        /// </summary>
        private PriceOperator PRI_eTriggerCmpOperator;
        private int PRI_iTriggerPriceId;

        private int PRI_iTotalFilled;
        private int PRI_iTotalUnfilled;
        private double PRI_dAvgFillPrice;

        /// <summary>
        /// Never set by the base extract; the subclasses fill it from their own report-id fields.
        /// </summary>
        private string PRI_sReportId;
        private string PRI_sReportType;
        private string PRI_sText;
        private string PRI_sTag;
        private string PRI_sUserTag;
        private string PRI_sUserMsg;

        /// <summary>
        /// Found by the engine from the order number in the message, not read from a message field.
        /// </summary>
        private object PRI_oUserCtx;
        private string PRI_sUser;

        /// <summary>
        /// Gateway timestamp is whole seconds plus microseconds, printed by Dump as
        /// seconds.six-digit fraction.
        /// </summary>
        private int PRI_iGatewayBufferBytesBehind;
        private int PRI_iGatewaySsboe;
        private int PRI_iGatewayUsecs;

        /// <summary>
        /// Source timestamp uses nanoseconds, so Dump pads the fraction to nine digits.
        /// </summary>
        private int PRI_iSourceSsboe;
        private int PRI_iSourceNsecs;

        private int PRI_iSsboe;
        private int PRI_iUsecs;

        /// <summary>
        /// Derived from extract's iType argument, not from a message field.
        /// </summary>
        private CallbackType PRI_eCallbackType;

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

        public string OrderNum
        {
            get { return PRI_sOrderNum; }
            set { PRI_sOrderNum = value; }
        }

        public string OriginalOrderNum
        {
            get { return PRI_sOriginalOrderNum; }
            set { PRI_sOriginalOrderNum = value; }
        }

        public string InitialSequenceNumber
        {
            get { return PRI_sInitialSequenceNumber; }
            set { PRI_sInitialSequenceNumber = value; }
        }

        public string CurrentSequenceNumber
        {
            get { return PRI_sCurrentSequenceNumber; }
            set { PRI_sCurrentSequenceNumber = value; }
        }

        public string ExchOrdId
        {
            get { return PRI_sExchOrdId; }
            set { PRI_sExchOrdId = value; }
        }

        public string OmnibusAccount
        {
            get { return PRI_sOmnibusAccount; }
            set { PRI_sOmnibusAccount = value; }
        }

        public string PositionDisposition
        {
            get { return PRI_sPositionDisposition; }
            set { PRI_sPositionDisposition = value; }
        }

        public string OrderType
        {
            get { return PRI_sOrderType; }
            set { PRI_sOrderType = value; }
        }

        public string BuySellType
        {
            get { return PRI_sBuySellType; }
            set { PRI_sBuySellType = value; }
        }

        public string OrderDuration
        {
            get { return PRI_sOrderDuration; }
            set { PRI_sOrderDuration = value; }
        }

        public string EntryType
        {
            get { return PRI_sEntryType; }
            set { PRI_sEntryType = value; }
        }

        public double PriceToFill
        {
            get { return PRI_dPriceToFill; }
            set { PRI_dPriceToFill = value; }
        }

        public double TriggerPrice
        {
            get { return PRI_dTriggerPrice; }
            set { PRI_dTriggerPrice = value; }
        }

        public string TriggerExchange
        {
            get { return PRI_sTriggerExchange; }
            set { PRI_sTriggerExchange = value; }
        }

        public string TriggerSymbol
        {
            get { return PRI_sTriggerSymbol; }
            set { PRI_sTriggerSymbol = value; }
        }

        public PriceOperator TriggerCmpOperator
        {
            get { return PRI_eTriggerCmpOperator; }
            set { PRI_eTriggerCmpOperator = value; }
        }

        public int TriggerPriceId
        {
            get { return PRI_iTriggerPriceId; }
            set { PRI_iTriggerPriceId = value; }
        }

        public int TotalFilled
        {
            get { return PRI_iTotalFilled; }
            set { PRI_iTotalFilled = value; }
        }

        public int TotalUnfilled
        {
            get { return PRI_iTotalUnfilled; }
            set { PRI_iTotalUnfilled = value; }
        }

        public double AvgFillPrice
        {
            get { return PRI_dAvgFillPrice; }
            set { PRI_dAvgFillPrice = value; }
        }

        public string ReportId
        {
            get { return PRI_sReportId; }
            set { PRI_sReportId = value; }
        }

        public string ReportType
        {
            get { return PRI_sReportType; }
            set { PRI_sReportType = value; }
        }

        public string Text
        {
            get { return PRI_sText; }
            set { PRI_sText = value; }
        }

        public string Tag
        {
            get { return PRI_sTag; }
            set { PRI_sTag = value; }
        }

        public string UserMsg
        {
            get { return PRI_sUserMsg; }
            set { PRI_sUserMsg = value; }
        }

        public string UserTag
        {
            get { return PRI_sUserTag; }
            set { PRI_sUserTag = value; }
        }

        public object Context
        {
            get { return PRI_oUserCtx; }
            set { PRI_oUserCtx = value; }
        }

        public string User
        {
            get { return PRI_sUser; }
            set { PRI_sUser = value; }
        }

        public int GatewayBufferBytesBehind
        {
            get { return PRI_iGatewayBufferBytesBehind; }
            set { PRI_iGatewayBufferBytesBehind = value; }
        }

        public int GatewaySsboe
        {
            get { return PRI_iGatewaySsboe; }
            set { PRI_iGatewaySsboe = value; }
        }

        public int GatewayUsecs
        {
            get { return PRI_iGatewayUsecs; }
            set { PRI_iGatewayUsecs = value; }
        }

        public int SourceSsboe
        {
            get { return PRI_iSourceSsboe; }
            set { PRI_iSourceSsboe = value; }
        }

        public int SourceNsecs
        {
            get { return PRI_iSourceNsecs; }
            set { PRI_iSourceNsecs = value; }
        }

        public int Ssboe
        {
            get { return PRI_iSsboe; }
            set { PRI_iSsboe = value; }
        }

        public int Usecs
        {
            get { return PRI_iUsecs; }
            set { PRI_iUsecs = value; }
        }

        public CallbackType CallbackType
        {
            get { return PRI_eCallbackType; }
            set { PRI_eCallbackType = value; }
        }

        /// <summary>
        /// Prices start as NaN so an unset price can be told apart from a real zero, and the
        /// callback type starts as Undefined until extract maps iType. Fields not assigned here,
        /// such as OriginalOrderNum, UserTag and the gateway and source timestamps, keep the C#
        /// defaults of null and zero.
        /// </summary>
        public OrderReport()
        {
            PRI_oAccount = null;
            PRI_sExchange = null;
            PRI_sSymbol = null;
            PRI_sOrderNum = null;
            PRI_sInitialSequenceNumber = null;
            PRI_sCurrentSequenceNumber = null;
            PRI_sExchOrdId = null;
            PRI_sOmnibusAccount = null;
            PRI_sPositionDisposition = null;
            PRI_sOrderType = null;
            PRI_sBuySellType = null;
            PRI_sOrderDuration = null;
            PRI_sEntryType = null;
            PRI_dPriceToFill = Double.NaN;
            PRI_dTriggerPrice = Double.NaN;
            PRI_sTriggerExchange = null;
            PRI_sTriggerSymbol = null;
            PRI_eTriggerCmpOperator = PriceOperator.None;
            PRI_iTriggerPriceId = 0;
            PRI_iTotalFilled = 0;
            PRI_iTotalUnfilled = 0;
            PRI_dAvgFillPrice = Double.NaN;
            PRI_sReportId = null;
            PRI_sReportType = null;
            PRI_sText = null;
            PRI_sTag = null;
            PRI_sUserMsg = null;
            PRI_oUserCtx = null;
            PRI_sUser = null;
            PRI_iSsboe = 0;
            PRI_iUsecs = 0;
            PRI_eCallbackType = CallbackType.Undefined;
        }

        /// <summary>
        /// Writes one "label : value" line per field; null strings print as empty values, and
        /// subclasses append their own block after calling this.
        /// </summary>
        public virtual void Dump(StringBuilder sb)
        {
            sb.AppendFormat("             OrderReport : \n");
            // Account is null before extract runs, so placeholder text keeps all three account
            // labels in the output.
            if (Account != null)
            {
                sb.AppendFormat("                  FCM ID : {0}\n", Account.FcmId);
                sb.AppendFormat("                   IB ID : {0}\n", Account.IbId);
                sb.AppendFormat("              Account ID : {0}\n", Account.AccountId);
            }
            else
            {
                sb.AppendFormat("                  FCM ID : <Account is null>\n");
                sb.AppendFormat("                   IB ID : <Account is null>\n");
                sb.AppendFormat("              Account ID : <Account is null>\n");
            }
            sb.AppendFormat("                  Symbol : {0}\n", Symbol);
            sb.AppendFormat("                Exchange : {0}\n", Exchange);
            sb.AppendFormat("            Order Number : {0}\n", OrderNum);
            sb.AppendFormat("   Original Order Number : {0}\n", OriginalOrderNum);
            sb.AppendFormat("    Init Sequence Number : {0}\n", InitialSequenceNumber);
            sb.AppendFormat("     Cur Sequence Number : {0}\n", CurrentSequenceNumber);
            sb.AppendFormat("       Exchange Order ID : {0}\n", ExchOrdId);
            sb.AppendFormat("         Omnibus Account : {0}\n", OmnibusAccount);
            sb.AppendFormat("    Position Disposition : {0}\n", PositionDisposition);
            sb.AppendFormat("              Order Type : {0}\n", OrderType);
            sb.AppendFormat("           Buy Sell Type : {0}\n", BuySellType);
            sb.AppendFormat("          Order Duration : {0}\n", OrderDuration);
            sb.AppendFormat("              Entry Type : {0}\n", EntryType);
            sb.AppendFormat("           Price To Fill : {0}\n", PriceToFill);
            sb.AppendFormat("           Trigger Price : {0}\n", TriggerPrice);
            sb.AppendFormat("          Avg Fill Price : {0}\n", AvgFillPrice);
            sb.AppendFormat("          Trigger Symbol : {0}\n", TriggerSymbol);
            sb.AppendFormat("        Trigger Exchange : {0}\n", TriggerExchange);
            sb.AppendFormat("    Trigger Cmp Operator : {0}\n", TriggerCmpOperator);
            sb.AppendFormat("        Trigger Price ID : {0}\n", TriggerPriceId);
            sb.AppendFormat("            Total Filled : {0}\n", TotalFilled);
            sb.AppendFormat("          Total Unfilled : {0}\n", TotalUnfilled);
            sb.AppendFormat("               Report ID : {0}\n", ReportId);
            sb.AppendFormat("             Report Type : {0}\n", ReportType);
            sb.AppendFormat("                    Text : {0}\n", Text);
            sb.AppendFormat("                    User : {0}\n", User);
            sb.AppendFormat("           Callback Type : {0}\n", CallbackType);
            sb.AppendFormat("Gtwy Buffer Bytes Behind : {0}\n", GatewayBufferBytesBehind);
            // Microseconds are zero-padded to six digits, so GatewaySsboe 100 with GatewayUsecs 42
            // prints 100.000042.
            sb.AppendFormat("       Gateway Timestamp : {0}.{1:000000}\n", GatewaySsboe, GatewayUsecs);
            // Nanoseconds are zero-padded to nine digits, so 100 and 42 print 100.000000042.
            sb.AppendFormat("        Source Timestamp : {0}.{1:000000000}\n", SourceSsboe, SourceNsecs);
            sb.AppendFormat("               Timestamp : {0}.{1:000000}\n", Ssboe, Usecs);
            sb.AppendFormat("                     Tag : {0}\n", Tag);
            sb.AppendFormat("                User Tag : {0}\n", UserTag);
            sb.AppendFormat("                User Msg : {0}\n", UserMsg);
            sb.AppendFormat("                 Context : {0}\n", Context);
        }

        /// <summary>
        /// Fills this report from oNM and returns the instrument's and trigger instrument's price
        /// reference data through the out parameters; iType picks the callback type. It throws
        /// OMErrors exceptions when required fields are missing or when a needed price factor
        /// cannot be used.
        /// </summary>
        internal virtual void extract(REngine oEngine, OMNM oNM, int iType, out PriceRefData oPrdOut, out PriceRefData oTriggerPrdOut)
        {
            PriceRefData oPrd = null;
            PriceRefData oTriggerPrd = null;
            string sHash = null;
            string sTriggerHash = null;
            string sTriggerOperator = null;
            string sFcmId = null;
            string sIbId = null;
            string sAccountId = null;
            double dFtoqPrice = Double.NaN;
            double dTriggerFtoqPrice = Double.NaN;
            double dPrice = Double.NaN;
            double dTriggerPrice = Double.NaN;
            double dAvgPx = Double.NaN;
            bool bUpdateRequired = false;
            bool bUpdateTriggerPrice = false;
            bool retErr = false;
            // When set, the required-field check and the price-reference error below are both
            // skipped.
            bool bExt = false;

            // C# requires out parameters to be assigned before the method returns; the real values
            // are set only once both lookups have finished.
            oPrdOut = null;
            oTriggerPrdOut = null;

            // Any field at index 0 switches on the relaxed path marked by bExt.
            if (oNM.OMgetFieldCount(0) > 0) bExt = true;

            PRI_sReportType = oNM.OMgetDataString(20001, 0);
            sFcmId = oNM.OMgetDataString(54013, 0);
            sIbId = oNM.OMgetDataString(54014, 0);
            sAccountId = oNM.OMgetDataString(54008, 0);
            PRI_sExchange = oNM.OMgetDataString(10101, 0);
            PRI_sSymbol = oNM.OMgetDataString(10100, 0);

            // Without bExt, report type, the three account ids, exchange and symbol must all be
            // non-empty, or error 17 is thrown; with bExt none of them is checked.
            if (((string.IsNullOrEmpty(PRI_sReportType)) && !bExt) ||
                ((string.IsNullOrEmpty(sFcmId)) && !bExt) ||
                ((string.IsNullOrEmpty(sIbId)) && !bExt) ||
                ((string.IsNullOrEmpty(sAccountId)) && !bExt) ||
                ((string.IsNullOrEmpty(PRI_sExchange)) && !bExt) ||
                ((string.IsNullOrEmpty(PRI_sSymbol)) && !bExt)) throw OMErrors.OMcreate(17, this, "extract");

            // Also passed to the engine later, when it looks up the user context for this order.
            PRI_sOrderNum = oNM.OMgetDataString(10300, 0);

            // Price reference data is looked up by a hash of exchange and symbol; when the lookup
            // fails, addPrd creates an entry, and the code below uses oPrd without a null check.
            sHash = Utils.getHash(PRI_sExchange, PRI_sSymbol);
            if (false == oEngine.TryGetPrd(sHash, out oPrd)) oPrd = oEngine.addPrd(PRI_sExchange, PRI_sSymbol);

            // A missing FtoqPrice is allowed only while the request state is Init, RqSent or
            // RpRcvd, in which case dFtoqPrice stays NaN; any other state throws error 31.
            if (Double.IsNaN(oPrd.FtoqPrice))
            {
                switch (oPrd.PRO_eRqState)
                {
                    case RqState.Init:
                    case RqState.RqSent:
                    case RqState.RpRcvd:
                        break;

                    default:
                        throw OMErrors.OMcreate(31, this, "extract");
                }
            }
            else dFtoqPrice = oPrd.FtoqPrice;

            // The trigger instrument is found the same way, but only when both its exchange and
            // symbol are present; otherwise oTriggerPrd stays null and dTriggerFtoqPrice stays
            // NaN.
            PRI_sTriggerExchange = oNM.OMgetDataString(54452, 0);
            PRI_sTriggerSymbol = oNM.OMgetDataString(54451, 0);
            if ((!string.IsNullOrEmpty(PRI_sTriggerExchange)) && (!string.IsNullOrEmpty(PRI_sTriggerSymbol)))
            {
                sTriggerHash = Utils.getHash(PRI_sTriggerExchange, PRI_sTriggerSymbol);
                if (false == oEngine.TryGetPrd(sTriggerHash, out oTriggerPrd)) oTriggerPrd = oEngine.addPrd(PRI_sTriggerExchange, PRI_sTriggerSymbol);

                if (Double.IsNaN(oTriggerPrd.FtoqPrice))
                {
                    switch (oTriggerPrd.PRO_eRqState)
                    {
                        case RqState.Init:
                        case RqState.RqSent:
                        case RqState.RpRcvd:
                            break;

                        default:
                            throw OMErrors.OMcreate(31, this, "extract");
                    }
                }
                else dTriggerFtoqPrice = oTriggerPrd.FtoqPrice;
            }

            // Each price present in the message records which factor it will need: fill price and
            // average price need the instrument's; trigger price needs the trigger instrument's if
            // one was found, otherwise the instrument's.
            Utils.extractDouble(oNM, 10306, 0, out dPrice);
            if (!Double.IsNaN(dPrice)) bUpdateRequired = true;
            Utils.extractDouble(oNM, 10322, 0, out dAvgPx);
            if (!Double.IsNaN(dAvgPx)) bUpdateRequired = true;
            Utils.extractDouble(oNM, 49247, 0, out dTriggerPrice);
            if (!Double.IsNaN(dTriggerPrice))
            {
                if (null != oTriggerPrd) bUpdateTriggerPrice = true;
                else bUpdateRequired = true;
            }

            retErr = false;

            // The out values are set before the price check, so the caller receives both
            // references on every path that returns normally.
            oPrdOut = oPrd;
            oTriggerPrdOut = oTriggerPrd;

            // A needed factor that is still NaN counts as an error only while no reply has been
            // received; in state RpRcvd the method continues and the scaled values come out NaN.
            if ((bUpdateRequired) && (Double.IsNaN(oPrd.FtoqPrice)) && (oPrd.PRO_eRqState != RqState.RpRcvd)) retErr = true;
            if ((bUpdateTriggerPrice) && (Double.IsNaN(oTriggerPrd.FtoqPrice)) && (oTriggerPrd.PRO_eRqState != RqState.RpRcvd)) retErr = true;

            // On the bExt path this error is not thrown, and any product using a NaN factor is
            // stored as NaN.
            if ((retErr) && (!bExt)) throw OMErrors.OMcreate(OMErrors.IDX_PRICE_REFDATA, this, "extract");

            // Only prices present in the message are scaled, so absent ones keep their previous
            // value (NaN after construction); a raw 4150 with FtoqPrice 0.25 stores PriceToFill
            // 1037.5.
            if (!Double.IsNaN(dPrice)) PRI_dPriceToFill = dPrice * dFtoqPrice;
            // Example: raw trigger 4000 with a trigger FtoqPrice of 0.5 stores 2000; with no
            // trigger exchange and symbol, the instrument's factor is used instead.
            if (!Double.IsNaN(dTriggerPrice))
            {
                if ((!string.IsNullOrEmpty(PRI_sTriggerExchange)) && (!string.IsNullOrEmpty(PRI_sTriggerSymbol))) PRI_dTriggerPrice = dTriggerPrice * dTriggerFtoqPrice;
                else PRI_dTriggerPrice = dTriggerPrice * dFtoqPrice;
            }
            // Average fill price always uses the instrument's factor, like the price to fill.
            if (!Double.IsNaN(dAvgPx)) PRI_dAvgFillPrice = dAvgPx * dFtoqPrice;

            // A new AccountInfo is built on every call; on the bExt path its ids may be null or
            // empty.
            PRI_oAccount = new AccountInfo(sFcmId, sIbId, sAccountId);

            // The remaining string fields are copied as they are, with no checks; any missing
            // field is simply stored as whatever OMgetDataString returns.
            PRI_sBuySellType = oNM.OMgetDataString(12003, 0);
            PRI_sCurrentSequenceNumber = oNM.OMgetDataString(12002, 0);
            PRI_sEntryType = oNM.OMgetDataString(54710, 0);
            PRI_sExchOrdId = oNM.OMgetDataString(49238, 0);
            PRI_sInitialSequenceNumber = oNM.OMgetDataString(49264, 0);
            PRI_sOmnibusAccount = oNM.OMgetDataString(57002, 0);
            PRI_sOrderDuration = oNM.OMgetDataString(12005, 0);
            PRI_sOrderType = oNM.OMgetDataString(12008, 0);
            PRI_sOriginalOrderNum = oNM.OMgetDataString(54497, 0);
            PRI_sPositionDisposition = oNM.OMgetDataString(10333, 0);
            PRI_sTag = oNM.OMgetDataString(54120, 0);
            PRI_sText = oNM.OMgetDataString(20008, 0);
            PRI_sUser = oNM.OMgetDataString(31003, 0);
            // When the first user field is empty, a second user field is read instead.
            if (string.IsNullOrEmpty(PRI_sUser)) PRI_sUser = oNM.OMgetDataString(54247, 0);
            PRI_sUserMsg = oNM.OMgetDataString(54347, 0);
            PRI_sUserTag = oNM.OMgetDataString(54119, 0);

            // Filled and unfilled counts are read separately; the code does not check them against
            // each other.
            Utils.extractInt32(oNM, 54111, 0, 0, out PRI_iTotalFilled);
            Utils.extractInt32(oNM, 54112, 0, 0, out PRI_iTotalUnfilled);

            sTriggerOperator = oNM.OMgetDataString(54453, 0);
            PRI_eTriggerCmpOperator = Utils.convertToPriceOperator(sTriggerOperator);
            Utils.extractInt32(oNM, 54454, 0, 0, out PRI_iTriggerPriceId);

            Utils.extractInt32(oNM, 54640, 0, 0, out PRI_iGatewayBufferBytesBehind);
            Utils.extractInt32(oNM, 54638, 0, 0, out PRI_iGatewaySsboe);
            Utils.extractInt32(oNM, 54639, 0, 0, out PRI_iGatewayUsecs);

            Utils.extractInt32(oNM, 50400, 0, 0, out PRI_iSourceSsboe);
            Utils.extractInt32(oNM, 50404, 0, 0, out PRI_iSourceNsecs);

            Utils.extractInt32(oNM, 50100, 0, 0, out PRI_iSsboe);
            Utils.extractInt32(oNM, 50101, 0, 0, out PRI_iUsecs);
            // Looked up from the order number in the message rather than read from a field, which
            // is why the engine is passed in.
            PRI_oUserCtx = oEngine.findOrderNumContext(oNM, 0);

            // iType 1 maps to Image, 2 to Update and 10000 to History; any other value, such as 3,
            // gives Undefined.
            if (iType == 1)
            {
                PRI_eCallbackType = CallbackType.Image;
            }
            else if (iType == 2)
            {
                PRI_eCallbackType = CallbackType.Update;
            }
            else if(iType == 10000)
            {
                PRI_eCallbackType = CallbackType.History;
            }
            else
            {
                PRI_eCallbackType = CallbackType.Undefined;
            }
        }
    }
}
