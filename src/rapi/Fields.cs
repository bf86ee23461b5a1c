/*
 * Names the numeric field ids used to build a request message and to read a reply. Code such as
 * ListExchangePermissionsRqCb passes Fields.EXCHANGE to OMgetFieldCount and OMgetDataString
 * instead of a bare number.
 */
namespace com.prideren.rapi
{
	/// <summary>
	/// Field ids of the trading system requests. Ids that the login, report and info classes
	/// read as literals keep those numbers; the others are given their own.
	/// </summary>
	internal static class Fields
	{
		/// <summary>
		/// Field 0 holds the request's name. MdConn puts Constants.PRICE_REF_DATA_RQ and
		/// Constants.TICK_SIZE_TABLE_RQ there.
		/// </summary>
		internal const int TMPL_ID = 0;

		internal const int ACCOUNT_ID = 54008;
		internal const int FCM_ID = 54013;
		internal const int IB_ID = 54014;
		internal const int USER_ID = 31003;
		internal const int USER_TYPE = 54036;
		internal const int EMAP_KEY = 54288;

		internal const int APP_ID = 30007;
		internal const int APP_VERSION = 31805;
		internal const int PLATFORM_ID = 30002;
		internal const int PLATFORM_VERSION = 31804;
		internal const int HOST_ID = 60001;

		/// <summary>
		/// EXCHANGE and SYMBOL equal the literals 10101 and 10100 that MdConn and
		/// HighPriceInfo.extract use, so changing either constant would split code that reads the
		/// same field.
		/// </summary>
		internal const int EXCHANGE = 10101;
		internal const int SYMBOL = 10100;
		internal const int BASKET_ID = 10300;
		internal const int BUY_OR_SELL = 12003;
		internal const int DURATION = 12005;
		internal const int ORDER_TYPE = 12008;
		internal const int ENTRY_TYPE = 54710;
		internal const int PRICE = 10306;
		internal const int TRIGGER_PRICE = 49247;
		internal const int TRIGGER_SYM = 54451;
		internal const int TRIGGER_EXCH = 54452;
		internal const int TRIGGER_OP = 54453;
		internal const int TRIGGER_PRICE_ID = 54454;
		internal const int USER_TAG = 54119;
		internal const int TAG = 54120;
		internal const int USER_MSG = 54347;

		internal const int ASK_PRICE = 25;
		internal const int ASK_QTY = 31;
		internal const int BID_PRICE = 22;
		internal const int BID_QTY = 60002;

		internal const int START_SSBOE = 53002;
		internal const int END_SSBOE = 53003;

		internal const int OLD_PASSWORD = 30004;
		internal const int NEW_PASSWORD = 60003;

		/// <summary>
		/// Together with HOST_ID, BID_QTY and NEW_PASSWORD, these ids fill 60001 through 60028 with
		/// no gaps. Every id in the class is distinct, which matters because a message finds a
		/// field by its number alone, so two names on one id would read the same value.
		/// </summary>
		internal const int ALGORITHM = 60004;
		internal const int CANCEL_AFTER = 60005;
		internal const int CANCEL_SSBOE = 60006;
		internal const int CANCEL_USECS = 60007;
		internal const int COMM_ID = 60008;
		internal const int EXCHANGE_ORDER_ROUTE_ID = 60009;
		internal const int LINE_SEQ_NUM = 60010;
		internal const int MAX_SHOW_QTY = 60011;
		internal const int MIN_QTY = 60012;
		internal const int ORDER_HISTORY_DATE = 60013;
		internal const int ORDER_OPERATION_TYPE = 60014;
		internal const int PLATFORM_CTX = 60015;
		internal const int QTY = 60016;
		internal const int QUOTE_LINE_SEQ_NUM = 60017;
		internal const int QUOTE_SEQ_NO = 60018;
		internal const int RELEASE_CMD = 60019;
		internal const int RELEASE_SSBOE = 60020;
		internal const int RELEASE_USECS = 60021;
		internal const int ROTH_END_SSBOE = 60022;
		internal const int ROTH_START_SSBOE = 60023;
		internal const int ROUTING_STRATEGY = 60024;
		internal const int TRADE_ROUTE = 60025;
		internal const int TRADING_ALLOWED = 60026;
		internal const int USER_MSG_TS_1 = 60027;
		internal const int USER_MSG_TS_2 = 60028;
	}
}
