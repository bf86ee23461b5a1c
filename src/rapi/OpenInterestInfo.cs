/*
 * Carries the open interest of one symbol, built from a feed message. isMatch checks that the
 * message holds field 65010, and then the internal constructor or extract fills exchange, symbol,
 * quantity and the timestamp from it. Unlike the price classes beside it, the quantity needs no
 * price factor, so oPrd is never read and may be null. CallbackType and Context are not read from
 * the message; they keep their defaults until a caller sets them. Dump writes the fields one per
 * line for logging.
 */
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    // ----------------------------------------------------------------
    /// <summary>
    ///  This structure contains the open interest of one symbol.
    /// </summary>
    public class OpenInterestInfo
    {
        //----------------------------------------
        private string PRI_sExchange;
        private string PRI_sSymbol;
        private int PRI_iQuantity;
        private CallbackType PRI_eCallbackType;

        /// <summary>
        /// Whole-second part of the timestamp; PRI_iUsecs holds the microseconds within that
        /// second, and Dump prints the pair as seconds.microseconds.
        /// </summary>
        private int PRI_iSsboe;
        private int PRI_iUsecs;
        private object PRI_oUserCtx;
        //----------------------------------------

        // ----------------------------------------------------------------
        public CallbackType CallbackType
        {
            get { return PRI_eCallbackType; }
            set { PRI_eCallbackType = value; }
        }

        // ----------------------------------------------------------------
        public string Exchange
        {
            get { return PRI_sExchange; }
            set { PRI_sExchange = value; }
        }

        // ----------------------------------------------------------------
        public string Symbol
        {
            get { return PRI_sSymbol; }
            set { PRI_sSymbol = value; }
        }

        // ----------------------------------------------------------------
        /// <summary>
        ///  The number of open contracts.
        /// </summary>
        public int Quantity
        {
            get { return PRI_iQuantity; }
            set { PRI_iQuantity = value; }
        }

        // ----------------------------------------------------------------
        public int Ssboe
        {
            get { return PRI_iSsboe; }
            set { PRI_iSsboe = value; }
        }

        // ----------------------------------------------------------------
        public int Usecs
        {
            get { return PRI_iUsecs; }
            set { PRI_iUsecs = value; }
        }

        // ----------------------------------------------------------------
        public object Context
        {
            get { return PRI_oUserCtx; }
            set { PRI_oUserCtx = value; }
        }

        // ----------------------------------------------------------------
        public OpenInterestInfo()
        {
        }

        // ----------------------------------------------------------------
        /// <summary>
        ///  This method dumps the contents to a StringBuilder.
        /// </summary>
        /// <param name="sb">
        ///  The StringBuilder to write to.
        /// </param>
        public void Dump( StringBuilder sb )
        {
            sb.AppendFormat( " OpenInterestInfo : \n" );
            sb.AppendFormat( "           symbol : {0}\n",           this.Symbol );
            sb.AppendFormat( "         exchange : {0}\n",           this.Exchange );
            sb.AppendFormat( "         quantity : {0}\n",           this.Quantity );
            sb.AppendFormat( "    callback type : {0}\n",           this.CallbackType );
            sb.AppendFormat( "          context : {0}\n",           this.Context );
            // The {1:000000} format pads the microseconds to six digits, so Ssboe 100 with Usecs
            // 42 prints as 100.000042 rather than 100.42.
            sb.AppendFormat( "        timestamp : {0}.{1:000000}\n", this.PRI_iSsboe, this.PRI_iUsecs );
        }

        // ----------------------------------------------------------------
        /// @cond
        internal OpenInterestInfo( OMNM oNM, PriceRefData oPrd )
        {
            extract( oNM, oPrd );
        }

        // ----------------------------------------------------------------
        internal void extract( OMNM oNM, PriceRefData oPrd )
        {
            // The reference data argument is not used here; a quantity is not a price.
            if ( oNM == null )
            {
                // A null message fails here, before any field is written, so the object keeps its
                // previous values.
                throw OMErrors.OMcreate( 6, this, "extract" );
            }

            // Exchange and symbol are taken as the message gives them; no check is made for an
            // empty value.
            PRI_sExchange = oNM.OMgetDataString( 10101, 0 );
            PRI_sSymbol = oNM.OMgetDataString( 10100, 0 );

            // A present but non-numeric quantity is an error, not a default of 0.
            if ( !Utils.TryParseInt32( oNM.OMgetDataString( 65010, 0 ), out PRI_iQuantity ) )
            {
                // When this throws, Exchange and Symbol are already overwritten and the out
                // argument has assigned PRI_iQuantity, so a caller catching the error holds a
                // partly updated object.
                throw OMErrors.OMcreate( 6, this, "extract" );
            }

            // As in OrderBookInfo, the fourth argument is the value used when the field is
            // missing, so an absent timestamp reads as 0.
            Utils.extractInt32( oNM, 50100, 0, 0, out PRI_iSsboe );
            Utils.extractInt32( oNM, 50101, 0, 0, out PRI_iUsecs );
        }

        // ----------------------------------------------------------------
        internal static bool isMatch( OMNM oNM )
        {
            // A message is treated as open interest only when it holds the open interest field.
            int iResult = oNM.OMgetFieldCount( 65010 );
            // OMgetFieldCount gives how many times the field occurs; any count above 0 matches,
            // and the value itself is not checked, so a message can match here yet still fail in
            // extract.
            if ( iResult <= 0 )
            {
                return false;
            }
            return true;
        }
        /// @endcond
    }
    // ------------------------------------------------------------------------
}
