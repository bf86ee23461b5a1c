using System.Collections.ObjectModel;

namespace com.prideren.rapi
{
    /// <summary>
    /// Context of an order submit: its orders, in request order, and the count of reply rows seen
    /// so far (one row per order, in the same order).
    /// </summary>
    internal class SubmitOrderRqCtx : BaseRqCtx
    {
        protected internal BaseConn PRO_oConn;
        protected internal ReadOnlyCollection<OrderParams> PRO_oList;
        protected internal int PRO_iRows;

        protected internal SubmitOrderRqCtx(BaseConn oConn, ReadOnlyCollection<OrderParams> oList)
        {
            PRO_oConn = oConn;
            PRO_oList = oList;
            PRO_iRows = 0;
        }
    }
}
