/*
 * Carries a total-volume update for one instrument, filled by callers or from an OMNM message.
 * extract reads the exchange, symbol and timestamp, and parses the total volume from the text of
 * field 32. TotalVolumeFlag tells whether that value was present. isMatch tells whether a message
 * has field 32 at all, and Dump prints the values together with the flag.
 */
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    // ----------------------------------------------------------------
    /// <summary>
    ///  This structure contains volume information from a single volume.
    /// </summary>
    public class TradeVolumeInfo
    {
        //----------------------------------------
        private string PRI_sExchange;
        private string PRI_sSymbol;
        private int PRI_iTotalVolume;
        /// <summary>
        /// True only when field 32 held text that parsed; when false, TotalVolume is set to 0, so
        /// this flag is what separates a missing value from a reported zero.
        /// </summary>
        private bool PRI_bTotalVolume;
        private CallbackType PRI_eCallbackType;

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
        public bool TotalVolumeFlag 
        {
            get { return PRI_bTotalVolume; }
            set { PRI_bTotalVolume = value; }
        }

        // ----------------------------------------------------------------
        public int TotalVolume
        {
            get { return PRI_iTotalVolume; }
            set { PRI_iTotalVolume = value; }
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
        public TradeVolumeInfo()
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
            sb.AppendFormat( " TradeVolumeInfo : \n" );
            sb.AppendFormat( "          symbol : {0}\n",           this.Symbol );
            sb.AppendFormat( "        exchange : {0}\n",           this.Exchange );
            // The flag follows the number in parentheses, for example 0 (False) when the message
            // had no total volume.
            sb.AppendFormat( "    total volume : {0} ({1})\n",     this.TotalVolume, this.TotalVolumeFlag );
            sb.AppendFormat( "   callback type : {0}\n",           this.CallbackType );
            sb.AppendFormat( "         context : {0}\n",           this.Context );
            // Reads the backing fields directly; the microseconds are padded to six digits, so 12
            // and 5 print as 12.000005.
            sb.AppendFormat( "       timestamp : {0}.{1:000000}\n", this.PRI_iSsboe, this.PRI_iUsecs );
        }

        // ----------------------------------------------------------------
        /// @cond
        internal TradeVolumeInfo( OMNM oNM, PriceRefData oPrd )
        {
            // All checks happen in extract, so a null message throws from the constructor.
            extract( oNM, oPrd );
        }

        // ----------------------------------------------------------------
        internal void extract( OMNM oNM, PriceRefData oPrd )
        {
            // Only oNM is required; a null message throws before any field changes.
            if ( oNM == null )
            {
                throw OMErrors.OMcreate( 6, this, "extract" );
            }

            PRI_sExchange = oNM.OMgetDataString( 10101, 0 );
            PRI_sSymbol = oNM.OMgetDataString( 10100, 0 );

            // The volume is read as text so that absence can be told apart from zero. Null or
            // empty text gives 0 with the flag cleared, parseable text sets the flag, and
            // unparseable text throws.
            string sTotVol = oNM.OMgetDataString( 32, 0 );
            if ( string.IsNullOrEmpty( sTotVol ) )
            {
                PRI_iTotalVolume = 0;
                PRI_bTotalVolume = false;
            }
            else
            {
                if ( !Utils.TryParseInt32( sTotVol, out PRI_iTotalVolume ) )
                {
                    throw OMErrors.OMcreate( 6, this, "extract" );
                }
                PRI_bTotalVolume = true;
            }

            // Only the plain timestamp pair is read; this class has no source timestamp.
            Utils.extractInt32( oNM, 50100, 0, 0, out PRI_iSsboe );
            Utils.extractInt32( oNM, 50101, 0, 0, out PRI_iUsecs );
        }

        // ----------------------------------------------------------------
        internal static bool isMatch( OMNM oNM )
        {
            // Matches any message with at least one field 32 entry, even one whose text would then
            // fail to parse in extract.
            int iResult = oNM.OMgetFieldCount( 32 );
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
