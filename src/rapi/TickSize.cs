/*
 * Holds the rows that map a price range to a minimum tick, and finds the row that covers a given
 * price. Each TickSizeRow is parsed from strings into a tick, its precision, and a lower and an
 * upper bound, each with an operator. TickSizeTable keeps those rows in a list, in the order they
 * were added or inserted. Rows and getRow give nothing until the table's definition source is Rp,
 * and isComplete reports that same condition. getRow tests rows in list order, rounding the price
 * and bounds to each row's tick precision, and returns the first row whose two bounds both accept
 * the price.
 */
using System.Collections.Generic;
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// @cond
    internal class TickSizeRow
    {
        /// <summary>
        /// Minimum tick parsed from the constructor's first argument; the constructor either sets
        /// it or throws, so it is never left unset.
        /// </summary>
        protected internal double PRO_dMinTick;
        /// <summary>
        /// Precision taken from the tick's text; getRow uses it to round both the price and the
        /// bounds before comparing them.
        /// </summary>
        protected internal int    PRO_iMinTickPrec;
        /// <summary>
        /// Lower bound value, or NaN when the constructor got an empty string; getRow and Dump read
        /// it only when PRO_eFpo is not InfinityFirst.
        /// </summary>
        protected internal double PRO_dFp;
        protected internal PriceOperator PRO_eFpo;
        /// <summary>
        /// Upper bound value, or NaN when given empty; getRow and Dump read it only when PRO_eLpo
        /// is not InfinityLast.
        /// </summary>
        protected internal double PRO_dLp;
        protected internal PriceOperator PRO_eLpo;

        // ----------------------------------------------------------------------
        public TickSizeRow( string sMinTick, string sFp, string sFpo, string sLp, string sLpo )
        {
            // The tick is mandatory: a null or empty string throws the same error as text that
            // does not parse.
            if ( string.IsNullOrEmpty( sMinTick ) )
            {
                throw OMErrors.OMcreate( 6, this, "constructor" );
            }

            if ( Utils.TryParseDouble( sMinTick, out this.PRO_dMinTick ) )
            {
                // Precision is computed from the string rather than from the parsed double, so it
                // follows the text as it was supplied.
                this.PRO_iMinTickPrec = Utils.getPrecision( sMinTick );
            }
            else
            {
                throw OMErrors.OMcreate( 6, this, "constructor" );
            }

            if ( string.IsNullOrEmpty( sFp ) )
            {
                // An empty bound is stored as NaN instead of throwing; only non-empty text that
                // fails to parse is rejected.
                this.PRO_dFp = double.NaN;
            }
            else if ( Utils.TryParseDouble( sFp, out this.PRO_dFp ) )
            {
                // yeah, I know, not really needed
            }
            else
            {
                throw OMErrors.OMcreate( 6, this, "constructor" );
            }

            // The operator is converted on its own and is not checked against the bound, so a row
            // may pair an infinity operator with a number, or a comparison operator with NaN.
            this.PRO_eFpo = Utils.convertToPriceOperator( sFpo );

            if ( string.IsNullOrEmpty( sLp ) )
            {
                this.PRO_dLp = double.NaN;
            }
            else if ( Utils.TryParseDouble( sLp, out this.PRO_dLp ) )
            {
               // yeah, I know, not really needed
            }
            else 
            {
                throw OMErrors.OMcreate( 6, this, "constructor" );
            }

            this.PRO_eLpo = Utils.convertToPriceOperator( sLpo );
        }

        // ----------------------------------------------------------------------
        public void Dump( StringBuilder sb )
        {

            // Writes the tick line, then each bound either as infinity or as its operator text and
            // value; the blank line after the upper bound separates rows when TickSizeTable.Dump
            // lists several.
            sb.AppendFormat( " tick size : {0} (prec = {1})\n", 
                this.PRO_dMinTick, 
                this.PRO_iMinTickPrec );

            if ( this.PRO_eFpo == PriceOperator.InfinityFirst ) 
            {
                sb.AppendFormat( "   low bnd : infinity\n" ); 
            }
            else
            {
                sb.AppendFormat( "   low bnd : PRICE {0} {1}\n",
                    Utils.convertToString( this.PRO_eFpo ),
                    this.PRO_dFp );
            }

            if ( this.PRO_eLpo == PriceOperator.InfinityLast )
            {
                sb.AppendFormat( "    up bnd : infinity\n\n" );
            }
            else
            {
                sb.AppendFormat( "    up bnd : PRICE {0} {1}\n\n",
                    Utils.convertToString( this.PRO_eLpo ),
                    this.PRO_dLp );
            }
        }
    }

    internal class TickSizeTable
    {
        /// <summary>
        /// None means not yet defined; with only these two values, Rp is the only state in which
        /// Rows and getRow return rows and isComplete returns true.
        /// </summary>
        public enum TstDefSource
        {
            None = 0,
            Rp,
        };

        // member variables
        protected internal string PRO_sKey;
        
        protected internal TstDefSource PRO_eDefSource;

        /// <summary>
        /// Starts at Init in the constructor; nothing in this class changes it, and Dump only
        /// prints it.
        /// </summary>
        protected internal RqState PRO_eRqState;

        protected internal int PRO_iRqHndlCode;
        protected internal int PRO_iRpCode;
        /// <summary>
        /// Rows in lookup order; getRow returns the first match, so position decides which row wins
        /// when ranges overlap.
        /// </summary>
        protected internal List<TickSizeRow> PRO_alRpRows;


        public string Key { get { return this.PRO_sKey; } }
        /// <summary>
        /// Returns the list field itself, not a copy, so a caller that changes it changes what
        /// getRow searches; null while the source is not Rp.
        /// </summary>
        public List<TickSizeRow> Rows 
        { 
            get 
            { 
                if (this.PRO_eDefSource == TstDefSource.Rp)
                {
                    return this.PRO_alRpRows;
                }
                return null; 
            } 
        }

        // ----------------------------------------------------------------------
        public TickSizeTable( string sKeyIn )
        {
            this.PRO_sKey           = sKeyIn;

            this.PRO_eDefSource     = TstDefSource.None;
            this.PRO_eRqState       = RqState.Init;
            this.PRO_alRpRows       = new List<TickSizeRow>();
        }

        // ----------------------------------------------------------------------
        public void addRpRow( TickSizeRow oRow )
        {
            // Appends at the end, giving the row the lowest priority among rows that also match a
            // price.
            PRO_alRpRows.Add( oRow );
        }

        // ---------------------------------------------------------------------- 
        public void insertRpRow( int iIndex, TickSizeRow oRow )
        {
            // Inserting ahead of existing rows makes the new row win over them in getRow;
            // List.Insert throws ArgumentOutOfRangeException for an index below zero or past
            // Count.
            PRO_alRpRows.Insert( iIndex, oRow );
        }

        // ----------------------------------------------------------------------
        public static TickSizeRow findRow( List<TickSizeRow> oListIn, TickSizeRow oRowIn )
        {
            // Looks for a row equal in every parsed field, not the same instance, and returns the
            // first such row or null. Because NaN never equals NaN, a row whose bound was left
            // empty is never found this way.
            foreach ( TickSizeRow oRow in oListIn )
            {
                if ( ( oRow.PRO_dFp           == oRowIn.PRO_dFp )            && 
                     ( oRow.PRO_dLp           == oRowIn.PRO_dLp)             &&
                     ( oRow.PRO_dMinTick      == oRowIn.PRO_dMinTick)        &&
                     ( oRow.PRO_eFpo          == oRowIn.PRO_eFpo)            &&
                     ( oRow.PRO_eLpo          == oRowIn.PRO_eLpo)            && 
                     ( oRow.PRO_iMinTickPrec  == oRowIn.PRO_iMinTickPrec)   )
                {
                    return oRow;
                }
            }

            return null;
        }

        // ----------------------------------------------------------------------
        public void Dump( StringBuilder sb )
        {
            sb.AppendFormat( "     tick size type : {0}\n", this.PRO_sKey );
            sb.AppendFormat( "         tst object : {0}\n", this.GetHashCode() );
            sb.AppendFormat( "  definition source : {0}\n", this.PRO_eDefSource );

            sb.AppendFormat( "\n");
            sb.AppendFormat( "         rq/rp info : \n");
            sb.AppendFormat( "           rq state : {0}\n", this.PRO_eRqState );
            sb.AppendFormat( "       rq hndl code : {0}\n", this.PRO_iRqHndlCode );
            sb.AppendFormat( "            rp code : {0}\n", this.PRO_iRpCode );

            // Rows are listed even when the source is not Rp, unlike Rows and getRow, which return
            // null in that state.
            foreach( TickSizeRow oRow in this.PRO_alRpRows )
            {
                oRow.Dump( sb );
            }
        }

        // ----------------------------------------------------------------------
        protected internal TickSizeRow getRow( double dPriceIn )
        {
            // For each row in order, the price and both bounds are rounded to that row's precision
            // through formatDouble and parsed back. The lower operator is then tested against the
            // lower bound and the upper operator against the upper bound. For example, a row with
            // GreaterThanOrEqualTo 100 and LessThan 200 accepts 150, while 200 fails the upper
            // test and falls through to later rows. Null comes back when no row passes or the
            // source is not Rp.
            List<TickSizeRow> oTargetTable = null;

            if ( this.PRO_eDefSource == TstDefSource.Rp  )
            {
                oTargetTable = this.PRO_alRpRows;
            }
            else
            {
                return null;
            }

            foreach ( TickSizeRow oTsr in oTargetTable )
            {
                // Each row starts unmatched on both sides. The price is rounded again for every
                // row because precision can differ between rows, so one price can compare
                // differently against different rows.
                bool bLowerIsMatch = false;
                bool bUpperIsMatch = false;

                // price rounded to the row's tick precision

                string sPriceIn = Utils.formatDouble( dPriceIn, oTsr.PRO_iMinTickPrec );

                double dPriceIn2;
                // A rounded string that fails to parse back throws rather than skipping the row.
                if ( !Utils.TryParseDouble( sPriceIn, out dPriceIn2 ) )
                {
                    throw OMErrors.OMcreate( 23, this, "getRow" );
                }

                // handle lower boundary
                if ( oTsr.PRO_eFpo == PriceOperator.InfinityFirst )
                {
                    // InfinityFirst accepts every price without reading PRO_dFp, which may
                    // therefore be NaN.
                    bLowerIsMatch = true;
                }
                else
                {
                    // The bound is rounded the same way as the price, so both sides compare at the
                    // same precision.
                    string sLower = Utils.formatDouble( oTsr.PRO_dFp, oTsr.PRO_iMinTickPrec );

                    double dLower;
                    if ( !Utils.TryParseDouble( sLower, out dLower ) )
                    {
                        throw OMErrors.OMcreate( 31, this, "getRow" );
                    }
                    
                    // Any comparison operator is accepted on the lower side, not only greater-than
                    // forms; EqualTo, for instance, limits the row to one exact rounded price.
                    switch ( oTsr.PRO_eFpo )
                    {
                        case PriceOperator.EqualTo:
                            if ( dPriceIn2 == dLower )
                            {
                                bLowerIsMatch = true;
                            }
                            break;

                        case PriceOperator.LessThan:
                            if ( dPriceIn2 < dLower )
                            {
                                bLowerIsMatch = true;
                            }
                            break;

                        case PriceOperator.GreaterThan:
                            if ( dPriceIn2 > dLower )
                            {
                                bLowerIsMatch = true;
                            }
                            break;

                        case PriceOperator.LessThanOrEqualTo:
                            if ( dPriceIn2 <= dLower )
                            {
                                bLowerIsMatch = true;
                            }
                            break;

                        case PriceOperator.GreaterThanOrEqualTo:
                            if ( dPriceIn2 >= dLower )
                            {
                                bLowerIsMatch = true;
                            }
                            break;

                        case PriceOperator.NotEqualTo:
                            if ( dPriceIn2 != dLower )
                            {
                                bLowerIsMatch = true;
                            }
                            break;

                        case PriceOperator.NotGreaterThan:
                            // Unlike LessThanOrEqualTo, this form is true when either value is
                            // NaN, since every ordered comparison with NaN is false.
                            if ( !( dPriceIn2 > dLower ) )
                            {
                                bLowerIsMatch = true;
                            }
                            break;

                        case PriceOperator.NotLessThan:
                            // Differs from GreaterThanOrEqualTo only when a value is NaN, in which
                            // case it matches.
                            if ( !( dPriceIn2 < dLower ) )
                            {
                                bLowerIsMatch = true;
                            }
                            break;

                        default:
                            // Operators with no case here, such as InfinityLast on the lower side,
                            // throw instead of matching.
                            throw OMErrors.OMcreate( 31, this, "getRow" );
                    } // switch
                }

                // handle upper boundary
                if ( oTsr.PRO_eLpo == PriceOperator.InfinityLast )
                {
                    // InfinityLast accepts every price and leaves PRO_dLp unread.
                    bUpperIsMatch = true;
                }
                else
                {
                    string sUpper = Utils.formatDouble( oTsr.PRO_dLp, oTsr.PRO_iMinTickPrec );

                    double dUpper;
                    if ( !Utils.TryParseDouble( sUpper, out dUpper ) ) 
                    {
                        throw OMErrors.OMcreate( 31, this, "getRow" );
                    }

                    // Uses the same operator set as the lower side, applied to the rounded upper
                    // bound.
                    switch ( oTsr.PRO_eLpo )
                    {
                        case PriceOperator.EqualTo:
                            if ( dPriceIn2 == dUpper )
                            {
                                bUpperIsMatch = true;
                            }
                            break;

                        case PriceOperator.LessThan:
                            if ( dPriceIn2 < dUpper )
                            {
                                bUpperIsMatch = true;
                            }
                            break;

                        case PriceOperator.GreaterThan:
                            if ( dPriceIn2 > dUpper )
                            {
                                bUpperIsMatch = true;
                            }
                            break;

                        case PriceOperator.LessThanOrEqualTo:
                            if ( dPriceIn2 <= dUpper )
                            {
                                bUpperIsMatch = true;
                            }
                            break;

                        case PriceOperator.GreaterThanOrEqualTo:
                            if ( dPriceIn2 >= dUpper )
                            {
                                bUpperIsMatch = true;
                            }
                            break;

                        case PriceOperator.NotEqualTo:
                            if ( dPriceIn2 != dUpper )
                            {
                                bUpperIsMatch = true;
                            }
                            break;

                        case PriceOperator.NotGreaterThan:
                            if ( !( dPriceIn2 > dUpper ) )
                            {
                                bUpperIsMatch = true;
                            }
                            break;

                        case PriceOperator.NotLessThan:
                            if ( !( dPriceIn2 < dUpper) )
                            {
                                bUpperIsMatch = true;
                            }
                            break;

                        default:
                            // As on the lower side, InfinityFirst and any other unlisted operator
                            // throw here.
                            throw OMErrors.OMcreate( 31, this, "getRow" );
                    } // switch
                }

                // Both sides must accept; a row that fails either one is skipped, and the search
                // moves on to the next row.
                if ( bLowerIsMatch )
                {
                    if ( bUpperIsMatch )
                    {
                        return oTsr;
                    }
                }
            }

            return null;
        }

        // ----------------------------------------------------------------------
        protected internal bool isComplete()
        {
            // Complete once a source other than None is set; with the current enum that means Rp,
            // the same state that makes Rows and getRow return data.
            if ( this.PRO_eDefSource == TstDefSource.None )
            {
                return false;
            }
            return true;
        }
    };
    /// @endcond
}
