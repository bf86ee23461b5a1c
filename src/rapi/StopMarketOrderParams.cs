/*
 * Carries the fields of a stop market order as get/set properties with no validation. Unlike the
 * stop limit holder it has no limit price, only TriggerPrice, and each setter stores its value
 * unchanged.
 */
namespace com.prideren.rapi
{
	/// <summary>
	/// Plain holder for the inputs of a stop market order: those of a market order plus the trigger
	/// price, which is NaN until set.
	/// </summary>
	public class StopMarketOrderParams
	{
		#region Members
		private AccountInfo	PRI_oAccount;
		private string		PRI_sExchange;
		private string		PRI_sSymbol;
		private string		PRI_sBuySellType;
		private string		PRI_sDuration;
		private string		PRI_sEntryType;
		/// <summary>
		/// Quantity; 0 until set and never checked for sign here.
		/// </summary>
		private int			PRI_iQty;
		/// <summary>
		/// Trigger price; NaN until set, so a test for an unset price must use double.IsNaN, since
		/// NaN == NaN is false.
		/// </summary>
		private double		PRI_dTriggerPrice;
		private string		PRI_sTradeRoute;
		private string		PRI_sRoutingInstructions;
		private string		PRI_sTradingAlgorithm;
		private string		PRI_sTag;
		private string		PRI_sUserMsg;
		/// <summary>
		/// Caller's own object, stored and returned as given.
		/// </summary>
		private object		PRI_oContext;

		public AccountInfo Account { get { return PRI_oAccount; } set { PRI_oAccount = value; } }
		public string BuySellType { get { return PRI_sBuySellType; } set { PRI_sBuySellType = value; } }
		public string Duration { get { return PRI_sDuration; } set { PRI_sDuration = value; } }
		public string EntryType { get { return PRI_sEntryType; } set { PRI_sEntryType = value; } }
		public string Exchange { get { return PRI_sExchange; } set { PRI_sExchange = value; } }
		public double TriggerPrice { get { return PRI_dTriggerPrice; } set { PRI_dTriggerPrice = value; } }
		public int Qty { get { return PRI_iQty; } set { PRI_iQty = value; } }
		public string RoutingInstructions { get { return PRI_sRoutingInstructions; } set { PRI_sRoutingInstructions = value; } }
		public string Symbol { get { return PRI_sSymbol; } set { PRI_sSymbol = value; } }
		public string Tag { get { return PRI_sTag; } set { PRI_sTag = value; } }
		public string TradeRoute { get { return PRI_sTradeRoute; } set { PRI_sTradeRoute = value; } }
		public string TradingAlgorithm { get { return PRI_sTradingAlgorithm; } set { PRI_sTradingAlgorithm = value; } }
		public string UserMsg { get { return PRI_sUserMsg; } set { PRI_sUserMsg = value; } }
		public object Context { get { return PRI_oContext; } set { PRI_oContext = value; } }
		#endregion

		#region Construction
		/// <summary>
		/// Only the trigger price gets a starting value; the strings stay null and Qty stays 0
		/// until set.
		/// </summary>
		public StopMarketOrderParams() { PRI_dTriggerPrice = double.NaN; }
		#endregion
	}
}
