using System.Collections.Generic;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// A wait for the tick size tables of one or more tick size types. A table given only by its
    /// key is taken from the engine when the wait starts.
    /// </summary>
    internal class TstDefRqCtx : BaseWaitRqCtx
    {
        protected internal TstDefRqCtx(BaseRqCtx oRedoCtx, Dictionary<string, TickSizeTable> oTstDict)
            : base(oRedoCtx)
        {
            PRO_oTstDict = new Dictionary<string, TickSizeTable>(oTstDict);
        }

        protected internal TstDefRqCtx(BaseRqCtx oRedoCtx, string sTstKey)
            : base(oRedoCtx)
        {
            PRO_oTstDict = new Dictionary<string, TickSizeTable>();
            PRO_oTstDict.Add(sTstKey, null);
        }

        protected internal TstDefRqCtx(OMRequest oRq, BaseRqCb oCb, BasePrdRqCtx oCtx,
                                       Dictionary<string, TickSizeTable> oTstDict)
            : base(oRq, oCb, oCtx)
        {
            PRO_oTstDict = new Dictionary<string, TickSizeTable>(oTstDict);
        }

        /// <summary>
        /// True when every table has its reply.
        /// </summary>
        protected internal override bool isReady()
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

        protected internal Dictionary<string, TickSizeTable> PRO_oTstDict;
    }
}
