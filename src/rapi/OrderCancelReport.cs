/*
 * Adds the cancelled size to the common order-report fields. extract runs the base extraction and
 * then reads its own report id and cancelled size. Dump writes its line after the base text.
 */
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    public class OrderCancelReport : OrderReport
    {
        private int PRI_iCancelledSize;
        
        public int CancelledSize
        {
            get { return PRI_iCancelledSize; }
            set { PRI_iCancelledSize = value; }
        }

        public OrderCancelReport()
        {
            PRI_iCancelledSize = 0;
        }

        public override void Dump(StringBuilder sb)
        {
            base.Dump(sb);
            sb.AppendFormat("    OrderCancelReport : \n");
            sb.AppendFormat("       Cancelled Size : {0}\n", PRI_iCancelledSize);
        }

        internal override void extract(REngine oEngine, OMNM oNM, int iType, out PriceRefData oPrdOut, out PriceRefData oTriggerPrdOut)
        {
            PriceRefData oPrd = null;
            PriceRefData oTriggerPrd = null;

            oPrdOut = null;
            oTriggerPrdOut = null;

            // Fills the shared fields and price references first; the out values are passed
            // straight back to the caller.
            base.extract(oEngine, oNM, iType, out oPrd, out oTriggerPrd);

            ReportId = oNM.OMgetDataString(10321, 0);
            Utils.extractInt32(oNM, 10318, 0, 0, out PRI_iCancelledSize);

            oPrdOut = oPrd;
            oTriggerPrdOut = oTriggerPrd;
        }
    }
}
