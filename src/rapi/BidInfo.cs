/*
 * Builds one bid level from a market data message. isMatch decides whether a message carries a
 * bid, and extract, also run by the internal constructor, copies exchange, symbol, price, size,
 * order count, update type and timestamp into the fields. The bDepth flag chooses between two sets
 * of field ids, one for top of book and one for a depth entry, and both methods take it. Prices
 * are scaled by the price reference data. extract leaves CallbackType and Context untouched, so
 * they keep whatever was set through their properties.
 */
using System;
using System.Text;
using com.prideren.zenberix.om;


namespace com.prideren.rapi
{
    /// <summary>
    /// One best-bid level, either top of book or one depth entry, with its timestamp and caller
    /// context.
    /// </summary>
    public class BidInfo
    {
        //----------------------------------------------------------------------
        // construction
        public BidInfo() {}

        //----------------------------------------------------------------------
        // public API
        public CallbackType CallbackType
        {
            get {
                return PRI_eCallbackType;
            }
            set {
                PRI_eCallbackType = value;
            }
        }

        public string Exchange
        {
            get {
                return PRI_sExchange;
            }
            set {
                PRI_sExchange = value;
            }
        }

        public int NumOrders
        {
            get {
                return PRI_iNumOrders;
            }
            set {
                PRI_iNumOrders = value;
            }
        }

        public double Price
        {
            get {
                return PRI_dPrice;
            }
            set {
                PRI_dPrice = value;
            }
        }

        public int Size
        {
            get {
                return PRI_iSize;
            }
            set {
                PRI_iSize = value;
            }
        }

        public string Symbol
        {
            get {
                return PRI_sSymbol;
            }
            set {
                PRI_sSymbol = value;
            }
        }

        public UpdateType UpdateType
        {
            get {
                return PRI_eUpdateType;
            }
            set {
                PRI_eUpdateType = value;
            }
        }

        public int Ssboe
        {
            get {
                return PRI_iSsboe;
            }
            set {
                PRI_iSsboe = value;
            }
        }

        public int Usecs
        {
            get {
                return PRI_iUsecs;
            }
            set {
                PRI_iUsecs = value;
            }
        }

        public Object Context
        {
            get {
                return PRI_oUserCtx;
            }
            set {
                PRI_oUserCtx = value;
            }
        }
        
        public void Dump(StringBuilder sb)
        {
            sb.AppendFormat("       BidInfo : \n");
            sb.AppendFormat("        symbol : {0}\n", Symbol);
            sb.AppendFormat("      exchange : {0}\n", Exchange);
            sb.AppendFormat("         price : {0}\n", Price);
            sb.AppendFormat("          size : {0}\n", Size);
            sb.AppendFormat("    num orders : {0}\n", NumOrders);
            sb.AppendFormat("   update type : {0}\n", UpdateType);
            sb.AppendFormat(" callback type : {0}\n", CallbackType);
            sb.AppendFormat("       context : {0}\n", Context);
            // Ssboe and Usecs print as one value, with Usecs padded to six digits: 12 and 345 give
            // 12.000345.
            sb.AppendFormat("     timestamp : {0}.{1:000000}\n", Ssboe, Usecs);
        }

        //----------------------------------------------------------------------
        // internal API 
        internal BidInfo(OMNM oNM, PriceRefData oPrd, bool bDepth)
        {
            extract(oNM, oPrd, bDepth);
        }

