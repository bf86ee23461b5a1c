/*
 * Holds an account's three identifiers and an optional RmsInfo, fills the identifiers from a
 * message, and builds a length-prefixed key from them. AssignAccountWatchCb uses the key from
 * getHash to add accounts to the engine's account table and remove them from it, so two
 * AccountInfo objects with equal ids map to the same entry. The RmsInfo field is private and is
 * assigned only through its property; extract leaves it untouched.
 */
using System;
using System.Text;
using com.prideren.zenberix.om;
using com.prideren.rapi;


namespace com.prideren.rapi
{
    public class AccountInfo
    {
        //----------------------------------------------------------------------
        // construction
        public AccountInfo() {}

        public AccountInfo(string sFcmId, string sIbId, string sAccountId)
        {
            // All three ids must be non-empty here, but the parameterless constructor and the
            // setters accept null or empty values, so getHash still has to check for null.
            if (String.IsNullOrEmpty(sFcmId) ||
                String.IsNullOrEmpty(sIbId) ||
                String.IsNullOrEmpty(sAccountId))
            {
                throw OMErrors.OMcreate(6, this, "constructor");
            }
            PRI_sFcmId = sFcmId;
            PRI_sIbId = sIbId;
            PRI_sAccountId = sAccountId;
        }
        
        //----------------------------------------------------------------------
        // public API

        public string FcmId
        {
            get {
                return PRI_sFcmId;
            }
            set {
                PRI_sFcmId = value;
            }
        }

        public string IbId
        {
            get {
                return PRI_sIbId;
            }
            set {
                PRI_sIbId = value;
            }
        }

        public string AccountId
        {
            get {
                return PRI_sAccountId;
            }
            set {
                PRI_sAccountId = value;
            }
        }

        public RmsInfo RmsInfo
        {
            get {
                return PRI_oRmsInfo;
            }
            set {
                PRI_oRmsInfo = value;
            }
        }

        public void Dump(StringBuilder sb)
        {
            sb.AppendFormat(" AccountInfo : \n");
            sb.AppendFormat("      FCM ID : {0}\n", FcmId);
            sb.AppendFormat("       IB ID : {0}\n", IbId);
            sb.AppendFormat("  Account ID : {0}\n", AccountId);
            // RmsInfo is optional; when it is unset the dump ends after the account id.
            if (PRI_oRmsInfo != null)
            {
                PRI_oRmsInfo.Dump(sb);
            }
        }
        
        //----------------------------------------------------------------------
        // internal API

        internal void extract(OMNM oNM)
        {
            // Reads each id as the first (index 0) value of its tag and replaces whatever the
            // object held before.
            PRI_sFcmId = oNM.OMgetDataString(54013, 0);
            PRI_sIbId = oNM.OMgetDataString(54014, 0);
            PRI_sAccountId = oNM.OMgetDataString(54008, 0);
        }
        
        internal string getHash()
        {
            // Empty strings pass this check and get a zero length prefix.
            if (PRI_sFcmId == null ||
                PRI_sIbId == null ||
                PRI_sAccountId == null)
            {
                throw OMErrors.OMcreate(6, "com.prideren.com.rapi.AccountInfo",
                    "getHash");
            }
            // Each length becomes four bytes and then a string, so every id in the key is preceded
            // by its length. This keeps ids such as ("A", "BC", ...) and ("AB", "C", ...) from
            // producing the same key, which plain concatenation would do.
            byte[] oFcmLength = OMMisc.OMconvertIntToBytes(PRI_sFcmId.Length);
            byte[] oIbLength = OMMisc.OMconvertIntToBytes(PRI_sIbId.Length);
            byte[] oAccountLength = OMMisc.OMconvertIntToBytes(PRI_sAccountId.Length);
            return OMMisc.OMtoString(oFcmLength, 0, 4) +
                PRI_sFcmId +
                OMMisc.OMtoString(oIbLength, 0, 4) +
                PRI_sIbId +
                OMMisc.OMtoString(oAccountLength, 0, 4) +
                PRI_sAccountId;
        }

        
        //----------------------------------------------------------------------
        // private

        private string PRI_sFcmId;
        private string PRI_sIbId;
        private string PRI_sAccountId;
        private RmsInfo PRI_oRmsInfo;
    } // end of CLASS AccountInfo
}
