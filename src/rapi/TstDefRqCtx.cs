using System.Collections.Generic;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// A wait for the tick size tables of one or more tick size types; redo as in
    /// PriceRefDataRqCtx. A table given only by its key is taken from the engine when the wait
    /// starts.
    /// </summary>
    internal class TstDefRqCtx : BaseRqCtx
    {
        protected internal TstDefRqCtx(BaseRqCtx oRedoCtx, Dictionary<string, TickSizeTable> oTstDict)
        {
            PRO_oRedoCtx = oRedoCtx;
            PRO_oTstDict = new Dictionary<string, TickSizeTable>(oTstDict);
        }

        protected internal TstDefRqCtx(BaseRqCtx oRedoCtx, string sTstKey)
        {
            PRO_oRedoCtx = oRedoCtx;
            PRO_oTstDict = new Dictionary<string, TickSizeTable>();
            PRO_oTstDict.Add(sTstKey, null);
        }

        protected internal TstDefRqCtx(OMRequest oRq, BaseRqCb oCb, BasePrdRqCtx oCtx,
                                       Dictionary<string, TickSizeTable> oTstDict)
        {
            PRO_oRedoRpRq = oRq;
            PRO_oRedoRpCb = oCb;
            PRO_oRedoRpCtx = oCtx;
            PRO_oTstDict = new Dictionary<string, TickSizeTable>(oTstDict);
        }

        /// <summary>
        /// True when every table has its reply.
        /// </summary>
        protected internal bool isReady()
        {
            foreach (TickSizeTable oTst in PRO_oTstDict.Values)
            {
                if (oTst.PRO_eRqState != RqState.RpRcvd)
                {
                    return false;
                }
            }
            return true;
        }

        protected internal override void redo()
        {
            if (PRO_oRedoRpCb != null)
            {
                PRO_oRedoRpCb.renotify(PRO_oRedoRpRq, PRO_oRedoRpCtx);
            }
            else if (PRO_oRedoCtx != null)
            {
                PRO_oRedoCtx.redo();
            }
        }

        protected internal Dictionary<string, TickSizeTable> PRO_oTstDict;
        protected internal BaseRqCtx PRO_oRedoCtx;
        protected internal BaseRqCb PRO_oRedoRpCb;
        protected internal OMRequest PRO_oRedoRpRq;
        protected internal object PRO_oRedoRpCtx;
    }
}
