/*
 * Describes a trade replay request and its outcome: symbol, exchange, a start and end Ssboe, a
 * caller context and a result code. The internal constructor copies these from a RothTradeRqCtx
 * and adds the code passed in, and Dump prints every property to a StringBuilder.
 */
using System.Text;

namespace com.prideren.rapi
{
    // ----------------------------------------------------------------
    /// <summary>
    ///  This structure contains trade detail information.
    /// </summary>
    public class TradeReplayInfo
    {
        //----------------------------------------
        private string PRI_sExchange;
        private string PRI_sSymbol;

        private int PRI_iStartSsboe;
        private int PRI_iEndSsboe;

        private object PRI_oUserCtx;

        /// <summary>
        /// Set from the constructor's iRpCode argument, not from the request context.
        /// </summary>
        private int PRI_iRpCode;
        //----------------------------------------

        public string Exchange 
        {
            get { return PRI_sExchange; }
            set { PRI_sExchange = value; }
        }

        public string Symbol 
        {
            get { return PRI_sSymbol; }
            set { PRI_sSymbol = value; }
        }

        public int StartSsboe
        {
            get { return PRI_iStartSsboe; }
            set { PRI_iStartSsboe = value; }
        }

        public int EndSsboe
        {
            get { return PRI_iEndSsboe; }
            set { PRI_iEndSsboe = value; }
        }

        public int RpCode
        {
            get { return PRI_iRpCode; }
            set { PRI_iRpCode = value; }
        }

        public object Context
        {
            get { return PRI_oUserCtx; }
            set { PRI_oUserCtx = value; }
        }

        // ----------------------------------------------------------------
        // convenience ctors

        /// @cond
        public TradeReplayInfo()
        {
            // empty
        }
        /// @endcond

        ///  This method dumps the contents to a StringBuilder.
        /// 
        /// @param sb The StringBuilder to write to.
        ///
        public void Dump( StringBuilder sb )
        {
            // Values are formatted by AppendFormat, so a null symbol, exchange or context prints
            // as an empty value.
            sb.AppendFormat( " TradeReplayInfo : \n" );
            sb.AppendFormat( "          symbol : {0}\n", this.Symbol );
            sb.AppendFormat( "        exchange : {0}\n", this.Exchange );
            sb.AppendFormat( "     start ssboe : {0}\n", this.StartSsboe );
            sb.AppendFormat( "       end ssboe : {0}\n", this.EndSsboe );
            sb.AppendFormat( "         context : {0}\n", this.Context );
            sb.AppendFormat( "         rp code : {0}\n", this.RpCode );
        }

        // ----------------------------------------------------------------
        /// @cond
        internal TradeReplayInfo( RothTradeRqCtx oCtx, int iRpCode )
        {
            // Each value is copied out of oCtx at construction, so later assignments to oCtx's
            // fields are not seen here. A null oCtx throws NullReferenceException on this line.
            PRI_sSymbol = oCtx.PRO_sSym;
            PRI_sExchange = oCtx.PRO_sExch;
            PRI_iStartSsboe = oCtx.PRO_iStartSsboe;
            PRI_iEndSsboe = oCtx.PRO_iEndSsboe;
            PRI_oUserCtx = oCtx.PRO_oContext;
            PRI_iRpCode = iRpCode;
        }
        /// @endcond
    }
    // ------------------------------------------------------------------------
}
