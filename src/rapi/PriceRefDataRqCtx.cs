/*
 * Tracks a wait on the price reference data of a set of instruments, keyed by each entry's Key.
 * The PriceRefData objects are shared with the engine, so when a reply moves an entry to RpRcvd,
 * isReady sees it without any call on this object.
 */
using System.Collections.Generic;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// A wait for the price reference data of one or more instruments.
    /// </summary>
    internal class PriceRefDataRqCtx : BaseWaitRqCtx
    {
        protected internal PriceRefDataRqCtx(BaseRqCtx oRedoCtx, Dictionary<string, PriceRefData> oPrdDict)
            : base(oRedoCtx)
        {
            // Copies the caller's dictionary, so later changes to that dictionary don't change
            // which instruments this wait covers.
            PRO_oPrdDict = new Dictionary<string, PriceRefData>(oPrdDict);
        }

        protected internal PriceRefDataRqCtx(BaseRqCtx oRedoCtx, PriceRefData oPrd)
            : base(oRedoCtx)
        {
            PRO_oPrdDict = new Dictionary<string, PriceRefData>();
            PRO_oPrdDict.Add(oPrd.Key, oPrd);
        }

        protected internal PriceRefDataRqCtx(OMRequest oRq, BaseRqCb oCb, BasePrdRqCtx oCtx,
                                             Dictionary<string, PriceRefData> oPrdDict)
            : base(oRq, oCb, oCtx)
        {
            PRO_oPrdDict = new Dictionary<string, PriceRefData>(oPrdDict);
        }

        /// <summary>
        /// True when every entry has its reply.
        /// </summary>
        protected internal override bool isReady()
        {
            foreach (PriceRefData oPrd in PRO_oPrdDict.Values)
            {
                if (oPrd.PRO_eRqState != RqState.RpRcvd)
                {
                    return false;
                }
            }
            // Also reached with an empty dictionary, which counts as ready at once.
            return true;
        }

        protected internal Dictionary<string, PriceRefData> PRO_oPrdDict;
    }
}
