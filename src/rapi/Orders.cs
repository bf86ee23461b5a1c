/*
 * Holds the parameters for a new order and turns incoming order-management messages into typed
 * report objects delivered to the engine's callbacks. OrderParams carries every order setting; its
 * converting constructors fill the fields for the chosen order type, and its copy constructor
 * copies everything. OrderReportWatchCb.protectedNotify reads each message, sends quotes and each
 * transaction type to its own report class's extract and then to the matching engine callback.
 * When extraction fails for lack of price reference data, it requests that data and defers the
 * same message. OrderReplayInfo gathers a list of LineInfo entries for one account and date.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace com.prideren.rapi
{
	/*************************/
	/* Order Report Sections */
	/*************************/

	/***********************/
	/* Order Params Class: */
	/***********************/
	public class OrderParams
	{
		/// <summary>
		/// Each converting and copy constructor builds a fresh AccountInfo from the source's three
		/// ids, so the new object never shares the source's account instance.
		/// </summary>
		private AccountInfo PRI_oAccount;
		private string PRI_sExchange;
		private string PRI_sSymbol;
		private string PRI_sBuySellType;
		private string PRI_sOrderType;
		private string PRI_sDuration;
		private string PRI_sEntryType;
		private int PRI_iQty;
		/// <summary>
		/// Each bool flag sits beside the int it pairs with; every constructor except the copy
		/// constructor clears both to false and 0.
		/// </summary>
		private bool PRI_bMinQty;
		private int PRI_iMinQty;
		private bool PRI_bMaxShowQty;
		private int PRI_iMaxShowQty;
		/// <summary>
		/// Prices default to double.NaN, not 0, so an unset price stays apart from a real zero
		/// price.
		/// </summary>
		private double PRI_dPrice;
		private double PRI_dTriggerPrice;
		private string PRI_sTriggerExchange;
		private string PRI_sTriggerSymbol;
		private int PRI_iTriggerPriceId;
		private PriceOperator PRI_eTriggerCmpOperator;
		/// <summary>
		/// Trade route and routing instructions default to null, while most other string fields
		/// default to string.Empty.
		/// </summary>
		private string PRI_sTradeRoute;
		private string PRI_sRoutingInstructions;
		private string PRI_sReleaseCommand;
		private bool PRI_bReleaseSsboe;
		private int PRI_iReleaseSsboe;
		private bool PRI_bReleaseUsecs;
		private int PRI_iReleaseUsecs;
		private bool PRI_bCancelSsboe;
		private int PRI_iCancelSsboe;
		private bool PRI_bCancelUsecs;
		private int PRI_iCancelUsecs;
		private bool PRI_bCancelAfter;
		private int PRI_iCancelAfter;
		private string PRI_sTradingAlgorithm;
		private string PRI_sTag;
		private string PRI_sUserTag;
		private string PRI_sUserMsg;
		/// <summary>
		/// Caller-supplied object carried along unchanged; every constructor that takes a source
		/// copies the reference, so both objects share one context instance.
		/// </summary>
		private object PRI_oContext;

		public AccountInfo Account
		{
			get { return PRI_oAccount; }
			set { PRI_oAccount = value; }
		}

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

		public string BuySellType
		{
			get { return PRI_sBuySellType; }
			set { PRI_sBuySellType = value; }
		}

		public string OrderType
		{
			get { return PRI_sOrderType; }
			set { PRI_sOrderType = value; }
		}

		public string Duration
		{
			get { return PRI_sDuration; }
			set { PRI_sDuration = value; }
		}

		public string EntryType
		{
			get { return PRI_sEntryType; }
			set { PRI_sEntryType = value; }
		}

		public int Qty
		{
			get { return PRI_iQty; }
			set { PRI_iQty = value; }
		}

		public bool MinQtyFlag
		{
			get { return PRI_bMinQty; }
			set { PRI_bMinQty = value; }
		}

		public int MinQty
		{
			get { return PRI_iMinQty; }
			set { PRI_iMinQty = value; }
		}

		public bool MaxShowQtyFlag
		{
			get { return PRI_bMaxShowQty; }
			set { PRI_bMaxShowQty = value; }
		}

		public int MaxShowQty
		{
			get { return PRI_iMaxShowQty; }
			set { PRI_iMaxShowQty = value; }
		}

		public double Price
		{
			get { return PRI_dPrice; }
			set { PRI_dPrice = value; }
		}

		public double TriggerPrice
		{
			get { return PRI_dTriggerPrice; }
			set { PRI_dTriggerPrice = value; }
		}

		public string TriggerExchange
		{
			get { return PRI_sTriggerExchange; }
			set { PRI_sTriggerExchange = value; }
		}

		public string TriggerSymbol
		{
			get { return PRI_sTriggerSymbol; }
			set { PRI_sTriggerSymbol = value; }
		}

		public int TriggerPriceId
		{
			get { return PRI_iTriggerPriceId; }
			set { PRI_iTriggerPriceId = value; }
		}

		public PriceOperator TriggerCmpOperator
		{
			get { return PRI_eTriggerCmpOperator; }
			set { PRI_eTriggerCmpOperator = value; }
		}

		public string TradeRoute
		{
			get { return PRI_sTradeRoute; }
			set { PRI_sTradeRoute = value; }
		}

		public string RoutingInstructions
		{
			get { return PRI_sRoutingInstructions; }
			set { PRI_sRoutingInstructions = value; }
		}

		public string TradingAlgorithm
		{
			get { return PRI_sTradingAlgorithm; }
			set { PRI_sTradingAlgorithm = value; }
		}

		public string Tag
		{
			get { return PRI_sTag; }
			set { PRI_sTag = value; }
		}

		public string UserMsg
		{
			get { return PRI_sUserMsg; }
			set { PRI_sUserMsg = value; }
		}

		public string UserTag
		{
			get { return PRI_sUserTag; }
			set { PRI_sUserTag = value; }
		}

		public string ReleaseCommand
		{
			get { return PRI_sReleaseCommand; }
			set { PRI_sReleaseCommand = value; }
		}

		public bool ReleaseSsboeFlag
		{
			get { return PRI_bReleaseSsboe; }
			set { PRI_bReleaseSsboe = value; }
		}

		public bool ReleaseUsecsFlag
		{
			get { return PRI_bReleaseUsecs; }
			set { PRI_bReleaseUsecs = value; }
		}

		public int ReleaseSsboe
		{
			get { return PRI_iReleaseSsboe; }
			set { PRI_iReleaseSsboe = value; }
		}

		public int ReleaseUsecs
		{
			get { return PRI_iReleaseUsecs; }
			set { PRI_iReleaseUsecs = value; }
		}

		public bool CancelSsboeFlag
		{
			get { return PRI_bCancelSsboe; }
			set { PRI_bCancelSsboe = value; }
		}

		public int CancelSsboe
		{
			get { return PRI_iCancelSsboe; }
			set { PRI_iCancelSsboe = value; }
		}

		public bool CancelUsecsFlag
		{
			get { return PRI_bCancelUsecs; }
			set { PRI_bCancelUsecs = value; }
		}

		public int CancelUsecs
		{
			get { return PRI_iCancelUsecs; }
			set { PRI_iCancelUsecs = value; }
		}

		public bool CancelAfterFlag
		{
			get { return PRI_bCancelAfter; }
			set { PRI_bCancelAfter = value; }
		}

		public int CancelAfter
		{
			get { return PRI_iCancelAfter; }
			set { PRI_iCancelAfter = value; }
		}

		public object Context
		{
			get { return PRI_oContext; }
			set { PRI_oContext = value; }
		}

		/// <summary>
		/// Builds an empty order: no account, NaN prices, zero quantities and every release and
		/// cancel flag off.
		/// </summary>
		public OrderParams()
		{
			PRI_oAccount = null;
			PRI_sExchange = string.Empty;
			PRI_sSymbol = string.Empty;
			PRI_sBuySellType = string.Empty;
			PRI_sOrderType = string.Empty;
			PRI_sDuration = string.Empty;
			PRI_sEntryType = string.Empty;
			PRI_iQty = 0;
			PRI_bMinQty = false;
			PRI_iMinQty = 0;
			PRI_bMaxShowQty = false;
			PRI_iMaxShowQty = 0;
			PRI_dPrice = double.NaN;
			PRI_dTriggerPrice = double.NaN;
			PRI_sTriggerExchange = string.Empty;
			PRI_sTriggerSymbol = string.Empty;
			PRI_iTriggerPriceId = 0;
			PRI_eTriggerCmpOperator = PriceOperator.None;
			PRI_sTradeRoute = null;
			PRI_sRoutingInstructions = null;
			PRI_sReleaseCommand = string.Empty;
			PRI_bReleaseSsboe = false;
			PRI_iReleaseSsboe = 0;
			PRI_bReleaseUsecs = false;
			PRI_iReleaseUsecs = 0;
			PRI_bCancelSsboe = false;
			PRI_iCancelSsboe = 0;
			PRI_bCancelUsecs = false;
			PRI_iCancelUsecs = 0;
			PRI_bCancelAfter = false;
			PRI_iCancelAfter = 0;
			PRI_sTradingAlgorithm = string.Empty;
			PRI_sTag = string.Empty;
			PRI_sUserMsg = string.Empty;
			// PRI_sUserTag is not assigned here, so UserTag reads as the field default, null,
			// until set.
			PRI_oContext = null;
		}

		/// <summary>
		/// Market conversion: the order type comes from the constant, not the source, and both
		/// prices stay NaN.
		/// </summary>
		public OrderParams(MarketOrderParams oParamsIn)
		{
			// oParamsIn.Account is dereferenced, so a source with a null Account throws
			// NullReferenceException here.
			PRI_oAccount = new AccountInfo(oParamsIn.Account.FcmId, oParamsIn.Account.IbId, oParamsIn.Account.AccountId);
			PRI_sExchange = oParamsIn.Exchange;
			PRI_sSymbol = oParamsIn.Symbol;
			PRI_sBuySellType = oParamsIn.BuySellType;
			PRI_sOrderType = Constants.ORDER_TYPE_MARKET;
			PRI_sDuration = oParamsIn.Duration;
			PRI_sEntryType = oParamsIn.EntryType;
			PRI_iQty = oParamsIn.Qty;
			PRI_bMinQty = false;
			PRI_iMinQty = 0;
			PRI_bMaxShowQty = false;
			PRI_iMaxShowQty = 0;
			PRI_dPrice = double.NaN;
			PRI_dTriggerPrice = double.NaN;
			PRI_sTriggerExchange = string.Empty;
			PRI_sTriggerSymbol = string.Empty;
			PRI_iTriggerPriceId = 0;
			PRI_eTriggerCmpOperator = PriceOperator.None;
			PRI_sTradeRoute = oParamsIn.TradeRoute;
			PRI_sRoutingInstructions = oParamsIn.RoutingInstructions;
			PRI_sReleaseCommand = string.Empty;
			PRI_bReleaseSsboe = false;
			PRI_iReleaseSsboe = 0;
			PRI_bReleaseUsecs = false;
			PRI_iReleaseUsecs = 0;
			PRI_bCancelSsboe = false;
			PRI_iCancelSsboe = 0;
			PRI_bCancelUsecs = false;
			PRI_iCancelUsecs = 0;
			PRI_bCancelAfter = false;
			PRI_iCancelAfter = 0;
			PRI_sTradingAlgorithm = oParamsIn.TradingAlgorithm;
			PRI_sTag = oParamsIn.Tag;
			PRI_sUserMsg = oParamsIn.UserMsg;
			PRI_oContext = oParamsIn.Context;
		}

		/// <summary>
		/// Limit conversion: only Price is copied from the source; TriggerPrice stays NaN.
		/// </summary>
		public OrderParams(LimitOrderParams oParamsIn)
		{
			PRI_oAccount = new AccountInfo(oParamsIn.Account.FcmId, oParamsIn.Account.IbId, oParamsIn.Account.AccountId);
			PRI_sExchange = oParamsIn.Exchange;
			PRI_sSymbol = oParamsIn.Symbol;
			PRI_sBuySellType = oParamsIn.BuySellType;
			PRI_sOrderType = Constants.ORDER_TYPE_LIMIT;
			PRI_sDuration = oParamsIn.Duration;
			PRI_sEntryType = oParamsIn.EntryType;
			PRI_iQty = oParamsIn.Qty;
			PRI_bMinQty = false;
			PRI_iMinQty = 0;
			PRI_bMaxShowQty = false;
			PRI_iMaxShowQty = 0;
			PRI_dPrice = oParamsIn.Price;
			PRI_dTriggerPrice = double.NaN;
			PRI_sTriggerExchange = string.Empty;
			PRI_sTriggerSymbol = string.Empty;
			PRI_iTriggerPriceId = 0;
			PRI_eTriggerCmpOperator = PriceOperator.None;
			PRI_sTradeRoute = oParamsIn.TradeRoute;
			PRI_sRoutingInstructions = oParamsIn.RoutingInstructions;
			PRI_sReleaseCommand = string.Empty;
			PRI_bReleaseSsboe = false;
			PRI_iReleaseSsboe = 0;
			PRI_bReleaseUsecs = false;
			PRI_iReleaseUsecs = 0;
			PRI_bCancelSsboe = false;
			PRI_iCancelSsboe = 0;
			PRI_bCancelUsecs = false;
			PRI_iCancelUsecs = 0;
			PRI_bCancelAfter = false;
			PRI_iCancelAfter = 0;
			PRI_sTradingAlgorithm = oParamsIn.TradingAlgorithm;
			PRI_sTag = oParamsIn.Tag;
			PRI_sUserMsg = oParamsIn.UserMsg;
			PRI_oContext = oParamsIn.Context;
		}

		/// <summary>
		/// Stop-market conversion: TriggerPrice is copied and Price stays NaN, the reverse of the
		/// limit case.
		/// </summary>
		public OrderParams(StopMarketOrderParams oParamsIn)
		{
			PRI_oAccount = new AccountInfo(oParamsIn.Account.FcmId, oParamsIn.Account.IbId, oParamsIn.Account.AccountId);
			PRI_sExchange = oParamsIn.Exchange;
			PRI_sSymbol = oParamsIn.Symbol;
			PRI_sBuySellType = oParamsIn.BuySellType;
			PRI_sOrderType = Constants.ORDER_TYPE_STOP_MARKET;
			PRI_sDuration = oParamsIn.Duration;
			PRI_sEntryType = oParamsIn.EntryType;
			PRI_iQty = oParamsIn.Qty;
			PRI_bMinQty = false;
			PRI_iMinQty = 0;
			PRI_bMaxShowQty = false;
			PRI_iMaxShowQty = 0;
			PRI_dPrice = double.NaN;
			PRI_dTriggerPrice = oParamsIn.TriggerPrice;
			PRI_sTriggerExchange = string.Empty;
			PRI_sTriggerSymbol = string.Empty;
			PRI_iTriggerPriceId = 0;
			PRI_eTriggerCmpOperator = PriceOperator.None;
			PRI_sTradeRoute = oParamsIn.TradeRoute;
			PRI_sRoutingInstructions = oParamsIn.RoutingInstructions;
			PRI_sReleaseCommand = string.Empty;
			PRI_bReleaseSsboe = false;
			PRI_iReleaseSsboe = 0;
			PRI_bReleaseUsecs = false;
			PRI_iReleaseUsecs = 0;
			PRI_bCancelSsboe = false;
			PRI_iCancelSsboe = 0;
			PRI_bCancelUsecs = false;
			PRI_iCancelUsecs = 0;
			PRI_bCancelAfter = false;
			PRI_iCancelAfter = 0;
			PRI_sTradingAlgorithm = oParamsIn.TradingAlgorithm;
			PRI_sTag = oParamsIn.Tag;
			PRI_sUserMsg = oParamsIn.UserMsg;
			PRI_oContext = oParamsIn.Context;
		}

		/// <summary>
		/// Stop-limit conversion copies both Price and TriggerPrice.
		/// </summary>
		public OrderParams(StopLimitOrderParams oParamsIn)
		{
			PRI_oAccount = new AccountInfo(oParamsIn.Account.FcmId, oParamsIn.Account.IbId, oParamsIn.Account.AccountId);
			PRI_sExchange = oParamsIn.Exchange;
			PRI_sSymbol = oParamsIn.Symbol;
			PRI_sBuySellType = oParamsIn.BuySellType;
			PRI_sOrderType = Constants.ORDER_TYPE_STOP_LIMIT;
			PRI_sDuration = oParamsIn.Duration;
			PRI_sEntryType = oParamsIn.EntryType;
			PRI_iQty = oParamsIn.Qty;
			PRI_bMinQty = false;
			PRI_iMinQty = 0;
			PRI_bMaxShowQty = false;
			PRI_iMaxShowQty = 0;
			PRI_dPrice = oParamsIn.Price;
			PRI_dTriggerPrice = oParamsIn.TriggerPrice;
			// None of the converting constructors carry a trigger instrument, so trigger exchange
			// and symbol stay empty and the comparison operator stays None.
			PRI_sTriggerExchange = string.Empty;
			PRI_sTriggerSymbol = string.Empty;
			PRI_iTriggerPriceId = 0;
			PRI_eTriggerCmpOperator = PriceOperator.None;
			PRI_sTradeRoute = oParamsIn.TradeRoute;
			PRI_sRoutingInstructions = oParamsIn.RoutingInstructions;
			PRI_sReleaseCommand = string.Empty;
			PRI_bReleaseSsboe = false;
			PRI_iReleaseSsboe = 0;
			PRI_bReleaseUsecs = false;
			PRI_iReleaseUsecs = 0;
			PRI_bCancelSsboe = false;
			PRI_iCancelSsboe = 0;
			PRI_bCancelUsecs = false;
			PRI_iCancelUsecs = 0;
			PRI_bCancelAfter = false;
			PRI_iCancelAfter = 0;
			PRI_sTradingAlgorithm = oParamsIn.TradingAlgorithm;
			PRI_sTag = oParamsIn.Tag;
			PRI_sUserMsg = oParamsIn.UserMsg;
			PRI_oContext = oParamsIn.Context;
		}

		/// <summary>
		/// Full copy, including the order type and every flag and timing value that the converting
		/// constructors reset.
		/// </summary>
		public OrderParams(OrderParams oParamsIn)
		{
			PRI_oAccount = new AccountInfo(oParamsIn.Account.FcmId, oParamsIn.Account.IbId, oParamsIn.Account.AccountId);
			PRI_sExchange = oParamsIn.Exchange;
			PRI_sSymbol = oParamsIn.Symbol;
			PRI_sBuySellType = oParamsIn.BuySellType;
			PRI_sOrderType = oParamsIn.OrderType;
			PRI_sDuration = oParamsIn.Duration;
			PRI_sEntryType = oParamsIn.EntryType;
			PRI_iQty = oParamsIn.Qty;
			PRI_bMinQty = oParamsIn.MinQtyFlag;
			PRI_iMinQty = oParamsIn.MinQty;
			PRI_bMaxShowQty = oParamsIn.MaxShowQtyFlag;
			PRI_iMaxShowQty = oParamsIn.MaxShowQty;
			PRI_dPrice = oParamsIn.Price;
			PRI_dTriggerPrice = oParamsIn.TriggerPrice;
			PRI_sTriggerExchange = oParamsIn.TriggerExchange;
			PRI_sTriggerSymbol = oParamsIn.TriggerSymbol;
			PRI_iTriggerPriceId = oParamsIn.TriggerPriceId;
			PRI_eTriggerCmpOperator = oParamsIn.TriggerCmpOperator;
			PRI_sTradeRoute = oParamsIn.TradeRoute;
			PRI_sRoutingInstructions = oParamsIn.RoutingInstructions;
			PRI_sReleaseCommand = oParamsIn.ReleaseCommand;
			PRI_bReleaseSsboe = oParamsIn.ReleaseSsboeFlag;
			PRI_iReleaseSsboe = oParamsIn.ReleaseSsboe;
			PRI_bReleaseUsecs = oParamsIn.ReleaseUsecsFlag;
			PRI_iReleaseUsecs = oParamsIn.ReleaseUsecs;
			PRI_bCancelSsboe = oParamsIn.CancelSsboeFlag;
			PRI_iCancelSsboe = oParamsIn.CancelSsboe;
			PRI_bCancelUsecs = oParamsIn.CancelUsecsFlag;
			PRI_iCancelUsecs = oParamsIn.CancelUsecs;
			PRI_bCancelAfter = oParamsIn.CancelAfterFlag;
			PRI_iCancelAfter = oParamsIn.CancelAfter;
			PRI_sTradingAlgorithm = oParamsIn.TradingAlgorithm;
			PRI_sTag = oParamsIn.Tag;
			PRI_sUserMsg = oParamsIn.UserMsg;
			// UserTag is copied only by this constructor; the converting constructors leave it
			// null.
			PRI_sUserTag = oParamsIn.UserTag;
			PRI_oContext = oParamsIn.Context;
		}
	}

	/// <summary>
	/// Reject report; it adds the rejected size to the fields the base OrderReport reads.
	/// </summary>
	public class OrderRejectReport : OrderReport
	{
		private int PRI_iRejectedSize;

		public int RejectedSize
		{
			get { return PRI_iRejectedSize; }
			set { PRI_iRejectedSize = value; }
		}

		public OrderRejectReport()
		{
			PRI_iRejectedSize = 0;
		}

		/// <summary>
		/// Base fields are written first, then this class's section, so a dump reads from general
		/// to specific.
		/// </summary>
		public override void Dump(StringBuilder sb)
		{
			base.Dump(sb);
			sb.AppendFormat("    OrderRejectReport : \n");
			sb.AppendFormat("        Rejected Size : {0}\n", PRI_iRejectedSize);
		}

		/// <summary>
		/// Runs the base extraction, then replaces ReportId with field 10321 and reads the rejected
		/// size from field 10318.
		/// </summary>
		internal override void extract(REngine oEngine, com.prideren.zenberix.om.OMNM oNM, int iType, out PriceRefData oPrdOut, out PriceRefData oTriggerPrdOut)
		{
			PriceRefData oPrd = null;
			PriceRefData oTriggerPrd = null;
			// The out parameters are set to null first and get their values only after every step
			// returns. If an exception escapes, the caller's variables stay null, so
			// protectedNotify's catch takes its oPrd == null branch and looks the instrument up
			// again from the message.
			oPrdOut = null;
			oTriggerPrdOut = null;
			base.extract(oEngine, oNM, iType, out oPrd, out oTriggerPrd);
			// Assigned after base.extract so it overrides any ReportId the base set.
			ReportId = oNM.OMgetDataString(10321, 0);
			Utils.extractInt32(oNM, 10318, 0, 0, out PRI_iRejectedSize);
			oPrdOut = oPrd;
			oTriggerPrdOut = oTriggerPrd;
		}


	}
	/// <summary>
	/// Replay result for one account and date; the list of LineInfo entries is owned here and
	/// exposed only through Orders.
	/// </summary>
	public class OrderReplayInfo
	{
		/************************/
		/* OrderReplayInfo CTOR */
		/************************/
		public OrderReplayInfo()
		{
			// The list must exist before clearHandles runs, because clearHandles calls Clear on
			// it.
			PRI_oList = new List<LineInfo>();
			clearHandles();
		}


		/*****************/
		/* Other Methods */
		/*****************/
		internal void clearHandles()
		{
			// Resets every field and empties the list in place, keeping the same List instance.
			PRI_oAccount = null;
			PRI_sDate = string.Empty;
			PRI_oUserCtx = null;
			PRI_iRpCode = 0;
			PRI_oList.Clear();
		}

		/// <summary>
		/// Reads Account's ids directly, so Account must be set first; after the constructor or
		/// clearHandles it is null and this throws NullReferenceException.
		/// </summary>
		public void Dump(StringBuilder sb)
		{
			sb.AppendFormat(" OrderReplayInfo : ({0} total)\n", PRI_oList.Count);
			sb.AppendFormat("          Fcm ID : {0}\n", PRI_oAccount.FcmId);
			sb.AppendFormat("           IB ID : {0}\n", PRI_oAccount.IbId);
			sb.AppendFormat("      Account ID : {0}\n", PRI_oAccount.AccountId);
			sb.AppendFormat("            Date : {0}\n", PRI_sDate);
			sb.AppendFormat("         Context : {0}\n", PRI_oUserCtx);
			sb.AppendFormat("         Rp Code : {0}\n", PRI_iRpCode);
			// Each entry dumps after its own separator header, in list order.
			foreach (LineInfo oLine in PRI_oList)
			{
				sb.AppendFormat("\n OrderReplayInfo next order : \n");
				oLine.Dump(sb);
			}
		}

		/**************************/
		/* Private Data Members: */
		/**************************/
		private AccountInfo PRI_oAccount;
		private string PRI_sDate;
		private int PRI_iRpCode;
		private object PRI_oUserCtx;
		/// <summary>
		/// Created once in the constructor and never replaced, so wrappers returned by Orders keep
		/// pointing at it.
		/// </summary>
		private List<LineInfo> PRI_oList;

		/**************************/
		/* Public Data Members: */
		/**************************/
		public AccountInfo Account
		{
			get { return PRI_oAccount; }
			set { PRI_oAccount = value; }
		}

		public string Date
		{
			get { return PRI_sDate; }
			set { PRI_sDate = value; }
		}

		public Collection<LineInfo> Orders
		{
			// Collection<T> built from an IList wraps that list rather than copying it. Each call
			// returns a new wrapper, but changes made through any wrapper reach PRI_oList.
			get { return new Collection<LineInfo>(PRI_oList); }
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
	}
	/// <summary>
	/// Watch callback that sorts incoming order messages by kind and passes them to the engine,
	/// deferring any message whose price reference data is not yet known.
	/// </summary>
	internal class OrderReportWatchCb : BaseWatchCb
	{
		public OrderReportWatchCb(BaseConn oConn) : base(oConn)
		{
		}

		/// <summary>
		/// Quotes take their own path first; any other message is sent by its transaction string.
		/// Both paths turn a price-reference-data error into a deferred retry and rethrow every
		/// other OMException.
		/// </summary>
		override protected internal void protectedNotify(com.prideren.zenberix.om.OMNM oNM, int iType, com.prideren.zenberix.ose.WatchInfo oWatch, object oContext)
		{
			PriceRefData oPrd = null; //!< Root
			PriceRefData oTriggerPrd = null;
			int iTotNumRqsts = 0;
			int iTotNumPls = 0;
			// A count above zero in either field 10135 or field 10137 marks the message as a
			// quote, whatever field 20001 holds.
			iTotNumRqsts = oNM.OMgetFieldCount(10135);
			iTotNumPls = oNM.OMgetFieldCount(10137);
			if (iTotNumRqsts > 0 || iTotNumPls > 0) // REPORT_TYPE_QUOTE
			{ // Quote event
				QuoteReport oReport = new QuoteReport();
				try
				{
					// The callback runs only if extract returns normally; a failed extraction
					// never reaches invokeQuoteCb.
					oReport.extract(PRO_oEngine, oNM, iType);
					PRO_oEngine.invokeQuoteCb(oReport);
				}
				catch (com.prideren.zenberix.om.OMException e)
				{
					// Only the first error code is tested; any other OMException propagates to the
					// caller unchanged.
					int iError = e.OMgetFirstError();
					if (iError != com.prideren.zenberix.om.OMErrors.IDX_PRICE_REFDATA)
						throw;
					Dictionary<string, PriceRefData> oWaitRqList = new Dictionary<string, PriceRefData>();
					// Nothing in the quote path assigns oPrd, so this branch always runs and
					// resolves the instrument from exchange field 10101 and symbol field 10100.
					if (oPrd == null)
					{ // 'PriceRefData' was never resolved...
						string sEx = oNM.OMgetDataString(10101, 0);
						string sSym = oNM.OMgetDataString(10100, 0);
						// Both exchange and symbol must be non-empty; if either is missing, no
						// reference data is requested.
						if (!string.IsNullOrEmpty(sSym) && !string.IsNullOrEmpty(sEx))
							oPrd = PRO_oEngine.addPrd(sEx, sSym);
					}
					if (oPrd != null)
						oWaitRqList.Add(oPrd.PRO_sKey, oPrd);

					// With an empty wait list, nothing is requested and the return below drops the
					// message without a callback.
					if (oWaitRqList.Count > 0)
					{
						// Captures this callback, the message, its type, the watch and the
						// context, so the same message can be handled again once the requested
						// reference data arrives.
						OrderTreeElseCtx oRqContext = new OrderTreeElseCtx(this, oNM, iType, oWatch, oContext);
						PriceRefDataRqCtx oPriceRefDataRq = new PriceRefDataRqCtx(oRqContext, oWaitRqList);
						PRO_oEngine.priceRefData(oPriceRefDataRq);
					}
					// Returns in every case, so a deferred quote is not also handled by the
					// transaction-type code below.
					return;
				}
				return;
			}
			// Field 20001 carries the transaction type that picks the report class below.
			string sTran = oNM.OMgetDataString(20001, 0);
			if (string.IsNullOrEmpty(sTran))
			{
				// An empty or missing type ends processing silently, with no callback and no
				// error.
				return; // Possible invalid update
			}
			try
			{
				// The == between strings compares values, so each branch matches on text equal to
				// the constant.
				if (Constants.REPORT_TYPE_STATUS == sTran)
				{ // Status report
					OrderStatusReport oReport = new OrderStatusReport();
					oReport.extract(PRO_oEngine, oNM, iType, out oPrd, out oTriggerPrd);
					PRO_oEngine.invokeStatusReportCb(oReport);
				}
				else if (Constants.REPORT_TYPE_CANCEL == sTran)
				{ // Cancel report
					OrderCancelReport oReport = new OrderCancelReport();
					oReport.extract(PRO_oEngine, oNM, iType, out oPrd, out oTriggerPrd);
					PRO_oEngine.invokeCancelReportCb(oReport);
				}
				else if (Constants.REPORT_TYPE_FILL == sTran)
				{ // Fill report
					OrderFillReport oReport = new OrderFillReport();
					oReport.extract(PRO_oEngine, oNM, iType, out oPrd, out oTriggerPrd);
					PRO_oEngine.invokeFillReportCb(oReport);
				}
				else if (Constants.REPORT_TYPE_MODIFY == sTran)
				{ // Modify report
					OrderModifyReport oReport = new OrderModifyReport();
					oReport.extract(PRO_oEngine, oNM, iType, out oPrd, out oTriggerPrd);
					PRO_oEngine.invokeModifyReportCb(oReport);
				}
				else if (Constants.REPORT_TYPE_REJECT == sTran)
				{ // Reject report
					OrderRejectReport oReport = new OrderRejectReport();
					oReport.extract(PRO_oEngine, oNM, iType, out oPrd, out oTriggerPrd);
					PRO_oEngine.invokeRejectReportCb(oReport);
				}
				else if (Constants.REPORT_TYPE_NOT_CNCLLD == sTran)
				{ // NotCancelled report
					OrderNotCancelledReport oReport = new OrderNotCancelledReport();
					oReport.extract(PRO_oEngine, oNM, iType, out oPrd, out oTriggerPrd);
					PRO_oEngine.invokeNotCancelledReportCb(oReport);
				}
				else if (Constants.REPORT_TYPE_NOT_MODIFIED == sTran)
				{ // NotModified report
					OrderNotModifiedReport oReport = new OrderNotModifiedReport();
					oReport.extract(PRO_oEngine, oNM, iType, out oPrd, out oTriggerPrd);
					PRO_oEngine.invokeNotModifiedReportCb(oReport);
				}
				else if (Constants.REPORT_TYPE_TRIGGER == sTran)
				{ // Trigger report
					OrderTriggerReport oReport = new OrderTriggerReport();
					oReport.extract(PRO_oEngine, oNM, iType, out oPrd, out oTriggerPrd);
					PRO_oEngine.invokeTriggerReportCb(oReport);
				}
				else if (Constants.REPORT_TYPE_TRIGGER_PULLED == sTran)
				{ // Trigger pulled report
					OrderTriggerPulledReport oReport = new OrderTriggerPulledReport();
					oReport.extract(PRO_oEngine, oNM, iType, out oPrd, out oTriggerPrd);
					PRO_oEngine.invokeTriggerPulledReportCb(oReport);
				}
				else if (Constants.REPORT_TYPE_BUST == sTran)
				{ // Bust report
					OrderBustReport oReport = new OrderBustReport();
					oReport.extract(PRO_oEngine, oNM, iType, out oPrd, out oTriggerPrd);
					PRO_oEngine.invokeBustReportCb(oReport);
				}
				else if (Constants.REPORT_TYPE_TRADE_CORRECT == sTran)
				{ // TradeCorrect report
					OrderTradeCorrectReport oReport = new OrderTradeCorrectReport();
					oReport.extract(PRO_oEngine, oNM, iType, out oPrd, out oTriggerPrd);
					PRO_oEngine.invokeTradeCorrectReportCb(oReport);
				}
				else if (Constants.REPORT_TYPE_SOD == sTran || Constants.REPORT_TYPE_SOD_MODIFY == sTran)
				{ // SOD report
					// SOD and SOD-modify messages share one report type and one callback.
					SodReport oReport = new SodReport();
					try
					{
						oReport.extract(PRO_oEngine, oNM, out oPrd);
					}
					catch (com.prideren.zenberix.om.OMException e)
					{
						// Unlike the other checks, this one tests the last error. A
						// price-reference-data error is swallowed here, so the SOD callback still
						// runs with whatever extract filled in; any other error is rethrown to the
						// outer catch, which tests the first error instead.
						int iError = e.OMgetLastError();
						if (iError != com.prideren.zenberix.om.OMErrors.IDX_PRICE_REFDATA)
							throw;
					}
					PRO_oEngine.invokeSodUpdateCb(oReport);
				}
				else if (Constants.REPORT_TYPE_COMMISSION == sTran)
				{ // Commission report
					// Commission messages return without any callback.
					return; //!< Ignore
				}
				else
				{	// Unknown report type
					// Any unrecognised transaction type still reaches a callback, as a plain
					// OrderReport.
					OrderReport oReport = new OrderReport();
					oReport.extract(PRO_oEngine, oNM, iType, out oPrd, out oTriggerPrd);
					PRO_oEngine.invokeOtherReportCb(oReport);
				}
			}
			catch (com.prideren.zenberix.om.OMException e1)
			{
				// The same recovery as the quote path, but it also waits for the trigger
				// instrument.
				int iError = e1.OMgetFirstError();
				if (iError == com.prideren.zenberix.om.OMErrors.IDX_PRICE_REFDATA)
				{
					Dictionary<string, PriceRefData> oWaitRqList = new Dictionary<string, PriceRefData>();
					// oPrd is still null when extract threw, because the report classes set their
					// out values only on success.
					if (oPrd == null)
					{ // 'PriceRefData' was never resolved...
						string sEx = oNM.OMgetDataString(10101, 0);
						string sSym = oNM.OMgetDataString(10100, 0);
						if (!string.IsNullOrEmpty(sSym) && !string.IsNullOrEmpty(sEx))
							oPrd = PRO_oEngine.addPrd(sEx, sSym);
					}
					if (oPrd != null)
						oWaitRqList.Add(oPrd.PRO_sKey, oPrd);
					// Trigger reference data comes from the trigger exchange (54452) and symbol
					// (54451), so a stop order on another instrument waits for both instruments.
					if (oTriggerPrd == null)
					{ // 'TriggerPriceRefData' was never resolved...
						string sEx = oNM.OMgetDataString(54452, 0);
						string sSym = oNM.OMgetDataString(54451, 0);
						if (!string.IsNullOrEmpty(sSym) && !string.IsNullOrEmpty(sEx))
							oTriggerPrd = PRO_oEngine.addPrd(sEx, sSym);
					}
					if (oTriggerPrd != null)
						oWaitRqList[oTriggerPrd.PRO_sKey] = oTriggerPrd;
					// Only requests that actually have an instrument are sent; with neither
					// instrument resolved, the message is dropped.
					if (oWaitRqList.Count > 0)
					{
						OrderTreeElseCtx oRqContext = new OrderTreeElseCtx(this, oNM, iType, oWatch, oContext);
						PriceRefDataRqCtx oPriceRefDataRq = new PriceRefDataRqCtx(oRqContext, oWaitRqList);
						PRO_oEngine.priceRefData(oPriceRefDataRq);
					}
					// The deferred message is handled later through oRqContext, so this call ends
					// here without a callback.
					return;
				} // else rethrow...
				// Any other OM error propagates to the caller.
				throw;
			}
		}
	} // class
	/// <summary>
	/// Status report; it adds the confirmed size to the base OrderReport fields.
	/// </summary>
	public class OrderStatusReport : OrderReport
	{
		private int PRI_iConfirmedSize;

		public int ConfirmedSize
		{
			get { return PRI_iConfirmedSize; }
			set { PRI_iConfirmedSize = value; }
		}

		public OrderStatusReport()
		{
			PRI_iConfirmedSize = 0;
		}

		public override void Dump(StringBuilder sb)
		{
			base.Dump(sb);
			sb.AppendFormat("    OrderStatusReport : \n");
			sb.AppendFormat("       Confirmed Size : {0}\n", PRI_iConfirmedSize);
		}

		/// <summary>
		/// Same pattern as the reject report, reading ReportId from field 10330 and the confirmed
		/// size from field 10329. The out values are set only after all reads succeed.
		/// </summary>
		internal override void extract(REngine oEngine, com.prideren.zenberix.om.OMNM oNM, int iType, out PriceRefData oPrdOut, out PriceRefData oTriggerPrdOut)
		{
			PriceRefData oPrd = null;
			PriceRefData oTriggerPrd = null;
			oPrdOut = null;
			oTriggerPrdOut = null;
			base.extract(oEngine, oNM, iType, out oPrd, out oTriggerPrd);
			ReportId = oNM.OMgetDataString(10330, 0);
			Utils.extractInt32(oNM, 10329, 0, 0, out PRI_iConfirmedSize);
			oPrdOut = oPrd;
			oTriggerPrdOut = oTriggerPrd;
		}


	}
}
