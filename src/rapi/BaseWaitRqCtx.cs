using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// A wait for price reference data or tick size tables. Once everything it waits for has its
    /// reply the engine calls redo, which runs the redo context, or renotifies the request
    /// callback that was waiting.
    /// </summary>
    internal abstract class BaseWaitRqCtx : BaseRqCtx
    {
        protected internal BaseWaitRqCtx(BaseRqCtx oRedoCtx)
        {
            PRO_oRedoCtx = oRedoCtx;
        }

        protected internal BaseWaitRqCtx(OMRequest oRq, BaseRqCb oCb, BasePrdRqCtx oCtx)
        {
            PRO_oRedoRpRq = oRq;
            PRO_oRedoRpCb = oCb;
            PRO_oRedoRpCtx = oCtx;
        }

        /// <summary>
        /// True when everything waited for has its reply.
        /// </summary>
        protected internal abstract bool isReady();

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

        protected internal BaseRqCtx PRO_oRedoCtx;
        protected internal BaseRqCb PRO_oRedoRpCb;
        protected internal OMRequest PRO_oRedoRpRq;
        protected internal object PRO_oRedoRpCtx;
    }
}
