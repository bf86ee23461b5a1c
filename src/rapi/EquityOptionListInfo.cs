/*
 * Collects the result of one equity option list response: exchanges, underlyings, CCYYMM
 * expirations and reference-data instruments, plus a response code and a caller context. The
 * constructor creates the four lists, and the properties expose them as read-only wrappers. Before
 * a response callback reuses the object, clearHandles empties the lists and resets the code and
 * context. Dump renders the contents as indented text for tracing.
 */
namespace com.prideren.rapi
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics; // Required for Trace class.
    using System.Text;

    public class EquityOptionListInfo
    {
        // All lists are optional.
        internal List<String> PRO_oExchangeList;         // Exchange
        internal List<String> PRO_oUnderlyingList;       // UL_Symbol
        internal List<String> PRO_oExpirationCCYYMMList; // Expiration - CCYYMM
        internal List<RefDataInfo>  PRO_oRefDataList;        // RefData

        // Internal common data
        private Int32 PRI_iRpCode = 0;
        private Object PRI_oUserCtx = null;

        /// <summary>
        /// AsReadOnly wraps the live list rather than copying it, so a collection a caller holds
        /// sees later additions and the emptying done by clearHandles.
        /// </summary>
        public ReadOnlyCollection<String> Exchanges
        {
            get { return this.PRO_oExchangeList.AsReadOnly(); }
        }
        public ReadOnlyCollection<String> Expirations
        {
            get { return this.PRO_oExpirationCCYYMMList.AsReadOnly(); }
        }
        public ReadOnlyCollection<RefDataInfo> Instruments
        {
            get { return this.PRO_oRefDataList.AsReadOnly(); }
        }
        public ReadOnlyCollection<String> Underlyings
        {
            get { return this.PRO_oUnderlyingList.AsReadOnly(); }
        }
        /// <summary>
        /// RpCode and Context can be set from outside, and clearHandles resets both to the
        /// constructor defaults of 0 and null.
        /// </summary>
        public Int32 RpCode
        {
            get { return this.PRI_iRpCode; }
            set { this.PRI_iRpCode = value; }
        }
        public Object Context
        {
            get { return this.PRI_oUserCtx; }
            set { this.PRI_oUserCtx = value; }
        }

        public EquityOptionListInfo()
        {
            this.PRO_oUnderlyingList = new List<String>();
            this.PRO_oExchangeList = new List<String>();
            this.PRO_oExpirationCCYYMMList = new List<String>();
            this.PRO_oRefDataList = new List<RefDataInfo>();
        }

        //for tracing purpose
        public void Dump(StringBuilder sb)
        {
            sb.AppendFormat(" EquityOptionListInfo : \n");
            sb.AppendFormat("              Context : {0}\n", this.PRI_oUserCtx);
            sb.AppendFormat("              Rp Code : {0}\n", this.PRI_iRpCode);

            // in the same level, Exchange and Underlying can occur in each response, but not both.
            // So there is no need to take care of many(>=2) Exchanges and many Underlyings.

            // Underlying list
            int iCount = this.PRO_oUnderlyingList.Count;
            // A list is printed in full with its count when the next-level list is empty or the
            // list holds more than one entry; otherwise only its first entry is printed, in the
            // singular form. For example, one underlying with two exchanges prints a single
            // Underlying line, while two underlyings print a count of 2 followed by both symbols.
            if (iCount > 0)
            {
                if (this.PRO_oExchangeList.Count == 0 || iCount > 1)
                {
                    // Underlyings
                    sb.AppendFormat("          Underlyings : ({0})\n", iCount);
                    foreach (String ssymbol in this.PRO_oUnderlyingList)
                    {
                        sb.AppendFormat("                      : {0}\n", ssymbol);
                    }
                }
                else
                {
                    // Underlying
                    sb.AppendFormat("           Underlying : ({0})\n", this.PRO_oUnderlyingList[0]);
                }
            }

            // Exchanege list
            iCount = this.PRO_oExchangeList.Count;
            // The same rule applies one level down: exchanges are judged against the expiration
            // list.
            if (iCount > 0)
            {
                if (this.PRO_oExpirationCCYYMMList.Count == 0 || iCount > 1)
                {
                    // Exchanges
                    sb.AppendFormat("            Exchanges : ({0})\n", iCount);
                    foreach (String sExchange in this.PRO_oExchangeList)
                    {
                        sb.AppendFormat("                      : {0}\n", sExchange);
                    }
                }
                else
                {
                    // Exchange
                    sb.AppendFormat("             Exchange : ({0})\n", this.PRO_oExchangeList[0]);
                }
            }

            // Expirations list
            iCount = this.PRO_oExpirationCCYYMMList.Count;
            // Expirations are judged against the instrument list, so one expiration with any
            // instruments prints only that expiration.
            if (iCount> 0)
            {
                if (this.PRO_oRefDataList.Count == 0 || iCount > 1)
                {
                    // Expirations
                    sb.AppendFormat("          Expirations : ({0})\n", iCount);
                    foreach (String sExpiration in this.PRO_oExpirationCCYYMMList)
                    {
                        sb.AppendFormat("                      : {0}\n", sExpiration);
                    }
                }
                else
                {
                    // Expiration
                    sb.AppendFormat("           Expiration : ({0})\n", this.PRO_oExpirationCCYYMMList[0]);
                }
            }

            // RefDataInfo list
            iCount = this.PRO_oRefDataList.Count;
            // Instruments always print in full, each through its own Dump, which writes into the
            // same builder.
            if (iCount > 0)
            {
                // RefDataInfo
                sb.AppendFormat("          RefDataInfo : ({0})\n", iCount);
                foreach (RefDataInfo oRefDataInfo in this.PRO_oRefDataList)
                {
                    oRefDataInfo.Dump(sb);
                }
            }
        }

        // Response callback use this function to clear all the handles in the object for preparing a new callback.
        internal void clearHandles()
        {
            // The lists are emptied in place rather than replaced, so read-only collections
            // already handed out also become empty.
            this.PRO_oUnderlyingList.Clear();
            this.PRO_oExchangeList.Clear();
            this.PRO_oExpirationCCYYMMList.Clear();
            this.PRO_oRefDataList.Clear();

            this.PRI_iRpCode = 0;
            this.PRI_oUserCtx = null;
        }
    }
} // namespace com.prideren.rapi
