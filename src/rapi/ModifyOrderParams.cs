/*
 * Holds the settings for changing one working order as plain get/set properties over private
 * fields, with no checks on any value. A new instance starts with both prices NaN and the trigger
 * comparison set to PriceOperator.None, while every flag is false, so only the order identity and
 * what callers set count as given. The copy constructor duplicates each field of another instance.
 * When a modify fails, OrderFailureReport reads these fields back into its report, so a price left
 * at NaN shows there as a NaN PriceToFill or TriggerPrice.
 */
using System;

namespace com.prideren.rapi
{
    /// <summary>
    /// Parameters for modifying one working order. Price and TriggerPrice use NaN to mean
    /// unchanged; Qty, MinQty and TriggerPriceId are sent only when their flag is set.
    /// </summary>
    public class ModifyOrderParams
    {
        #region Private fields

        private AccountInfo PRI_oAccount;
        private string PRI_sExchange;
        private string PRI_sSymbol;
        private string PRI_sOrderNum;
        private string PRI_sOrderType;
        private string PRI_sDuration;
        private string PRI_sEntryType;
        /// <summary>
        /// Quantities come as a flag plus a value because an int has no spare value like NaN to
        /// mean unchanged; setting Qty does not touch QtyFlag, so callers must set both.
        /// </summary>
        private bool PRI_bQty;
        private int PRI_iQty;
        private bool PRI_bMinQty;
        private int PRI_iMinQty;
        private double PRI_dPrice;
        private double PRI_dTriggerPrice;
        private string PRI_sTriggerExchange;
        private string PRI_sTriggerSymbol;
        /// <summary>
        /// Starts as PriceOperator.None in the default constructor; the copy constructor takes
        /// whatever the source holds.
        /// </summary>
        private PriceOperator PRI_eTriggerCmpOperator;
        private bool PRI_bTriggerPriceId;
        private int PRI_iTriggerPriceId;
        private string PRI_sTradingAlgorithm;
        private string PRI_sUserMsg;
        private object PRI_oContext;

        #endregion

        #region Public properties

        public AccountInfo Account { get { return PRI_oAccount; } set { PRI_oAccount = value; } }
        public string Exchange { get { return PRI_sExchange; } set { PRI_sExchange = value; } }
        public string Symbol { get { return PRI_sSymbol; } set { PRI_sSymbol = value; } }
        public string OrderNum { get { return PRI_sOrderNum; } set { PRI_sOrderNum = value; } }
        public string OrderType { get { return PRI_sOrderType; } set { PRI_sOrderType = value; } }
        public string Duration { get { return PRI_sDuration; } set { PRI_sDuration = value; } }
        public string EntryType { get { return PRI_sEntryType; } set { PRI_sEntryType = value; } }
        public bool QtyFlag { get { return PRI_bQty; } set { PRI_bQty = value; } }
        public int Qty { get { return PRI_iQty; } set { PRI_iQty = value; } }
        public bool MinQtyFlag { get { return PRI_bMinQty; } set { PRI_bMinQty = value; } }
        public int MinQty { get { return PRI_iMinQty; } set { PRI_iMinQty = value; } }
        public double Price { get { return PRI_dPrice; } set { PRI_dPrice = value; } }
        public double TriggerPrice { get { return PRI_dTriggerPrice; } set { PRI_dTriggerPrice = value; } }
        public string TriggerExchange { get { return PRI_sTriggerExchange; } set { PRI_sTriggerExchange = value; } }
        public string TriggerSymbol { get { return PRI_sTriggerSymbol; } set { PRI_sTriggerSymbol = value; } }
        public PriceOperator TriggerCmpOperator { get { return PRI_eTriggerCmpOperator; } set { PRI_eTriggerCmpOperator = value; } }
        public bool TriggerPriceIdFlag { get { return PRI_bTriggerPriceId; } set { PRI_bTriggerPriceId = value; } }
        public int TriggerPriceId { get { return PRI_iTriggerPriceId; } set { PRI_iTriggerPriceId = value; } }
        public string TradingAlgorithm { get { return PRI_sTradingAlgorithm; } set { PRI_sTradingAlgorithm = value; } }
        public string UserMsg { get { return PRI_sUserMsg; } set { PRI_sUserMsg = value; } }
        public object Context { get { return PRI_oContext; } set { PRI_oContext = value; } }

        #endregion

        /// <summary>
        /// Only the two prices and the comparison operator get explicit starting values; strings
        /// and Account stay null, ints 0 and flags false.
        /// </summary>
        public ModifyOrderParams()
        {
            // With 0 as the default, an untouched price could not be told apart from a requested
            // price of 0.
            PRI_dPrice = Double.NaN;
            PRI_dTriggerPrice = Double.NaN;
            PRI_eTriggerCmpOperator = PriceOperator.None;
        }

        /// <summary>
        /// Field-by-field copy, so later edits to the source object do not change this copy.
        /// </summary>
        public ModifyOrderParams(ModifyOrderParams oParamsIn)
        {
            // A null oParamsIn throws NullReferenceException here, before any field of the new
            // instance is set.
            PRI_oAccount = oParamsIn.Account;
            PRI_sExchange = oParamsIn.Exchange;
            PRI_sSymbol = oParamsIn.Symbol;
            PRI_sOrderNum = oParamsIn.OrderNum;
            PRI_sOrderType = oParamsIn.OrderType;
            PRI_sDuration = oParamsIn.Duration;
            PRI_sEntryType = oParamsIn.EntryType;
            PRI_bQty = oParamsIn.QtyFlag;
            PRI_iQty = oParamsIn.Qty;
            PRI_bMinQty = oParamsIn.MinQtyFlag;
            PRI_iMinQty = oParamsIn.MinQty;
            PRI_dPrice = oParamsIn.Price;
            PRI_dTriggerPrice = oParamsIn.TriggerPrice;
            PRI_sTriggerExchange = oParamsIn.TriggerExchange;
            PRI_sTriggerSymbol = oParamsIn.TriggerSymbol;
            PRI_eTriggerCmpOperator = oParamsIn.TriggerCmpOperator;
            PRI_bTriggerPriceId = oParamsIn.TriggerPriceIdFlag;
            PRI_iTriggerPriceId = oParamsIn.TriggerPriceId;
            PRI_sTradingAlgorithm = oParamsIn.TradingAlgorithm;
            PRI_sUserMsg = oParamsIn.UserMsg;
            // Context is an object reference, so both instances point at one context object:
            // assigning a new Context to either later leaves the other alone, but changes made
            // inside that object are seen through both.
            PRI_oContext = oParamsIn.Context;
        }
    }
}
