namespace com.prideren.rapi
{
    /// <summary>
    /// A market data subscription waiting for its instrument's price reference data; redo adds
    /// its watches.
    /// </summary>
    internal class SubscribeRqCtx : BaseRqCtx
    {
        protected internal SubscribeRqCtx(MdConn oConn, SubWatchCtx oSubCtx)
        {
            PRO_oConn = oConn;
            PRO_oSubCtx = oSubCtx;
        }

        protected internal override void redo()
        {
            PRO_oConn.addSubWatch(PRO_oSubCtx);
        }

        protected internal MdConn PRO_oConn;
        protected internal SubWatchCtx PRO_oSubCtx;
    }
}
