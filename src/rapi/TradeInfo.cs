/*
 * Carries one trade as settable properties, filled either by callers or, inside the library, from
 * an OMNM message scaled by PriceRefData. extract reads one of two field layouts chosen by
 * bCondition. The plain layout brings net and percent change; the condition layout brings a
 * condition string and leaves both changes NaN. isMatch checks whether a message carries the price
 * field of the chosen layout, and Dump writes all properties, including both timestamps, to a
 * StringBuilder.
 */
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    // ------------------------------------------------------------------------

    /// <summary>
    ///  This class contains the trade information from a single trade.
    /// </summary>
    public class TradeInfo
    {
        //----------------------------------------
        private string PRI_sExchange;
        private string PRI_sSymbol;
        private double PRI_dPrice;
        private int PRI_iSize;
        private double PRI_dNetChange;
        private double PRI_dPercentChange;
        private string PRI_sAggressorSide;
        private string PRI_sCondition;
        private CallbackType PRI_eCallbackType;
        private int PRI_iVolumeBought;
        private int PRI_iVolumeSold;

        /// <summary>
        /// Second and microsecond parts of the source timestamp; Dump joins them as
        /// seconds.microseconds.
        /// </summary>
        private int PRI_iSourceSsboe;
        private int PRI_iSourceUsecs;
        private int PRI_iSsboe;
        private int PRI_iUsecs;
        /// <summary>
        /// Caller-owned object that is carried along and printed by Dump; extract never sets it.
        /// </summary>
        private object PRI_oUserCtx;

        //----------------------------------------

        // ----------------------------------------------------------------------
        public CallbackType CallbackType 
        {
            get { return PRI_eCallbackType; }
            set { PRI_eCallbackType = value; }
        }

        // ----------------------------------------------------------------------
        public string Exchange 
        {
            get { return PRI_sExchange; }
            set { PRI_sExchange = value; }
        }

        // ----------------------------------------------------------------------
        public string Symbol
        {
            get { return PRI_sSymbol; }
            set { PRI_sSymbol = value; }
        }

        // ----------------------------------------------------------------------
        public double Price
        {
            get { return PRI_dPrice; }
            set { PRI_dPrice = value; }
        }

        // ----------------------------------------------------------------------
        public int Size
        {
            get { return PRI_iSize; }
            set { PRI_iSize = value; }
        }

        // ----------------------------------------------------------------------
        public double NetChange
        {
            get { return PRI_dNetChange; }
            set { PRI_dNetChange = value; }
        }

        // ----------------------------------------------------------------------
        public double PercentChange
        {
            get { return PRI_dPercentChange; }
            set { PRI_dPercentChange = value; }
        }

        // ----------------------------------------------------------------------
        public string AggressorSide
        {
            get { return PRI_sAggressorSide; }
            set { PRI_sAggressorSide = value; }
        }

        // ----------------------------------------------------------------------
        public int VolumeBought
        {
            get { return PRI_iVolumeBought; }
            set { PRI_iVolumeBought = value; }
        }

        // ----------------------------------------------------------------------
        public int VolumeSold
        {
            get { return PRI_iVolumeSold; }
            set { PRI_iVolumeSold = value; }
        }

        // ----------------------------------------------------------------------
        public string Condition
        {
            get { return PRI_sCondition; }
            set { PRI_sCondition = value; }
        }

        // ----------------------------------------------------------------------
        public int SourceSsboe
        {
            get { return PRI_iSourceSsboe; }
            set { PRI_iSourceSsboe = value; }
        }

        // ----------------------------------------------------------------------
        public int SourceUsecs
        {
            get { return PRI_iSourceUsecs; }
            set { PRI_iSourceUsecs = value; }
        }

        // ----------------------------------------------------------------------
        public int Ssboe
        {
            get { return PRI_iSsboe; }
            set { PRI_iSsboe = value; }
        }

        // ----------------------------------------------------------------------
        public int Usecs
        {
            get { return PRI_iUsecs; }
            set { PRI_iUsecs = value; }
        }

        // ----------------------------------------------------------------------
        public object Context
        {
            get { return PRI_oUserCtx; }
            set { PRI_oUserCtx = value; }
        }

        // ----------------------------------------------------------------------
        public TradeInfo()
        {
        }

        // ----------------------------------------------------------------------
        /// <summary>
        ///  This method dumps the contents of the trade information to a StringBuilder.
        /// </summary>
        /// 
        /// <param name="sb">
        ///  The StringBuilder to write to.
        /// </param>
        /// 
        public void Dump( StringBuilder sb )
        {
            sb.AppendFormat( "       TradeInfo : \n" );
            sb.AppendFormat( "          symbol : {0}\n",               this.Symbol );
            sb.AppendFormat( "        exchange : {0}\n",               this.Exchange );
            sb.AppendFormat( "           price : {0}\n",               this.Price );
            sb.AppendFormat( "            size : {0}\n",               this.Size );
            sb.AppendFormat( "     net change  : {0}\n",               this.NetChange );
            sb.AppendFormat( "  percent change : {0}\n",               this.PercentChange );
            sb.AppendFormat( "  aggressor side : {0}\n",               this.AggressorSide );
            sb.AppendFormat( "   volume bought : {0}\n",               this.VolumeBought );
            sb.AppendFormat( "     volume sold : {0}\n",               this.VolumeSold );
            sb.AppendFormat( "       condition : {0}\n",               this.Condition );
            sb.AppendFormat( "   callback type : {0}\n",               this.CallbackType );
            sb.AppendFormat( "         context : {0}\n",               this.Context );

            // The microsecond part is zero-padded to six digits, so Ssboe 1000 with Usecs 42
            // prints as 1000.000042.
            sb.AppendFormat( "source timestamp : {0}.{1:000000}\n",    this.SourceSsboe, this.SourceUsecs );
            sb.AppendFormat( "       timestamp : {0}.{1:000000}\n",    this.Ssboe, this.Usecs );
        }

        // ----------------------------------------------------------------------

        /// @cond
        internal TradeInfo( OMNM oNM, PriceRefData oPrd, bool bCondition )
        {
            // Builds the object straight from a message; extract's checks apply, so a null
            // argument or a NaN FtoqPrice throws from the constructor.
            extract( oNM, oPrd, bCondition );
        }

        // ----------------------------------------------------------------------
        internal void extract( OMNM oNM, PriceRefData oPrd, bool bCondition )
        {
            // Both inputs are required because the price and the net change are multiplied by
            // oPrd.FtoqPrice.
            if ( oNM == null || oPrd == null )
            {
                throw OMErrors.OMcreate( 6, this, "extract" );
            }

            // we use this check to make sure the price reference data is ok
            if ( double.IsNaN( oPrd.FtoqPrice ) )
            {
                // The whole extraction is refused before any field is written, so a rejected call
                // leaves the object unchanged.
                throw OMErrors.OMcreate( 11, this, "extract" );
            }

            // The default layout reads the price from field 6 and the size from field 178;
            // condition messages use 54031 and 54032 instead, and isMatch probes the same price
            // field.
            int iField = 6;
            int iSizeField = 178;

            if ( bCondition )
            {
                iField = 54031;
                iSizeField = 54032;
            }

            PRI_sExchange = oNM.OMgetDataString( 10101, 0 );
            PRI_sSymbol = oNM.OMgetDataString( 10100, 0 );

            double dTemp;

            // The raw value is scaled by FtoqPrice, so a raw 4 with a multiplier of 0.25 stores
            // 1.0; a NaN raw value is stored as NaN.
            Utils.extractDouble( oNM, iField, 0, out dTemp );
            if ( !double.IsNaN( dTemp ) )
            {
                PRI_dPrice = dTemp * oPrd.FtoqPrice;
            }
            else
            {
                PRI_dPrice = double.NaN;
            }

            Utils.extractInt32( oNM, iSizeField, 0, 0, out PRI_iSize );

            // The aggressor side and the two volume counts are read from the same fields in both
            // layouts.
            PRI_sAggressorSide = oNM.OMgetDataString( 12003, 0 );

            Utils.extractInt32( oNM, 54715, 0, 0, out PRI_iVolumeBought );
            Utils.extractInt32( oNM, 54716, 0, 0, out PRI_iVolumeSold );

            if ( bCondition )
            {
                // In condition mode the condition string is read and both changes are set to NaN,
                // so an object that is extracted into again keeps no earlier change values.
                PRI_sCondition = oNM.OMgetDataString( 54377, 0 );

                PRI_dNetChange = double.NaN;
                PRI_dPercentChange = double.NaN;
            }
            else
            {
                // Plain mode stores an empty condition rather than null.
                PRI_sCondition = string.Empty;

                Utils.extractDouble( oNM, 11, 0, out dTemp );
                if ( !double.IsNaN( dTemp ) )
                {
                    PRI_dNetChange = dTemp * oPrd.FtoqPrice;
                }
                else
                {
                    PRI_dNetChange = double.NaN;
                }

                // Percent change is stored as read, without the FtoqPrice scaling that is applied
                // to the price and the net change.
                Utils.extractDouble( oNM, 56, 0, out PRI_dPercentChange );

            }

            // Both timestamp pairs come from the same fixed fields in both layouts.
            Utils.extractInt32( oNM, 50400, 0, 0, out PRI_iSourceSsboe );
            Utils.extractInt32( oNM, 50401, 0, 0, out PRI_iSourceUsecs );
            Utils.extractInt32( oNM, 50100, 0, 0, out PRI_iSsboe );
            Utils.extractInt32( oNM, 50101, 0, 0, out PRI_iUsecs );
        }

        // ----------------------------------------------------------------------
        internal static bool isMatch( OMNM oNM, bool bCondition )
        {
            // True when the message has at least one instance of the price field for the chosen
            // layout; the size and other fields are not checked.
            int iField = 6;

            if ( bCondition )
            {
                iField = 54031;
            }

            int iResult = oNM.OMgetFieldCount( iField );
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
