using System;
using com.prideren.zenberix.om;
using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
    /// <summary>
    /// Internal watch callback that handles tick size table definition updates
    /// for the exchange given in FID 54167.
    /// </summary>
    internal class TstDefWatchCb : BaseWatchCb
    {
        public TstDefWatchCb( BaseConn oConn ) : base( oConn )
        {
        }

        protected internal override void protectedNotify( OMNM oNM, int iType, WatchInfo oWatch, Object oContext )
        {
            // Only the first occurrence of the exchange field is read; an empty or missing
            // exchange drops the whole message.
            String sExchange = oNM.OMgetDataString( 54167, 0 );
            if ( String.IsNullOrEmpty( sExchange ) )
            {
                return;
            }

            TickSizeTable oTst;
            // Messages for an exchange with no registered table are ignored rather than creating
            // one.
            if ( !PRO_oEngine.TryGetTst( sExchange, out oTst ) )
            {
                return;
            }

            // Header, terminator and row are distinguished by which marker field is present,
            // checked in this order, so a message carrying both markers is treated only as a
            // header.
            Int32 nIfHeaderCount = oNM.OMgetFieldCount( 44002 );
            if ( nIfHeaderCount > 0 )
            {
                // Explicit If table header marker.
                String sIfRows = oNM.OMgetDataString( 54172, 0 );

                Int32 iExpectedRows;
                // A count of zero or less is rejected because a terminator can commit only when
                // the pending row count equals it.
                if ( String.IsNullOrEmpty( sIfRows ) || !Utils.TryParseInt32( sIfRows, out iExpectedRows ) || iExpectedRows <= 0 )
                {
                    // No valid row count; ignore malformed header.
                    return;
                }

                // Reset any pending Else state and start a new If update.
                oTst.PRO_alPendingElseRows.Clear();
                // A new header discards any partly built table, so a header arriving mid-table
                // restarts accumulation.
                oTst.PRO_iPendingExpectedRows = iExpectedRows;
                oTst.PRO_ePendingElseState    = TickSizeTable.TstDefElseState.Header;

                return;
            }

            Int32 nIfRowCount = oNM.OMgetFieldCount( 44003 );
            if ( nIfRowCount > 0 )
            {
                // Table terminator: commit the pending rows only if complete.
                if ( oTst.PRO_alPendingElseRows.Count != oTst.PRO_iPendingExpectedRows
                     || oTst.PRO_ePendingElseState != TickSizeTable.TstDefElseState.Row )
                {
                    // An incomplete or out-of-state table is dropped entirely, leaving the
                    // committed rows and source unchanged.
                    oTst.PRO_ePendingElseState    = TickSizeTable.TstDefElseState.None;
                    oTst.PRO_iPendingExpectedRows = 0;
                    oTst.PRO_alPendingElseRows.Clear();
                    return;
                }

                // The pending list itself becomes the committed list, so a fresh list must be
                // allocated below rather than cleared.
                oTst.PRO_alElseRows           = oTst.PRO_alPendingElseRows;
                oTst.PRO_eDefSource           = TickSizeTable.TstDefSource.Else;
                oTst.PRO_ePendingElseState    = TickSizeTable.TstDefElseState.None;
                oTst.PRO_iPendingExpectedRows = 0;
                oTst.PRO_alPendingElseRows    = new System.Collections.Generic.List<TickSizeRow>();
                return;
            }

            // Parse rows
            Int32 nSessionCount = oNM.OMgetFieldCount( 54387 );
            Int32 nStartCount   = oNM.OMgetFieldCount( 54168 );
            Int32 nEndCount     = oNM.OMgetFieldCount( 54170 );
            Int32 nValueCount   = oNM.OMgetFieldCount( 54169 );
            Int32 nTicksCount   = oNM.OMgetFieldCount( 54171 );

            // Messages without the session field fall through and are ignored.
            if ( nSessionCount > 0 )
            {
                // Position data present. At least one range/value pair must be present.
                if ( (nStartCount <= 0 || nEndCount <= 0)
                     && (nValueCount <= 0 || nTicksCount <= 0) )
                {
                    // Malformed row: Session present but no range/value data. Ignore.
                    return;
                }

                // Expect If/Else rows to continue an active table.
                if ( oTst.PRO_iPendingExpectedRows == 0 )
                {
                    // No pending header: ignore.
                    return;
                }

                // Rows are accepted only after a header or another row; after a terminator the
                // state is None and stray rows are dropped.
                if ( oTst.PRO_ePendingElseState != TickSizeTable.TstDefElseState.Header
                     && oTst.PRO_ePendingElseState != TickSizeTable.TstDefElseState.Row )
                {
                    return;
                }

                String sSession    = oNM.OMgetDataString( 54387, 0 );
                String sStartTicks = oNM.OMgetDataString( 54168, 0 );
                String sEndTicks   = oNM.OMgetDataString( 54170, 0 );
                String sValue      = oNM.OMgetDataString( 54169, 0 );
                String sTicksPer   = oNM.OMgetDataString( 54171, 0 );

                TickSizeRow oRow = new TickSizeRow( sSession,
                                                   sStartTicks,
                                                   sEndTicks,
                                                   sValue,
                                                   sTicksPer );

                // Accumulate rows until the advertised count is met.
                oTst.addPendingRow( oRow );

                // Now in Row state for this pending If table.
                oTst.PRO_ePendingElseState = TickSizeTable.TstDefElseState.Row;
            }
        }
    }
}
