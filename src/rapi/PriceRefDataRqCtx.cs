using System.Collections.Generic;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// A wait for the price reference data of one or more instruments. Once every entry has its
    /// reply the engine calls redo, which runs the redo context, or renotifies the request
    /// callback that was waiting.
    /// </summary>
    internal class PriceRefDataRqCtx : BaseRqCtx
    {
        protected internal PriceRefDataRqCtx(BaseRqCtx oRedoCtx, Dictionary<string, PriceRefData> oPrdDict)
        {
            PRO_oRedoCtx = oRedoCtx;
            PRO_oPrdDict = new Dictionary<string, PriceRefData>(oPrdDict);
        }

        protected internal PriceRefDataRqCtx(BaseRqCtx oRedoCtx, PriceRefData oPrd)
        {
            PRO_oRedoCtx = oRedoCtx;
            PRO_oPrdDict = new Dictionary<string, PriceRefData>();
            PRO_oPrdDict.Add(oPrd.Key, oPrd);
        }

        protected internal PriceRefDataRqCtx(OMRequest oRq, BaseRqCb oCb, BasePrdRqCtx oCtx,
                                             Dictionary<string, PriceRefData> oPrdDict)
        {
            PRO_oRedoRpRq = oRq;
            PRO_oRedoRpCb = oCb;
            PRO_oRedoRpCtx = oCtx;
            PRO_oPrdDict = new Dictionary<string, PriceRefData>(oPrdDict);
        }

        /// <summary>
        /// True when every entry has its reply.
        /// </summary>
        protected internal bool isReady()
        {
            foreach (PriceRefData oPrd in PRO_oPrdDict.Values)
            {
                if (oPrd.PRO_eRqState != RqState.RpRcvd)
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

        protected internal Dictionary<string, PriceRefData> PRO_oPrdDict;
        protected internal BaseRqCtx PRO_oRedoCtx;
        protected internal BaseRqCb PRO_oRedoRpCb;
        protected internal OMRequest PRO_oRedoRpRq;
        protected internal object PRO_oRedoRpCtx;
    }
}
