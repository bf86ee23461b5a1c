using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// Reply of "give_tstype_tbl" for one tick size type (the request context is its
    /// TickSizeTable): one row per price band, 63020 minimum tick, 63021 lower operator, 63022
    /// lower price, 63023 upper operator, 63024 upper price. A zero reply code makes the rows the
    /// table's definition; a non-zero one raises a ServiceError alert and leaves the table
    /// undefined. Either way the table is then replied, and the engine runs the waits that are
    /// complete.
    /// </summary>
    internal class TstDefRqCb : BaseRqCb
    {
        public TstDefRqCb(BaseConn oConn) : base(oConn)
        {
        }

        protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
        {
            TickSizeRow oRow = new TickSizeRow(oNM.OMgetDataString(63020, 0),
                                               oNM.OMgetDataString(63022, 0),
                                               oNM.OMgetDataString(63021, 0),
                                               oNM.OMgetDataString(63024, 0),
                                               oNM.OMgetDataString(63023, 0));

            ((TickSizeTable)oContext).addRpRow(oRow);
        }

        protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
        {
            TickSizeTable oTst = (TickSizeTable)oContext;

            if (iRpCode != 0)
            {
                oTst.PRO_alRpRows.Clear();
                processServiceError(oRq, iRpCode);
            }
            else
            {
                oTst.PRO_eDefSource = TickSizeTable.TstDefSource.Rp;
            }
            oTst.PRO_iRpCode = iRpCode;
            removeRq(oRq);

            PRO_oEngine.tstReplied(oTst);
        }
    }
}
