/*
 * Plain holder for one held order to release: order number, exchange, symbol, price, duration and
 * entry type, with a default constructor and a field-by-field copy constructor.
 */
namespace com.prideren.rapi
{
    using System;

    public class ReleaseOrderParams
    {
        #region Private fields

        private string PRI_sOrderNum;
        private string PRI_sExchange;
        private string PRI_sSymbol;
        private double PRI_dPrice;
        private string PRI_sDuration;
        private string PRI_sEntryType;

        #endregion

        #region Public properties

        public string OrderNum
        {
            get { return this.PRI_sOrderNum; }
            set { this.PRI_sOrderNum = value; }
        }
        public string Exchange
        {
            get { return this.PRI_sExchange; }
            set { this.PRI_sExchange = value; }
        }
        public string Symbol
        {
            get { return this.PRI_sSymbol; }
            set { this.PRI_sSymbol = value; }
        }
        public double Price
        {
            get { return this.PRI_dPrice; }
            set { this.PRI_dPrice = value; }
        }
        public string Duration
        {
            get { return this.PRI_sDuration; }
            set { this.PRI_sDuration = value; }
        }
        public string EntryType
        {
            get { return this.PRI_sEntryType; }
            set { this.PRI_sEntryType = value; }
        }

        #endregion

        /// <summary>
        /// Strings start empty and Price starts as NaN. triggerRequest reads NaN as no price, sends
        /// an empty Price field and skips the reference-data lookup, so only orders with a set
        /// price need exchange and symbol.
        /// </summary>
        public ReleaseOrderParams()
        {
            this.PRI_sOrderNum = String.Empty;
            this.PRI_sExchange = String.Empty;
            this.PRI_sSymbol = String.Empty;
            this.PRI_dPrice = Double.NaN;
            this.PRI_sDuration = String.Empty;
            this.PRI_sEntryType = String.Empty;
        }
        /// <summary>
        /// Copies each value, and since strings are immutable the copy is independent of later
        /// changes to oParamsIn. A null oParamsIn throws NullReferenceException.
        /// </summary>
        public ReleaseOrderParams(ReleaseOrderParams oParamsIn)
        {
            this.PRI_sOrderNum = oParamsIn.OrderNum;
            this.PRI_sExchange = oParamsIn.Exchange;
            this.PRI_sSymbol = oParamsIn.Symbol;
            this.PRI_dPrice = oParamsIn.Price;
            this.PRI_sDuration = oParamsIn.Duration;
            this.PRI_sEntryType = oParamsIn.EntryType;
        }
    }
} // namespace com.prideren.rapi