        internal void extract(OMNM oNM, PriceRefData oPrd, bool bDepth)
        {
            // Both inputs are needed, the message for the values and the reference data for the
            // price scale; if either is missing, error 6 is thrown.
            if (oNM == null || oPrd == null)
            {
                throw OMErrors.OMcreate(6, this, "extract");
            }

            // A NaN scale would make every price NaN, so it is rejected with error 11 before any
            // field is read.
            if (Double.IsNaN(oPrd.FtoqPrice))
            {
                throw OMErrors.OMcreate(11, this, "extract");
            }
            
            int iPriceTag;
            int iSizeTag;
            int iNumOrdersTag;

            // Top of book reads price, size and order count from 22, 60002 and 65001. A depth
            // entry reads them from 65002, 65003 and 65004.
            if (!bDepth)
            {
                iPriceTag = 22;
                iSizeTag = 60002;
                iNumOrdersTag = 65001;
            }
            else
            {
                iPriceTag = 65002;
                iSizeTag = 65003;
                iNumOrdersTag = 65004;
            }
            
            // Exchange and symbol come from the same ids, 10101 and 10100, in both modes.
            PRI_sExchange = oNM.OMgetDataString(10101, 0);
            PRI_sSymbol = oNM.OMgetDataString(10100, 0);
            
            double dPrice;
            Utils.extractDouble(oNM, iPriceTag, 0, out dPrice);
            // A missing price is an error only for a depth entry. At top of book it is kept as NaN
            // instead of raising an error.
            if (Double.IsNaN(dPrice))
            {
                if (bDepth)
                {
                    throw OMErrors.OMcreate(6, this, "extract");
                }
                PRI_dPrice = Double.NaN;
            }
            else
            {
                // The raw value is multiplied by FtoqPrice: a raw 10150 with FtoqPrice 0.01 gives
                // 101.5.
                PRI_dPrice = dPrice * oPrd.FtoqPrice;
            }
            // Only depth entries carry an update type, read from field 57608; top of book gets
            // UpdateType.Undefined.
            if (bDepth)
            {
                string sUpdateType = oNM.OMgetDataString(57608, 0);
                PRI_eUpdateType = Utils.getUpdateType(sUpdateType);
            }
            else
            {
                PRI_eUpdateType = UpdateType.Undefined;
            }
            Utils.extractInt32(oNM, iSizeTag, 0, 0, out PRI_iSize);
            Utils.extractInt32(oNM, iNumOrdersTag, 0, 0, out PRI_iNumOrders);
            // The timestamp pair comes from 50100 and 50101, the ids Consts names GATEWAY_DATA_S
            // and GATEWAY_DATA_U.
            Utils.extractInt32(oNM, 50100, 0, 0, out PRI_iSsboe);
            Utils.extractInt32(oNM, 50101, 0, 0, out PRI_iUsecs);
        }

        internal static bool isMatch(OMNM oNM)
        {
            // Without a flag, the message is tested as top of book.
            return isMatch(oNM, false);
        }
        
        internal static bool isMatch(OMNM oNM, bool bDepth)
        {
            int iCount;
            int iPriceTag;
            int iSizeTag;

            // Returns true only when each required field is present at least once: for depth,
            // 57608 plus 65002 and 65003; for top of book, 22 and 60002. The order count field is
            // not checked, so a matching message may lack it.
            if (bDepth)
            {
                iCount = oNM.OMgetFieldCount(57608);
                if (iCount <= 0)
                {
                    return false;
                }
                iPriceTag = 65002;
                iSizeTag = 65003;
            }
            else
            {
                iPriceTag = 22;
                iSizeTag = 60002;
            }
            iCount = oNM.OMgetFieldCount(iPriceTag);
            if (iCount <= 0)
            {
                return false;
            }
            iCount = oNM.OMgetFieldCount(iSizeTag);
            if (iCount <= 0)
            {
                return false;
            }
            return true;
        }

        //----------------------------------------------------------------------
        // private

        private string PRI_sExchange;
        private string PRI_sSymbol;
        private double PRI_dPrice;
        private int PRI_iSize;
        private int PRI_iNumOrders;
        private UpdateType PRI_eUpdateType;
        private CallbackType PRI_eCallbackType;
        private int PRI_iSsboe;
        private int PRI_iUsecs;
        private Object PRI_oUserCtx;
    } // end of CLASS BidInfo
}
