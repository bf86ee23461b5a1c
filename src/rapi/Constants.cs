using System.IO;
using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Some constants that may be needed by the clients of R | API engine.
	/// </summary>
	public class Constants
	{
		#region Private Attributes

		/// <summary>
		///Ose for the Simple OM client that order routing communication goes through.
		/// </summary>
		internal const string IH_OSE_NAME = "IhStreamEngine";

		/// <summary>
		/// Ose for the Aggregation client that data request and response communication
		/// goes to.
		/// </summary>
		internal const string MD_OSE_NAME = "MdStreamEngine";

		/// <summary>
		/// Ose for the Simple OM client that order routing communication goes through.
		/// </summary>
		internal const string PNL_OSE_NAME = "PnlStreamEngine";

		/// <summary>
		/// Ose for the Aggregation client that data request and response communication
		/// goes to.
		/// </summary>
		internal const string TS_OSE_NAME = "TsStreamEngine";

		/// <summary>
		/// Each ENV_ name is the environment variable whose value overrides the DEFAULT_ value that
		/// follows it.
		/// </summary>
		internal const string ENV_IH_ENCODING = "RAPI_IH_ENCODING";
		internal const int DEFAULT_IH_ENCODING = 2;
		internal const bool DEFAULT_IH_SECURE = true;

		internal const string ENV_MD_ENCODING = "RAPI_MD_ENCODING";
		internal const int DEFAULT_MD_ENCODING = 2;
		internal const bool DEFAULT_MD_SECURE = true;

		internal const string ENV_OR_ENCODING = "RAPI_OR_ENCODING";
		internal const int DEFAULT_OR_ENCODING = 1;
		internal const bool DEFAULT_OR_SECURE = true;

		internal const string ENV_PNL_ENCODING = "RAPI_PNL_ENCODING";
		internal const int DEFAULT_PNL_ENCODING = 1;
		internal const bool DEFAULT_PNL_SECURE = true;

		internal const string ENV_TS_ENCODING = "RAPI_TS_ENCODING";
		internal const int DEFAULT_TS_ENCODING = 1;
		internal const bool DEFAULT_TS_SECURE = true;

		internal const string ENV_IND_ENCODING = "RAPI_IND_ENCODING";
		internal const int DEFAULT_IND_ENCODING = 2;
		internal const bool DEFAULT_IND_SECURE = true;

		internal const string ENV_ADMIN_NAME = "RAPI_ADMIN_NAME";
		internal const string ENV_ADM_OPEN_CNNCTRS = "RAPI_ADM_OPEN_CNNCTRS";
		internal const bool ADM_OPEN_CNNCTRS_DEFAULT = false;
		internal const string ENV_ADM_ENCODING = "RAPI_ADM_ENCODING";
		internal const bool ADM_ENCODING_DEFAULT = true;

		internal const string ENV_HEARTBEAT_FREQ = "RAPI_HEARTBEAT_FREQ_MILLISECS";
		/// <summary>
		/// Heartbeat frequency in milliseconds, so 40000 is 40 seconds.
		/// </summary>
		internal const int DEFAULT_HEARTBEAT_FREQ = 40000;

		internal const string ENV_RECOVER_FREQ = "RAPI_RECOVER_FREQ_MILLISECS";
		/// <summary>
		/// Recovery retry interval in milliseconds; the first recovery attempt uses the shorter
		/// interval set below.
		/// </summary>
		internal const int DEFAULT_RECOVER_FREQ = 5021; // in miliseconds
		
		internal const string ENV_INIT_RECOVER_FREQ = "RAPI_INIT_RECOVER_FREQ_MILLISECS";
		internal const int DEFAULT_INIT_RECOVER_FREQ = 100; // in miliseconds

		internal const int HISTORY_CB = 10000;
		#endregion

		#region Constructors collapsed

		/// <summary>
		/// Contructor for Common Constants shared between all of the R | API engine.
		/// </summary>
		public Constants()
		{
		}

		#endregion
		#region Constants From Websphere


		#region Order Routing Constants

		/// <summary>
		/// Exchange gateway is available to receive orders.
		/// </summary>
		public static string TRADE_ROUTE_STATUS_UP = "UP";

		/// <summary>
		/// Exchange gateway is unavailable to receive orders.
		/// </summary>
		public static string TRADE_ROUTE_STATUS_DOWN = "DOWN";

		/// <summary>
		/// External order type
		/// </summary>
		public static string ORDER_TYPE_EXTERNAL = "E";

		/// <summary>
		/// Limit order.  The price qualifier line must be set to LMT.
		/// </summary>
		public static string ORDER_TYPE_LIMIT = "L";

		/// <summary>
		/// Limit if touched order.  The order is turned into a limit order if the trigger order is touched.
		/// </summary>
		public static string ORDER_TYPE_LMT_IF_TOUCHED = "LIT";

		/// <summary>
		/// Market order.  The price qualifier line must be set to MKT, AON or BO.
		/// </summary>
		public static string ORDER_TYPE_MARKET = "M";

		/// <summary>
		/// Market if touched order.  The order is turned into a market order if the trigger order is touched.
		/// </summary>
		public static string ORDER_TYPE_MKT_IF_TOUCHED = "MIT";

		/// <summary>
		/// Stop limit order.  The price qualifier line must be set to LMT.
		/// </summary>
		public static string ORDER_TYPE_STOP_LIMIT = "SLMT";

		/// <summary>
		/// Stop market order.  The price qualifier line must be set to MKT.
		/// </summary>
		public static string ORDER_TYPE_STOP_MARKET = "STP";

		/// <summary>
		/// Buy order
		/// </summary>
		public static string BUY_SELL_TYPE_BUY = "B";

		/// <summary>
		/// Sell order.  This value must NOT be used for shorting.
		/// </summary>
		public static string BUY_SELL_TYPE_SELL = "S";

		/// <summary>
		/// Sell short order.  You must make sure that shorting is allowed by the exchange when using this type.
		/// </summary>
		public static string BUY_SELL_TYPE_SELL_SHORT = "SS";

		/// <summary>
		/// Sell short exempt order.  Normally used for asset traders.  You must make sure that shorting is allowed by the exchange before using this type.
		/// </summary>
		public static string BUY_SELL_TYPE_SELL_SHORT_EXEMPT = "SSE";

		/// <summary>
		/// Day order
		/// </summary>
		public static string ORDER_DURATION_DAY = "DAY";

		/// <summary>
		/// Fill or kill order
		/// </summary>
		public static string ORDER_DURATION_FOK = "FOK";

		/// <summary>
		/// Good till cancelled order
		/// </summary>
		public static string ORDER_DURATION_GTC = "GTC";

		/// <summary>
		/// Immediate or cancelled
		/// </summary>
		public static string ORDER_DURATION_IOC = "IOC";

		/// <summary>
		/// Automatic.  This value is set by the system when the order entry type is not derivable.
		/// </summary>
		public static string ORDER_ENTRY_TYPE_AUTO = "A";

		/// <summary>
		/// Manual.  You can use this value when placing an order record.
		/// </summary>
		public static string ORDER_ENTRY_TYPE_MANUAL = "M";

		/// <summary>
		/// This string indicates hold_order, when placing an order record.
		/// </summary>
		public static string RELEASE_COMMAND_HOLD_ORDER = "hold_order";

		/// <summary>
		/// This string indicates FOCCA operation type, when placing an order record.
		/// </summary>
		public static string ORDER_OPERATION_TYPE_FOCCA = "FOCCA";

		/// <summary>
		/// This string indicates CCA operation type, when placing an order record.
		/// </summary>
		public static string ORDER_OPERATION_TYPE_CCA = "CCA";

		/// <summary>
		/// This string indicates FCA operation type, when placing an order record.
		/// </summary>
		public static string ORDER_OPERATION_TYPE_FCA = "FCA";

		/// <summary>
		/// This string indicates LIST operation type, when placing an order record.
		/// </summary>
		public static string ORDER_OPERATION_TYPE_LIST = "LIST";

		/// <summary>
		/// This string indicates target_and_stop bracket type, when placing an order record.
		/// </summary>
		public static string BRACKET_TYPE_TARGET_AND_STOP = "target and stop";

		/// <summary>
		/// This string indicates target_only bracket type, when placing an order record.
		/// </summary>
		public static string BRACKET_TYPE_TARGET_ONLY = "target only";

		/// <summary>
		/// This string indicates stop_only bracket type, when placing an order record.
		/// </summary>
		public static string BRACKET_TYPE_STOP_ONLY = "stop only";

		/// <summary>
		/// This string indicates target_and_stop_static bracket type, when placing an order record.
		/// </summary>
		public static string BRACKET_TYPE_TARGET_AND_STOP_STATIC = "target and stop static";

		/// <summary>
		/// This string indicates target_only_static bracket type, when placing an order record.
		/// </summary>
		public static string BRACKET_TYPE_TARGET_ONLY_STATIC = "target only static";

		/// <summary>
		/// This string indicates stop_only_static bracket type, when placing an order record.
		/// </summary>
		public static string BRACKET_TYPE_STOP_ONLY_STATIC = "stop only static";

		/// <summary>
		/// This string indicates bust report type, when placing an order record. When a trade that results from a match between a buy and sell order later is
		/// reversed, a bust message will be sent to the client providing the details of the bust.
		/// </summary>
		public static string REPORT_TYPE_BUST = "bust";

		/// <summary>
		/// This string indicates cancel report type, when placing an order record. After a cancel request is submitted and has been processed, the R | API engine
		/// will send a Cancel callback with status = complete.
		/// </summary>
		public static string REPORT_TYPE_CANCEL = "cancel";

		/// <summary>
		/// This string indicates commission report type, when placing an order record. When an execution for an order for which the client has requested
		/// to be notified of commission is generated, a commission event will be sent to client to inform of the commission fee.
		/// </summary>
		public static string REPORT_TYPE_COMMISSION = "commission";

		/// <summary>
		/// This string indicates failure report type, when placing an order record. If an error at system level has occurred, a failure is generated
		/// with a detailed description of the failure.
		/// </summary>
		public static string REPORT_TYPE_FAILURE = "failure";

		/// <summary>
		/// This string indicates fill report type, when placing an order record. When an execution for an order is generated, a fill event will be sent to
		/// client with details of the fill. That execution could be complete or partial.
		/// </summary>
		public static string REPORT_TYPE_FILL = "fill";

		/// <summary>
		/// This string indicates modify report type, when placing an order record. After a modify request is submitted, and if that modification does not
		/// cause a cancel/replace transformation of the order, a modify callback with status = complete is sent to client informing of the modification to
		/// the order.
		/// </summary>
		public static string REPORT_TYPE_MODIFY = "modify";

		/// <summary>
		/// This string indicates cancel fail report type, when placing an order record. When the status of a cancel request is unknown or it failed, a
		/// cancel fail (NOT CNCLLD) is generated.
		/// </summary>
		public static string REPORT_TYPE_NOT_CNCLLD = "not cancelled";

		/// <summary>
		/// This string indicates modify fail report type, when placing an order record. When the status of a modify request is unknown or it failed, a
		/// modify fail (NOT MODIFIED) is generated.
		/// </summary>
		public static string REPORT_TYPE_NOT_MODIFIED = "not modified";

		/// <summary>
		/// This string indicates reject report type, when placing an order record. When an order is rejected by the exchange, the client receives a reject
		/// message.
		/// </summary>
		public static string REPORT_TYPE_REJECT = "reject";

		/// <summary>
		/// This string indicates sod report type, when placing an order record. When order information progress is just after a refresh, sod is generated.
		/// </summary>
		public static string REPORT_TYPE_SOD = "sod";

		/// <summary>
		/// This string indicates sod_modify report type, when placing an order record. When a modify order information refresh is generated, a client
		/// receives a sod_modify report.
		/// </summary>
		public static string REPORT_TYPE_SOD_MODIFY = "sod_modify";

		/// <summary>
		/// This string indicates order status report type, when placing an order record. After a modify request is received, and if the status of this
		/// modify request is a cancel/replace operation, a status event will be sent to the client for the original order object indicating that the line
		/// has been replaced. Note that this particular status change will not be accompanied by a modify event. This is unique to cancel/replace
		/// operations. When the status of the order is upated, the client will receive an order status event.
		/// </summary>
		public static string REPORT_TYPE_STATUS = "status";

		/// <summary>
		/// This string indicates trade correct report type, when placing an order record. When a fill information is replaced by correct information, a
		/// trade correct is generated.
		/// </summary>
		public static string REPORT_TYPE_TRADE_CORRECT = "trade correct";

		/// <summary>
		/// This string indicates trigger report type, when placing an order record. When an order is triggered successfully, a client receives a trigger
		/// report.
		/// </summary>
		public static string REPORT_TYPE_TRIGGER = "trigger";

		/// <summary>
		/// This string indicates trigger_pulled report type, when placing an order record. When a pulled order was triggered (triggered orders can be
		/// pulled by grouping them and pulling them using an order id or user tag that was in common to those round turns), a client receives a
		/// trigger_pulled report.
		/// </summary>
		public static string REPORT_TYPE_TRIGGER_PULLED = "trigger pulled";



		/// <summary>
		/// The exchange has not confirmed this order submission (order PENDING exchange response).
		/// </summary>
		public static string LINE_STATUS_OPEN_PENDING = "open pending";

		/// <summary>
		/// Indicates that the order has been accepted by the exchange.
		/// </summary>
		public static string LINE_STATUS_OPEN = "open";

		/// <summary>
		/// Modify Request was processed by the ORS, but the order is a trigger order 
		/// thant has not yet been elected.
		/// </summary>
		public static string LINE_STATUS_MOD_TRIGGER_PENDING = "modified, trigger pending";

		/// <summary>
		/// The order has not yet been submitted for execution at the exchange.
		/// </summary>
		public static string LINE_STATUS_TRIGGER_PENDING = "trigger pending";

		/// <summary>
		/// Indicates that the order has been filled partially.
		/// </summary>
		public static string LINE_STATUS_PARTIAL = "partial";

		/// <summary>
		/// The exchange has not confirmed this cancel request (cancel PENDING exchange response).
		/// </summary>
		public static string LINE_STATUS_CANCEL_PENDING = "cancel pending";

		/// <summary>
		/// Indicates that the order has been filled completely or canceled.
		/// </summary>
		public static string LINE_STATUS_COMPLETE = "complete";

		/// <summary>
		/// The exchange has not confirmed this modify request (modify PENDING exchange response).
		/// </summary>
		public static string LINE_STATUS_MODIFY_PENDING = "modify pending";

		/// <summary>
		/// The exchange has filled partially and confirmed this modify request.
		/// </summary>
		public static string LINE_STATUS_MODIFIED = "modified";

		/// <summary>
		/// Indicates that the order has been sent to the ORM.
		/// </summary>
		public static string LINE_STATUS_SENT_TO_ORM = "order sent to ORM";

		/// <summary>
		/// Indicates that the ORM release is pending
		/// </summary>
		public static string LINE_STATUS_ORM_RELEASE_PENDING = "ORM release pending";

		/// <summary>
		/// Indicates that the ORM released the order to the ORS.
		/// </summary>
		public static string LINE_STATUS_ORM_ORDER_RELEASED = "order released by ORM";

		/// <summary>
		/// Indicates that the order has been sent to the exchange.
		/// </summary>
		public static string LINE_STATUS_ORDER_SENT_TO_EXCH = "order sent to exch";

		/// <summary>
		/// Indicates that the cancel request has been sent to the exchange.
		/// </summary>
		public static string LINE_STATUS_CANCEL_SENT_TO_EXCH = "cancel sent to exch";

		/// <summary>
		/// Indicates that the modify request has been sent to the exchange.
		/// </summary>
		public static string LINE_STATUS_MODIFY_SENT_TO_EXCH = "modify sent to exch";

		/// <summary>
		/// Indicates that the order has been received by the gateway provider.
		/// </summary>
		public static string LINE_STATUS_ORDER_RCVD_BY_EXCH_GWAY = "order received by exch gateway";

		/// <summary>
		/// Indicates that the cancel request has been received by the gateway provider.
		/// </summary>
		public static string LINE_STATUS_CANCEL_RCVD_BY_EXCH_GWAY = "cancel received by exch gateway";

		/// <summary>
		/// Indicates that the modify request has been received by the gateway provider.
		/// </summary>
		public static string LINE_STATUS_MODIFY_RCVD_BY_EXCH_GWAY = "modify received by exch gateway";

		/// <summary>
		/// Has order object been sent to the ORS.
		/// </summary>
		public static string LINE_STATUS_ORDER_RECEIVED = "Order received from client";

		/// <summary>
		/// Has modify order object been sent to the ORS.
		/// </summary>
		public static string LINE_STATUS_MODIFY_RECEIVED = "Modify received from client";

		/// <summary>
		/// Has cancel order object been sent to the ORS.
		/// </summary>
		public static string LINE_STATUS_CANCEL_RECEIVED = "Cancel received from client";

		/// <summary>
		/// The exchange has rejected this modify request.
		/// </summary>
		public static string LINE_STATUS_MODIFY_FAILED = "Modification Failed";

		/// <summary>
		/// The exchange has rejected this cancel request.
		/// </summary>
		public static string LINE_STATUS_CANCEL_FAILED = "Cancellation Failed";
		/// <summary>
		/// Cancel
		/// </summary>
		public static string COMPLETION_REASON_CANCEL = "C";

		/// <summary>
		/// Reject
		/// </summary>
		public static string COMPLETION_REASON_REJECT = "R";

		/// <summary>
		/// Filled
		/// </summary>
		public static string COMPLETION_REASON_FILL = "F";
		/// <summary>
		/// Failure
		/// </summary>
		public static string COMPLETION_REASON_FAILURE = "FA";
		/// <summary>
		/// The value is matched as given; no meaning is stated for it.
		/// </summary>
		public static string COMPLETION_REASON_PFBC = "PFBC";

		/// <summary>
		/// Unknown
		/// </summary>
		public static string COMPLETION_REASON_UNKNOWN = "U";

		/// <summary>
		/// This value represents ask bookPriceID. Provide this value to the request_bid_offer rq handler.
		/// </summary>
		public static int PRICE_ID_BEST_ASK = 25;

		/// <summary>
		/// This value represents bid bookPriceID. Provide this value to the request_bid_offer rq handler.
		/// </summary>
		public static int PRICE_ID_BEST_BID = 22;

		/// <summary>
		/// This value represents last trade bookPriceID. Provide this value to the request_bid_offer rq
		///                  handler.
		/// </summary>
		public static int PRICE_ID_TRADE = 6;

		/// <summary>
		/// This value represents a preliminary settlement price generated when the final price would not land on a "tick" as defined in the Price Reference File.
		/// </summary>
		public static string SETTLEMENT_PRICE_TYPE_PRELIM_OFF_TICK = "prelim off tick";

		/// <summary>
		/// This value represents a preliminary settlement price generated when the final true settlement price is generated and would land on a tick as defined in the Price Reference File. This allows a downstream system to interface directly to the File based on this field.
		/// </summary>
		public static string SETTLEMENT_PRICE_TYPE_PRELIM_ON_TICK = "prelim on tick";

		/// <summary>
		/// This value represents a final official settlement price calculated by the exchange. This value should be reflected and represented as the transparent "tick" value defined in the Price Reference File for this product.
		/// </summary>
		public static string SETTLEMENT_PRICE_TYPE_FINAL = "final";

		/// <summary>
		/// This value represents a theoretical price for an option product calculated by the exchange using the Black-Scholes calculation (or an augmented version of Black-Scholes). This is not a settlement price, just a theoretical value used possibly to calculate margin. Only relevant for Option style products.
		/// </summary>
		public static string SETTLEMENT_PRICE_TYPE_THEORETICAL = "theoretical";


		#endregion
		#endregion

		#region Constants From REngine

		internal static string PACKAGE_NAME = "com.prideren.rapi";
		internal static string RENGINE_NAME = "REngine";
		internal static string RAPI_NAME = "R | API.NET";
		internal static string RAPI_VERSION = "9.0.0.1";
		internal static string LOGIN_RQ = "welteno_login";
		internal static string GET_ORDER_BOOK_RQ = "get_order_book";
		internal static string MRV_EQUITY_OPTION_STRATEGY_RQ = "mrv_equity_option_strategy";
		internal static string MRV_BINARY_CONTRACT_RQ = "mrv_binary_contract";
		internal static string MRV_BINARY_CONTRACT_STK_RQ = "mrv_binary_contract_show_tree_koi";
		internal static string MRV_OPTION_RQ = "mrv_option";
		internal static string MRV_OPTION_STK_RQ = "mrv_option_show_tree_koi";
		/// <summary>
		/// PRICE_REF_DATA_RQ and MRV_REF_DATA_RQ carry the same request name, so a change to one
		/// should be weighed against the other.
		/// </summary>
		internal static string PRICE_REF_DATA_RQ = "mrv_refdata";
		internal static string MRV_REF_DATA_RQ = "mrv_refdata";
		internal static string MRV_STRATEGY_EX_RQ = "mrv_strategy_exchange";
		internal static string MRV_STRATEGY_STK_RQ = "mrv_strategy_show_tree_koi";
		internal static string MRV_UNDERLYING_RQ = "mrv_underlying";
		internal static string MRV_UNDERLYING_STK_RQ = "mrv_underlying_show_tree_koi";
		internal static string SELECT_ONCNI_RQ = "mrv_refdata_select";
		internal static string TICK_SIZE_TABLE_RQ = "give_tstype_tbl";
		internal static string DAILY_TIME_BAR_PERIOD = "daily";
		/// <summary>
		/// GET_TIME_BARS_RQ and GET_MINUTE_BARS name the same request.
		/// </summary>
		internal static string GET_TIME_BARS_RQ = "get_time_bars";
		internal static string SUPPRESS_EMPTY_BARS = "suppress_empty_bars";
		internal static string ROTH_TRADE_RQ = "roth_trade";
		internal static string BAR_TYPE_RANGE = "range bar";
		internal static string BAR_TYPE_TICK = "tick bar";
		internal static string BAR_TYPE_VOLUME = "volume bar";
		internal static string BAR_SUB_TYPE_CUSTOM = "custom";
		internal static string BAR_SUB_TYPE_REGULAR = "regular";
		internal static string GET_DAILY_BARS = "get_daily_bars";
		internal static string GET_MINUTE_BARS = "get_time_bars";
		internal static string GET_AGG_MINUTE_BARS = "get_aggregated_time_bars";
		internal static string PUBLISH_AGG_MINUTE_BARS = "subscribe_aggregated_time_bars";
		internal static string GET_RANGE_BARS = "get_range_bars";
		internal static string PUBLISH_RANGE_BARS = "publish_range_bars";
		internal static string UNPUBLISH_RANGE_BARS = "unpublish_range_bars";
		internal static string GET_CUSTOM_RANGE_BARS = "get_custom_range_bars";
		internal static string PUBLISH_CUSTOM_RANGE_BARS = "publish_custom_range_bars";
		internal static string UNPUBLISH_CUSTOM_RANGE_BARS = "unpublish_custom_range_bars";
		internal static string GET_TICK_BARS = "get_tick_bars";
		internal static string PUBLISH_TICK_BARS = "publish_tick_bars";
		internal static string UNPUBLISH_TICK_BARS = "unpublish_tick_bars";
		internal static string GET_CUSTOM_TICK_BARS = "get_custom_tick_bars";
		internal static string PUBLISH_CUSTOM_TICK_BARS = "publish_custom_tick_bars";
		internal static string UNPUBLISH_CUSTOM_TICK_BARS = "unpublish_custom_tick_bars";
		internal static string GET_VOLUME_BARS = "get_volume_bars";
		internal static string PUBLISH_VOLUME_BARS = "publish_volume_bars";
		internal static string UNPUBLISH_VOLUME_BARS = "unpublish_volume_bars";
		internal static string GET_CUSTOM_VOLUME_BARS = "get_custom_volume_bars";
		internal static string PUBLISH_CUSTOM_VOLUME_BARS = "publish_custom_volume_bars";
		internal static string UNPUBLISH_CUSTOM_VOLUME_BARS = "unpublish_custom_volume_bars";
		internal static string CANCEL_ORDER_RQ = "om_process_cancel_order_list";
		internal static string CHANGE_PASSWORD_RQ = "om_process_change_password";
		internal static string GET_EXCHANGE_ROUTES_RQ = "get_exchange_routes";
		internal static string GET_PRODUCT_RMS_SETTINGS_RQ = "om_process_get_product_code_rms_settings_all";
		internal static string LIST_ACCTS_FCM_RQ = "om_process_list_accounts_fcm";
		internal static string LIST_ACCTS_IB_RQ = "om_process_list_accounts_ib";
		internal static string LIST_ACCTS_USER_RQ = "om_process_list_accounts_user";
		internal static string LIST_EXCHANGE_PERMISSIONS_RQ = "list_exchange_permissions";
		internal static string LOAD_REF_DATA_RQ = "load_reference_data";
		internal static string LOGIN_INFO_RQ = "om_process_login_info";
		internal static string MODIFY_ORDER_RQ = "om_process_modify_order_list";
		internal static string MODIFY_ORDER_REF_DATA_RQ = "modify_order_reference_data";
		internal static string PULL_ORDERS_RQ = "om_process_pull_orders";
		internal static string RMS_CALC_PNL_RQ = "om_process_rms_calc_pnl";
		internal static string ROTH_FILLS_RQ = "om_process_roth_fills";
		internal static string SHOW_ORDERS_RQ = "om_process_show_orders";
		internal static string SHOW_ORDER_HISTORY_RQ = "om_process_show_order_history";
		internal static string SHOW_ORDER_HISTORY_DATES_RQ = "om_process_show_order_history_dates";
		internal static string SHOW_ORDER_HISTORY_DETAIL_RQ = "om_process_show_order_history_detail";
		internal static string SHOW_ORDER_HISTORY_SUMMARY_RQ = "om_process_show_order_history_summary";
		internal static string SHOW_QUOTES_RQ = "show_quotes";
		internal static string SUBMIT_ORDER_RQ = "om_process_submit_order";
		internal static string SUBMIT_ORDER_LIST_RQ = "om_process_submit_order_list";
		internal static string TRIGGER_REQUEST_RQ = "om_process_trigger_request";
		/// <summary>
		/// User types are numeric strings and are compared as text, not as integers.
		/// </summary>
		internal static string USER_TYPE_SYS_ADMIN = "0";
		internal static string USER_TYPE_FCM = "1";
		internal static string USER_TYPE_IB = "2";
		internal static string USER_TYPE_USER = "3";

		#region indicators constants
		internal static string LIST_INDICATORS_RQ = "list_indicators"; 
		internal static string GET_INDICATOR_RQ = "get_indicator"; 
		#endregion
		#endregion
	}
}
