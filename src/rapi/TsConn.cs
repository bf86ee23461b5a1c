/*
 * Builds the trading-system requests for accounts, orders, quotes and history as OMNM messages,
 * each tagged with a TMPL_ID, and hands them to PRO_oOse with a shared callback and, where needed,
 * a per-request context. A typical request method checks its arguments, throws an OMErrors error
 * when PRO_oOse is unset, adds fields with OMaddData, and then queues the message through addRq,
 * addRqDontStore or sendMsg. The order, modify and quote methods first ask PRO_oEngine.verifyPrd
 * for price reference data. If that data is missing, they pass a wrapping context to the engine
 * and return without sending anything. Subscription methods open watches keyed on account or
 * FCM/IB fields and record them in PRO_oAccountWatchDict or in a TradeRouteWatchCtx so they can be
 * removed later. init must run before any request, because every callback used by these methods is
 * created there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;

using com.prideren.zenberix.om;
using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
    /// <summary>
    /// Connection subclass of BaseConn that reports ConnectionId.TradingSystem. All request methods
    /// share the callback instances created in init and differ only in template id, fields and the
    /// context object passed alongside.
    /// </summary>
    class TsConn : BaseConn
    {
        #region Protected-internal-members

        /// <summary>
        /// The single watch opened by addAssignAccountWatch. It stays null until then, and a
        /// non-null value makes a second addAssignAccountWatch throw ALREADY_SUBSCRIBED_ERROR_ID.
        /// </summary>
        protected internal WatchInfo PRO_oAssignAccountWatch;
        /// <summary>
        /// Watch callbacks, one instance each, built in init with this connection. Every watch of a
        /// kind, for every account, reports through the same instance, so per-watch data has to
        /// travel in the context given to addWatch.
        /// </summary>
        protected internal AssignAccountWatchCb PRO_oAssignAccountWatchCb;
        protected internal LineInfoWatchCb PRO_oLineInfoWatchCb;
        protected internal OrderReportWatchCb PRO_oOrderReportWatchCb;
        protected internal QuoteInfoWatchCb PRO_oQuoteInfoWatchCb;
        protected internal TradeRouteWatchCb PRO_oTradeRouteWatchCb;

        /// <summary>
        /// Request callbacks for account and route queries. Like the ones below, each is one shared
        /// instance, and data specific to a request goes in the context object given to addRq.
        /// </summary>
        protected internal GetExchangeRoutesRqCb PRO_oGetExchangeRoutesRqCb;
        protected internal ListAccountsRqCb PRO_oListAccountsRqCb;
        protected internal ListExchangePermissionsRqCb PRO_oListExchangePermissionsRqCb;
        protected internal LoginInfoRqCb PRO_oLoginInfoRqCb;

        protected internal CancelOrderRqCb PRO_oCancelOrderRqCb;
        protected internal ChangePasswordRqCb PRO_oChangePasswordRqCb;
        protected internal GetProductRmsSettingsRqCb PRO_oGetProductRmsSettingsRqCb;
        protected internal ModifyOrderListRqCb PRO_oModifyOrderListRqCb;
        protected internal ModifyOrderRefDataRqCb PRO_oModifyOrderRefDataRqCb;
        protected internal PullOrdersRqCb PRO_oPullOrdersRqCb;
        protected internal RothFillsRqCb PRO_oRothFillsRqCb;
        protected internal ShowOrdersRqCb PRO_oShowOrdersRqCb;
        protected internal ShowOrderHistoryDatesRqCb PRO_oShowOrderHistoryDatesRqCb;
        protected internal ShowQuotesRqCb PRO_oShowQuotesRqCb;
        /// <summary>
        /// Unlike the other request callbacks, this one is constructed with the order report and
        /// line info watch callbacks, so those must exist before it is created.
        /// </summary>
        protected internal SingleOrderHistoryRqCb PRO_oSingleOrderHistoryRqCb;
        protected internal SubmitOrderRqCb PRO_oSubmitOrderRqCb;
        protected internal SubmitQuoteCancelRqCb PRO_oSubmitQuoteCancelRqCb;
        protected internal SubmitQuoteRqCb PRO_oSubmitQuoteRqCb;

        /// <summary>
        /// Per-account order subscriptions keyed by AccountInfo.getHash(). subscribeOrder adds an
        /// entry only after all three watches open, and unsubscribeOrder removes it before closing
        /// them, so a key present here means the account counts as subscribed.
        /// </summary>
        protected internal Dictionary<string, AccountWatchCtx> PRO_oAccountWatchDict;

        #endregion //Protected-internal-members

        #region Description

        /// <summary>
        /// Fixed label for this connection type; the ConnectionId property below returns the
        /// matching enum value.
        /// </summary>
        public override String Description() { return "Trading System Connection"; }
        public override ConnectionId ConnectionId
        {
            get { return ConnectionId.TradingSystem; }
        }

        #endregion Description

        #region Constructors

        /// <summary>
        /// Passes the engine and name to BaseConn, then runs init so every callback and the watch
        /// dictionary exist before any request method can be called.
        /// </summary>
        public TsConn(REngine oEngine, String sName)
            : base(oEngine, sName)
        {
            init();
        }

        #endregion //Constructors

        #region Initializers

        /// <summary>
        /// Clears the assign-account watch and creates every callback plus an empty account watch
        /// dictionary. Calling it again replaces the dictionary, which drops this object's record
        /// of any account subscriptions made before.
        /// </summary>
        protected internal void init()
        {
            PRO_oAssignAccountWatch = null;

            PRO_oAssignAccountWatchCb = new AssignAccountWatchCb(this);
            PRO_oLineInfoWatchCb = new LineInfoWatchCb(this);
            PRO_oOrderReportWatchCb = new OrderReportWatchCb(this);
            PRO_oQuoteInfoWatchCb = new QuoteInfoWatchCb(this);
            PRO_oTradeRouteWatchCb = new TradeRouteWatchCb(this);

            PRO_oGetExchangeRoutesRqCb = new GetExchangeRoutesRqCb(this);
            PRO_oListAccountsRqCb = new ListAccountsRqCb(this);
            PRO_oListExchangePermissionsRqCb = new ListExchangePermissionsRqCb(this);
            PRO_oLoginInfoRqCb = new LoginInfoRqCb(this);

            PRO_oCancelOrderRqCb = new CancelOrderRqCb(this);
            PRO_oChangePasswordRqCb = new ChangePasswordRqCb(this);
            PRO_oGetProductRmsSettingsRqCb = new GetProductRmsSettingsRqCb(this);
            PRO_oModifyOrderListRqCb = new ModifyOrderListRqCb(this);
            PRO_oModifyOrderRefDataRqCb = new ModifyOrderRefDataRqCb(this);
            PRO_oPullOrdersRqCb = new PullOrdersRqCb(this);
            PRO_oRothFillsRqCb = new RothFillsRqCb(this);
            PRO_oShowOrdersRqCb = new ShowOrdersRqCb(this);
            PRO_oShowOrderHistoryDatesRqCb = new ShowOrderHistoryDatesRqCb(this);
            PRO_oShowQuotesRqCb = new ShowQuotesRqCb(this);
            // Receives the two watch callbacks created above; creating this one before them would
            // pass it null references.
            PRO_oSingleOrderHistoryRqCb = new SingleOrderHistoryRqCb(this,
                                          PRO_oOrderReportWatchCb,
                                          PRO_oLineInfoWatchCb);
            PRO_oSubmitOrderRqCb = new SubmitOrderRqCb(this);
            PRO_oSubmitQuoteCancelRqCb = new SubmitQuoteCancelRqCb(this);
            PRO_oSubmitQuoteRqCb = new SubmitQuoteRqCb(this);

            // Starts empty, so no account counts as subscribed until subscribeOrder runs.
            PRO_oAccountWatchDict = new Dictionary<string, AccountWatchCtx>();
        }

        #endregion //Initializers

        #region BaseConn-Members

        /// <summary>
        /// Override of BaseConn's preStart; nothing extra is done before start here, and postStop
        /// below likewise does nothing after stop.
        /// </summary>
        protected override void preStart()
        {
            // currently no-op
        }

        protected override void postStop()
        {
            // currently no-op
        }

        #endregion //BaseConn-Members

        #region ZenberixCb-Overrides

        /// <summary>
        /// Lets BaseConn handle the login response first. Then, when the response text is null,
        /// empty or "0", it immediately sends the login info request on this same call path. Any
        /// other response skips that request.
        /// </summary>
        protected internal override void processLoginRp(
        OMNM oNM, int iType, WatchInfo oWatch, Object oContext, String sRp)
        {
            base.processLoginRp(oNM, iType, oWatch, oContext, sRp);

            if (String.IsNullOrEmpty(sRp) || sRp == "0")
            {
                loginInfo(); // call synchronously
            }
        }

        #endregion //ZenberixCb-Overrides

        #region REngine-Members
        /// <summary>
        /// Queues a password change. Both passwords must be non-empty and PRO_oOse must exist. The
        /// plain text never goes into the message, only the strings returned by
        /// Utils.EncryptDataToMd5HashAndFormat with format "X2" and separator "-". No context is
        /// attached, so the reply callback receives null.
        /// </summary>
        protected internal void changePassword(String sOldPassword, String sNewPassword)
        {
            if (String.IsNullOrEmpty(sOldPassword) || String.IsNullOrEmpty(sNewPassword))
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, "changePassword");
            }

            // Argument errors are reported before the engine-state check, as in most request
            // methods here.
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "changePassword");
            }

            OMNM oNM = new OMNM();
            oNM.OMaddData(Fields.TMPL_ID,
            Constants.CHANGE_PASSWORD_RQ);
            oNM.OMaddData(Fields.OLD_PASSWORD,
            Utils.EncryptDataToMd5HashAndFormat(sOldPassword, "X2", "-"));
            oNM.OMaddData(Fields.NEW_PASSWORD,
            Utils.EncryptDataToMd5HashAndFormat(sNewPassword, "X2", "-"));
            PRO_oOse.addRq(oNM, PRO_oChangePasswordRqCb, null); // stored
            return;
        }

        /// <summary>
        /// Cancels several orders in one CANCEL_ORDER_RQ. The six lists are parallel: each is
        /// written as its own run of repeated fields, so the i-th value of every field comes from
        /// index i. For example, two accounts with orders A and B give FCM_ID twice, then BASKET_ID
        /// A and B, then two ENTRY_TYPE values, and so on.
        /// </summary>
        protected internal void cancelOrderList(
        ReadOnlyCollection<AccountInfo> oAccountList,
        ReadOnlyCollection<String> oOrderNumList,
        ReadOnlyCollection<String> oEntryTypeList,
        ReadOnlyCollection<String> oAlgorithmList,
        ReadOnlyCollection<String> oUserMsgList,
        ReadOnlyCollection<Object> oContextList)
        {
            // Any null list, an empty account list, or a count that differs from the account count
            // is rejected before anything is built.
            if ((oAccountList == null) || (oOrderNumList == null) ||
            (oEntryTypeList == null) || (oAlgorithmList == null) ||
            (oUserMsgList == null) || (oContextList == null) ||
            (oAccountList.Count <= 0) ||
            (oAccountList.Count != oOrderNumList.Count) ||
            (oAccountList.Count != oEntryTypeList.Count) ||
            (oAccountList.Count != oAlgorithmList.Count) ||
            (oAccountList.Count != oUserMsgList.Count) ||
            (oAccountList.Count != oContextList.Count))
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, "cancelOrderList");
            }
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "cancelOrderList");
            }

            // Client identification fields come first, taken from engine properties and library
            // constants; the other multi-field order requests here send the same set.
            OMNM oNM = new OMNM();
            oNM.OMaddData(Fields.TMPL_ID,
            Constants.CANCEL_ORDER_RQ);
            oNM.OMaddData(Fields.HOST_ID,
            PRO_oEngine.HostName);
            oNM.OMaddData(Fields.APP_ID,
            Constants.RAPI_NAME);
            oNM.OMaddData(Fields.APP_VERSION,
            Constants.RAPI_VERSION);
            oNM.OMaddData(Fields.PLATFORM_ID,
            PRO_oEngine.AppName);
            oNM.OMaddData(Fields.PLATFORM_VERSION,
            PRO_oEngine.AppVersion);
            // Each account must carry all three ids. A bad entry throws partway through, and the
            // half-built local message is never queued.
            foreach (AccountInfo oAccount in oAccountList)
            {
                if ((oAccount == null) ||
                String.IsNullOrEmpty(oAccount.FcmId) ||
                String.IsNullOrEmpty(oAccount.IbId) ||
                String.IsNullOrEmpty(oAccount.AccountId))
                {
                    throw OMErrors.OMcreate(
                    OMErrors.PARAM_ERROR_ID, this, "cancelOrderList");
                }
                oNM.OMaddData(Fields.FCM_ID, oAccount.FcmId);
                oNM.OMaddData(Fields.IB_ID, oAccount.IbId);
                oNM.OMaddData(Fields.ACCOUNT_ID, oAccount.AccountId);
            }
            // An indexed loop is used so the context at the same index can be registered with the
            // engine under the order number before that BASKET_ID is written.
            for (int iIdx = 0; iIdx < oOrderNumList.Count; iIdx++)
            {
                if (String.IsNullOrEmpty(oOrderNumList[iIdx]))
                {
                    throw OMErrors.OMcreate(
                    OMErrors.PARAM_ERROR_ID, this, "cancelOrderList");
                }
                PRO_oEngine.setOrderContext(oOrderNumList[iIdx], oContextList[iIdx]);
                oNM.OMaddData(Fields.BASKET_ID, oOrderNumList[iIdx]);
            }
            // Entry types are mandatory for each order; unlike the algorithm and message values
            // below, an empty one throws instead of being sent as an empty string.
            foreach (String sEntryType in oEntryTypeList)
            {
                if (String.IsNullOrEmpty(sEntryType))
                {
                    throw OMErrors.OMcreate(
                    OMErrors.PARAM_ERROR_ID, this, "cancelOrderList");
                }
                oNM.OMaddData(Fields.ENTRY_TYPE, sEntryType);
            }
            // Empty or null algorithms and user messages are written as String.Empty rather than
            // skipped, so each of these fields still appears once per order and the positions stay
            // aligned.
            foreach (String sAlgorithm in oAlgorithmList)
            {
                if (String.IsNullOrEmpty(sAlgorithm))
                {
                    oNM.OMaddData(Fields.ALGORITHM, String.Empty);
                }
                else
                {
                    oNM.OMaddData(Fields.ALGORITHM, sAlgorithm);
                }
            }
            foreach (String sUserMsg in oUserMsgList)
            {
                if (String.IsNullOrEmpty(sUserMsg))
                {
                    oNM.OMaddData(Fields.USER_MSG, String.Empty);
                }
                else
                {
                    oNM.OMaddData(Fields.USER_MSG, sUserMsg);
                }
            }
            PRO_oOse.addRq(oNM, PRO_oCancelOrderRqCb, null); // stored
            return;
        }

        /// <summary>
        /// Sends a LOAD_REF_DATA_RQ for one exchange and symbol via sendMsg, which takes neither a
        /// callback nor a context, so no reply handler in this class is tied to it.
        /// </summary>
        protected internal void loadRefData(String sExch, String sSym)
        {
            if (String.IsNullOrEmpty(sExch) || String.IsNullOrEmpty(sSym))
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, "loadRefData");
            }
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "loadRefData");
            }

            OMNM oNM = new OMNM();
            oNM.OMaddData(Fields.TMPL_ID, Constants.LOAD_REF_DATA_RQ);
            oNM.OMaddData(Fields.EXCHANGE, sExch);
            oNM.OMaddData(Fields.SYMBOL, sSym);
            PRO_oOse.sendMsg(oNM);
            return;
        }

        /// <summary>
        /// Only the caller's context is wrapped in GetExchangeRoutesRqCtx; the message holds
        /// nothing but the template id, so no account filters the request.
        /// </summary>
        protected internal void getExchangeRoutes(Object oContext)
        {
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "getExchangeRoutes");
            }

            OMNM oNM = new OMNM();
            GetExchangeRoutesRqCtx oCtx = new GetExchangeRoutesRqCtx(oContext);
            oNM.OMaddData(Fields.TMPL_ID, Constants.GET_EXCHANGE_ROUTES_RQ);
            PRO_oOse.addRq(oNM, PRO_oGetExchangeRoutesRqCb, oCtx);
            return;
        }

        /// <summary>
        /// Requests product RMS settings for one fully identified account. The context carries both
        /// the account and the caller's object to PRO_oGetProductRmsSettingsRqCb.
        /// </summary>
        protected internal void getProductCodeRmsSettings(AccountInfo oAccount,
        Object oContext)
        {
            if ((oAccount == null) || String.IsNullOrEmpty(oAccount.FcmId) ||
            String.IsNullOrEmpty(oAccount.IbId) ||
            String.IsNullOrEmpty(oAccount.AccountId))
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, "getProductCodeRmsSettings");
            }
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "getProductCodeRmsSettings");
            }

            OMNM oNM = new OMNM();
            oNM.OMaddData(Fields.TMPL_ID,
            Constants.GET_PRODUCT_RMS_SETTINGS_RQ);
            oNM.OMaddData(Fields.FCM_ID, oAccount.FcmId);
            oNM.OMaddData(Fields.IB_ID, oAccount.IbId);
            oNM.OMaddData(Fields.ACCOUNT_ID, oAccount.AccountId);
            GetProductRmsSettingsRqCtx oCtx =
            new GetProductRmsSettingsRqCtx(oAccount, oContext);
            PRO_oOse.addRq(oNM, PRO_oGetProductRmsSettingsRqCb, oCtx);
            return;
        }

        /// <summary>
        /// Requests the account list with a template chosen by the engine's user type. An empty
        /// user type is not an error once ConnState is LoggedIn: the method logs and returns.
        /// Before login, an empty user type throws. A user type other than the three known
        /// constants returns silently, and nothing is sent.
        /// </summary>
        protected internal void listAccounts()
        {
            OMNM oNM = new OMNM();
            // The context wraps null, because this call has no caller object to hand back.
            ListAccountsRqCtx oCtx = new ListAccountsRqCtx(null);
            String sUserType = PRO_oEngine.UserType;
            if (String.IsNullOrEmpty(sUserType))
            {
                if (ConnState == ConnState.LoggedIn)
                {
                    // login will automatically list accounts for user type USER_TYPE_USER
                    PRO_oEngine.log("REngine::getAccounts() : " +
                    "Login is complete, relying on automatic account retrieval.", TraceEventType.Information);
                    return;
                }
                else
                {
                    throw OMErrors.OMcreate(
                    OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "listAccounts");
                }
            }

            // The engine's FCM and IB ids are optional here; each is added only when it is
            // non-empty.
            oNM.OMaddData(Fields.USER_TYPE, sUserType);
            if (!String.IsNullOrEmpty(PRO_oEngine.FcmId))
            {
                oNM.OMaddData(Fields.FCM_ID, PRO_oEngine.FcmId);
            }
            if (!String.IsNullOrEmpty(PRO_oEngine.IbId))
            {
                oNM.OMaddData(Fields.IB_ID, PRO_oEngine.IbId);
            }

            // The template is chosen by exact string match; for example, a user type equal to
            // USER_TYPE_IB yields LIST_ACCTS_IB_RQ.
            if (sUserType == Constants.USER_TYPE_USER)
            {
                oNM.OMaddData(Fields.TMPL_ID, Constants.LIST_ACCTS_USER_RQ);
            }
            else if (sUserType == Constants.USER_TYPE_IB)
            {
                oNM.OMaddData(Fields.TMPL_ID, Constants.LIST_ACCTS_IB_RQ);
            }
            else if (sUserType == Constants.USER_TYPE_FCM)
            {
                oNM.OMaddData(Fields.TMPL_ID, Constants.LIST_ACCTS_FCM_RQ);
            }
            else
            {
                return;
            }
            // Unlike most requests here, this one goes through addRqDontStore.
            PRO_oOse.addRqDontStore(oNM, PRO_oListAccountsRqCb, oCtx); // dont-store
            return;
        }

        /// <summary>
        /// Asks for the exchange permissions of the engine's current user, identified by
        /// PRO_oEngine.User, and returns the caller's context through ListExchangePermissionsRqCtx.
        /// </summary>
        protected internal void listExchangePermissions(Object oContext)
        {
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "listExchangePermissions");
            }

            OMNM oNM = new OMNM();
            ListExchangePermissionsRqCtx oCtx = new ListExchangePermissionsRqCtx(oContext);
            oNM.OMaddData(Fields.TMPL_ID, Constants.LIST_EXCHANGE_PERMISSIONS_RQ);
            oNM.OMaddData(Fields.USER_ID, PRO_oEngine.User);
            PRO_oOse.addRq(oNM, PRO_oListExchangePermissionsRqCb, oCtx);
            return;
        }

        /// <summary>
        /// Requests login info with a null context. It is called directly from processLoginRp, and
        /// the reply goes to PRO_oLoginInfoRqCb.
        /// </summary>
        protected internal void loginInfo()
        {
            OMNM oNM = new OMNM();
            oNM.OMaddData(Fields.TMPL_ID, Constants.LOGIN_INFO_RQ);
            PRO_oOse.addRq(oNM, PRO_oLoginInfoRqCb, null); // stored
            return;
        }

        /// <summary>
        /// Builds one MODIFY_ORDER_RQ carrying every entry of oList, each adding its own group of
        /// account, instrument, order and price fields. Before an entry's fields are written, its
        /// price reference data is verified. If the engine lacks data, the whole call is handed
        /// over in a PriceRefDataRqCtx or TstDefRqCtx wrapping oCtx, and the method returns with
        /// nothing sent.
        /// </summary>
        protected internal void modifyOrderList(ReadOnlyCollection<ModifyOrderParams> oList)
        {
            // Built before validation; it holds the whole list and is the object wrapped when
            // reference data has to be fetched.
            var oCtx = new ModifyOrderListRqCtx(this, oList);
            // Verification outputs for the order's own instrument (Sub) and, below, for its
            // trigger instrument (Trig); the Trig outputs are refreshed only for if-touched orders
            // with a different trigger instrument.
            PriceRefData oSubPRD = null;
            TickSizeTable oSubTable = null;
            bool bSubPRDNeeded = false;
            bool bSubTableNeeded = false;
            int iVerifySubPrdRc = 0;

            PriceRefData oTrigPRD = null;
            TickSizeTable oTrigTable = null;
            bool bTrigPRDNeeded = false;
            bool bTrigTableNeeded = false;
            int iVerifyTrigPrdRc = 0;

            if ((oList == null) || (oList.Count < 1))
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, "modifyOrderList");
            }
            if ((PRO_oEngine == null) || (PRO_oOse == null))
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "modifyOrderList");
            }

            OMNM oNM = new OMNM();
            oNM.OMaddData(Fields.TMPL_ID, Constants.MODIFY_ORDER_RQ);
            oNM.OMaddData(Fields.APP_ID, Constants.RAPI_NAME);
            oNM.OMaddData(Fields.APP_VERSION, Constants.RAPI_VERSION);
            oNM.OMaddData(Fields.HOST_ID, PRO_oEngine.HostName);
            oNM.OMaddData(Fields.PLATFORM_ID, PRO_oEngine.AppName);
            oNM.OMaddData(Fields.PLATFORM_VERSION, PRO_oEngine.AppVersion);
            foreach (ModifyOrderParams oParam in oList)
            {
                if ((oParam == null) || (oParam.Account == null) ||
                String.IsNullOrEmpty(oParam.Account.FcmId) ||
                String.IsNullOrEmpty(oParam.Account.IbId) ||
                String.IsNullOrEmpty(oParam.Account.AccountId))
                {
                    throw OMErrors.OMcreate(
                    OMErrors.PARAM_ERROR_ID, this, "modifyOrderList");
                }
                // verifyPrd fills in the PriceRefData, the tick size table, a return code, and two
                // flags saying whether the PRD or the table still has to be fetched.
                PRO_oEngine.verifyPrd(oParam.Exchange, oParam.Symbol,
                out oSubPRD, out oSubTable,
                out iVerifySubPrdRc, out bSubPRDNeeded, out bSubTableNeeded);

                // Trigger reference data is chosen by case. An if-touched order with a trigger
                // price must name a trigger exchange and symbol, and it gets its own verifyPrd
                // call only when these differ from the order's. Any other order with a trigger
                // price reuses the subject PriceRefData. A NaN trigger price leaves oTrigPRD
                // unchanged.
                if (!Double.IsNaN(oParam.TriggerPrice) &&
                (Constants.ORDER_TYPE_LMT_IF_TOUCHED == oParam.OrderType ||
                 Constants.ORDER_TYPE_MKT_IF_TOUCHED == oParam.OrderType))
                {
                    if (String.IsNullOrEmpty(oParam.TriggerExchange) ||
                    String.IsNullOrEmpty(oParam.TriggerSymbol))
                    {
                        throw OMErrors.OMcreate(
                        OMErrors.PARAM_ERROR_ID, this, "modifyOrderList");
                    }
                    if ((oParam.Symbol != oParam.TriggerSymbol) ||
                    (oParam.Exchange != oParam.TriggerExchange))
                    {
                        PRO_oEngine.verifyPrd(oParam.TriggerExchange, oParam.TriggerSymbol,
                        out oTrigPRD, out oTrigTable,
                        out iVerifyTrigPrdRc, out bTrigPRDNeeded, out bTrigTableNeeded);
                    }
                    else
                    {
                        oTrigPRD = oSubPRD;
                    }
                }
                else if (!Double.IsNaN(oParam.TriggerPrice))
                {
                    oTrigPRD = oSubPRD;
                }

                // Fetch needs take priority over error codes. If a PRD is missing, a dictionary of
                // the needed entries keyed by PriceRefData.Key goes to priceRefData; otherwise
                // missing tables go to giveTstypeTbl. Either way the method returns, so verifyPrd
                // return codes are thrown only when nothing needs fetching.
                if ((bSubPRDNeeded == true) || (bTrigPRDNeeded == true))
                {
                    var oDict = new Dictionary<String, PriceRefData>();
                    if (bSubPRDNeeded == true || bSubTableNeeded == true)
                    {
                        oDict.Add(oSubPRD.Key, oSubPRD);
                    }
                    if (bTrigPRDNeeded == true || bTrigTableNeeded == true)
                    {
                        oDict.Add(oTrigPRD.Key, oTrigPRD);
                    }
                    var oPrdCtx = new PriceRefDataRqCtx(oCtx, oDict);
                    PRO_oEngine.priceRefData(oPrdCtx);
                    return;
                }
                else if (bSubTableNeeded == true || bTrigTableNeeded == true)
                {
                    var oDict = new Dictionary<String, TickSizeTable>();
                    if (bSubTableNeeded == true)
                    {
                        oDict.Add(oSubTable.Key, oSubTable);
                    }
                    if (bTrigTableNeeded == true)
                    {
                        oDict.Add(oTrigTable.Key, oTrigTable);
                    }
                    var oTickSizeTblCtx = new TstDefRqCtx(oCtx, oDict);
                    PRO_oEngine.giveTstypeTbl(oTickSizeTblCtx);
                    return;
                }
                else if (iVerifySubPrdRc != OMErrors.OM_NOERROR)
                {
                    throw OMErrors.OMcreate(iVerifySubPrdRc, this, "modifyOrderList");
                }
                else if (iVerifyTrigPrdRc != OMErrors.OM_NOERROR)
                {
                    throw OMErrors.OMcreate(iVerifyTrigPrdRc, this, "modifyOrderList");
                }

                // Registers the caller's context under the order number with the engine. Calls
                // deferred for reference data return before reaching this point.
                PRO_oEngine.setOrderContext(oParam.OrderNum, oParam.Context);

                // Optional numbers become strings only when their flag is set and are otherwise
                // empty. InvariantCulture keeps separators independent of the machine's culture
                // settings.
                String sQty = (oParam.QtyFlag) ?
                oParam.Qty.ToString(CultureInfo.InvariantCulture) : String.Empty;
                String sMinQty = (oParam.MinQtyFlag) ?
                oParam.MinQty.ToString(CultureInfo.InvariantCulture) : String.Empty;
                // A TriggerCmpOperator of PriceOperator.None is sent as an empty string; any other
                // value goes through Utils.convertToString.
                String sTriggerOperator = (oParam.TriggerCmpOperator ==
                                           PriceOperator.None)
                ? String.Empty : Utils.convertToString(oParam.TriggerCmpOperator);
                String sTriggerPriceId = (oParam.TriggerPriceIdFlag) ?
                oParam.TriggerPriceId.ToString(CultureInfo.InvariantCulture) : String.Empty;

                //Getting feed price
                double dFeedPrice;
                int iPricePrecision;
                String sFeedPrice;
                // A NaN price means an empty PRICE is sent. Otherwise the user price is multiplied
                // by QtofPrice and formatted at the precision the PriceRefData reports for that
                // feed value. For example, 12.5 with QtofPrice 100 gives 1250, formatted at
                // whatever getFeedPricePrecision returns for 1250.
                if (!Double.IsNaN(oParam.Price))
                {
                    dFeedPrice = oParam.Price * oSubPRD.QtofPrice;
                    iPricePrecision = oSubPRD.getFeedPricePrecision(dFeedPrice);
                    sFeedPrice = Utils.formatDouble(dFeedPrice, iPricePrecision);
                }
                else
                {
                    sFeedPrice = String.Empty;
                }

                //Getting trigger feed price
                double dFeedTriggerPrice;
                String sFeedTriggerPrice;
                // Same conversion for the trigger price, but scaled by oTrigPRD, which may belong
                // to a different instrument than the order.
                if (!Double.IsNaN(oParam.TriggerPrice))
                {
                    dFeedTriggerPrice = oParam.TriggerPrice * oTrigPRD.QtofPrice;
                    iPricePrecision = oTrigPRD.getFeedPricePrecision(dFeedTriggerPrice);
                    sFeedTriggerPrice = Utils.formatDouble(dFeedTriggerPrice, iPricePrecision);
                }
                else
                {
                    sFeedTriggerPrice = String.Empty;
                }

                // This entry's fields follow in a fixed order. The BASKET_ID and ENTRY_TYPE checks
                // can throw midway, in which case the message is never queued.
                oNM.OMaddData(Fields.FCM_ID, oParam.Account.FcmId);
                oNM.OMaddData(Fields.IB_ID, oParam.Account.IbId);
                oNM.OMaddData(Fields.ACCOUNT_ID, oParam.Account.AccountId);
                oNM.OMaddData(Fields.EXCHANGE, oParam.Exchange);
                oNM.OMaddData(Fields.SYMBOL, oParam.Symbol);
                if (String.IsNullOrEmpty(oParam.OrderNum))
                {
                    throw OMErrors.OMcreate(OMErrors.PARAM_ERROR_ID,
                    this, "modifyOrderList");
                }
                oNM.OMaddData(Fields.BASKET_ID, oParam.OrderNum);
                // Optional text fields go through Utils.addStringOrEmpty, while the mandatory
                // order number and entry type are checked and added directly.
                Utils.addStringOrEmpty(oNM, Fields.ORDER_TYPE, oParam.OrderType);
                Utils.addStringOrEmpty(oNM, Fields.DURATION, oParam.Duration);
                if (String.IsNullOrEmpty(oParam.EntryType))
                {
                    throw OMErrors.OMcreate(OMErrors.PARAM_ERROR_ID,
                    this, "modifyOrderList");
                }
                oNM.OMaddData(Fields.ENTRY_TYPE, oParam.EntryType);
                oNM.OMaddData(Fields.QTY, sQty);
                oNM.OMaddData(Fields.MIN_QTY, sMinQty);
                oNM.OMaddData(Fields.PRICE, sFeedPrice);
                oNM.OMaddData(Fields.TRIGGER_PRICE, sFeedTriggerPrice);
                Utils.addStringOrEmpty(oNM, Fields.ALGORITHM, oParam.TradingAlgorithm);
                Utils.addStringOrEmpty(oNM, Fields.USER_MSG, oParam.UserMsg);
                Utils.addStringOrEmpty(oNM, Fields.TRIGGER_EXCH, oParam.TriggerExchange);
                Utils.addStringOrEmpty(oNM, Fields.TRIGGER_SYM, oParam.TriggerSymbol);
                Utils.addStringOrEmpty(oNM, Fields.TRIGGER_OP, sTriggerOperator);
                Utils.addStringOrEmpty(oNM, Fields.TRIGGER_PRICE_ID, sTriggerPriceId);
                continue;
            }
            // Reached only when every entry passed verification. The one message for all entries
            // is queued with addRq and the ModifyOrderListRqCtx.
            PRO_oOse.addRq(oNM, PRO_oModifyOrderListRqCb, oCtx); // stored
            return;
        }

        /// <summary>
        /// Changes reference data on an existing order. The account and order number are mandatory,
        /// and at least one of user message and user tag must be non-empty. Only the non-empty
        /// values are written; for example, passing just a tag sends USER_TAG without USER_MSG.
        /// </summary>
        protected internal void modifyOrderRefData(AccountInfo oAccount, String sOrderNum,
        String sUserMsg, String sUserTag)
        {
            if ((oAccount == null) ||
            String.IsNullOrEmpty(oAccount.FcmId) ||
            String.IsNullOrEmpty(oAccount.IbId) ||
            String.IsNullOrEmpty(oAccount.AccountId) ||
            String.IsNullOrEmpty(sOrderNum))
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, "modifyOrderRefData");
            }
            if (String.IsNullOrEmpty(sUserMsg) && String.IsNullOrEmpty(sUserTag))
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, "modifyOrderRefData");
            }
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "modifyOrderRefData");
            }

            OMNM oNM = new OMNM();
            oNM.OMaddData(Fields.TMPL_ID, Constants.MODIFY_ORDER_REF_DATA_RQ);
            oNM.OMaddData(Fields.FCM_ID, oAccount.FcmId);
            oNM.OMaddData(Fields.IB_ID, oAccount.IbId);
            oNM.OMaddData(Fields.ACCOUNT_ID, oAccount.AccountId);
            oNM.OMaddData(Fields.BASKET_ID, sOrderNum);
            if (!String.IsNullOrEmpty(sUserMsg))
            {
                oNM.OMaddData(Fields.USER_MSG, sUserMsg);
            }
            if (!String.IsNullOrEmpty(sUserTag))
            {
                oNM.OMaddData(Fields.USER_TAG, sUserTag);
            }
            PRO_oOse.addRq(oNM, PRO_oModifyOrderRefDataRqCb, null); // stored
            return;
        }

        /// <summary>
        /// Requests the quotes for one account. The context keeps this connection, the account and
        /// the caller's object together for PRO_oShowQuotesRqCb.
        /// </summary>
        protected internal void showQuotes(AccountInfo oAccount, Object oContext)
        {
            if ((oAccount == null) || String.IsNullOrEmpty(oAccount.FcmId) ||
            String.IsNullOrEmpty(oAccount.IbId) ||
            String.IsNullOrEmpty(oAccount.AccountId))
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, "showQuotes");
            }
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "showQuotes");
            }

            OMNM oNM = new OMNM();
            oNM.OMaddData(Fields.TMPL_ID, Constants.SHOW_QUOTES_RQ);
            oNM.OMaddData(Fields.FCM_ID, oAccount.FcmId);
            oNM.OMaddData(Fields.IB_ID, oAccount.IbId);
            oNM.OMaddData(Fields.ACCOUNT_ID, oAccount.AccountId);
            ShowQuotesRqCtx oCtx = new ShowQuotesRqCtx(this, oAccount, oContext);
            PRO_oOse.addRq(oNM, PRO_oShowQuotesRqCb, oCtx); // stored
            return;
        }

        /// <summary>
        /// Pulls orders for one account and entry type. The engine's UserType is also required and
        /// is written into the message, and the client id fields match those sent with orders. The
        /// trading algorithm is optional and is left out when empty.
        /// </summary>
        protected internal void pullOrders(AccountInfo oAccount,
        String sEntryType, String sTradingAlgorithm)
        {
            if ((oAccount == null) || String.IsNullOrEmpty(oAccount.FcmId) ||
            String.IsNullOrEmpty(oAccount.IbId) ||
            String.IsNullOrEmpty(oAccount.AccountId) ||
            String.IsNullOrEmpty(sEntryType))
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, "pullOrders");
            }
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "pullOrders");
            }

            String sUserType = PRO_oEngine.UserType;
            if (String.IsNullOrEmpty(sUserType))
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "cancelOrder");
            }

            OMNM oNM = new OMNM();
            oNM.OMaddData(Fields.TMPL_ID, Constants.PULL_ORDERS_RQ);
            oNM.OMaddData(Fields.USER_TYPE, sUserType);
            oNM.OMaddData(Fields.HOST_ID, PRO_oEngine.HostName);
            oNM.OMaddData(Fields.APP_ID, Constants.RAPI_NAME);
            oNM.OMaddData(Fields.APP_VERSION, Constants.RAPI_VERSION);
            oNM.OMaddData(Fields.PLATFORM_ID, PRO_oEngine.AppName);
            oNM.OMaddData(Fields.PLATFORM_VERSION, PRO_oEngine.AppVersion);
            oNM.OMaddData(Fields.FCM_ID, oAccount.FcmId);
            oNM.OMaddData(Fields.IB_ID, oAccount.IbId);
            oNM.OMaddData(Fields.ACCOUNT_ID, oAccount.AccountId);
            oNM.OMaddData(Fields.ENTRY_TYPE, sEntryType);
            if (!String.IsNullOrEmpty(sTradingAlgorithm))
            {
                oNM.OMaddData(Fields.ALGORITHM, sTradingAlgorithm);
            }
            PRO_oOse.addRq(oNM, PRO_oPullOrdersRqCb, null); // stored
            return;
        }

        /// <summary>
        /// Requests fills for one account over an optional window. Negative bounds are rejected,
        /// and a bound of 0 is accepted but left out of the message. So (0, 0) sends no window
        /// fields, while (1000, 0) sends only ROTH_START_SSBOE. Returns the OMRequest from addRq to
        /// the caller.
        /// </summary>
        protected internal OMRequest rothFills(AccountInfo oAccount,
        int iStartSsboe, int iEndSsboe, Object oContext)
        {
            if ((oAccount == null) || String.IsNullOrEmpty(oAccount.FcmId) ||
            String.IsNullOrEmpty(oAccount.IbId) ||
            String.IsNullOrEmpty(oAccount.AccountId) ||
            (iStartSsboe < 0) || (iEndSsboe < 0))
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, "rothFills");
            }
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "rothFills");
            }

            OMNM oNM = new OMNM();
            oNM.OMaddData(Fields.TMPL_ID, Constants.ROTH_FILLS_RQ);
            oNM.OMaddData(Fields.FCM_ID, oAccount.FcmId);
            oNM.OMaddData(Fields.IB_ID, oAccount.IbId);
            oNM.OMaddData(Fields.ACCOUNT_ID, oAccount.AccountId);
            if (iStartSsboe != 0)
            {
                oNM.OMaddData(Fields.ROTH_START_SSBOE,
                iStartSsboe.ToString(CultureInfo.InvariantCulture));
            }
            if (iEndSsboe != 0)
            {
                oNM.OMaddData(Fields.ROTH_END_SSBOE,
                iEndSsboe.ToString(CultureInfo.InvariantCulture));
            }
            RothFillsRqCtx oCtx = new RothFillsRqCtx(this, oAccount, iStartSsboe, iEndSsboe,
            oContext);
            return PRO_oOse.addRq(oNM, PRO_oRothFillsRqCb, oCtx); // stored
        }

        /// <summary>
        /// Asks for the dates that have order history. There are no account fields, only the
        /// template and a context holding this connection and the caller's object.
        /// </summary>
        protected internal void showOrderHistoryDates(Object oContext)
        {
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "showOrderHistoryDates");
            }

            OMNM oNM = new OMNM();
            oNM.OMaddData(Fields.TMPL_ID,
            Constants.SHOW_ORDER_HISTORY_DATES_RQ);
            ShowOrderHistoryDatesRqCtx oCtx = new ShowOrderHistoryDatesRqCtx(this, oContext);
            PRO_oOse.addRq(oNM, PRO_oShowOrderHistoryDatesRqCb, oCtx); // stored
            return;
        }

        /// <summary>
        /// Requests the order history summary for one account and date. It reuses
        /// PRO_oShowOrdersRqCb with the date-taking ShowOrdersRqCtx constructor, so that callback
        /// serves both this method and showOrders.
        /// </summary>
        protected internal void showOrderHistorySummary(AccountInfo oAccount, String sDate,
        Object oContext)
        {
            if ((oAccount == null) || String.IsNullOrEmpty(oAccount.FcmId) ||
            String.IsNullOrEmpty(oAccount.IbId) ||
            String.IsNullOrEmpty(oAccount.AccountId) ||
            String.IsNullOrEmpty(sDate))
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, "showOrderHistorySummary");
            }
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "showOrderHistorySummary");
            }

            OMNM oNM = new OMNM();
            oNM.OMaddData(Fields.TMPL_ID, Constants.SHOW_ORDER_HISTORY_SUMMARY_RQ);
            oNM.OMaddData(Fields.FCM_ID, oAccount.FcmId);
            oNM.OMaddData(Fields.IB_ID, oAccount.IbId);
            oNM.OMaddData(Fields.ACCOUNT_ID, oAccount.AccountId);
            oNM.OMaddData(Fields.ORDER_HISTORY_DATE, sDate);
            ShowOrdersRqCtx oCtx = new ShowOrdersRqCtx(this, oAccount, sDate, oContext);
            PRO_oOse.addRq(oNM, PRO_oShowOrdersRqCb, oCtx); // stored
            return;
        }


        /// <summary>
        /// Lists orders for one account between two non-negative bounds. Unlike rothFills, both
        /// bounds are always sent, 0 included. bAll travels only in the context, not in the
        /// message.
        /// </summary>
        protected internal void showOrders(AccountInfo oAccount, int iStartSsboe, int iEndSsboe,
        bool bAll, Object oContext)
        {
            if ((oAccount == null) || String.IsNullOrEmpty(oAccount.FcmId) ||
            String.IsNullOrEmpty(oAccount.IbId) ||
            String.IsNullOrEmpty(oAccount.AccountId) ||
            (iStartSsboe < 0) || (iEndSsboe < 0))
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, "showOrders");
            }
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "showOrders");
            }

            OMNM oNM = new OMNM();
            oNM.OMaddData(Fields.TMPL_ID, Constants.SHOW_ORDERS_RQ);
            oNM.OMaddData(Fields.FCM_ID, oAccount.FcmId);
            oNM.OMaddData(Fields.IB_ID, oAccount.IbId);
            oNM.OMaddData(Fields.ACCOUNT_ID, oAccount.AccountId);
            oNM.OMaddData(Fields.START_SSBOE,
            iStartSsboe.ToString(CultureInfo.InvariantCulture));
            oNM.OMaddData(Fields.END_SSBOE,
            iEndSsboe.ToString(CultureInfo.InvariantCulture));
            ShowOrdersRqCtx oCtx = new ShowOrdersRqCtx(this, oAccount, iStartSsboe, iEndSsboe,
            bAll, oContext);
            PRO_oOse.addRq(oNM, PRO_oShowOrdersRqCb, oCtx); // stored
            return;
        }

        /// <summary>
        /// Fetches the history of one order. With no date, the plain SHOW_ORDER_HISTORY_RQ template
        /// is used and no date field is sent. With a date, SHOW_ORDER_HISTORY_DETAIL_RQ is used and
        /// ORDER_HISTORY_DATE is added. The account, order number and date all go into the context,
        /// and the OMRequest from addRq is returned.
        /// </summary>
        protected internal OMRequest singleOrderHistory(AccountInfo oAccount, String sOrderNum,
        String sDate, Object oContext)
        {
            String sFuncStr = "singleOrderHistory";

            if ((oAccount == null) || String.IsNullOrEmpty(oAccount.FcmId) ||
            String.IsNullOrEmpty(oAccount.IbId) ||
            String.IsNullOrEmpty(oAccount.AccountId) ||
            String.IsNullOrEmpty(sOrderNum))
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, sFuncStr);
            }
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, sFuncStr);
            }

            OMNM oNM = new OMNM();
            if (String.IsNullOrEmpty(sDate))
            {
                oNM.OMaddData(Fields.TMPL_ID, Constants.SHOW_ORDER_HISTORY_RQ);
            }
            else
            {
                oNM.OMaddData(Fields.TMPL_ID, Constants.SHOW_ORDER_HISTORY_DETAIL_RQ);
                oNM.OMaddData(Fields.ORDER_HISTORY_DATE, sDate);
            }
            oNM.OMaddData(Fields.FCM_ID, oAccount.FcmId);
            oNM.OMaddData(Fields.IB_ID, oAccount.IbId);
            oNM.OMaddData(Fields.ACCOUNT_ID, oAccount.AccountId);
            oNM.OMaddData(Fields.BASKET_ID, sOrderNum);
            SingleOrderHistoryRqCtx oCtx = new SingleOrderHistoryRqCtx(this, oAccount,
            sOrderNum, sDate, oContext);
            return PRO_oOse.addRq(oNM, PRO_oSingleOrderHistoryRqCb, oCtx);
        }

        /// <summary>
        /// Entry point for orders. One order uses SUBMIT_ORDER_RQ with an empty operation type; two
        /// or more use SUBMIT_ORDER_LIST_RQ with ORDER_OPERATION_TYPE_LIST, so a list of three
        /// orders becomes one list request. bAcctOnce is fixed false here, so each order writes its
        /// own account fields.
        /// </summary>
        protected internal void submitOrder(ReadOnlyCollection<OrderParams> oList)
        {
            String sRq = String.Empty;
            String sOpType = String.Empty;
            const bool bAcctOnce = false;

            if ((oList == null) || (oList.Count == 0))
            {
                throw OMErrors.OMcreate(OMErrors.PARAM_ERROR_ID,
                this, "submitOrder");
            }
            if (oList.Count == 1)
            {
                sRq = Constants.SUBMIT_ORDER_RQ;
            }
            else
            {
                sRq = Constants.SUBMIT_ORDER_LIST_RQ;
                sOpType = Constants.ORDER_OPERATION_TYPE_LIST;
            }
            submitOrder(sRq, sOpType, bAcctOnce, oList);
        }

        /// <summary>
        /// Builds and queues the order message for the chosen template. Like modifyOrderList, it
        /// verifies reference data for each order. When something is missing, it hands a
        /// SendOrderRqCtx holding these same four arguments to the engine and returns without
        /// sending. With bAcctOnce true, the first order's account is written once at the top, and
        /// the per-order account fields are skipped.
        /// </summary>
        internal void submitOrder(String sRq, String sOrderOpType, bool bAcctOnce,
        ReadOnlyCollection<OrderParams> oList)
        {
            TickSizeTable oSubTable = null;
            int iVerifySubPrdRc = 0;
            bool bSubPRDNeeded = false;
            bool bSubTableNeeded = false;

            TickSizeTable oTrigTable = null;
            int iVerifyTrigPrdRc = 0;
            bool bTrigPRDNeeded = false;
            bool bTrigTableNeeded = false;

            SubmitOrderRqCtx oCtx = null;
            PriceRefData oSubPRD = null;
            PriceRefData oTrigPRD = null;

            int iPricePrecision = 0;

            // sRq must be non-empty, while sOrderOpType may be empty but not null, since the
            // single-order path passes String.Empty.
            if (String.IsNullOrEmpty(sRq))
            {
                throw OMErrors.OMcreate(OMErrors.PARAM_ERROR_ID,
                this, "submitOrder");
            }
            if ((oList == null) || (oList.Count < 1))
            {
                throw OMErrors.OMcreate(OMErrors.PARAM_ERROR_ID,
                this, "submitOrder");
            }
            if ((PRO_oOse == null) || (PRO_oEngine == null))
            {
                throw OMErrors.OMcreate(OMErrors.ENGINE_NOT_STARTED_ERROR_ID,
                this, "submitOrder");
            }

            var oNM = new OMNM();
            oNM.OMaddData(Fields.TMPL_ID, sRq);
            if (sOrderOpType == null)
            {
                throw OMErrors.OMcreate(OMErrors.PARAM_ERROR_ID,
                this, "submitOrder");
            }
            oNM.OMaddData(Fields.ORDER_OPERATION_TYPE, sOrderOpType);
            oNM.OMaddData(Fields.APP_ID, Constants.RAPI_NAME);
            oNM.OMaddData(Fields.APP_VERSION, Constants.RAPI_VERSION);
            oNM.OMaddData(Fields.HOST_ID, PRO_oEngine.HostName);
            oNM.OMaddData(Fields.PLATFORM_ID, PRO_oEngine.AppName);
            oNM.OMaddData(Fields.PLATFORM_VERSION, PRO_oEngine.AppVersion);
            if (bAcctOnce)
            {
                if ((oList[0].Account == null) || String.IsNullOrEmpty(oList[0].Account.FcmId) ||
                String.IsNullOrEmpty(oList[0].Account.IbId) ||
                String.IsNullOrEmpty(oList[0].Account.AccountId))
                {
                    throw OMErrors.OMcreate(
                    OMErrors.PARAM_ERROR_ID, this, "submitOrder");
                }
                oNM.OMaddData(Fields.FCM_ID, oList[0].Account.FcmId);
                oNM.OMaddData(Fields.IB_ID, oList[0].Account.IbId);
                oNM.OMaddData(Fields.ACCOUNT_ID, oList[0].Account.AccountId);
            }

            // The reply context is built before the loop but is used only if the message is queued
            // at the end.
            oCtx = new SubmitOrderRqCtx(this, oList);

            foreach (OrderParams oParam in oList)
            {
                PRO_oEngine.verifyPrd(oParam.Exchange, oParam.Symbol,
                out oSubPRD, out oSubTable,
                out iVerifySubPrdRc, out bSubPRDNeeded, out bSubTableNeeded);

                // If-touched orders need trigger reference data. When the trigger and order
                // instrument are the same, all of the subject's verification results are copied;
                // otherwise the trigger instrument is verified separately.
                if (Constants.ORDER_TYPE_LMT_IF_TOUCHED == oParam.OrderType ||
                Constants.ORDER_TYPE_MKT_IF_TOUCHED == oParam.OrderType)
                {
                    if ((oParam.Symbol == oParam.TriggerSymbol) &&
                    (oParam.Exchange == oParam.TriggerExchange))
                    {
                        oTrigPRD = oSubPRD;

                        oTrigTable = oSubTable;
                        iVerifyTrigPrdRc = iVerifySubPrdRc;
                        bTrigPRDNeeded = bSubPRDNeeded;
                        bTrigTableNeeded = bSubTableNeeded;
                    }
                    else
                    {
                        PRO_oEngine.verifyPrd(oParam.TriggerExchange, oParam.TriggerSymbol,
                        out oTrigPRD, out oTrigTable,
                        out iVerifyTrigPrdRc, out bTrigPRDNeeded, out bTrigTableNeeded);
                    }
                }

                // A missing PRD takes precedence over a missing tick size table, and both take
                // precedence over verifyPrd errors. The trigger entry is skipped when its key
                // equals the subject key because Dictionary.Add throws on a duplicate key, so an
                // if-touched order on its own instrument adds one entry.
                if ((bSubPRDNeeded == true) || (bTrigPRDNeeded == true))
                {
                    var oRqCtx = new SendOrderRqCtx(this, sRq, sOrderOpType, bAcctOnce, oList);
                    var oDict = new Dictionary<String, PriceRefData>();
                    if (bSubPRDNeeded == true)
                    {
                        oDict.Add(oSubPRD.Key, oSubPRD);
                    }
                    if ((bTrigPRDNeeded == true) && (oSubPRD.Key != oTrigPRD.Key))
                    {
                        oDict.Add(oTrigPRD.Key, oTrigPRD);
                    }
                    var oPrdCtx = new PriceRefDataRqCtx(oRqCtx, oDict);
                    PRO_oEngine.priceRefData(oPrdCtx);
                    return;
                }
                else if ((bSubTableNeeded == true) || (bTrigTableNeeded == true))
                {
                    var oRqCtx = new SendOrderRqCtx(this, sRq, sOrderOpType, bAcctOnce, oList);
                    var oDict = new Dictionary<String, TickSizeTable>();
                    if (bSubTableNeeded == true)
                    {
                        oDict.Add(oSubTable.Key, oSubTable);
                    }
                    if ((bTrigTableNeeded == true) && (oSubTable.Key != oTrigTable.Key))
                    {
                        oDict.Add(oTrigTable.Key, oTrigTable);
                    }
                    var oTickSizeTblCtx = new TstDefRqCtx(oRqCtx, oDict);
                    PRO_oEngine.giveTstypeTbl(oTickSizeTblCtx);
                    return;
                }
                else if (iVerifySubPrdRc != OMErrors.OM_NOERROR)
                {
                    throw OMErrors.OMcreate(iVerifySubPrdRc, this, "submitOrder");
                }
                else if (iVerifyTrigPrdRc != OMErrors.OM_NOERROR)
                {
                    throw OMErrors.OMcreate(iVerifyTrigPrdRc, this, "submitOrder");
                }

                //Getting feed price
                String sFeedPrice;
                double dFeedPrice;

                // A limit price is sent only for LIMIT, STOP_LIMIT and LMT_IF_TOUCHED, converted
                // with the subject PriceRefData; all other types send an empty PRICE.
                if ((Constants.ORDER_TYPE_LIMIT == oParam.OrderType) ||
                (Constants.ORDER_TYPE_STOP_LIMIT == oParam.OrderType) ||
                (Constants.ORDER_TYPE_LMT_IF_TOUCHED == oParam.OrderType))
                {
                    dFeedPrice = oParam.Price * oSubPRD.QtofPrice;
                    iPricePrecision = oSubPRD.getFeedPricePrecision(dFeedPrice);
                    sFeedPrice = Utils.formatDouble(dFeedPrice, iPricePrecision);
                }
                else
                {
                    sFeedPrice = String.Empty;
                }

                //Getting Trigger feed price
                String sFeedTriggerPrice;
                double dFeedTriggerPrice;
                // Stop types convert the trigger price with the order's own PriceRefData, and
                // if-touched types with the trigger instrument's. Other types send an empty
                // TRIGGER_PRICE.
                if ((Constants.ORDER_TYPE_STOP_LIMIT == oParam.OrderType) ||
                (Constants.ORDER_TYPE_STOP_MARKET == oParam.OrderType))
                {
                    dFeedTriggerPrice = oParam.TriggerPrice * oSubPRD.QtofPrice;
                    iPricePrecision = oSubPRD.getFeedPricePrecision(dFeedTriggerPrice);
                    sFeedTriggerPrice = Utils.formatDouble(dFeedTriggerPrice, iPricePrecision);
                }
                else if ((Constants.ORDER_TYPE_LMT_IF_TOUCHED == oParam.OrderType) ||
                         (Constants.ORDER_TYPE_MKT_IF_TOUCHED == oParam.OrderType))
                {
                    dFeedTriggerPrice = oParam.TriggerPrice * oTrigPRD.QtofPrice;
                    iPricePrecision = oTrigPRD.getFeedPricePrecision(dFeedTriggerPrice);
                    sFeedTriggerPrice = Utils.formatDouble(dFeedTriggerPrice, iPricePrecision);
                }
                else
                {
                    sFeedTriggerPrice = String.Empty;
                }

                // Qty is always sent. The other numeric fields are sent only when their flag is
                // set, and as empty strings otherwise.
                String sQty = oParam.Qty.ToString(CultureInfo.InvariantCulture);
                String sMinQty = (oParam.MinQtyFlag) ?
                oParam.MinQty.ToString(CultureInfo.InvariantCulture) : String.Empty;
                String sMaxShowQty = (oParam.MaxShowQtyFlag) ?
                oParam.MaxShowQty.ToString(CultureInfo.InvariantCulture) :
                String.Empty;
                String sReleaseSsboe = (oParam.ReleaseSsboeFlag) ?
                oParam.ReleaseSsboe.ToString(CultureInfo.InvariantCulture) :
                String.Empty;
                String sReleaseUsecs = (oParam.ReleaseUsecsFlag) ?
                oParam.ReleaseUsecs.ToString(CultureInfo.InvariantCulture) :
                String.Empty;
                String sCancelSsboe = (oParam.CancelSsboeFlag) ?
                oParam.CancelSsboe.ToString(CultureInfo.InvariantCulture) :
                String.Empty;
                String sCancelUsecs = (oParam.CancelUsecsFlag) ?
                oParam.CancelUsecs.ToString(CultureInfo.InvariantCulture) :
                String.Empty;
                String sCancelAfter = (oParam.CancelAfterFlag) ?
                oParam.CancelAfter.ToString(CultureInfo.InvariantCulture) :
                String.Empty;
                String sTriggerOperator = String.Empty;
                String sTriggerPriceId = String.Empty;
                // The trigger operator and price id are filled only for if-touched orders; for
                // other types they stay empty.
                if ((Constants.ORDER_TYPE_LMT_IF_TOUCHED == oParam.OrderType) ||
                (Constants.ORDER_TYPE_MKT_IF_TOUCHED == oParam.OrderType))
                {
                    sTriggerOperator = Utils.convertToString(oParam.TriggerCmpOperator);
                    sTriggerPriceId = oParam.TriggerPriceId.ToString(CultureInfo.InvariantCulture);
                }

                // Per-order account fields; with bAcctOnce they were written once before the loop
                // instead.
                if (!bAcctOnce)
                {
                    if ((oParam.Account == null) || String.IsNullOrEmpty(oParam.Account.FcmId) ||
                    String.IsNullOrEmpty(oParam.Account.IbId) ||
                    String.IsNullOrEmpty(oParam.Account.AccountId))
                    {
                        throw OMErrors.OMcreate(
                        OMErrors.PARAM_ERROR_ID, this, "submitOrder");
                    }
                    oNM.OMaddData(Fields.FCM_ID, oParam.Account.FcmId);
                    oNM.OMaddData(Fields.IB_ID, oParam.Account.IbId);
                    oNM.OMaddData(Fields.ACCOUNT_ID, oParam.Account.AccountId);
                }
                oNM.OMaddData(Fields.SYMBOL, oParam.Symbol);
                oNM.OMaddData(Fields.EXCHANGE, oParam.Exchange);
                // EXCHANGE_ORDER_ROUTE_ID is filled with the exchange itself, the same value as
                // EXCHANGE.
                oNM.OMaddData(Fields.EXCHANGE_ORDER_ROUTE_ID, oParam.Exchange);
                oNM.OMaddData(Fields.MAX_SHOW_QTY, sMaxShowQty);
                oNM.OMaddData(Fields.MIN_QTY, sMinQty);
                oNM.OMaddData(Fields.QTY, sQty);
                oNM.OMaddData(Fields.PRICE, sFeedPrice);
                // Mandatory fields (BuySellType, Duration, EntryType, TradeRoute, OrderType) throw
                // when empty. Optional ones are written as String.Empty, so every order adds the
                // same fields in the same order.
                if (String.IsNullOrEmpty(oParam.BuySellType))
                {
                    throw OMErrors.OMcreate(
                    OMErrors.PARAM_ERROR_ID, this, "submitOrder");
                }
                oNM.OMaddData(Fields.BUY_OR_SELL, oParam.BuySellType);
                if (String.IsNullOrEmpty(oParam.Duration))
                {
                    throw OMErrors.OMcreate(
                    OMErrors.PARAM_ERROR_ID, this, "submitOrder");
                }
                oNM.OMaddData(Fields.DURATION, oParam.Duration);
                if (String.IsNullOrEmpty(oParam.EntryType))
                {
                    throw OMErrors.OMcreate(
                    OMErrors.PARAM_ERROR_ID, this, "submitOrder");
                }
                oNM.OMaddData(Fields.ENTRY_TYPE, oParam.EntryType);
                if (String.IsNullOrEmpty(oParam.ReleaseCommand))
                {
                    oNM.OMaddData(Fields.RELEASE_CMD, String.Empty);
                }
                else
                {
                    oNM.OMaddData(Fields.RELEASE_CMD, oParam.ReleaseCommand);
                }
                oNM.OMaddData(Fields.RELEASE_SSBOE, sReleaseSsboe);
                oNM.OMaddData(Fields.RELEASE_USECS, sReleaseUsecs);
                oNM.OMaddData(Fields.CANCEL_SSBOE, sCancelSsboe);
                oNM.OMaddData(Fields.CANCEL_USECS, sCancelUsecs);
                oNM.OMaddData(Fields.CANCEL_AFTER, sCancelAfter);
                if (String.IsNullOrEmpty(oParam.TradeRoute))
                {
                    throw OMErrors.OMcreate(
                    OMErrors.PARAM_ERROR_ID, this, "submitOrder");
                }
                oNM.OMaddData(Fields.TRADE_ROUTE, oParam.TradeRoute);
                if (String.IsNullOrEmpty(oParam.RoutingInstructions))
                {
                    oNM.OMaddData(Fields.ROUTING_STRATEGY, String.Empty);
                }
                else
                {
                    oNM.OMaddData(Fields.ROUTING_STRATEGY, oParam.RoutingInstructions);
                }
                if (String.IsNullOrEmpty(oParam.OrderType))
                {
                    throw OMErrors.OMcreate(
                    OMErrors.PARAM_ERROR_ID, this, "submitOrder");
                }
                oNM.OMaddData(Fields.ORDER_TYPE, oParam.OrderType);
                oNM.OMaddData(Fields.TRIGGER_PRICE, sFeedTriggerPrice);
                if (String.IsNullOrEmpty(oParam.TradingAlgorithm))
                {
                    oNM.OMaddData(Fields.ALGORITHM, String.Empty);
                }
                else
                {
                    oNM.OMaddData(Fields.ALGORITHM, oParam.TradingAlgorithm);
                }
                if (String.IsNullOrEmpty(oParam.Tag))
                {
                    oNM.OMaddData(Fields.TAG, String.Empty);
                }
                else
                {
                    oNM.OMaddData(Fields.TAG, oParam.Tag);
                }
                if (String.IsNullOrEmpty(oParam.UserTag))
                {
                    oNM.OMaddData(Fields.USER_TAG, String.Empty);
                }
                else
                {
                    oNM.OMaddData(Fields.USER_TAG, oParam.UserTag);
                }
                if (String.IsNullOrEmpty(oParam.UserMsg))
                {
                    oNM.OMaddData(Fields.USER_MSG, String.Empty);
                }
                else
                {
                    oNM.OMaddData(Fields.USER_MSG, oParam.UserMsg);
                }
                // Order contexts are not put into the message. A non-null one is stored in the
                // engine under a fresh id from buildRqId, and only that id is sent as
                // PLATFORM_CTX.
                if (oParam.Context == null)
                {
                    oNM.OMaddData(Fields.PLATFORM_CTX, String.Empty);
                }
                else
                {
                    String sPlatCtx = buildRqId();
                    PRO_oEngine.addRqCtx(sPlatCtx, oParam.Context);
                    oNM.OMaddData(Fields.PLATFORM_CTX, sPlatCtx);
                }
                // If-touched orders must name a trigger exchange and symbol. Other types write the
                // four trigger fields as empty strings to keep the field set uniform.
                if ((Constants.ORDER_TYPE_LMT_IF_TOUCHED == oParam.OrderType) ||
                (Constants.ORDER_TYPE_MKT_IF_TOUCHED == oParam.OrderType))
                {
                    if (String.IsNullOrEmpty(oParam.TriggerExchange) ||
                    String.IsNullOrEmpty(oParam.TriggerSymbol))
                    {
                        throw OMErrors.OMcreate(
                        OMErrors.PARAM_ERROR_ID, this, "submitOrder");
                    }
                    oNM.OMaddData(Fields.TRIGGER_EXCH, oParam.TriggerExchange);
                    oNM.OMaddData(Fields.TRIGGER_SYM, oParam.TriggerSymbol);
                    oNM.OMaddData(Fields.TRIGGER_OP, sTriggerOperator);
                    oNM.OMaddData(Fields.TRIGGER_PRICE_ID, sTriggerPriceId);
                }
                else
                {
                    oNM.OMaddData(Fields.TRIGGER_EXCH, String.Empty);
                    oNM.OMaddData(Fields.TRIGGER_SYM, String.Empty);
                    oNM.OMaddData(Fields.TRIGGER_OP, String.Empty);
                    oNM.OMaddData(Fields.TRIGGER_PRICE_ID, String.Empty);
                }
                continue;
            }
            // After all orders are written, the message gets COMM_ID from the channel's
            // getPendingOutput value and two timestamp parts from Utils.getTimestamp, taken just
            // before queuing.
            int iCommId =
            PRO_oOse.getZenberixChannel().getPendingOutput();
            oNM.OMaddData(Fields.COMM_ID,
            iCommId.ToString(CultureInfo.InvariantCulture));
            int iSsboeTime;
            int iUsecsTime;
            Utils.getTimestamp(out iSsboeTime, out iUsecsTime);
            oNM.OMaddData(Fields.USER_MSG_TS_1,
            iSsboeTime.ToString(CultureInfo.InvariantCulture));
            oNM.OMaddData(Fields.USER_MSG_TS_2,
            iUsecsTime.ToString(CultureInfo.InvariantCulture));
            // Orders are queued with addRqDontStore and the SubmitOrderRqCtx built before the
            // loop.
            PRO_oOse.addRqDontStore(oNM, PRO_oSubmitOrderRqCb, oCtx); // dont-store
        }

        /// <summary>
        /// Sends one "submit_quote" message for every quote in oList, each with its account,
        /// instrument, ask side and optional bid side. Reference data is checked for each quote. A
        /// missing PRD or tick size table hands oCtx to the engine and returns with nothing sent,
        /// and a verifyPrd error code throws only when nothing needs fetching.
        /// </summary>
        internal void submitQuote(ReadOnlyCollection<QuoteParams> oList)
        {
            // sanity test
            if ((oList == null) || (oList.Count < 1))
            {
                throw OMErrors.OMcreate(OMErrors.PARAM_ERROR_ID,
                this, "submitQuote");
            }
            if ((PRO_oOse == null) || (PRO_oEngine == null))
            {
                throw OMErrors.OMcreate(OMErrors.ENGINE_NOT_STARTED_ERROR_ID,
                this, "submitQuote");
            }

            // data
            SubmitQuoteRqCtx oCtx = null;
            PriceRefData oPRD = null;
            TickSizeTable oTstypeTbl = null;
            int iVerifyPrdRc = 0;
            bool bPRDNeeded = false;
            bool bTickSizeTableNeeded = false;
            int iPricePrecision = 0;

            // request
            OMNM oNM = new OMNM();
            // The template id is given as a literal here, where most other requests use a
            // Constants value.
            oNM.OMaddData(Fields.TMPL_ID, "submit_quote");
            oNM.OMaddData(Fields.APP_ID, Constants.RAPI_NAME);
            oNM.OMaddData(Fields.APP_VERSION, Constants.RAPI_VERSION);
            oNM.OMaddData(Fields.HOST_ID, PRO_oEngine.HostName);
            oNM.OMaddData(Fields.PLATFORM_ID, PRO_oEngine.AppName);
            oNM.OMaddData(Fields.PLATFORM_VERSION, PRO_oEngine.AppVersion);

            // stash/sub parameters
            oCtx = new SubmitQuoteRqCtx(this, oList);

            // loop
            foreach (QuoteParams oParams in oList)
            {
                // obtain reference data
                PRO_oEngine.verifyPrd(oParams.Exchange, oParams.Symbol,
                out oPRD, out oTstypeTbl, out iVerifyPrdRc,
                out bPRDNeeded, out bTickSizeTableNeeded);

                // incremental request vs. default reference data
                if (bPRDNeeded == true)
                {
                    // Unlike submitOrder, this context gets the single PriceRefData rather than a
                    // dictionary, and the table branch passes only the table's Key.
                    var oPrdCtx = new PriceRefDataRqCtx(oCtx, oPRD);
                    PRO_oEngine.priceRefData(oPrdCtx);
                    return;
                }
                else if (bTickSizeTableNeeded == true)
                {
                    var oTickSizeTblCtx = new TstDefRqCtx(oCtx, oTstypeTbl.Key);
                    PRO_oEngine.giveTstypeTbl(oTickSizeTblCtx);
                    return;
                }

                // handle "self-detected" errors
                else if (iVerifyPrdRc != OMErrors.OM_NOERROR)
                {
                    throw OMErrors.OMcreate(iVerifyPrdRc, this, "submitQuote");
                }

                // convert from user format to feed format
                double dFeedAskPrice = oParams.AskPrice * oPRD.QtofPrice;
                iPricePrecision = oPRD.getFeedPricePrecision(dFeedAskPrice);
                String sFeedAskPrice =
                Utils.formatDouble(dFeedAskPrice, iPricePrecision);
                String sAskQty =
                oParams.AskQty.ToString(CultureInfo.InvariantCulture);
                // Bid fields default to empty strings, so an ask-only quote still writes BID_PRICE
                // and BID_QTY.
                String sFeedBidPrice = String.Empty;
                String sBidQty = String.Empty;
                if (oParams.Bid) // two-sided quote, else ask only
                {
                    double dFeedBidPrice = oParams.BidPrice * oPRD.QtofPrice;
                    iPricePrecision = oPRD.getFeedPricePrecision(dFeedBidPrice);
                    sFeedBidPrice =
                    Utils.formatDouble(dFeedBidPrice, iPricePrecision);
                    sBidQty = oParams.BidQty.ToString(CultureInfo.InvariantCulture);
                }

                // build param-related fields
                if ((oParams.Account == null) ||
                String.IsNullOrEmpty(oParams.Account.FcmId) ||
                String.IsNullOrEmpty(oParams.Account.IbId) ||
                String.IsNullOrEmpty(oParams.Account.AccountId))
                {
                    throw OMErrors.OMcreate(
                    OMErrors.PARAM_ERROR_ID, this, "submitQuote");
                }
                // The account is checked only after price conversion. A bad account therefore
                // throws after the reference data was confirmed, and nothing is queued.
                oNM.OMaddData(Fields.FCM_ID, oParams.Account.FcmId);
                oNM.OMaddData(Fields.IB_ID, oParams.Account.IbId);
                oNM.OMaddData(Fields.ACCOUNT_ID, oParams.Account.AccountId);
                oNM.OMaddData(Fields.SYMBOL, oParams.Symbol);
                oNM.OMaddData(Fields.EXCHANGE, oParams.Exchange);
                oNM.OMaddData(Fields.EXCHANGE_ORDER_ROUTE_ID, oParams.Exchange);
                oNM.OMaddData(Fields.ASK_PRICE, sFeedAskPrice);
                oNM.OMaddData(Fields.ASK_QTY, sAskQty);
                oNM.OMaddData(Fields.BID_PRICE, sFeedBidPrice);
                oNM.OMaddData(Fields.BID_QTY, sBidQty);
                if (String.IsNullOrEmpty(oParams.UserMsg))
                {
                    oNM.OMaddData(Fields.USER_MSG, String.Empty);
                }
                else
                {
                    oNM.OMaddData(Fields.USER_MSG, oParams.UserMsg);
                }
            }

            // submit request
            PRO_oOse.addRqDontStore(oNM, PRO_oSubmitQuoteRqCb, oCtx);
            return;
        }

        /// <summary>
        /// Cancels quotes with one "submit_quote_cancel" message. No prices are sent, yet each
        /// entry's reference data is still verified, and missing data defers the whole call through
        /// the engine just as in submitQuote.
        /// </summary>
        internal void submitQuoteCancel(ReadOnlyCollection<QuoteCancelParams> oList)
        {
            const String sFuncStr = "submitQuoteCancel";

            // sanity test
            if ((oList == null) || (oList.Count < 1))
            {
                throw OMErrors.OMcreate(OMErrors.PARAM_ERROR_ID,
                this, sFuncStr);
            }
            if ((PRO_oOse == null) || (PRO_oEngine == null))
            {
                throw OMErrors.OMcreate(OMErrors.ENGINE_NOT_STARTED_ERROR_ID,
                this, sFuncStr);
            }

            // data
            SubmitQuoteCancelRqCtx oCtx = null;
            PriceRefData oPRD = null;
            TickSizeTable oTstypeTbl = null;
            int iVerifyPrdRc = 0;
            bool bPRDNeeded = false;
            bool bTickSizeTableNeeded = false;

            // request
            OMNM oNM = new OMNM();
            oNM.OMaddData(Fields.TMPL_ID, "submit_quote_cancel");
            oNM.OMaddData(Fields.APP_ID, Constants.RAPI_NAME);
            oNM.OMaddData(Fields.APP_VERSION, Constants.RAPI_VERSION);
            oNM.OMaddData(Fields.HOST_ID, PRO_oEngine.HostName);
            oNM.OMaddData(Fields.PLATFORM_ID, PRO_oEngine.AppName);
            oNM.OMaddData(Fields.PLATFORM_VERSION, PRO_oEngine.AppVersion);

            // stash/sub parameters
            oCtx = new SubmitQuoteCancelRqCtx(this, oList);

            // loop
            foreach (QuoteCancelParams oParams in oList)
            {
                // obtain reference data
                PRO_oEngine.verifyPrd(oParams.Exchange, oParams.Symbol,
                out oPRD, out oTstypeTbl, out iVerifyPrdRc,
                out bPRDNeeded, out bTickSizeTableNeeded);

                // incremental request vs. default reference data
                if (bPRDNeeded == true)
                {
                    var oPrdCtx = new PriceRefDataRqCtx(oCtx, oPRD);
                    PRO_oEngine.priceRefData(oPrdCtx);
                    return;
                }
                // Separate ifs behave like the else-if chain in submitQuote, because each branch
                // either returns or throws.
                if (bTickSizeTableNeeded == true)
                {
                    var oTickSizeTblCtx = new TstDefRqCtx(oCtx, oTstypeTbl.Key);
                    PRO_oEngine.giveTstypeTbl(oTickSizeTblCtx);
                    return;
                }

                // handle "self-detected" errors
                if (iVerifyPrdRc != OMErrors.OM_NOERROR)
                {
                    throw OMErrors.OMcreate(iVerifyPrdRc, this, sFuncStr);
                }

                // build param-related fields
                if ((oParams.Account == null) ||
                String.IsNullOrEmpty(oParams.Account.FcmId) ||
                String.IsNullOrEmpty(oParams.Account.IbId) ||
                String.IsNullOrEmpty(oParams.Account.AccountId))
                {
                    throw OMErrors.OMcreate(OMErrors.PARAM_ERROR_ID,
                    this, sFuncStr);
                }
                oNM.OMaddData(Fields.FCM_ID, oParams.Account.FcmId);
                oNM.OMaddData(Fields.IB_ID, oParams.Account.IbId);
                oNM.OMaddData(Fields.ACCOUNT_ID, oParams.Account.AccountId);
                oNM.OMaddData(Fields.SYMBOL, oParams.Symbol);
                oNM.OMaddData(Fields.EXCHANGE, oParams.Exchange);
                oNM.OMaddData(Fields.EXCHANGE_ORDER_ROUTE_ID, oParams.Exchange);
                if (String.IsNullOrEmpty(oParams.UserMsg))
                {
                    oNM.OMaddData(Fields.USER_MSG, String.Empty);
                }
                else
                {
                    oNM.OMaddData(Fields.USER_MSG, oParams.UserMsg);
                }
            }

            // submit request
            PRO_oOse.addRqDontStore(oNM, PRO_oSubmitQuoteCancelRqCb, oCtx);
            return;
        }

        /// <summary>
        /// Subscribes one account to line info, order report and quote info watches; a second
        /// subscription for the same getHash() value throws ALREADY_SUBSCRIBED_ERROR_ID. The
        /// watches open in that order. If any call throws, the ones already opened are removed and
        /// the exception is rethrown, so either all three are recorded in PRO_oAccountWatchDict or
        /// none are.
        /// </summary>
        protected internal void subscribeOrder(AccountInfo oAccount)
        {
            if ((oAccount == null) || String.IsNullOrEmpty(oAccount.FcmId) ||
            String.IsNullOrEmpty(oAccount.IbId) ||
            String.IsNullOrEmpty(oAccount.AccountId))
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, "subscribeOrder");
            }
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "subscribeOrder");
            }

            AccountWatchCtx oAcctCtx = null;
            String sHash = oAccount.getHash();
            if (PRO_oAccountWatchDict.TryGetValue(sHash, out oAcctCtx))
            {
                throw OMErrors.OMcreate(
                OMErrors.ALREADY_SUBSCRIBED_ERROR_ID, this, "subscribeOrder");
            }

            WatchInfo oLineWatch = null;
            WatchInfo oOrderWatch = null;
            WatchInfo oQuoteWatch = null;
            AccountWatchCtx oWatchCtx = null;
            try
            {
                // watch up accounts and init
                oLineWatch = addLineInfoWatch(oAccount.FcmId, oAccount.IbId,
                oAccount.AccountId, null);
                oOrderWatch = addOrderReportWatch(oAccount.FcmId, oAccount.IbId,
                oAccount.AccountId, null);
                oQuoteWatch = addQuoteInfoWatch(oAccount.FcmId, oAccount.IbId,
                oAccount.AccountId, null);
                // The third constructor slot is passed null; only the line, order and quote
                // watches are kept.
                oWatchCtx = new AccountWatchCtx(oLineWatch, oOrderWatch, null, oQuoteWatch);
            }
            catch
            {
                if (oQuoteWatch != null) { PRO_oOse.removeWatch(oQuoteWatch); }
                if (oOrderWatch != null) { PRO_oOse.removeWatch(oOrderWatch); }
                if (oLineWatch != null) { PRO_oOse.removeWatch(oLineWatch); }
                throw;
            }
            // Added only after every watch succeeded, which keeps the duplicate check above
            // accurate.
            PRO_oAccountWatchDict.Add(sHash, oWatchCtx);
            return;
        }

        /// <summary>
        /// Opens a trade route watch for one FCM/IB pair. It passes oFcmIb.TradeRouteWatchCtx as
        /// the watch context, then stores the returned watch back in that same context, which is
        /// where unsubscribeTradeRoute finds it.
        /// </summary>
        protected internal void subscribeTradeRoute(FcmIb oFcmIb)
        {
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "subscribeTradeRoute");
            }

            WatchInfo oTradeRouteWatch = null;
            try
            {
                oTradeRouteWatch = addTradeRouteWatch(oFcmIb.FcmId, oFcmIb.IbId,
                oFcmIb.TradeRouteWatchCtx);
            }
            catch
            {
                if (oTradeRouteWatch != null)
                {
                    PRO_oOse.removeWatch(oTradeRouteWatch);
                }
                throw;
            }
            oFcmIb.TradeRouteWatchCtx.Watch = oTradeRouteWatch;
            return;
        }

        /// <summary>
        /// Ends an account subscription. The quote, order report and line info watches are removed
        /// in the reverse of their opening order, and their fields are nulled. An account without
        /// an entry throws, so a second call for the same account throws.
        /// </summary>
        public void unsubscribeOrder(AccountInfo oAccount)
        {
            if ((oAccount == null) || String.IsNullOrEmpty(oAccount.FcmId) ||
            String.IsNullOrEmpty(oAccount.IbId) ||
            String.IsNullOrEmpty(oAccount.AccountId))
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, "unsubscribeOrder");
            }
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "unsubscribeOrder");
            }

            AccountWatchCtx oAcctCtx = null;
            String sHash = oAccount.getHash();
            if (!PRO_oAccountWatchDict.TryGetValue(sHash, out oAcctCtx))
            {
                throw OMErrors.OMcreate(
                OMErrors.ALREADY_SUBSCRIBED_ERROR_ID, this, "unsubscribeOrder");
            }
            // The entry is removed before the watches, so the account can be subscribed again even
            // if a removeWatch call throws.
            PRO_oAccountWatchDict.Remove(sHash);

            if (oAcctCtx.PRO_oQuoteInfoWatch != null)
            {
                PRO_oOse.removeWatch(oAcctCtx.PRO_oQuoteInfoWatch);
                oAcctCtx.PRO_oQuoteInfoWatch = null;
            }
            if (oAcctCtx.PRO_oOrderReportWatch != null)
            {
                PRO_oOse.removeWatch(oAcctCtx.PRO_oOrderReportWatch);
                oAcctCtx.PRO_oOrderReportWatch = null;
            }
            if (oAcctCtx.PRO_oLineInfoWatch != null)
            {
                PRO_oOse.removeWatch(oAcctCtx.PRO_oLineInfoWatch);
                oAcctCtx.PRO_oLineInfoWatch = null; // normally unset for safe re-subscribe
            }
            return;
        }

        /// <summary>
        /// Removes the trade route watch held by the context and clears it, so a second call with
        /// the same context does nothing.
        /// </summary>
        public void unsubscribeTradeRoute(TradeRouteWatchCtx oCtx)
        {
            if (oCtx == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.PARAM_ERROR_ID, this, "unsubscribeTradeRoute");
            }
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(
                OMErrors.ENGINE_NOT_STARTED_ERROR_ID, this, "unsubscribeTradeRoute");
            }

            if (oCtx.Watch != null)
            {
                PRO_oOse.removeWatch(oCtx.Watch);
                oCtx.Watch = null;
            }
            return;
        }

        #endregion //REngine-Members

        #region TsConn-Members

        /// <summary>
        /// Opens the single assign-account watch for the engine's user. The key has five fields,
        /// but only the first value, the user id, is filled; the other four entries stay null.
        /// </summary>
        protected internal void addAssignAccountWatch()
        {
            int[] iFields = {ZenberixFields.ZENBERIX_FID_USER_ID,
                             Fields.EMAP_KEY,
                             Fields.FCM_ID,
                             Fields.IB_ID,
                             Fields.ACCOUNT_ID};
            String[] sValues = new String[iFields.Length];
            sValues[0] = PRO_oEngine.User;
            // This check runs after the key arrays are built but before addWatch, so a second call
            // opens nothing.
            if (PRO_oAssignAccountWatch != null)
            {
                throw OMErrors.OMcreate(OMErrors.ALREADY_SUBSCRIBED_ERROR_ID,
                this, "addAssignAccountWatch");
            }
            // The flag arguments match the other watches here: no flash, interval 0, enabled, not
            // polled, activated.
            PRO_oAssignAccountWatch = PRO_oOse.addWatch(iFields, sValues,
            PRO_oAssignAccountWatchCb, null /*Object*/,
            false /*flash*/, 0 /*flashInterval*/,
            true /*enabled*/,
            false /*polled*/,
            true /*activated*/);
            return;
        }

        /// <summary>
        /// Opens a line info watch for one account. The three ids fill the first three of five key
        /// values, leaving BASKET_ID and LINE_SEQ_NUM null. The returned WatchInfo is what
        /// removeWatch later needs.
        /// </summary>
        protected internal WatchInfo addLineInfoWatch(String sFcmId, String sIbId,
        String sAccountId, Object oContext)
        {
            if (String.IsNullOrEmpty(sFcmId) || String.IsNullOrEmpty(sIbId) ||
            String.IsNullOrEmpty(sAccountId))
            {
                throw OMErrors.OMcreate(OMErrors.PARAM_ERROR_ID,
                this /*connection*/, "addLineInfoWatch");
            }

            // key - FCM_ID,IB_ID,ACCT_ID,BASKET_ID,LINE_SEQ_NUM; one update per block
            int[] iFields = {Fields.FCM_ID, Fields.IB_ID, Fields.ACCOUNT_ID,
                             Fields.BASKET_ID, Fields.LINE_SEQ_NUM};
            String[] sValues = new String[5];
            sValues[0] = sFcmId;
            sValues[1] = sIbId;
            sValues[2] = sAccountId;
            return PRO_oOse.addWatch(iFields, sValues,
            PRO_oLineInfoWatchCb, oContext, false /*flash*/, 0 /*flashInterval*/,
            true /*enabled*/, false /*polled*/, true /*activated*/);
        }

        /// <summary>
        /// Same pattern for order reports with a four-field key; only the record-type value is left
        /// null.
        /// </summary>
        protected internal WatchInfo addOrderReportWatch(String sFcmId, String sIbId,
        String sAccountId, Object oContext)
        {
            if (String.IsNullOrEmpty(sFcmId) || String.IsNullOrEmpty(sIbId) ||
            String.IsNullOrEmpty(sAccountId))
            {
                throw OMErrors.OMcreate(OMErrors.PARAM_ERROR_ID,
                this, "subscribe");
            }

            // key - FCM_ID,IB_ID,ACCT_ID,appRecType0 field; one update per block
            int[] iFields = {Fields.FCM_ID, Fields.IB_ID,
            Fields.ACCOUNT_ID, ZenberixFields.ZENBERIX_FID_REC_TYPE0};
            String[] sValues = new String[4];
            sValues[0] = sFcmId;
            sValues[1] = sIbId;
            sValues[2] = sAccountId;
            return PRO_oOse.addWatch(iFields, sValues,
            PRO_oOrderReportWatchCb, oContext, false /*flash*/, 0 /*flashInterval*/,
            true /*enabled*/, false /*polled*/, true /*activated*/);
        }

        /// <summary>
        /// Quote info watch for one account; the QUOTE_SEQ_NO and QUOTE_LINE_SEQ_NUM values stay
        /// null.
        /// </summary>
        protected internal WatchInfo addQuoteInfoWatch(String sFcmId, String sIbId,
        String sAccountId, Object oContext)
        {
            String sFuncStr = "addQuoteInfoWatch";

            if (String.IsNullOrEmpty(sFcmId) || String.IsNullOrEmpty(sIbId) ||
            String.IsNullOrEmpty(sAccountId))
            {
                throw OMErrors.OMcreate(OMErrors.PARAM_ERROR_ID,
                this, sFuncStr);
            }

            // key - FCM_ID,IB_ID,ACCT_ID,QUOTE_SEQ_NO,QUOTE_LINE_SEQ_NUM; one update per block
            int[] iFields = {Fields.FCM_ID, Fields.IB_ID, Fields.ACCOUNT_ID,
                             Fields.QUOTE_SEQ_NO, Fields.QUOTE_LINE_SEQ_NUM};
            String[] sValues = new String[5];
            sValues[0] = sFcmId;
            sValues[1] = sIbId;
            sValues[2] = sAccountId;
            return PRO_oOse.addWatch(iFields, sValues,
            PRO_oQuoteInfoWatchCb, oContext, false /*flash*/, 0 /*flashInterval*/,
            true /*enabled*/, false /*polled*/, true /*activated*/);
        }

        /// <summary>
        /// Trade route watch keyed on the FCM and IB ids only; the EXCHANGE, TRADE_ROUTE and
        /// TRADING_ALLOWED values stay null, and the caller's context is passed to addWatch
        /// unchanged.
        /// </summary>
        protected internal WatchInfo addTradeRouteWatch(String sFcmId, String sIbId,
        Object oContext)
        {
            if (String.IsNullOrEmpty(sFcmId) || String.IsNullOrEmpty(sIbId))
            {
                throw OMErrors.OMcreate(OMErrors.PARAM_ERROR_ID,
                this, "subscribe");
            }

            // key - FCM_ID,IB_ID,EXCHANGE,TRADE_ROUTE,TRADING_ALLOWED; one update per block
            int[] iFields = {Fields.FCM_ID, Fields.IB_ID,
                             Fields.EXCHANGE, Fields.TRADE_ROUTE,
                             Fields.TRADING_ALLOWED};
            String[] sValues = new String[5];
            sValues[0] = sFcmId;
            sValues[1] = sIbId;
            return PRO_oOse.addWatch(iFields, sValues,
            PRO_oTradeRouteWatchCb, oContext, false /*flash*/, 0 /*flashInterval*/,
            true /*enabled*/, false /*polled*/, true /*activated*/);
        }

        #endregion //TsConn-Members
    } // class TsConn
} // namespace com.prideren.rapi
