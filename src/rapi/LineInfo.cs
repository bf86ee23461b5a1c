/*
 * Holds a snapshot of one order line and fills it either from an OMNM order-tree notification or
 * from an OrderFailureReport. The notification path, extract(REngine, OMNM, int), resolves
 * PriceRefData for the order and trigger instruments through the engine. It multiplies each raw
 * price by that instrument's FtoqPrice. While that reference data is still pending it throws
 * IDX_PRICE_REFDATA so the caller can request it. The report path copies the report's values and
 * marks the line complete with a failure completion reason. Dump writes every property as a
 * labelled text block into a StringBuilder.
 */
using System;
using System.Text;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
  /// <summary>
  /// Mutable data holder. Every property is a bare accessor over a private field, so no value is
  /// checked or converted when it is set.
  /// </summary>
  public class LineInfo
  {
    /// <summary>
    /// Integer quantities, ids, codes and Ssboe/Usecs pairs. The constructor or the C# default
    /// leaves each at 0 until an extract call writes it.
    /// </summary>
    int    PRI_iCancelled;
    int    PRI_iCancelAfter;
    int    PRI_iCancelPendingSize;
    int    PRI_iCancelSsboe;
    int    PRI_iCancelUsecs;
    int    PRI_iFilled;
    int    PRI_iGatewayBufferBytesBehind;
    int    PRI_iGatewaySsboe;
    int    PRI_iGatewayUsecs;
    int    PRI_iMaxShowQty;
    int    PRI_iMinQty;
    int    PRI_iModifyPendingSize;
    int    PRI_iQuantityToFill;
    int    PRI_iReleasePendingSize;
    int    PRI_iReleaseSsboe;
    int    PRI_iReleaseUsecs;
    int    PRI_iRpCode;
    int    PRI_iSsboe;
    /// <summary>
    /// Starts as PriceOperator.None. The notification path sets it from the trigger operator string
    /// through Utils.convertToPriceOperator.
    /// </summary>
    PriceOperator PRI_eTriggerCmpOperator;
    int    PRI_iTrailByPriceId;
    int    PRI_iTrailByTicks;
    int    PRI_iTriggerPriceId;
    int    PRI_iUnfilled;
    int    PRI_iUsecs;

    /// <summary>
    /// Built by the notification path only after the IB id, FCM id and account id are all
    /// non-empty. The report path copies the report's instance.
    /// </summary>
    AccountInfo PRI_oAccount;

    string PRI_sOrderNum;
    string PRI_sOriginalOrderNum;
    string PRI_sInitialSequenceNumber;
    string PRI_sCurrentSequenceNumber;
    string PRI_sOmnibusAccount;
    string PRI_sBracketType;
    string PRI_sBuySellType;
    string PRI_sCompletionReason;
    string PRI_sEntryType;
    string PRI_sExchange;
    string PRI_sExchOrdId;
    string PRI_sOrderDuration;
    string PRI_sOrderOperationType;
    string PRI_sOrderType;
    string PRI_sReleaseCommand;
    string PRI_sRoutingInstructions;
    string PRI_sStatus;
    string PRI_sSymbol;
    string PRI_sTag;
    string PRI_sText;
    string PRI_sTradeRoute;
    string PRI_sTradingAlgorithm;
    string PRI_sTriggerExchange;
    string PRI_sTriggerSymbol;
    string PRI_sUser;
    string PRI_sUserMsg;
    string PRI_sUserTag;

    /// <summary>
    /// Prices start as NaN. The notification path stores them already multiplied by the
    /// instrument's FtoqPrice, not as the raw values read from the notification.
    /// </summary>
    double PRI_dAvgFillPrice;
    double PRI_dPriceToFill;
    double PRI_dTriggerPrice;

    /// <summary>
    /// Opaque caller object exposed as Context. It is taken from the engine or the failure report,
    /// never from the notification fields.
    /// </summary>
    object PRI_oUserCtx;

    /// <summary>
    /// Records whether the data came as an image, an update or history. It stays Undefined for any
    /// other notification type.
    /// </summary>
    CallbackType PRI_eCallbackType;

    #region props
    /// <summary>
    /// Plain get/set wrappers with no side effects. The notification extract writes the backing
    /// fields directly, while the report extract and Dump go through these properties.
    /// </summary>
    public int Cancelled
    {
      get
      {
        return PRI_iCancelled;
      }
      set
      {
        PRI_iCancelled = value;
      }
    }

    public int CancelAfter
    {
      get
      {
        return PRI_iCancelAfter;
      }
      set
      {
        PRI_iCancelAfter = value;
      }
    }

    public int CancelSsboe
    {
      get
      {
        return PRI_iCancelSsboe;
      }
      set
      {
        PRI_iCancelSsboe = value;
      }
    }

    public int CancelUsecs
    {
      get
      {
        return PRI_iCancelUsecs;
      }
      set
      {
        PRI_iCancelUsecs = value;
      }
    }

    public int CancelPendingSize
    {
      get
      {
        return PRI_iCancelPendingSize;
      }
      set
      {
        PRI_iCancelPendingSize = value;
      }
    }

    public int Filled
    {
      get
      {
        return PRI_iFilled;
      }
      set
      {
        PRI_iFilled = value;
      }
    }

    public int GatewayBufferBytesBehind
    {
      get
      {
        return PRI_iGatewayBufferBytesBehind;
      }
      set
      {
        PRI_iGatewayBufferBytesBehind = value;
      }
    }

    public int GatewaySsboe
    {
      get
      {
        return PRI_iGatewaySsboe;
      }
      set
      {
        PRI_iGatewaySsboe = value;
      }
    }

    public int GatewayUsecs
    {
      get
      {
        return PRI_iGatewayUsecs;
      }
      set
      {
        PRI_iGatewayUsecs = value;
      }
    }

    public int MaxShowQty
    {
      get
      {
        return PRI_iMaxShowQty;
      }
      set
      {
        PRI_iMaxShowQty = value;
      }
    }

    public int MinQty
    {
      get
      {
        return PRI_iMinQty;
      }
      set
      {
        PRI_iMinQty = value;
      }
    }

    public int ModifyPendingSize
    {
      get
      {
        return PRI_iModifyPendingSize;
      }
      set
      {
        PRI_iModifyPendingSize = value;
      }
    }

    public int QuantityToFill
    {
      get
      {
        return PRI_iQuantityToFill;
      }
      set
      {
        PRI_iQuantityToFill = value;
      }
    }

    public int ReleasePendingSize
    {
      get
      {
        return PRI_iReleasePendingSize;
      }
      set
      {
        PRI_iReleasePendingSize = value;
      }
    }

    public int ReleaseSsboe
    {
      get
      {
        return PRI_iReleaseSsboe;
      }
      set
      {
        PRI_iReleaseSsboe = value;
      }
    }

    public int ReleaseUsecs
    {
      get
      {
        return PRI_iReleaseUsecs;
      }
      set
      {
        PRI_iReleaseUsecs = value;
      }
    }

    public int RpCode
    {
      get
      {
        return PRI_iRpCode;
      }
      set
      {
        PRI_iRpCode = value;
      }
    }

    public int Ssboe
    {
      get
      {
        return PRI_iSsboe;
      }
      set
      {
        PRI_iSsboe = value;
      }
    }

    public int TrailByTicks
    {
      get
      {
        return PRI_iTrailByTicks;
      }
      set
      {
        PRI_iTrailByTicks = value;
      }
    }

    public int TrailByPriceId
    {
      get
      {
        return PRI_iTrailByPriceId;
      }
      set
      {
        PRI_iTrailByPriceId = value;
      }
    }

    public PriceOperator TriggerCmpOperator
    {
      get
      {
        return PRI_eTriggerCmpOperator;
      }
      set
      {
        PRI_eTriggerCmpOperator = value;
      }
    }

    public int TriggerPriceId
    {
      get
      {
        return PRI_iTriggerPriceId;
      }
      set
      {
        PRI_iTriggerPriceId = value;
      }
    }

    public int Unfilled
    {
      get
      {
        return PRI_iUnfilled;
      }
      set
      {
        PRI_iUnfilled = value;
      }
    }

    public int Usecs
    {
      get
      {
        return PRI_iUsecs;
      }
      set
      {
        PRI_iUsecs = value;
      }
    }

    public AccountInfo Account
    {
      get
      {
        return PRI_oAccount;
      }
      set
      {
        PRI_oAccount = value;
      }
    }

    public string OrderNum
    {
      get
      {
        return PRI_sOrderNum;
      }
      set
      {
        PRI_sOrderNum = value;
      }
    }

    public string OriginalOrderNum
    {
      get
      {
        return PRI_sOriginalOrderNum;
      }
      set
      {
        PRI_sOriginalOrderNum = value;
      }
    }

    public string InitialSequenceNumber
    {
      get
      {
        return PRI_sInitialSequenceNumber;
      }
      set
      {
        PRI_sInitialSequenceNumber = value;
      }
    }

    public string CurrentSequenceNumber
    {
      get
      {
        return PRI_sCurrentSequenceNumber;
      }
      set
      {
        PRI_sCurrentSequenceNumber = value;
      }
    }

    public string OmnibusAccount
    {
      get
      {
        return PRI_sOmnibusAccount;
      }
      set
      {
        PRI_sOmnibusAccount = value;
      }
    }

    public string BracketType
    {
      get
      {
        return PRI_sBracketType;
      }
      set
      {
        PRI_sBracketType = value;
      }
    }

    public string BuySellType
    {
      get
      {
        return PRI_sBuySellType;
      }
      set
      {
        PRI_sBuySellType = value;
      }
    }

    public string CompletionReason
    {
      get
      {
        return PRI_sCompletionReason;
      }
      set
      {
        PRI_sCompletionReason = value;
      }
    }

    public string EntryType
    {
      get
      {
        return PRI_sEntryType;
      }
      set
      {
        PRI_sEntryType = value;
      }
    }

    public string Exchange
    {
      get
      {
        return PRI_sExchange;
      }
      set
      {
        PRI_sExchange = value;
      }
    }

    public string ExchOrdId
    {
      get
      {
        return PRI_sExchOrdId;
      }
      set
      {
        PRI_sExchOrdId = value;
      }
    }

    public string OrderDuration
    {
      get
      {
        return PRI_sOrderDuration;
      }
      set
      {
        PRI_sOrderDuration = value;
      }
    }

    public string OrderOperationType
    {
      get
      {
        return PRI_sOrderOperationType;
      }
      set
      {
        PRI_sOrderOperationType = value;
      }
    }

    public string OrderType
    {
      get
      {
        return PRI_sOrderType;
      }
      set
      {
        PRI_sOrderType = value;
      }
    }

    public string ReleaseCommand
    {
      get
      {
        return PRI_sReleaseCommand;
      }
      set
      {
        PRI_sReleaseCommand = value;
      }
    }

    public string RoutingInstructions
    {
      get
      {
        return PRI_sRoutingInstructions;
      }
      set
      {
        PRI_sRoutingInstructions = value;
      }
    }

    public string Status
    {
      get
      {
        return PRI_sStatus;
      }
      set
      {
        PRI_sStatus = value;
      }
    }

    public string Symbol
    {
      get
      {
        return PRI_sSymbol;
      }
      set
      {
        PRI_sSymbol = value;
      }
    }

    public string Tag
    {
      get
      {
        return PRI_sTag;
      }
      set
      {
        PRI_sTag = value;
      }
    }

    public string Text
    {
      get
      {
        return PRI_sText;
      }
      set
      {
        PRI_sText = value;
      }
    }

    public string TradeRoute
    {
      get
      {
        return PRI_sTradeRoute;
      }
      set
      {
        PRI_sTradeRoute = value;
      }
    }

    public string TradingAlgorithm
    {
      get
      {
        return PRI_sTradingAlgorithm;
      }
      set
      {
        PRI_sTradingAlgorithm = value;
      }
    }

    public string TriggerExchange
    {
      get
      {
        return PRI_sTriggerExchange;
      }
      set
      {
        PRI_sTriggerExchange = value;
      }
    }

    public string TriggerSymbol
    {
      get
      {
        return PRI_sTriggerSymbol;
      }
      set
      {
        PRI_sTriggerSymbol = value;
      }
    }

    public string User
    {
      get
      {
        return PRI_sUser;
      }
      set
      {
        PRI_sUser = value;
      }
    }

    public string UserMsg
    {
      get
      {
        return PRI_sUserMsg;
      }
      set
      {
        PRI_sUserMsg = value;
      }
    }

    public string UserTag
    {
      get
      {
        return PRI_sUserTag;
      }
      set
      {
        PRI_sUserTag = value;
      }
    }

    public double AvgFillPrice
    {
      get
      {
        return PRI_dAvgFillPrice;
      }
      set
      {
        PRI_dAvgFillPrice = value;
      }
    }

    public double PriceToFill
    {
      get
      {
        return PRI_dPriceToFill;
      }
      set
      {
        PRI_dPriceToFill = value;
      }
    }

    public double TriggerPrice
    {
      get
      {
        return PRI_dTriggerPrice;
      }
      set
      {
        PRI_dTriggerPrice = value;
      }
    }

    public object Context
    {
      get
      {
        return PRI_oUserCtx;
      }
      set
      {
        PRI_oUserCtx = value;
      }
    }

    public CallbackType CallbackType
    {
      get
      {
        return PRI_eCallbackType;
      }
      set
      {
        PRI_eCallbackType = value;
      }
    }
    #endregion props

    /// <summary>
    /// Sets all three prices to NaN so an unset price can be told apart from a real 0.0. Only
    /// TradingAlgorithm starts as an empty string; the other strings start as null. Fields not
    /// assigned here, such as CancelAfter, OriginalOrderNum, ExchOrdId or the gateway timestamp
    /// pair, keep the C# default of 0 or null.
    /// </summary>
    public LineInfo()
    {
      PRI_iCancelled                 = 0;
      PRI_iCancelPendingSize         = 0;
      PRI_iFilled                    = 0;
      PRI_iMaxShowQty                = 0;
      PRI_iMinQty                    = 0;
      PRI_iModifyPendingSize         = 0;
      PRI_iQuantityToFill            = 0;
      PRI_iReleasePendingSize        = 0;
      PRI_iReleaseSsboe              = 0;
      PRI_iReleaseUsecs              = 0;
      PRI_iRpCode                    = 0;
      PRI_iSsboe                     = 0;
      PRI_eTriggerCmpOperator        = PriceOperator.None;
      PRI_iTriggerPriceId            = 0;
      PRI_iUnfilled                  = 0;
      PRI_iUsecs                     = 0;

      PRI_oAccount                   = null;
      PRI_sOrderNum                  = null;
      PRI_sInitialSequenceNumber     = null;
      PRI_sCurrentSequenceNumber     = null;
      PRI_sOmnibusAccount            = null;
      PRI_sBuySellType               = null;
      PRI_sCompletionReason          = null;
      PRI_sEntryType                 = null;
      PRI_sExchange                  = null;
      PRI_sOrderDuration             = null;
      PRI_sOrderType                 = null;
      PRI_sReleaseCommand            = null;
      PRI_sRoutingInstructions       = null;
      PRI_sStatus                    = null;
      PRI_sSymbol                    = null;
      PRI_sTag                       = null;
      PRI_sText                      = null;
      PRI_sTradeRoute                = null;
      PRI_sTradingAlgorithm          = string.Empty;
      PRI_sTriggerExchange           = null;
      PRI_sTriggerSymbol             = null;
      PRI_sUser                      = null;
      PRI_sUserMsg                   = null;
      PRI_sUserTag                   = null;

      PRI_dAvgFillPrice              = Double.NaN;
      PRI_dPriceToFill               = Double.NaN;
      PRI_dTriggerPrice              = Double.NaN;

      PRI_oUserCtx                   = null;

      PRI_eCallbackType              = CallbackType.Undefined;
    }

    /// <summary>
    /// Appends one labelled line per property to sb without clearing it first. Labels are
    /// right-aligned so the colons line up, and each line ends in "\n". The values come from the
    /// properties, so a report-filled or notification-filled line prints the same way.
    /// </summary>
    public void Dump(StringBuilder sb)
    {
      sb.AppendFormat("                LineInfo : \n");
      // The first three rows read through Account, so Account must already be set by one of the
      // extract overloads before Dump is called.
      sb.AppendFormat("                  FCM ID : {0}\n", Account.FcmId);
      sb.AppendFormat("                   IB ID : {0}\n", Account.IbId);
      sb.AppendFormat("              Account ID : {0}\n", Account.AccountId);
      sb.AppendFormat("                  Symbol : {0}\n", Symbol);
      sb.AppendFormat("                Exchange : {0}\n", Exchange);
      sb.AppendFormat("            Order Number : {0}\n", OrderNum);
      sb.AppendFormat("   Original Order Number : {0}\n", OriginalOrderNum);
      sb.AppendFormat("    Init Sequence Number : {0}\n", InitialSequenceNumber);
      sb.AppendFormat("     Cur Sequence Number : {0}\n", CurrentSequenceNumber);
      sb.AppendFormat("         Omnibus Account : {0}\n", OmnibusAccount);
      sb.AppendFormat("             Exch Ord Id : {0}\n", ExchOrdId);
      sb.AppendFormat("           Price To Fill : {0}\n", PriceToFill);
      sb.AppendFormat("          Avg Fill Price : {0}\n", AvgFillPrice);
      sb.AppendFormat("           Trigger Price : {0}\n", TriggerPrice);
      sb.AppendFormat("        Quantity To Fill : {0}\n", QuantityToFill);
      sb.AppendFormat("        Minimum Quantity : {0}\n", MinQty);
      sb.AppendFormat("       Max Show Quantity : {0}\n", MaxShowQty);
      sb.AppendFormat("                  Filled : {0}\n", Filled);
      sb.AppendFormat("                Unfilled : {0}\n", Unfilled);
      sb.AppendFormat("               Cancelled : {0}\n", Cancelled);
      sb.AppendFormat("     Cancel Pending Size : {0}\n", CancelPendingSize);
      sb.AppendFormat("     Modify Pending Size : {0}\n", ModifyPendingSize);
      sb.AppendFormat("    Release Pending Size : {0}\n", ReleasePendingSize);
      sb.AppendFormat("              Order Type : {0}\n", OrderType);
      sb.AppendFormat("           Buy Sell Type : {0}\n", BuySellType);
      sb.AppendFormat("          Order Duration : {0}\n", OrderDuration);
      sb.AppendFormat("    Order Operation Type : {0}\n", OrderOperationType);
      sb.AppendFormat("            Bracket Type : {0}\n", BracketType);
      sb.AppendFormat("              Entry Type : {0}\n", EntryType);
      sb.AppendFormat("         Release Command : {0}\n", ReleaseCommand);
      sb.AppendFormat("           Release Ssboe : {0}\n", ReleaseSsboe);
      sb.AppendFormat("           Release Usecs : {0}\n", ReleaseUsecs);
      sb.AppendFormat("            Cancel Ssboe : {0}\n", CancelSsboe);
      sb.AppendFormat("            Cancel Usecs : {0}\n", CancelUsecs);
      sb.AppendFormat("            Cancel After : {0}\n", CancelAfter);
      sb.AppendFormat("    Routing Instructions : {0}\n", RoutingInstructions);
      sb.AppendFormat("             Trade Route : {0}\n", TradeRoute);
      sb.AppendFormat("       Trading Algorithm : {0}\n", TradingAlgorithm);
      sb.AppendFormat("          Trail By Ticks : {0}\n", TrailByTicks);
      sb.AppendFormat("       Trail By Price ID : {0}\n", TrailByPriceId);
      sb.AppendFormat("        Trigger Exchange : {0}\n", TriggerExchange);
      sb.AppendFormat("          Trigger Symbol : {0}\n", TriggerSymbol);
      sb.AppendFormat("        Trigger Price ID : {0}\n", TriggerPriceId);
      sb.AppendFormat("    Trigger Cmp Operator : {0}\n", TriggerCmpOperator);
      sb.AppendFormat("            Order Status : {0}\n", Status);
      sb.AppendFormat("       Completion Reason : {0}\n", CompletionReason);
      sb.AppendFormat("                    Text : {0}\n", Text);
      sb.AppendFormat("                     Tag : {0}\n", Tag);
      sb.AppendFormat("                User Tag : {0}\n", UserTag);
      sb.AppendFormat("                User Msg : {0}\n", UserMsg);
      sb.AppendFormat("                 Context : {0}\n", Context);
      sb.AppendFormat("                    User : {0}\n", User);
      sb.AppendFormat("           Callback Type : {0}\n", CallbackType);
      sb.AppendFormat("Gtwy Buffer Bytes Behind : {0}\n", GatewayBufferBytesBehind);
      // The microsecond part is zero-padded to six digits. For example, GatewaySsboe 100 with
      // GatewayUsecs 42 prints as "100.000042", not "100.42".
      sb.AppendFormat("       Gateway Timestamp : {0}.{1:000000}\n", GatewaySsboe, GatewayUsecs);
      sb.AppendFormat("               Timestamp : {0}.{1:000000}\n", Ssboe, Usecs);
      sb.AppendFormat("                 Rp Code : {0}\n", RpCode);
    }

    /// <summary>
    /// Fills this line from an order-tree notification, reading every value at index 0 of oNM. It
    /// throws OMException with IDX_PRICE_REFDATA when a needed FtoqPrice is NaN and its request is
    /// RqNone or RqSent. It throws code 31 for price data it cannot scale. Fields written before a
    /// throw keep their new values. iType only decides CallbackType.
    /// </summary>
    internal void extract(REngine oEngine, OMNM oNM, int iType)
    {
      PriceRefData oPrd  = null;
      PriceRefData oTrigPrd = null;

      string sPrdKey = null;
      string sPrdTrigKey = null;
      string sTemp   = null;
      string sIbId   = null;
      string sFcmId  = null;
      string sAcctId = null;

      // Only a price that is not NaN after extractDouble is scaled and stored. A NaN price leaves
      // its field at the value it already had.
      double dPriceToFill = double.NaN;
      double dTriggerPrice = double.NaN;
      double dAvgFillPrice = double.NaN;

      // bNeedPrdForPs says the order instrument's FtoqPrice is needed; bNeedPrdForTriggerPs says
      // the trigger instrument's FtoqPrice is needed.
      bool bNeedPrdForPs       = false;
      bool bNeedPrdForTriggerPs = false;

      // IB id, FCM id and account id must all be non-empty. If any one is missing the method
      // returns without an exception and leaves Account and every other field untouched.
      sIbId = oNM.OMgetDataString(Consts.ORDER_TREE_IB_ID, 0);
      if (String.IsNullOrEmpty(sIbId))
      {
        return;
      }
      sFcmId = oNM.OMgetDataString(Consts.ORDER_TREE_FCM_ID, 0);
      if (String.IsNullOrEmpty(sFcmId))
      {
        return;
      }
      sAcctId = oNM.OMgetDataString(Consts.ORDER_TREE_USER_ACCOUNT, 0);
      if (String.IsNullOrEmpty(sAcctId))
      {
        return;
      }
      // AccountInfo takes the FCM id first and the IB id second, the reverse of the order in which
      // they are read above.
      PRI_oAccount = new AccountInfo(sFcmId, sIbId, sAcctId);

      PRI_sOrderNum              = oNM.OMgetDataString(Consts.ORDER_TREE_EX_ORD_ID, 0);
      PRI_sOriginalOrderNum      = oNM.OMgetDataString(Consts.ORDER_TREE_INITIAL_ORD_ID, 0);
      PRI_sInitialSequenceNumber = oNM.OMgetDataString(Consts.ORDER_TREE_ORD_INIT_SEQNO, 0);
      PRI_sCurrentSequenceNumber = oNM.OMgetDataString(Consts.ORDER_TREE_ORD_UPDT_SEQNO, 0);
      PRI_sOmnibusAccount        = oNM.OMgetDataString(57002, 0);
      PRI_sExchOrdId             = oNM.OMgetDataString(Consts.ORDER_TREE_IBROKER_ID, 0);
      PRI_sExchange              = oNM.OMgetDataString(Consts.ORDER_TREE_EXCHANGE, 0);
      PRI_sSymbol                = oNM.OMgetDataString(Consts.ORDER_TREE_INSTR_ID, 0);
      // The order instrument's PriceRefData is looked up by Utils.getHash of exchange and symbol,
      // and created through the engine when absent. This only happens when both strings are
      // non-empty; otherwise oPrd stays null.
      if (!string.IsNullOrEmpty(PRI_sExchange) && !string.IsNullOrEmpty(PRI_sSymbol))
      {
        sPrdKey = Utils.getHash(PRI_sExchange, PRI_sSymbol);
        if (!oEngine.TryGetPrd(sPrdKey, out oPrd))
        {
          oPrd = oEngine.addPrd(PRI_sExchange, PRI_sSymbol);
        }
      }
      PRI_sTriggerExchange = oNM.OMgetDataString(Consts.ORDER_TREE_TRIG_EXCHANGE, 0);
      PRI_sTriggerSymbol   = oNM.OMgetDataString(Consts.ORDER_TREE_TRIG_INSTR_ID, 0);
      // Same lookup-or-add for the trigger instrument, keyed by trigger exchange and trigger
      // symbol. oTrigPrd stays null unless both are present.
      if (!string.IsNullOrEmpty(PRI_sTriggerExchange) && !string.IsNullOrEmpty(PRI_sTriggerSymbol))
      {
        sPrdTrigKey = Utils.getHash(PRI_sTriggerExchange, PRI_sTriggerSymbol);
        if (!oEngine.TryGetPrd(sPrdTrigKey, out oTrigPrd))
        {
          oTrigPrd = oEngine.addPrd(PRI_sTriggerExchange, PRI_sTriggerSymbol);
        }
      }
      Utils.extractDouble(oNM, Consts.ORDER_TREE_ORD_PRICE_1, 0, out dPriceToFill);
      Utils.extractDouble(oNM, Consts.ORDER_TREE_ORD_TRIG_PRICE, 0, out dTriggerPrice);
      Utils.extractDouble(oNM, Consts.ORDER_TREE_ORD_PRICE_2, 0, out dAvgFillPrice);
      // The price to fill and the average fill price are always scaled by the order instrument, so
      // either one being present requires oPrd.
      if (!double.IsNaN(dPriceToFill) || !double.IsNaN(dAvgFillPrice))
      {
        bNeedPrdForPs = true;
      }
      // A trigger price uses the trigger instrument's scale when both the trigger exchange and
      // symbol are given. It uses the order instrument's scale when neither is given. It is
      // rejected with code 31 when only one of the two is present.
      if (!double.IsNaN(dTriggerPrice))
      {
        if (!string.IsNullOrEmpty(PRI_sTriggerExchange) && !string.IsNullOrEmpty(PRI_sTriggerSymbol))
        {
          bNeedPrdForTriggerPs = true;
        }
        else if (string.IsNullOrEmpty(PRI_sTriggerExchange) && string.IsNullOrEmpty(PRI_sTriggerSymbol))
        {
          bNeedPrdForPs = true;
        }
        else
        {
          throw OMErrors.OMcreate(31, this, "extract");
        }
      }
      // A price with no instrument to scale it by is invalid data.
      if (bNeedPrdForPs && oPrd == null)
      {
        throw OMErrors.OMcreate(31, this, "extract");
      }
      // A NaN FtoqPrice means the scale is not known yet. RqNone and RqSent are treated as still
      // obtainable and reported as IDX_PRICE_REFDATA, which the watch callback answers by
      // requesting reference data. Any other request state is reported as code 31.
      if (bNeedPrdForPs && oPrd != null && double.IsNaN(oPrd.FtoqPrice))
      {
        if ((oPrd.PRO_eRqState == RqState.RqNone) || (oPrd.PRO_eRqState == RqState.RqSent))
        {
          throw OMErrors.OMcreate(OMErrors.IDX_PRICE_REFDATA, this, "extract");
        }
        else
        {
          throw OMErrors.OMcreate(31, this, "extract");
        }
      }
      // Same rule as the block above, applied to the trigger instrument's PriceRefData when the
      // trigger price is scaled by it.
      if (bNeedPrdForTriggerPs && oTrigPrd != null && double.IsNaN(oTrigPrd.FtoqPrice))
      {
        if ((oTrigPrd.PRO_eRqState == RqState.RqNone) || (oTrigPrd.PRO_eRqState == RqState.RqSent))
        {
          throw OMErrors.OMcreate(OMErrors.IDX_PRICE_REFDATA, this, "extract");
        }
        else
        {
          throw OMErrors.OMcreate(31, this, "extract");
        }
      }
      // The raw price is multiplied by FtoqPrice: a raw 12345 with FtoqPrice 0.25 gives 3086.25.
      // oPrd cannot be null here, because a non-NaN dPriceToFill sets bNeedPrdForPs, and a null
      // oPrd would then have thrown code 31 above.
      if (!double.IsNaN(dPriceToFill))
      {
        PRI_dPriceToFill = dPriceToFill * oPrd.FtoqPrice;
      }
      if (!double.IsNaN(dTriggerPrice))
      {
        // The case with only one trigger string present has already thrown, so reaching the else
        // branch means both trigger strings are empty. In that case bNeedPrdForPs was set and oPrd
        // was checked above.
        if (!string.IsNullOrEmpty(PRI_sTriggerExchange) && !string.IsNullOrEmpty(PRI_sTriggerSymbol))
        {
          PRI_dTriggerPrice = dTriggerPrice * oTrigPrd.FtoqPrice;
        }
        else
        {
          PRI_dTriggerPrice = dTriggerPrice * oPrd.FtoqPrice;
        }
      }
      // Scaled by the order instrument, like the price to fill; oPrd was checked through
      // bNeedPrdForPs.
      if (!double.IsNaN(dAvgFillPrice))
      {
        PRI_dAvgFillPrice = dAvgFillPrice * oPrd.FtoqPrice;
      }

      // sTemp is reused as a scratch string for the trigger operator and, further down, for both
      // quantities.
      sTemp = oNM.OMgetDataString(Consts.ORDER_TREE_ORD_TRIG_OPERATOR, 0);
      PRI_eTriggerCmpOperator = Utils.convertToPriceOperator(sTemp);
      Utils.extractInt32(oNM, Consts.ORDER_TREE_ORD_TRIG_PRICE_ID, 0, 0, out PRI_iTriggerPriceId);

      PRI_sBracketType           = oNM.OMgetDataString(Consts.ORDER_TREE_BRACKET_TYPE, 0);
      PRI_sBuySellType           = oNM.OMgetDataString(Consts.ORDER_TREE_TYPE, 0);
      PRI_sEntryType             = oNM.OMgetDataString(Consts.ORDER_TREE_ENTRY_TYPE, 0);
      PRI_sOrderDuration         = oNM.OMgetDataString(Consts.ORDER_TREE_DURATION, 0);
      PRI_sOrderOperationType    = oNM.OMgetDataString(Consts.ORDER_TREE_ORDER_OPERATION_TYPE, 0);
      PRI_sOrderType             = oNM.OMgetDataString(Consts.ORDER_TREE_ORDER_TYPE, 0);
      PRI_sReleaseCommand        = oNM.OMgetDataString(Consts.ORDER_TREE_RELEASE_TYPE, 0);
      PRI_sRoutingInstructions   = oNM.OMgetDataString(Consts.ORDER_TREE_ROUTING_INSTRS, 0);
      PRI_sTradeRoute            = oNM.OMgetDataString(Consts.ORDER_TREE_TRADE_ROUTE, 0);
      Utils.extractInt32(oNM, Consts.ORDER_TREE_RELEASE_TIME_S, 0, 0, out PRI_iReleaseSsboe);
      Utils.extractInt32(oNM, Consts.ORDER_TREE_RELEASE_TIME_U, 0, 0, out PRI_iReleaseUsecs);
      Utils.extractInt32(oNM, Consts.ORDER_TREE_CANCEL_TIME_S, 0, 0, out PRI_iCancelSsboe);
      Utils.extractInt32(oNM, Consts.ORDER_TREE_CANCEL_TIME_U, 0, 0, out PRI_iCancelUsecs);
      Utils.extractInt32(oNM, Consts.ORDER_TREE_CANCEL_TIME, 0, 0, out PRI_iCancelAfter);
      Utils.extractInt32(oNM, Consts.ORDER_TREE_TRAIL_TICKS, 0, 0, out PRI_iTrailByTicks);
      Utils.extractInt32(oNM, Consts.ORDER_TREE_TRAIL_TICKS_PRICE_ID, 0, 0, out PRI_iTrailByPriceId);
      PRI_sTradingAlgorithm      = oNM.OMgetDataString(Consts.ORDER_TREE_TRADING_ALGORITHM, 0);

      // Completion reason and line status come from the order-line fields rather than the
      // order-tree fields read above.
      PRI_sCompletionReason      = oNM.OMgetDataString(Consts.ORDER_LINE_CLOSE_REASON, 0);
      PRI_sStatus                = oNM.OMgetDataString(Consts.ORDER_LINE_STATE, 0);

      PRI_sText                  = oNM.OMgetDataString(Consts.PLANT_TEXT, 0);

      PRI_sTag                   = oNM.OMgetDataString(Consts.SYSTEM_POSTER_TAG, 0);
      PRI_sUserMsg               = oNM.OMgetDataString(Consts.SYSTEM_USER_MSG, 0);
      PRI_sUserTag               = oNM.OMgetDataString(Consts.SYSTEM_USER_TAG, 0);
      PRI_sUser                  = oNM.OMgetDataString(Consts.SYSTEM_USERID, 0);
      // When SYSTEM_USERID is null or empty the user falls back to SYSTEM_USER, which may itself
      // be null or empty.
      if (String.IsNullOrEmpty(PRI_sUser))
      {
        PRI_sUser                = oNM.OMgetDataString(Consts.SYSTEM_USER, 0);
      }

      // The two quantities are read as strings and parsed. An empty or non-numeric value resets
      // the field to 0, overriding whatever TryParseInt32 wrote to its out argument.
      sTemp = oNM.OMgetDataString(Consts.ORDER_TREE_ORD_QTY_1, 0);
      if (String.IsNullOrEmpty(sTemp) || !Utils.TryParseInt32(sTemp, out PRI_iQuantityToFill))
      {
        PRI_iQuantityToFill = 0;
      }
      sTemp = oNM.OMgetDataString(Consts.ORDER_TREE_ORD_QTY_2, 0);
      if (String.IsNullOrEmpty(sTemp) || !Utils.TryParseInt32(sTemp, out PRI_iMinQty))
      {
        PRI_iMinQty = 0;
      }
      Utils.extractInt32(oNM, Consts.SYSTEM_LINE_SHOW_SIZE, 0, 0, out PRI_iMaxShowQty);
      Utils.extractInt32(oNM, Consts.ORDER_TREE_ORD_FILLED, 0, 0, out PRI_iFilled);
      Utils.extractInt32(oNM, Consts.ORDER_TREE_ORD_UNFILLED, 0, 0, out PRI_iUnfilled);
      Utils.extractInt32(oNM, Consts.ORDER_TREE_ORD_CANCELLED, 0, 0, out PRI_iCancelled);
      Utils.extractInt32(oNM, Consts.SYSTEM_RELEASE_PENDING, 0, 0, out PRI_iReleasePendingSize);
      Utils.extractInt32(oNM, Consts.SYSTEM_CANCEL_PENDING, 0, 0, out PRI_iCancelPendingSize);
      Utils.extractInt32(oNM, Consts.ORDER_TREE_MODIFY_PENDING, 0, 0, out PRI_iModifyPendingSize);
      Utils.extractInt32(oNM, Consts.ORDER_TREE_BYTES_BEHIND, 0, 0, out PRI_iGatewayBufferBytesBehind);
      // Two separate Ssboe/Usecs pairs: the gateway pair comes from the order-tree timestamp and
      // the plain pair from GATEWAY_DATA. Dump prints each pair as Ssboe.Usecs.
      Utils.extractInt32(oNM, Consts.ORDER_TREE_TIMESTAMP_S, 0, 0, out PRI_iGatewaySsboe);
      Utils.extractInt32(oNM, Consts.ORDER_TREE_TIMESTAMP_U, 0, 0, out PRI_iGatewayUsecs);
      Utils.extractInt32(oNM, Consts.GATEWAY_DATA_S, 0, 0, out PRI_iSsboe);
      Utils.extractInt32(oNM, Consts.GATEWAY_DATA_U, 0, 0, out PRI_iUsecs);

      // The context comes from the engine's findOrderNumContext for this notification rather than
      // from any field in the notification itself.
      PRI_oUserCtx = oEngine.findOrderNumContext(oNM, 0);

      // OM_NOT_ASYNC maps to Image, OM_ASYNC to Update and HISTORY_CB to History. Any other iType
      // leaves the line marked Undefined.
      if (iType == Consts.OM_NOT_ASYNC)
      {
        PRI_eCallbackType = CallbackType.Image;
      }
      else if (iType == Consts.OM_ASYNC)
      {
        PRI_eCallbackType = CallbackType.Update;
      }
      else if (iType == Constants.HISTORY_CB)
      {
        PRI_eCallbackType = CallbackType.History;
      }
      else
      {
        PRI_eCallbackType = CallbackType.Undefined;
      }
    }

    /// <summary>
    /// Fills this line from a failure report and records iRpCode as RpCode. It throws OM_NULL_PTR
    /// on a null report before changing anything. Fields not assigned below, such as the sequence
    /// numbers, OmnibusAccount, BracketType, TradeRoute or the trail settings, keep the values they
    /// already had.
    /// </summary>
    internal void extract(OrderFailureReport oReport, int iRpCode)
    {
      if (oReport == null)
      {
        throw OMErrors.OMcreate(OMErrors.OM_NULL_PTR, this, "extract");
      }

      Account               = oReport.Account;
      AvgFillPrice          = oReport.AvgFillPrice;
      BuySellType           = oReport.BuySellType;
      CallbackType          = oReport.CallbackType;
      // Fill, cancel, release, modify and quantity counts are forced to 0 instead of being copied,
      // so a failed line never reports a filled or pending size.
      Cancelled             = 0;
      CancelAfter           = 0;
      CancelPendingSize     = 0;
      CancelSsboe           = 0;
      CancelUsecs           = 0;
      // The line is always marked finished: the completion reason is the failure constant and
      // Status is LINE_STATUS_COMPLETE, whatever the report's own status.
      CompletionReason      = Constants.COMPLETION_REASON_FAILURE;
      Context               = oReport.Context;
      EntryType             = oReport.EntryType;
      Exchange              = oReport.Exchange;
      ExchOrdId             = oReport.ExchOrdId;
      Filled                = 0;
      GatewayBufferBytesBehind   = oReport.GatewayBufferBytesBehind;
      GatewaySsboe          = oReport.GatewaySsboe;
      GatewayUsecs          = oReport.GatewayUsecs;
      MaxShowQty            = 0;
      MinQty                = 0;
      ModifyPendingSize     = 0;
      OrderDuration         = oReport.OrderDuration;
      OrderNum              = oReport.OrderNum;
      OrderType             = oReport.OrderType;
      OriginalOrderNum      = oReport.OriginalOrderNum;
      PriceToFill           = oReport.PriceToFill;
      QuantityToFill        = 0;
      // ReleaseCommand becomes an empty string, not null.
      ReleaseCommand        = String.Empty;
      ReleasePendingSize    = 0;
      ReleaseSsboe          = 0;
      ReleaseUsecs          = 0;
      RpCode                = iRpCode;
      Ssboe                 = oReport.Ssboe;
      Status                = Constants.LINE_STATUS_COMPLETE;
      Symbol                = oReport.Symbol;
      Tag                   = oReport.Tag;
      Text                  = oReport.Text;
      TriggerCmpOperator    = oReport.TriggerCmpOperator;
      TriggerExchange       = oReport.TriggerExchange;
      TriggerPrice          = oReport.TriggerPrice;
      TriggerPriceId        = oReport.TriggerPriceId;
      TriggerSymbol         = oReport.TriggerSymbol;
      Unfilled              = 0;
      Usecs                 = oReport.Usecs;
      User                  = oReport.User;
      UserMsg               = oReport.UserMsg;
      UserTag               = oReport.UserTag;
    }
  }
}
