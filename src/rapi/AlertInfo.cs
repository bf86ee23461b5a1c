/*
 * Plain holder for the details of a single alert, exposed as get/set properties that do no
 * checking. It is the argument that AdmCallbacks.Alert receives. Dump renders it as aligned text
 * lines into a StringBuilder supplied by the caller.
 */
using System.Text;


namespace com.prideren.rapi
{
    public class AlertInfo
    {
        //----------------------------------------------------------------------
        // construction
        public AlertInfo() {}

        //----------------------------------------------------------------------
        // public API
        
        public AlertType AlertType
        {
            get {
                return PRI_eAlertType;
            }
            set {
                PRI_eAlertType = value;
            }
        }
        
        public ConnectionId ConnectionId
        {
            get {
                return PRI_eConnectionId;
            }
            set {
                PRI_eConnectionId = value;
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
        
        public string Message
        {
            get {
                return PRI_sMessage;
            }
            set {
                PRI_sMessage = value;
            }
        }
        
        public int RpCode
        {
            get {
                return PRI_iRpCode;
            }
            set {
                PRI_iRpCode = value;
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
        
        /// <summary>
        /// Appends a header line and then one line per field, each ending in "\n" rather than
        /// Environment.NewLine, so the text is the same on every platform. A null string field is
        /// formatted as empty text.
        /// </summary>
        public void Dump(StringBuilder sb)
        {
            sb.AppendFormat("     AlertInfo : \n");
            sb.AppendFormat("        symbol : {0}\n", PRI_sSymbol);
            sb.AppendFormat("      exchange : {0}\n", PRI_sExchange);
            sb.AppendFormat("       message : {0}\n", PRI_sMessage);
            sb.AppendFormat("    alert type : {0}\n", PRI_eAlertType);
            sb.AppendFormat(" connection id : {0}\n", PRI_eConnectionId);
            sb.AppendFormat(" response code : {0}\n", PRI_iRpCode);
        }
        
        //----------------------------------------------------------------------
        // private

        private AlertType PRI_eAlertType;
        /// <summary>
        /// Until they are set, the enum fields hold their zero value, the strings are null and
        /// RpCode is 0.
        /// </summary>
        private ConnectionId PRI_eConnectionId;
        private string PRI_sMessage;
        private string PRI_sExchange;
        private string PRI_sSymbol;
        private int PRI_iRpCode;
    } // end of CLASS AlertInfo
}
