/*
 * Gathers the numeric ids the library uses when reading order tree messages, plus some system and
 * gateway ids, as compile-time constants so that each id is written in one place.
 */
namespace com.prideren.rapi
{
	/// <summary>
	/// Field ids and message kinds of the order tree (line) messages. Ids that the order reports
	/// read as literals keep those numbers; the others are given their own.
	/// </summary>
	internal static class Consts
	{
		/// <summary>
		/// Unlike the rest of this class, these two are not message field ids but two distinct
		/// values, 1 and 2.
		/// </summary>
		internal const int OM_NOT_ASYNC = 1;
		internal const int OM_ASYNC = 2;

		internal const int ORDER_TREE_FCM_ID = 54013;
		internal const int ORDER_TREE_IB_ID = 54014;
		internal const int ORDER_TREE_USER_ACCOUNT = 54008;
		internal const int ORDER_TREE_EX_ORD_ID = 10300;
		internal const int ORDER_TREE_INITIAL_ORD_ID = 54497;
		internal const int ORDER_TREE_ORD_INIT_SEQNO = 49264;
		internal const int ORDER_TREE_ORD_UPDT_SEQNO = 12002;
		internal const int ORDER_TREE_IBROKER_ID = 49238;
		/// <summary>
		/// 10101 and 10100 are the same ids that BidInfo and EndQuoteInfo read exchange and symbol
		/// from, so order lines and market data share them.
		/// </summary>
		internal const int ORDER_TREE_EXCHANGE = 10101;
		internal const int ORDER_TREE_INSTR_ID = 10100;
		internal const int ORDER_TREE_TRIG_INSTR_ID = 54451;
		internal const int ORDER_TREE_TRIG_EXCHANGE = 54452;
		internal const int ORDER_TREE_ORD_PRICE_1 = 10306;
		internal const int ORDER_TREE_ORD_PRICE_2 = 10322;
		internal const int ORDER_TREE_ORD_TRIG_PRICE = 49247;
		internal const int ORDER_TREE_ORD_TRIG_OPERATOR = 54453;
		internal const int ORDER_TREE_ORD_TRIG_PRICE_ID = 54454;
		internal const int ORDER_TREE_TYPE = 12003;
		internal const int ORDER_TREE_DURATION = 12005;
		internal const int ORDER_TREE_ORDER_TYPE = 12008;
		internal const int ORDER_TREE_ENTRY_TYPE = 54710;
		internal const int ORDER_TREE_ORD_FILLED = 54111;
		internal const int ORDER_TREE_ORD_UNFILLED = 54112;
		/// <summary>
		/// The order tree timestamp has its own pair, 54638 and 54639, separate from the gateway
		/// pair below.
		/// </summary>
		internal const int ORDER_TREE_TIMESTAMP_S = 54638;
		internal const int ORDER_TREE_TIMESTAMP_U = 54639;
		internal const int ORDER_TREE_BYTES_BEHIND = 54640;

		internal const int PLANT_TEXT = 20008;
		internal const int SYSTEM_USERID = 31003;
		internal const int SYSTEM_USER = 54247;
		internal const int SYSTEM_USER_TAG = 54119;
		internal const int SYSTEM_POSTER_TAG = 54120;
		internal const int SYSTEM_USER_MSG = 54347;
		/// <summary>
		/// 50100 and 50101 are the pair that BidInfo.extract and EndQuoteInfo.extract read into
		/// Ssboe and Usecs.
		/// </summary>
		internal const int GATEWAY_DATA_S = 50100;
		internal const int GATEWAY_DATA_U = 50101;

		/// <summary>
		/// This block runs without gaps from 61001 to 61023, one id per constant. A value repeated
		/// anywhere in this class would make two names read the same message field.
		/// </summary>
		internal const int ORDER_LINE_STATE = 61001;
		internal const int ORDER_LINE_CLOSE_REASON = 61002;
		internal const int ORDER_TREE_FIELD_ACTION = 61003;
		internal const int ORDER_TREE_BRACKET_TYPE = 61004;
		internal const int ORDER_TREE_ORDER_OPERATION_TYPE = 61005;
		internal const int ORDER_TREE_RELEASE_TYPE = 61006;
		internal const int ORDER_TREE_ROUTING_INSTRS = 61007;
		internal const int ORDER_TREE_TRADE_ROUTE = 61008;
		internal const int ORDER_TREE_RELEASE_TIME_S = 61009;
		internal const int ORDER_TREE_RELEASE_TIME_U = 61010;
		internal const int ORDER_TREE_CANCEL_TIME_S = 61011;
		internal const int ORDER_TREE_CANCEL_TIME_U = 61012;
		internal const int ORDER_TREE_CANCEL_TIME = 61013;
		internal const int ORDER_TREE_TRAIL_TICKS = 61014;
		internal const int ORDER_TREE_TRAIL_TICKS_PRICE_ID = 61015;
		internal const int ORDER_TREE_TRADING_ALGORITHM = 61016;
		internal const int ORDER_TREE_ORD_QTY_1 = 61017;
		internal const int ORDER_TREE_ORD_QTY_2 = 61018;
		internal const int ORDER_TREE_ORD_CANCELLED = 61019;
		internal const int ORDER_TREE_MODIFY_PENDING = 61020;
		internal const int SYSTEM_LINE_SHOW_SIZE = 61021;
		internal const int SYSTEM_RELEASE_PENDING = 61022;
		internal const int SYSTEM_CANCEL_PENDING = 61023;
	}
}
