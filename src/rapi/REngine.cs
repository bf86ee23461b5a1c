/*
 * Logs a caller in to up to three servers (market data, trading system, order release), forwards
 * the caller's requests to whichever of those connections each one needs, and delivers every reply
 * and event to the caller's RCallbacks (or, for alerts before login, to the AdmCallbacks). Most
 * public methods run through meter, which counts the call, and through need, which picks the
 * connection or throws 11. The connections report back through the parameterless manageSession,
 * the invoke*Cb methods and the prdReplied/tstReplied hooks. A session state guarded by
 * PRI_oSessionLock moves from NotLoggedIn through InLoginRoutine and LoginInProgress to LoggedIn
 * or LoginFailed, and back through InLogoutRoutine and LogoutInProgress; okToProceed and
 * doneProceeding let callbacks hold a logout off while they run. Accounts, FCM/IB pairs, order
 * contexts and price reference data are tables keyed by hash strings, each under its own lock;
 * logout clears all of them except the order contexts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// The entry of the library. It logs in to the market data, trading system and order release
    /// servers (each with its own user, password and connect point), hands the caller's requests
    /// on to those connections, and reports everything that comes back to the caller's
    /// RCallbacks. Every public method throws OMException on failure (11 when the connection it
    /// needs is not there).
    /// </summary>
    public class REngine
    {
        #region Construction

        /// <summary>
        /// sCertFile is the server certificate the connections trust over TLS (null for the
        /// system's trust store). Alerts raised while no RCallbacks is set go to oAdmCallbacks.
        /// </summary>
        public REngine(string sAppName, string sAppVersion, string sCertFile, AdmCallbacks oAdmCallbacks)
        {
            // Both the application name and the version must be non-empty. A null or empty value
            // throws 6 before any field is set; the certificate path and the admin callbacks are
            // not checked and may be null.
            if (String.IsNullOrEmpty(sAppName) || String.IsNullOrEmpty(sAppVersion))
            {
                throw OMErrors.OMcreate(6, this, "constructor");
            }

            PRI_sAppName = sAppName;
            PRI_sAppVersion = sAppVersion;
            PRI_sCertFile = sCertFile;
            PRI_oAdmCallbacks = oAdmCallbacks;

            // The OS description, OS version, host name and entry assembly hash are read once
            // here. The internal read-only properties below return these captured values, so later
            // changes to the machine are not seen.
            PRI_sOsName = RuntimeInformation.OSDescription;
            PRI_sOsVersion = Environment.OSVersion.Version.ToString();
            PRI_sHostName = Environment.MachineName;
            // getAppMd5 hashes the whole entry assembly file, so construction costs one full file
            // read. It returns an empty string, rather than throwing, when that file cannot be
            // found.
            PRI_sAppMd5 = getAppMd5();

            PRI_oVerse = ZENBERIXVerseGenerator.create(sAppName);
            // The posted action stores whichever thread runs it in PRI_oLoopThread. doLogout
            // compares the current thread with this value to decide whether it may wait for
            // callers counted by okToProceed. Until the action has run, the field is null and
            // never equals a running thread.
            PRI_oVerse.OMpost(() => PRI_oLoopThread = Thread.CurrentThread);
            // Each engine has its own meters. meter() increments their fields as calls succeed or
            // fail, and doLogout writes them to the trace log when a session ends.
            PRI_oMeters = new REngineMeters();
            // A new engine starts logged out, so okToProceed refuses every caller until login has
            // moved the state on.
            PRI_eSessionState = SessionState.NotLoggedIn;

            // This table is locked on itself by syncAccounts, syncFcmIbToAccounts and doLogout;
            // when the FCM/IB table is needed too, it is taken first.
            INT_oAccounts = new Dictionary<string, AccountInfo>();
        }

        #endregion

        #region Identity and connections

        /// <summary>
        /// These return the values captured in the constructor. Among them, only User changes
        /// later: doLogin sets it to the user of the first connection given, in the order trading
        /// system, market data, order release.
        /// </summary>
        internal string AppName { get { return PRI_sAppName; } }
        internal string AppVersion { get { return PRI_sAppVersion; } }
        internal string AppMd5 { get { return PRI_sAppMd5; } }
        internal string OsName { get { return PRI_sOsName; } }
        internal string OsVersion { get { return PRI_sOsVersion; } }
        internal string HostName { get { return PRI_sHostName; } }
        internal string CertFile { get { return PRI_sCertFile; } }
        internal string User { get { return PRI_sUser; } }

        internal string UserType
        {
            get { return PRI_sUserType; }
            set { PRI_sUserType = value; }
        }

        internal string FcmId
        {
            get { return PRI_sFcmId; }
            set { PRI_sFcmId = value; }
        }

        internal string IbId
        {
            get { return PRI_sIbId; }
            set { PRI_sIbId = value; }
        }

        /// <summary>
        /// The connection getters return the field as it is at that moment. The value is null
        /// before login, for a connection whose connect point was not given, and after logout.
        /// </summary>
        internal ZENBERIXVerse ZENBERIXVerse { get { return PRI_oVerse; } }
        internal TsConn TsConn { get { return PRI_oTsConn; } }
        internal MdConn MdConn { get { return PRI_oMdConn; } }
        internal OrConn OrConn { get { return PRI_oOrConn; } }

        #endregion

        #region Session

        /// <summary>
        /// Creates the connections whose connect point is given and logs each in; the outcome
        /// comes as LoginComplete or LoginFailed alerts, one per connection.
        /// </summary>
        public void login(RCallbacks oCallbacks,
                          string sMdUser, string sMdPassword, string sMdCnnctPt,
                          string sTsUser, string sTsPassword, string sTsCnnctPt,
                          string sOrUser, string sOrPassword, string sOrCnnctPt)
        {
            // meter counts the call as bad only when doLogin throws, which happens on bad
            // arguments, on a session that is not logged out, or when a connection's login call
            // throws. The result of each connection's login arrives later as an alert, so a good
            // count means only that the logins were started.
            meter(ref PRI_oMeters.PRO_iLogin, ref PRI_oMeters.PRO_iLoginGood, ref PRI_oMeters.PRO_iLoginBad,
                  () => doLogin(oCallbacks, sMdUser, sMdPassword, sMdCnnctPt, sTsUser, sTsPassword, sTsCnnctPt,
                                sOrUser, sOrPassword, sOrCnnctPt));
        }

        /// <summary>
        /// Logs every connection out. Throws 8 when already logged out, 9 when a connection is
        /// reconnecting (the logout can then be tried again).
        /// </summary>
        public void logout()
        {
            // An error 9 from a reconnecting connection leaves doLogout, is counted as bad here,
            // and reaches the caller. manageSession checks for that code to decide whether to try
            // again.
            meter(ref PRI_oMeters.PRO_iLogout, ref PRI_oMeters.PRO_iLogoutGood, ref PRI_oMeters.PRO_iLogoutBad,
                  doLogout);
        }

        internal SessionState SessionState { get { return PRI_eSessionState; } }

        /// <summary>
        /// Set when a forced logout met a reconnect; manageSession logs out once that is over.
        /// </summary>
        internal bool LogoutAsap { set { PRI_bLogoutAsap = value; } }

        /// <summary>
        /// True while the order release connection is logged in.
        /// </summary>
        internal bool TradingEnabled
        {
            get
            {
                // Reading the field once keeps the null check and the state check on the same
                // object, even if doLogout sets the field to null between them.
                OrConn oConn = PRI_oOrConn;

                return (oConn != null && oConn.ConnState == ConnState.LoggedIn);
            }
        }

        /// <summary>
        /// Recomputes the session state after a connection reached NotLoggedIn, LoggedIn,
        /// LoginFailed or LogoutFailed: while logging in, LoggedIn once every connection is,
        /// LoginFailed as soon as one failed.
        /// </summary>
        internal void manageSession()
        {
            // The logout decision is made under the lock but carried out after the lock is
            // released. logout takes the same lock and may wait on it for callers to finish.
            bool bLogout = false;

            lock (PRI_oSessionLock)
            {
                // Only a session that is logging in or logged in is recomputed here. LoginFailed,
                // the logout states and the shutdown states keep their value.
                if (PRI_eSessionState == SessionState.InLoginRoutine ||
                    PRI_eSessionState == SessionState.LoginInProgress ||
                    PRI_eSessionState == SessionState.LoggedIn)
                {
                    // Example with all three connections: Md LoggedIn, Ts LoginFailed and Or still
                    // logging in give bFailed true and the state LoginFailed. All three LoggedIn
                    // give bAllIn true and LoggedIn. Md LoggedIn with Ts still logging in leaves
                    // the state unchanged.
                    List<BaseConn> oConns = getConns();
                    // With no connections at all, bAllIn starts false, so an empty set is never
                    // taken as logged in.
                    bool bAllIn = (oConns.Count > 0);
                    bool bFailed = false;

                    foreach (BaseConn oConn in oConns)
                    {
                        bFailed |= (oConn.ConnState == ConnState.LoginFailed);
                        bAllIn &= (oConn.ConnState == ConnState.LoggedIn);
                    }

                    // A failure is checked before all-in. A session already LoggedIn whose
                    // connection later reports LoginFailed therefore also drops to LoginFailed.
                    if (bFailed)
                    {
                        PRI_eSessionState = SessionState.LoginFailed;
                    }
                    else if (bAllIn)
                    {
                        PRI_eSessionState = SessionState.LoggedIn;
                    }
                }

                // The flag is cleared as soon as a logout is decided, so repeated calls start only
                // one logout. While the session is already logging out or logged out, the flag is
                // left as it is.
                if (PRI_bLogoutAsap &&
                    PRI_eSessionState != SessionState.NotLoggedIn &&
                    PRI_eSessionState != SessionState.InLogoutRoutine &&
                    PRI_eSessionState != SessionState.LogoutInProgress)
                {
                    PRI_bLogoutAsap = false;
                    bLogout = true;
                }
            }

            // This runs on every call. A change in the order release connection alone therefore
            // reaches the caller as a TradingEnabled or TradingDisabled alert, even when the
            // session state did not change.
            updateTradingEnabled();

            if (bLogout)
            {
                try
                {
                    logout();
                }
                catch (OMException oEx)
                {
                    // Error 9 means a connection is reconnecting. Setting the flag again makes a
                    // later manageSession call, after that connection's next state change, try the
                    // logout once more. Any other error is only logged.
                    if (oEx.OMgetLastError() == 9)
                    {
                        PRI_bLogoutAsap = true;
                    }
                    log("REngine::manageSession() : logout : " + oEx.Message, TraceEventType.Error);
                }
            }
        }

        /// <summary>
        /// Callback gate: false, with the session state as code, while logging out or logged out
        /// (with bStrict, whenever not logged in). With bRendezvous a caller let through is
        /// counted until it calls doneProceeding, and logout waits for it.
        /// </summary>
        internal bool okToProceed(bool bRendezvous, bool bStrict, out int iCode)
        {
            lock (PRI_oSessionLock)
            {
                SessionState eState = PRI_eSessionState;

                // The login states pass unless bStrict is set. For example, LoginInProgress passes
                // with bStrict false; with bStrict true it is refused, and iCode holds the
                // LoginInProgress enum value.
                if (eState == SessionState.NotLoggedIn ||
                    eState == SessionState.InLogoutRoutine ||
                    eState == SessionState.LogoutInProgress ||
                    eState == SessionState.InShutdownRoutine ||
                    eState == SessionState.Shutdown ||
                    (bStrict && eState != SessionState.LoggedIn))
                {
                    iCode = (int)eState;
                    return false;
                }

                // The count rises under the same lock doLogout holds when it sets InLogoutRoutine.
                // A caller let through before that point is therefore already counted when
                // doLogout checks the count. On success iCode is 0.
                if (bRendezvous)
                {
                    PRI_iRendezvous++;
                }
                iCode = 0;
                return true;
            }
        }

        internal void doneProceeding()
        {
            lock (PRI_oSessionLock)
            {
                // The count stops at 0, so an extra doneProceeding cannot make it negative. Each
                // okToProceed call with bRendezvous set should be matched by exactly one
                // doneProceeding.
                if (PRI_iRendezvous > 0)
                {
                    PRI_iRendezvous--;
                }
                if (PRI_iRendezvous == 0)
                {
                    // PulseAll wakes doLogout waiting in Monitor.Wait; it checks the count again
                    // and goes on only when it is 0.
                    Monitor.PulseAll(PRI_oSessionLock);
                }
            }
        }

        internal void log(string sMsg, TraceEventType eType)
        {
            // The event id is always 0. Messages go to the static "com.prideren.rapi" TraceSource,
            // so what appears depends on the listeners and switch configured for that source.
            PRI_oTraceSource.TraceEvent(eType, 0, sMsg);
        }

        #endregion

        #region Accounts and trade routes

        /// <summary>
        /// The user's accounts by AccountInfo.getHash(); lock it while using it.
        /// </summary>
        internal Dictionary<string, AccountInfo> INT_oAccounts;

        /// <summary>
        /// Asks for the user's account list; it comes to RCallbacks.AccountList.
        /// </summary>
        public void getAccounts()
        {
            // This only sends the request. The reply comes later through invokeAccountListCb, and
            // the caller is expected to merge it with syncAccounts.
            meter(ref PRI_oMeters.PRO_iGetAccounts, ref PRI_oMeters.PRO_iGetAccountsGood, ref PRI_oMeters.PRO_iGetAccountsBad,
                  () => need(PRI_oTsConn, "getAccounts").listAccounts());
        }

        /// <summary>
        /// Merges an account list reply: each account it names is kept with its RMS data.
        /// </summary>
        internal void syncAccounts(AccountListInfo oInfo)
        {
            lock (INT_oAccounts)
            {
                // Accounts are only added or updated here, never removed. Example: with A and B
                // known and a reply naming B and C, A is kept, B keeps its object but takes the
                // reply's RmsInfo, and C is added.
                foreach (AccountInfo oAccount in oInfo.Accounts)
                {
                    AccountInfo oKnown;

                    if (INT_oAccounts.TryGetValue(oAccount.getHash(), out oKnown))
                    {
                        // Keeping the known object and copying only RmsInfo means any reference to
                        // that account already handed out sees the new RMS data.
                        oKnown.RmsInfo = oAccount.RmsInfo;
                    }
                    else
                    {
                        INT_oAccounts.Add(oAccount.getHash(), oAccount);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the distinct FCM/IB pairs of the accounts; a pair no account uses any more
        /// loses its trade route subscription.
        /// </summary>
        internal void syncFcmIbToAccounts()
        {
            // Pairs to drop are gathered while the locks are held and unsubscribed after both are
            // released. The network call then does not hold up other users of the account and pair
            // tables.
            List<FcmIb> oDropped = new List<FcmIb>();

            // Lock order is INT_oAccounts, then PRI_oFcmIbDict. Any other code holding both must
            // take them in this order.
            lock (INT_oAccounts)
            {
                lock (PRI_oFcmIbDict)
                {
                    Dictionary<string, FcmIb> oPairs = new Dictionary<string, FcmIb>();

                    foreach (AccountInfo oAccount in INT_oAccounts.Values)
                    {
                        // Example: accounts on (F1, I1), (F1, I1) and (F2, I2) give two pairs; the
                        // second (F1, I1) account is skipped by the ContainsKey check.
                        string sKey = Utils.getHash(oAccount.FcmId, oAccount.IbId);
                        FcmIb oFcmIb;

                        if (!oPairs.ContainsKey(sKey))
                        {
                            // Reusing the existing FcmIb keeps its TradeRouteWatchCtx, so a pair
                            // that is still in use stays subscribed across the rebuild.
                            if (!PRI_oFcmIbDict.TryGetValue(sKey, out oFcmIb))
                            {
                                oFcmIb = new FcmIb(oAccount.FcmId, oAccount.IbId);
                            }
                            oPairs.Add(sKey, oFcmIb);
                        }
                    }

                    foreach (KeyValuePair<string, FcmIb> oPair in PRI_oFcmIbDict)
                    {
                        // Only dropped pairs that have a subscription need an unsubscribe. Dropped
                        // pairs without one simply disappear with the Clear below.
                        if (!oPairs.ContainsKey(oPair.Key) && oPair.Value.TradeRouteWatchCtx != null)
                        {
                            oDropped.Add(oPair.Value);
                        }
                    }

                    // The table is cleared and refilled in place, so PRI_oFcmIbDict stays the same
                    // object that other methods lock on.
                    PRI_oFcmIbDict.Clear();
                    foreach (KeyValuePair<string, FcmIb> oPair in oPairs)
                    {
                        PRI_oFcmIbDict.Add(oPair.Key, oPair.Value);
                    }
                }
            }

            // If the connection is gone, for example after logout, no request is sent, but each
            // dropped pair's context is still cleared below.
            TsConn oConn = PRI_oTsConn;

            foreach (FcmIb oFcmIb in oDropped)
            {
                try
                {
                    if (oConn != null)
                    {
                        oConn.unsubscribeTradeRoute(oFcmIb.TradeRouteWatchCtx);
                    }
                }
                catch (OMException oEx)
                {
                    log("REngine::syncFcmIbToAccounts() : unsubscribeTradeRoute : " + oEx.Message,
                        TraceEventType.Error);
                }
                // The context is cleared even when the unsubscribe threw, so a pair that has been
                // dropped is never left marked as subscribed.
                oFcmIb.TradeRouteWatchCtx = null;
            }
        }

        /// <summary>
        /// Asks for the trade routes; they come to RCallbacks.TradeRouteList.
        /// </summary>
        public void listTradeRoutes(object oContext)
        {
            meter(ref PRI_oMeters.PRO_iListTradeRoutes, ref PRI_oMeters.PRO_iListTradeRoutesGood, ref PRI_oMeters.PRO_iListTradeRoutesBad,
                  () => need(PRI_oTsConn, "listTradeRoutes").getExchangeRoutes(oContext));
        }

        /// <summary>
        /// Follows the trade route states of an FCM/IB pair of the user's accounts (6 when no
        /// account has that pair, 8 when already followed); they come to RCallbacks.TradeRoute.
        /// </summary>
        public void subscribeTradeRoute(string sFcmId, string sIbId, object oContext)
        {
            meter(ref PRI_oMeters.PRO_iSubscribeTradeRoute, ref PRI_oMeters.PRO_iSubscribeTradeRouteGood, ref PRI_oMeters.PRO_iSubscribeTradeRouteBad, () =>
            {
                // need runs before findFcmIb, so a missing connection gives 11 even when the pair
                // is also unknown.
                TsConn oConn = need(PRI_oTsConn, "subscribeTradeRoute");
                FcmIb oFcmIb = findFcmIb(sFcmId, sIbId, "subscribeTradeRoute");

                lock (PRI_oFcmIbDict)
                {
                    // The check and the mark happen under one lock. Of two concurrent subscribes
                    // for the same pair, only one passes; the other throws 8.
                    if (oFcmIb.TradeRouteWatchCtx != null)
                    {
                        throw OMErrors.OMcreate(8, this, "subscribeTradeRoute");
                    }
                    // The pair is marked before the request goes out, so a second subscribe cannot
                    // slip in while this one is on its way.
                    oFcmIb.TradeRouteWatchCtx = new TradeRouteWatchCtx(oContext);
                }
                try
                {
                    oConn.subscribeTradeRoute(oFcmIb);
                }
                catch
                {
                    // When the send fails, the mark is removed so the subscribe can be tried
                    // again. The exception is rethrown, and meter counts it as bad.
                    oFcmIb.TradeRouteWatchCtx = null;
                    throw;
                }
            });
        }

        public void unsubscribeTradeRoute(string sFcmId, string sIbId)
        {
            meter(ref PRI_oMeters.PRO_iUnsubscribeTradeRoute, ref PRI_oMeters.PRO_iUnsubscribeTradeRouteGood, ref PRI_oMeters.PRO_iUnsubscribeTradeRouteBad, () =>
            {
                TsConn oConn = need(PRI_oTsConn, "unsubscribeTradeRoute");
                FcmIb oFcmIb = findFcmIb(sFcmId, sIbId, "unsubscribeTradeRoute");
                TradeRouteWatchCtx oCtx;

                // The context is taken and cleared under the lock, and the request is sent outside
                // it. If that send throws, the pair is already unmarked, so another unsubscribe
                // gives 8.
                lock (PRI_oFcmIbDict)
                {
                    oCtx = oFcmIb.TradeRouteWatchCtx;
                    if (oCtx == null)
                    {
                        throw OMErrors.OMcreate(8, this, "unsubscribeTradeRoute");
                    }
                    oFcmIb.TradeRouteWatchCtx = null;
                }
                oConn.unsubscribeTradeRoute(oCtx);
            });
        }

        /// <summary>
        /// Asks for the exchanges the user may trade on; they come to RCallbacks.ExchangeList.
        /// </summary>
        public void listExchanges(object oContext)
        {
            meter(ref PRI_oMeters.PRO_iListExchanges, ref PRI_oMeters.PRO_iListExchangesGood, ref PRI_oMeters.PRO_iListExchangesBad,
                  () => need(PRI_oTsConn, "listExchanges").listExchangePermissions(oContext));
        }

        /// <summary>
        /// Asks for an account's per-product RMS settings; they come to RCallbacks.ProductRmsList.
        /// </summary>
        public void getProductRmsInfo(AccountInfo oAccount, object oContext)
        {
            meter(ref PRI_oMeters.PRO_iGetProductRmsInfo, ref PRI_oMeters.PRO_iGetProductRmsInfoGood, ref PRI_oMeters.PRO_iGetProductRmsInfoBad,
                  () => need(PRI_oTsConn, "getProductRmsInfo").getProductCodeRmsSettings(oAccount, oContext));
        }

        public void changePassword(string sOldPassword, string sNewPassword)
        {
            // Both passwords are passed on as given. The outcome comes later through
            // invokePasswordChangeCb.
            meter(ref PRI_oMeters.PRO_iChangePassword, ref PRI_oMeters.PRO_iChangePasswordGood, ref PRI_oMeters.PRO_iChangePasswordBad,
                  () => need(PRI_oTsConn, "changePassword").changePassword(sOldPassword, sNewPassword));
        }

        /// <summary>
        /// Asks the trading system to load an instrument's reference data; there is no reply.
        /// </summary>
        public void loadRefData(string sExchange, string sSymbol)
        {
            // Unlike the other requests, this one is not metered. It still throws 11 through need
            // when there is no trading system connection.
            need(PRI_oTsConn, "loadRefData").loadRefData(sExchange, sSymbol);
        }

        #endregion

        #region Market data and price reference data

        /// <summary>
        /// Subscribes to an instrument's market data of the kinds eFlags names (8 when already
        /// subscribed); the data comes to the RCallbacks market data methods with oContext.
        /// </summary>
        public void subscribe(string sExchange, string sSymbol, SubscriptionFlags eFlags, object oContext)
        {
            // Market data goes over the market data connection. need throws 11 when login was
            // given no market data connect point.
            meter(ref PRI_oMeters.PRO_iSubscribe, ref PRI_oMeters.PRO_iSubscribeGood, ref PRI_oMeters.PRO_iSubscribeBad,
                  () => need(PRI_oMdConn, "subscribe").subscribe(sExchange, sSymbol, eFlags, oContext));
        }

        public void unsubscribe(string sExchange, string sSymbol)
        {
            meter(ref PRI_oMeters.PRO_iUnsubscribe, ref PRI_oMeters.PRO_iUnsubscribeGood, ref PRI_oMeters.PRO_iUnsubscribeBad,
                  () => need(PRI_oMdConn, "unsubscribe").unsubscribe(sExchange, sSymbol));
        }

        /// <summary>
        /// The instrument's price reference data entry (added when new) and, once its reply is
        /// there, its tick size table. bPrdNeeded while the reply is awaited, iRc 31 when it came
        /// without price factors, bTstNeeded while the tick size table is awaited.
        /// </summary>
        internal void verifyPrd(string sExch, string sSym, out PriceRefData oPrd, out TickSizeTable oTst,
                                out int iRc, out bool bPrdNeeded, out bool bTstNeeded)
        {
            // An empty exchange or symbol throws 6 before any entry is created.
            if (String.IsNullOrEmpty(sExch) || String.IsNullOrEmpty(sSym))
            {
                throw OMErrors.OMcreate(6, this, "verifyPrd");
            }

            // addPrd takes and releases PRI_oPrdLock on its own before this block takes it again.
            // This call therefore registers a new instrument even when it returns early with
            // bPrdNeeded.
            oPrd = addPrd(sExch, sSym);
            oTst = null;
            iRc = 0;
            bPrdNeeded = false;
            bTstNeeded = false;

            lock (PRI_oPrdLock)
            {
                // Trace: a new instrument is not yet RpRcvd, so bPrdNeeded is true and oTst stays
                // null. After a reply with FtoqPrice NaN, iRc is 31. After a reply with both
                // factors and a tick size key, the table is linked and bTstNeeded stays true until
                // that table's own reply.
                if (oPrd.PRO_eRqState != RqState.RpRcvd)
                {
                    bPrdNeeded = true;
                }
                else if (Double.IsNaN(oPrd.FtoqPrice) || Double.IsNaN(oPrd.QtofPrice))
                {
                    iRc = 31;
                }
                else if (!String.IsNullOrEmpty(oPrd.PRO_sTstKey))
                {
                    // addTst returns the single shared table for the key. All instruments with the
                    // same tick size type point to one table, and one reply serves them all.
                    oTst = addTst(oPrd.PRO_sTstKey);
                    oPrd.PRO_oTst = oTst;
                    bTstNeeded = (oTst.PRO_eRqState != RqState.RpRcvd);
                }
            }
        }

        /// <summary>
        /// The key is Utils.getHash(exchange, symbol), as built in addPrd.
        /// </summary>
        internal bool TryGetPrd(string sKey, out PriceRefData oPrd)
        {
            lock (PRI_oPrdLock)
            {
                return PRI_oPrdDict.TryGetValue(sKey, out oPrd);
            }
        }

        /// <summary>
        /// The entry of the instrument, added (with no reply yet) when it is new.
        /// </summary>
        internal PriceRefData addPrd(string sExch, string sSym)
        {
            string sKey = Utils.getHash(sExch, sSym);
            PriceRefData oPrd;

            lock (PRI_oPrdLock)
            {
                // The lookup and the add happen under one lock, so two threads asking at once for
                // a new instrument end up sharing a single entry.
                if (!PRI_oPrdDict.TryGetValue(sKey, out oPrd))
                {
                    oPrd = new PriceRefData(sExch, sSym);
                    PRI_oPrdDict.Add(sKey, oPrd);
                }
            }
            return oPrd;
        }

        internal bool TryGetTst(string sKey, out TickSizeTable oTst)
        {
            lock (PRI_oPrdLock)
            {
                return PRI_oTstDict.TryGetValue(sKey, out oTst);
            }
        }

        /// <summary>
        /// Requests the price reference data of the context's entries not yet requested (on the
        /// market data connection) and runs the context's redo once every entry has its reply.
        /// </summary>
        internal void priceRefData(PriceRefDataRqCtx oCtx)
        {
            // The connection is read once. It matters only when something must be sent, so a
            // context whose entries were all requested or answered works even without a
            // connection.
            MdConn oConn = PRI_oMdConn;
            List<PriceRefData> oToSend = new List<PriceRefData>();
            bool bReady;

            lock (PRI_oPrdLock)
            {
                // Only Init entries are sent. An RqSent entry is already on its way, perhaps for
                // another context, and an RpRcvd entry is complete.
                foreach (PriceRefData oPrd in oCtx.PRO_oPrdDict.Values)
                {
                    if (oPrd.PRO_eRqState == RqState.Init)
                    {
                        oToSend.Add(oPrd);
                    }
                }
                // This check comes before any state changes, so a missing connection throws 11
                // with every entry still in Init.
                if (oToSend.Count > 0 && oConn == null)
                {
                    throw OMErrors.OMcreate(11, this, "priceRefData");
                }
                // Entries are marked RqSent under the lock, so a concurrent call for the same
                // instrument will not send it a second time.
                foreach (PriceRefData oPrd in oToSend)
                {
                    oPrd.PRO_eRqState = RqState.RqSent;
                }
                // The wait is listed before any request goes out. Listed afterwards, a reply
                // landing first would run redoReady without it, and the context would never be
                // redone.
                bReady = oCtx.isReady();
                if (!bReady)
                {
                    PRI_oWaiters.Add(oCtx);
                }
            }

            int iSent = 0;

            try
            {
                // iSent counts the requests that went out. When a send throws, it is the index of
                // the entry that failed.
                for (; iSent < oToSend.Count; iSent++)
                {
                    oConn.priceRefData(oToSend[iSent]);
                }
            }
            catch
            {
                lock (PRI_oPrdLock)
                {
                    // Example: three entries to send and the second throws, so iSent is 1. Entries
                    // 1 and 2 go back to Init for a later retry; entry 0 stays RqSent because its
                    // request went out.
                    for (; iSent < oToSend.Count; iSent++)
                    {
                        oToSend[iSent].PRO_eRqState = RqState.Init;
                    }
                    // The wait is removed and the exception rethrown, so this context is not run
                    // later by a reply.
                    PRI_oWaiters.Remove(oCtx);
                }
                throw;
            }

            // When every entry already had its reply, the redo runs at once on the caller's thread
            // instead of from a reply callback.
            if (bReady)
            {
                redo(oCtx);
            }
        }

        /// <summary>
        /// As priceRefData, for the tick size tables of the context.
        /// </summary>
        internal void giveTstypeTbl(TstDefRqCtx oCtx)
        {
            MdConn oConn = PRI_oMdConn;
            List<TickSizeTable> oToSend = new List<TickSizeTable>();
            bool bReady;

            lock (PRI_oPrdLock)
            {
                // The keys are copied to a list so the loop can write tables back into the
                // context's own dictionary while going through it.
                foreach (string sKey in new List<string>(oCtx.PRO_oTstDict.Keys))
                {
                    // A null value is a placeholder. It is replaced with the shared table for that
                    // key, which is created in its initial state when new.
                    TickSizeTable oTst = oCtx.PRO_oTstDict[sKey] ?? addTst(sKey);

                    oCtx.PRO_oTstDict[sKey] = oTst;
                    if (oTst.PRO_eRqState == RqState.Init)
                    {
                        oToSend.Add(oTst);
                    }
                }
                // As in priceRefData, a missing connection throws 11 before any table changes
                // state, and only tables still in Init are sent.
                if (oToSend.Count > 0 && oConn == null)
                {
                    throw OMErrors.OMcreate(11, this, "giveTstypeTbl");
                }
                foreach (TickSizeTable oTst in oToSend)
                {
                    oTst.PRO_eRqState = RqState.RqSent;
                }
                bReady = oCtx.isReady();
                if (!bReady)
                {
                    PRI_oWaiters.Add(oCtx);
                }
            }

            // On a failed send, the failing table and all tables after it go back to Init, and the
            // wait is dropped, as in priceRefData.
            int iSent = 0;

            try
            {
                for (; iSent < oToSend.Count; iSent++)
                {
                    oConn.giveTstypeTbl(oToSend[iSent]);
                }
            }
            catch
            {
                lock (PRI_oPrdLock)
                {
                    for (; iSent < oToSend.Count; iSent++)
                    {
                        oToSend[iSent].PRO_eRqState = RqState.Init;
                    }
                    PRI_oWaiters.Remove(oCtx);
                }
                throw;
            }

            if (bReady)
            {
                redo(oCtx);
            }
        }

        /// <summary>
        /// Called by the "mrv_refdata" callback: the entry has its reply; the waits it completes
        /// are run.
        /// </summary>
        internal void prdReplied(PriceRefData oPrd)
        {
            lock (PRI_oPrdLock)
            {
                // The state is set under the lock; redoReady then runs with the lock released, so
                // the contexts' redo code runs without it.
                oPrd.PRO_eRqState = RqState.RpRcvd;
            }
            // Every listed wait is checked, not only those that include this entry; each context's
            // isReady decides.
            redoReady();
        }

        /// <summary>
        /// Called by the "give_tstype_tbl" callback: the table has its reply; the waits it
        /// completes are run.
        /// </summary>
        internal void tstReplied(TickSizeTable oTst)
        {
            lock (PRI_oPrdLock)
            {
                // Same steps as prdReplied: one shared table answering lets every context that
                // waits on it be redone.
                oTst.PRO_eRqState = RqState.RpRcvd;
            }
            redoReady();
        }

        #endregion

        #region Orders

        public void sendOrder(MarketOrderParams oParams)
        {
            // Each typed order is copied into an OrderParams and sent as a one-element read-only
            // list, through the same submitOrder that sendOrderList uses.
            meter(ref PRI_oMeters.PRO_iSendMarketOrder, ref PRI_oMeters.PRO_iSendMarketOrderGood, ref PRI_oMeters.PRO_iSendMarketOrderBad,
                  () => need(PRI_oTsConn, "sendOrder").submitOrder(Array.AsReadOnly(new OrderParams[] { new OrderParams(oParams) })));
        }

        public void sendOrder(LimitOrderParams oParams)
        {
            meter(ref PRI_oMeters.PRO_iSendLimitOrder, ref PRI_oMeters.PRO_iSendLimitOrderGood, ref PRI_oMeters.PRO_iSendLimitOrderBad,
                  () => need(PRI_oTsConn, "sendOrder").submitOrder(Array.AsReadOnly(new OrderParams[] { new OrderParams(oParams) })));
        }

        public void sendOrder(StopMarketOrderParams oParams)
        {
            meter(ref PRI_oMeters.PRO_iSendStopMarketOrder, ref PRI_oMeters.PRO_iSendStopMarketOrderGood, ref PRI_oMeters.PRO_iSendStopMarketOrderBad,
                  () => need(PRI_oTsConn, "sendOrder").submitOrder(Array.AsReadOnly(new OrderParams[] { new OrderParams(oParams) })));
        }

        public void sendOrder(StopLimitOrderParams oParams)
        {
            meter(ref PRI_oMeters.PRO_iSendStopLimitOrder, ref PRI_oMeters.PRO_iSendStopLimitOrderGood, ref PRI_oMeters.PRO_iSendStopLimitOrderBad,
                  () => need(PRI_oTsConn, "sendOrder").submitOrder(Array.AsReadOnly(new OrderParams[] { new OrderParams(oParams) })));
        }

        /// <summary>
        /// Sends the orders as one list request (each order is copied first).
        /// </summary>
        public void sendOrderList(ReadOnlyCollection<OrderParams> oList)
        {
            meter(ref PRI_oMeters.PRO_iSendOrderList, ref PRI_oMeters.PRO_iSendOrderListGood, ref PRI_oMeters.PRO_iSendOrderListBad, () =>
            {
                TsConn oConn = need(PRI_oTsConn, "sendOrderList");
                // Copies are taken before sending, so later changes the caller makes to its list
                // items do not reach the request. A null list sends an empty list.
                List<OrderParams> oCopies = new List<OrderParams>();

                if (oList != null)
                {
                    foreach (OrderParams oParams in oList)
                    {
                        oCopies.Add(new OrderParams(oParams));
                    }
                }
                oConn.submitOrder(oCopies.AsReadOnly());
            });
        }

        /// <summary>
        /// Follows an account's orders: line updates and order reports come to RCallbacks.
        /// </summary>
        public void subscribeOrder(AccountInfo oAccount)
        {
            meter(ref PRI_oMeters.PRO_iSubscribeOrder, ref PRI_oMeters.PRO_iSubscribeOrderGood, ref PRI_oMeters.PRO_iSubscribeOrderBad,
                  () => need(PRI_oTsConn, "subscribeOrder").subscribeOrder(oAccount));
        }

        public void unsubscribeOrder(AccountInfo oAccount)
        {
            meter(ref PRI_oMeters.PRO_iUnsubscribeOrder, ref PRI_oMeters.PRO_iUnsubscribeOrderGood, ref PRI_oMeters.PRO_iUnsubscribeOrderBad,
                  () => need(PRI_oTsConn, "unsubscribeOrder").unsubscribeOrder(oAccount));
        }

        /// <summary>
        /// Keeps the caller's context of an order; reports on that order carry it.
        /// </summary>
        public void setOrderContext(string sOrderNum, object oContext)
        {
            meter(ref PRI_oMeters.PRO_iSetOrderContext, ref PRI_oMeters.PRO_iSetOrderContextGood, ref PRI_oMeters.PRO_iSetOrderContextBad, () =>
            {
                // An empty order number throws 6 inside meter, so the call is counted as bad.
                if (String.IsNullOrEmpty(sOrderNum))
                {
                    throw OMErrors.OMcreate(6, this, "setOrderContext");
                }
                lock (PRI_oOrderCtxDict)
                {
                    // The indexer replaces any earlier context for the same order number; a null
                    // context is stored as is.
                    PRI_oOrderCtxDict[sOrderNum] = oContext;
                }
            });
        }

        /// <summary>
        /// The context kept for an order, or null.
        /// </summary>
        public object getOrderContext(string sOrderNum)
        {
            // The lambda sets this local. It stays null for an empty or unknown number, and such a
            // lookup is still counted as good.
            object oContext = null;

            meter(ref PRI_oMeters.PRO_iGetOrderContext, ref PRI_oMeters.PRO_iGetOrderContextGood, ref PRI_oMeters.PRO_iGetOrderContextBad, () =>
            {
                lock (PRI_oOrderCtxDict)
                {
                    if (!String.IsNullOrEmpty(sOrderNum))
                    {
                        PRI_oOrderCtxDict.TryGetValue(sOrderNum, out oContext);
                    }
                }
            });
            return oContext;
        }

        /// <summary>
        /// Keeps the context of an order sent with the platform context id sPlatformCtxId, until
        /// a report names the order's number.
        /// </summary>
        internal void addRqCtx(string sPlatformCtxId, object oContext)
        {
            // Both order context tables are guarded by the lock on PRI_oOrderCtxDict, so this lock
            // covers PRI_oRqCtxDict too.
            lock (PRI_oOrderCtxDict)
            {
                PRI_oRqCtxDict[sPlatformCtxId] = oContext;
            }
        }

        /// <summary>
        /// The caller's context for the order a message is about: by its order number (10300),
        /// else by its platform context id, which is then remembered under the order number.
        /// </summary>
        internal object findOrderNumContext(OMNM oNM, int iIdx)
        {
            string sOrderNum = oNM.OMgetDataString(Fields.BASKET_ID, iIdx);
            string sPlatformCtxId = oNM.OMgetDataString(Fields.PLATFORM_CTX, iIdx);
            object oContext;

            lock (PRI_oOrderCtxDict)
            {
                // The order number is looked up first. A context stored by setOrderContext under
                // the order's number therefore wins over one stored by addRqCtx under the
                // message's platform context id.
                if (!String.IsNullOrEmpty(sOrderNum) && PRI_oOrderCtxDict.TryGetValue(sOrderNum, out oContext))
                {
                    return oContext;
                }
                // This fallback covers messages that arrive before the caller has set a context
                // under the order's number.
                if (!String.IsNullOrEmpty(sPlatformCtxId) && PRI_oRqCtxDict.TryGetValue(sPlatformCtxId, out oContext))
                {
                    if (!String.IsNullOrEmpty(sOrderNum))
                    {
                        // The context is copied under the order number so later messages find it
                        // on the first lookup. The platform id entry is not removed.
                        PRI_oOrderCtxDict[sOrderNum] = oContext;
                    }
                    return oContext;
                }
            }
            // The result is null when the message has neither id or when neither id is known.
            return null;
        }

        public void cancelOrder(AccountInfo oAccount, string sOrderNum, string sEntryType,
                                string sTradingAlgorithm, string sUserMsg, object oContext)
        {
            // Each argument is wrapped in a one-element list, so a single cancel goes through the
            // same cancelOrderList as the list form, with every list read at index 0.
            meter(ref PRI_oMeters.PRO_iCancelOrder, ref PRI_oMeters.PRO_iCancelOrderGood, ref PRI_oMeters.PRO_iCancelOrderBad,
                  () => need(PRI_oTsConn, "cancelOrder").cancelOrderList(Array.AsReadOnly(new AccountInfo[] { oAccount }),
                                                                         Array.AsReadOnly(new string[] { sOrderNum }),
                                                                         Array.AsReadOnly(new string[] { sEntryType }),
                                                                         Array.AsReadOnly(new string[] { sTradingAlgorithm }),
                                                                         Array.AsReadOnly(new string[] { sUserMsg }),
                                                                         Array.AsReadOnly(new object[] { oContext })));
        }

        /// <summary>
        /// Cancels several orders in one request; the lists are read by the same index.
        /// </summary>
        public void cancelOrderList(ReadOnlyCollection<AccountInfo> oAccountList,
                                    ReadOnlyCollection<string> oOrderNumList,
                                    ReadOnlyCollection<string> oEntryTypeList,
                                    ReadOnlyCollection<string> oTradingAlgorithmList,
                                    ReadOnlyCollection<string> oUserMsgList,
                                    ReadOnlyCollection<object> oContextList)
        {
            // The lists are passed on as given. Their lengths and nulls are not checked here.
            meter(ref PRI_oMeters.PRO_iCancelOrderList, ref PRI_oMeters.PRO_iCancelOrderListGood, ref PRI_oMeters.PRO_iCancelOrderListBad,
                  () => need(PRI_oTsConn, "cancelOrderList").cancelOrderList(oAccountList, oOrderNumList, oEntryTypeList,
                                                                             oTradingAlgorithmList, oUserMsgList, oContextList));
        }

        /// <summary>
        /// Cancels every open order of the account (those of one trading algorithm when given).
        /// </summary>
        public void cancelAllOrders(AccountInfo oAccount, string sEntryType, string sTradingAlgorithm)
        {
            meter(ref PRI_oMeters.PRO_iCancelAllOrders, ref PRI_oMeters.PRO_iCancelAllOrdersGood, ref PRI_oMeters.PRO_iCancelAllOrdersBad,
                  () => need(PRI_oTsConn, "cancelAllOrders").pullOrders(oAccount, sEntryType, sTradingAlgorithm));
        }

        public void modifyOrder(ModifyOrderParams oParams)
        {
            // A single modify goes through modifyOrderList as a one-element list, as cancelOrder
            // does for cancels.
            meter(ref PRI_oMeters.PRO_iModifyOrder, ref PRI_oMeters.PRO_iModifyOrderGood, ref PRI_oMeters.PRO_iModifyOrderBad,
                  () => need(PRI_oTsConn, "modifyOrder").modifyOrderList(Array.AsReadOnly(new ModifyOrderParams[] { oParams })));
        }

        public void modifyOrderList(ReadOnlyCollection<ModifyOrderParams> oList)
        {
            meter(ref PRI_oMeters.PRO_iModifyOrderList, ref PRI_oMeters.PRO_iModifyOrderListGood, ref PRI_oMeters.PRO_iModifyOrderListBad,
                  () => need(PRI_oTsConn, "modifyOrderList").modifyOrderList(oList));
        }

        /// <summary>
        /// Changes the user message and/or user tag of an order.
        /// </summary>
        public void modifyOrderRefData(AccountInfo oAccount, string sOrderNum, string sUserMsg, string sUserTag)
        {
            meter(ref PRI_oMeters.PRO_iModifyOrderRefData, ref PRI_oMeters.PRO_iModifyOrderRefDataGood, ref PRI_oMeters.PRO_iModifyOrderRefDataBad,
                  () => need(PRI_oTsConn, "modifyOrderRefData").modifyOrderRefData(oAccount, sOrderNum, sUserMsg, sUserTag));
        }

        /// <summary>
        /// Replays the account's open orders to RCallbacks.OrderReplay.
        /// </summary>
        public void replayOpenOrders(AccountInfo oAccount, object oContext)
        {
            // The open-order replay passes 0 as start, 0 as end and false. replayAllOrders passes
            // its period and true to the same showOrders.
            meter(ref PRI_oMeters.PRO_iReplayOpenOrders, ref PRI_oMeters.PRO_iReplayOpenOrdersGood, ref PRI_oMeters.PRO_iReplayOpenOrdersBad,
                  () => need(PRI_oTsConn, "replayOpenOrders").showOrders(oAccount, 0, 0, false, oContext));
        }

        /// <summary>
        /// Replays the account's orders of the period (seconds since the epoch, 0 for open ends)
        /// to RCallbacks.OrderReplay.
        /// </summary>
        public void replayAllOrders(AccountInfo oAccount, int iStartSsboe, int iEndSsboe, object oContext)
        {
            meter(ref PRI_oMeters.PRO_iReplayAllOrders, ref PRI_oMeters.PRO_iReplayAllOrdersGood, ref PRI_oMeters.PRO_iReplayAllOrdersBad,
                  () => need(PRI_oTsConn, "replayAllOrders").showOrders(oAccount, iStartSsboe, iEndSsboe, true, oContext));
        }

        /// <summary>
        /// Replays the account's orders of a past date (one of listOrderHistoryDates).
        /// </summary>
        public void replayHistoricalOrders(AccountInfo oAccount, string sDate, object oContext)
        {
            meter(ref PRI_oMeters.PRO_iReplayHistoricalOrders, ref PRI_oMeters.PRO_iReplayHistoricalOrdersGood, ref PRI_oMeters.PRO_iReplayHistoricalOrdersBad,
                  () => need(PRI_oTsConn, "replayHistoricalOrders").showOrderHistorySummary(oAccount, sDate, oContext));
        }

        public void listOrderHistoryDates(object oContext)
        {
            meter(ref PRI_oMeters.PRO_iListOrderHistoryDates, ref PRI_oMeters.PRO_iListOrderHistoryDatesGood, ref PRI_oMeters.PRO_iListOrderHistoryDatesBad,
                  () => need(PRI_oTsConn, "listOrderHistoryDates").showOrderHistoryDates(oContext));
        }

        /// <summary>
        /// Replays the history of one order (of a past date when sDate is given) through the
        /// order report and line update callbacks.
        /// </summary>
        public void replaySingleOrder(AccountInfo oAccount, string sOrderNum, string sDate, object oContext)
        {
            meter(ref PRI_oMeters.PRO_iReplaySingleOrder, ref PRI_oMeters.PRO_iReplaySingleOrderGood, ref PRI_oMeters.PRO_iReplaySingleOrderBad,
                  () => need(PRI_oTsConn, "replaySingleOrder").singleOrderHistory(oAccount, sOrderNum, sDate, oContext));
        }

        /// <summary>
        /// Replays the account's fills of the period to RCallbacks.ExecutionReplay.
        /// </summary>
        public void replayExecutions(AccountInfo oAccount, int iStartSsboe, int iEndSsboe, object oContext)
        {
            meter(ref PRI_oMeters.PRO_iReplayExecutions, ref PRI_oMeters.PRO_iReplayExecutionsGood, ref PRI_oMeters.PRO_iReplayExecutionsBad,
                  () => need(PRI_oTsConn, "replayExecutions").rothFills(oAccount, iStartSsboe, iEndSsboe, oContext));
        }

        public void sendQuoteList(ReadOnlyCollection<QuoteParams> oList)
        {
            meter(ref PRI_oMeters.PRO_iSubmitQuoteList, ref PRI_oMeters.PRO_iSubmitQuoteListGood, ref PRI_oMeters.PRO_iSubmitQuoteListBad,
                  () => need(PRI_oTsConn, "sendQuoteList").submitQuote(oList));
        }

        public void cancelQuoteList(ReadOnlyCollection<QuoteCancelParams> oList)
        {
            meter(ref PRI_oMeters.PRO_iCancelQuoteList, ref PRI_oMeters.PRO_iCancelQuoteListGood, ref PRI_oMeters.PRO_iCancelQuoteListBad,
                  () => need(PRI_oTsConn, "cancelQuoteList").submitQuoteCancel(oList));
        }

        /// <summary>
        /// Replays the account's quotes to RCallbacks.QuoteReplay.
        /// </summary>
        public void replayQuotes(AccountInfo oAccount, object oContext)
        {
            meter(ref PRI_oMeters.PRO_iReplayQuotes, ref PRI_oMeters.PRO_iReplayQuotesGood, ref PRI_oMeters.PRO_iReplayQuotesBad,
                  () => need(PRI_oTsConn, "replayQuotes").showQuotes(oAccount, oContext));
        }

        /// <summary>
        /// Releases orders sent held, through the order release connection (12 while trading is
        /// not enabled, as without that connection).
        /// </summary>
        public void releaseHeldOrders(ReadOnlyCollection<ReleaseOrderParams> oList)
        {
            // This call is not metered. It reads the field once and throws OMErrors.OM_LOGON_WAIT
            // rather than the 11 that need gives for a missing connection.
            OrConn oConn = PRI_oOrConn;

            if (oConn == null)
            {
                throw OMErrors.OMcreate(OMErrors.OM_LOGON_WAIT, this, "releaseHeldOrders");
            }
            oConn.triggerRequest(oList);
        }

        #endregion

        #region User callbacks

        /// <summary>
        /// Alerts go to the RCallbacks given at login, before that to the AdmCallbacks.
        /// </summary>
        internal void invokeAlertCb(AlertInfo oInfo)
        {
            // The admin callbacks are read once, so the null check and the call below use the same
            // object.
            AdmCallbacks oAdmCallbacks = PRI_oAdmCallbacks;

            // updateTradingEnabled may raise a TradingDisabled alert through this same method.
            // That alert is not ConnectionBroken, so it does not come back into this branch.
            if (oInfo.AlertType == AlertType.ConnectionBroken)
            {
                // a broken connection leaves LoggedIn without passing manageSession
                updateTradingEnabled();
            }
            // Once RCallbacks have been given, they receive every alert. When neither callback
            // object is set, invokeCb finds no RCallbacks and the alert is dropped.
            if (PRI_oCallbacks != null || oAdmCallbacks == null)
            {
                invokeCb("Alert", oCb => oCb.Alert(oInfo));
                return;
            }
            try
            {
                // An exception thrown by the admin callbacks is logged with its stack trace and is
                // not passed on to the code that raised the alert.
                oAdmCallbacks.Alert(oInfo);
            }
            catch (Exception ex)
            {
                log("REngine::invokeAlertCb() : exception from AdmCallbacks.Alert : " + ex, TraceEventType.Error);
            }
        }

        internal void invokeAccountListCb(AccountListInfo oInfo)
        {
            // This and the invoke*Cb methods below all go through invokeCb. An exception from the
            // caller's handler is logged and swallowed, so the code delivering the data carries
            // on; before login every call is dropped.
            invokeCb("AccountList", oCb => oCb.AccountList(oInfo));
        }

        internal void invokeLineUpdateCb(LineInfo oInfo)
        {
            invokeCb("LineUpdate", oCb => oCb.LineUpdate(oInfo));
        }

        internal void invokeFailureReportCb(OrderFailureReport oInfo)
        {
            invokeCb("FailureReport", oCb => oCb.FailureReport(oInfo));
        }

        internal void invokeStatusReportCb(OrderStatusReport oInfo)
        {
            invokeCb("StatusReport", oCb => oCb.StatusReport(oInfo));
        }

        internal void invokeCancelReportCb(OrderCancelReport oInfo)
        {
            invokeCb("CancelReport", oCb => oCb.CancelReport(oInfo));
        }

        internal void invokeFillReportCb(OrderFillReport oInfo)
        {
            invokeCb("FillReport", oCb => oCb.FillReport(oInfo));
        }

        internal void invokeModifyReportCb(OrderModifyReport oInfo)
        {
            invokeCb("ModifyReport", oCb => oCb.ModifyReport(oInfo));
        }

        internal void invokeRejectReportCb(OrderRejectReport oInfo)
        {
            invokeCb("RejectReport", oCb => oCb.RejectReport(oInfo));
        }

        internal void invokeNotCancelledReportCb(OrderNotCancelledReport oInfo)
        {
            invokeCb("NotCancelledReport", oCb => oCb.NotCancelledReport(oInfo));
        }

        internal void invokeNotModifiedReportCb(OrderNotModifiedReport oInfo)
        {
            invokeCb("NotModifiedReport", oCb => oCb.NotModifiedReport(oInfo));
        }

        internal void invokeTriggerReportCb(OrderTriggerReport oInfo)
        {
            invokeCb("TriggerReport", oCb => oCb.TriggerReport(oInfo));
        }

        internal void invokeTriggerPulledReportCb(OrderTriggerPulledReport oInfo)
        {
            invokeCb("TriggerPulledReport", oCb => oCb.TriggerPulledReport(oInfo));
        }

        internal void invokeBustReportCb(OrderBustReport oInfo)
        {
            invokeCb("BustReport", oCb => oCb.BustReport(oInfo));
        }

        internal void invokeTradeCorrectReportCb(OrderTradeCorrectReport oInfo)
        {
            invokeCb("TradeCorrectReport", oCb => oCb.TradeCorrectReport(oInfo));
        }

        internal void invokeSodUpdateCb(SodReport oInfo)
        {
            invokeCb("SodUpdate", oCb => oCb.SodUpdate(oInfo));
        }

        internal void invokeOtherReportCb(OrderReport oInfo)
        {
            invokeCb("OtherReport", oCb => oCb.OtherReport(oInfo));
        }

        internal void invokeQuoteCb(QuoteReport oInfo)
        {
            invokeCb("Quote", oCb => oCb.Quote(oInfo));
        }

        internal void invokeQuoteReplayCb(QuoteReplayInfo oInfo)
        {
            invokeCb("QuoteReplay", oCb => oCb.QuoteReplay(oInfo));
        }

        internal void invokeOrderReplayCb(OrderReplayInfo oInfo)
        {
            invokeCb("OrderReplay", oCb => oCb.OrderReplay(oInfo));
        }

        internal void invokeOrderHistoryDatesCb(OrderHistoryDatesInfo oInfo)
        {
            invokeCb("OrderHistoryDates", oCb => oCb.OrderHistoryDates(oInfo));
        }

        internal void invokeExecutionReplayCb(ExecutionReplayInfo oInfo)
        {
            invokeCb("ExecutionReplay", oCb => oCb.ExecutionReplay(oInfo));
        }

        internal void invokeTradeRouteListCb(TradeRouteListInfo oInfo)
        {
            invokeCb("TradeRouteList", oCb => oCb.TradeRouteList(oInfo));
        }

        internal void invokeTradeRouteCb(TradeRouteInfo oInfo)
        {
            invokeCb("TradeRoute", oCb => oCb.TradeRoute(oInfo));
        }

        internal void invokeExchangeListCb(ExchangeListInfo oInfo)
        {
            invokeCb("ExchangeList", oCb => oCb.ExchangeList(oInfo));
        }

        internal void invokeProductRmsListCb(ProductRmsListInfo oInfo)
        {
            invokeCb("ProductRmsList", oCb => oCb.ProductRmsList(oInfo));
        }

        internal void invokePasswordChangeCb(PasswordChangeInfo oInfo)
        {
            invokeCb("PasswordChange", oCb => oCb.PasswordChange(oInfo));
        }

        internal void invokeAskQuoteCb(AskInfo oInfo)
        {
            invokeCb("AskQuote", oCb => oCb.AskQuote(oInfo));
        }

        internal void invokeBidQuoteCb(BidInfo oInfo)
        {
            invokeCb("BidQuote", oCb => oCb.BidQuote(oInfo));
        }

        internal void invokeEndQuoteCb(EndQuoteInfo oInfo)
        {
            invokeCb("EndQuote", oCb => oCb.EndQuote(oInfo));
        }

        internal void invokeLimitOrderBookCb(OrderBookInfo oInfo)
        {
            invokeCb("LimitOrderBook", oCb => oCb.LimitOrderBook(oInfo));
        }

        internal void invokeTradePrintCb(TradeInfo oInfo)
        {
            invokeCb("TradePrint", oCb => oCb.TradePrint(oInfo));
        }

        /// <summary>
        /// The best bid and ask methods take the same info types as BidQuote and AskQuote and
        /// differ only in which RCallbacks method they reach.
        /// </summary>
        internal void invokeBestAskQuoteCb(AskInfo oInfo)
        {
            invokeCb("BestAskQuote", oCb => oCb.BestAskQuote(oInfo));
        }

        internal void invokeBestBidQuoteCb(BidInfo oInfo)
        {
            invokeCb("BestBidQuote", oCb => oCb.BestBidQuote(oInfo));
        }

        internal void invokeClosePriceCb(ClosePriceInfo oInfo)
        {
            invokeCb("ClosePrice", oCb => oCb.ClosePrice(oInfo));
        }

        /// <summary>
        /// TradeCondition takes the same TradeInfo type as TradePrint but goes to its own
        /// RCallbacks method.
        /// </summary>
        internal void invokeTradeConditionCb(TradeInfo oInfo)
        {
            invokeCb("TradeCondition", oCb => oCb.TradeCondition(oInfo));
        }

        internal void invokeSettlementPriceCb(SettlementPriceInfo oInfo)
        {
            invokeCb("SettlementPrice", oCb => oCb.SettlementPrice(oInfo));
        }

        internal void invokeOpenPriceCb(OpenPriceInfo oInfo)
        {
            invokeCb("OpenPrice", oCb => oCb.OpenPrice(oInfo));
        }

        internal void invokeHighPriceCb(HighPriceInfo oInfo)
        {
            invokeCb("HighPrice", oCb => oCb.HighPrice(oInfo));
        }

        internal void invokeLowPriceCb(LowPriceInfo oInfo)
        {
            invokeCb("LowPrice", oCb => oCb.LowPrice(oInfo));
        }

        internal void invokeMarketModeCb(MarketModeInfo oInfo)
        {
            invokeCb("MarketMode", oCb => oCb.MarketMode(oInfo));
        }

        internal void invokeTradeVolumeCb(TradeVolumeInfo oInfo)
        {
            invokeCb("TradeVolume", oCb => oCb.TradeVolume(oInfo));
        }

        internal void invokeOpenInterestCb(OpenInterestInfo oInfo)
        {
            invokeCb("OpenInterest", oCb => oCb.OpenInterest(oInfo));
        }

        internal void invokeOpeningIndicatorCb(OpeningIndicatorInfo oInfo)
        {
            invokeCb("OpeningIndicator", oCb => oCb.OpeningIndicator(oInfo));
        }

        internal void invokeClosingIndicatorCb(ClosingIndicatorInfo oInfo)
        {
            invokeCb("ClosingIndicator", oCb => oCb.ClosingIndicator(oInfo));
        }

        #endregion

        #region Private

        private void doLogin(RCallbacks oCallbacks,
                             string sMdUser, string sMdPassword, string sMdCnnctPt,
                             string sTsUser, string sTsPassword, string sTsCnnctPt,
                             string sOrUser, string sOrPassword, string sOrCnnctPt)
        {
            // A connection is used only when its connect point is non-empty. Users and passwords
            // are not checked here.
            bool bMd = !String.IsNullOrEmpty(sMdCnnctPt);
            bool bTs = !String.IsNullOrEmpty(sTsCnnctPt);
            bool bOr = !String.IsNullOrEmpty(sOrCnnctPt);

            // Null callbacks, or no connect point at all, throw 6 before the session is touched.
            if (oCallbacks == null || (!bMd && !bTs && !bOr))
            {
                throw OMErrors.OMcreate(6, this, "login");
            }

            lock (PRI_oSessionLock)
            {
                // Any state other than NotLoggedIn throws 8, including LoginFailed, so the caller
                // must log out even after a failed login before trying again.
                if (PRI_eSessionState != SessionState.NotLoggedIn)
                {
                    throw OMErrors.OMcreate(8, this, "login");
                }

                // InLoginRoutine covers the time the connection objects are being built.
                // okToProceed lets callers through in this state unless bStrict is set.
                manageSession(SessionEvent.LoginEnter);
                PRI_oCallbacks = oCallbacks;
                // Example: connect points for market data and order release but none for the
                // trading system make User the market data user.
                PRI_sUser = bTs ? sTsUser : (bMd ? sMdUser : sOrUser);
                PRI_oMdConn = bMd ? new MdConn(this, Constants.MD_OSE_NAME) : null;
                PRI_oTsConn = bTs ? new TsConn(this, Constants.TS_OSE_NAME) : null;
                // Connections that were not asked for are set to null, so getConns, need and
                // TradingEnabled all treat them as absent.
                PRI_oOrConn = bOr ? new OrConn(this, OR_OSE_NAME) : null;

                // the connections log in on their own
                manageSession(SessionEvent.LoginExitWaitForConnEvents);
            }

            long lHeartbeat;
            string sHeartbeat = OMMisc.OMgetEnv(Constants.ENV_HEARTBEAT_FREQ);

            // A missing or non-integer heartbeat variable falls back to the default. The same
            // frequency is used for all three connections.
            if (String.IsNullOrEmpty(sHeartbeat) || !Utils.TryParseInt64(sHeartbeat, out lHeartbeat))
            {
                lHeartbeat = Constants.DEFAULT_HEARTBEAT_FREQ;
            }

            // The logins run after the session lock is released, so connection events that call
            // manageSession, which takes that lock, are not blocked. The order is market data,
            // trading system, order release.
            loginConn(PRI_oMdConn, sMdUser, sMdPassword, sMdCnnctPt, Constants.ENV_MD_ENCODING,
                      Constants.DEFAULT_MD_ENCODING, Constants.DEFAULT_MD_SECURE, lHeartbeat);
            loginConn(PRI_oTsConn, sTsUser, sTsPassword, sTsCnnctPt, Constants.ENV_TS_ENCODING,
                      Constants.DEFAULT_TS_ENCODING, Constants.DEFAULT_TS_SECURE, lHeartbeat);
            loginConn(PRI_oOrConn, sOrUser, sOrPassword, sOrCnnctPt, Constants.ENV_OR_ENCODING,
                      Constants.DEFAULT_OR_ENCODING, Constants.DEFAULT_OR_SECURE, lHeartbeat);
        }

        /// <summary>
        /// Logs one connection in, with the encoding and security of its RAPI_*_ENCODING
        /// variable, else its defaults. Nothing is done once the login has been given up.
        /// </summary>
        private void loginConn(BaseConn oConn, string sUser, string sPassword, string sCnnctPt,
                               string sEncodingEnv, int iDefaultEncoding, bool bDefaultSecure, long lHeartbeat)
        {
            // A null connection is one that was not asked for. The state check stops the remaining
            // logins once the session has left LoginInProgress, for example when an earlier
            // connection already drove it to LoginFailed, or a logout began.
            if (oConn == null || PRI_eSessionState != SessionState.LoginInProgress)
            {
                return;
            }

            int iAppEncoding;
            int iEncoding = iDefaultEncoding;
            bool bSecure = bDefaultSecure;
            string sEncoding = OMMisc.OMgetEnv(sEncodingEnv);

            // Only an integer value overrides the defaults. The encoding and the secure flag then
            // both come from Utils.convertEncoding, never one alone.
            if (!String.IsNullOrEmpty(sEncoding) && Utils.TryParseInt32(sEncoding, out iAppEncoding))
            {
                Utils.convertEncoding(iAppEncoding, out iEncoding, out bSecure);
            }

            oConn.login(sUser, sPassword, sCnnctPt, null, iEncoding, bSecure, lHeartbeat);
        }

        /// <summary>
        /// Logs every connection out. Waits for the callers counted in by okToProceed unless it
        /// runs on the event thread (a forced logout), which must not wait on itself.
        /// </summary>
        private void doLogout()
        {
            SessionState ePrevState;
            List<BaseConn> oConns;

            lock (PRI_oSessionLock)
            {
                // Throws 8 when the session is already logged out or logging out. Any other state,
                // including LoginFailed and a login still in progress, can be logged out.
                if (PRI_eSessionState == SessionState.NotLoggedIn ||
                    PRI_eSessionState == SessionState.InLogoutRoutine ||
                    PRI_eSessionState == SessionState.LogoutInProgress)
                {
                    throw OMErrors.OMcreate(8, this, "logout");
                }

                // The previous state is kept so that an error 9 below can put the session back
                // where it was.
                ePrevState = PRI_eSessionState;
                // InLogoutRoutine makes okToProceed refuse new callers, so from here on the
                // rendezvous count can only fall.
                manageSession(SessionEvent.LogoutEnter);

                // On the event loop thread the wait is skipped. A counted callback running on that
                // thread would otherwise wait for itself forever.
                if (Thread.CurrentThread != PRI_oLoopThread)
                {
                    while (PRI_iRendezvous > 0)
                    {
                        // Monitor.Wait releases the session lock while it waits, so doneProceeding
                        // can take it and pulse. The loop checks the count again after every wake.
                        Monitor.Wait(PRI_oSessionLock);
                    }
                }

                PRI_eSessionState = SessionState.LogoutInProgress;
                // The connection list is taken under the lock and used after the lock is released,
                // so the logout calls do not hold the session lock.
                oConns = getConns();
            }

            foreach (BaseConn oConn in oConns)
            {
                try
                {
                    oConn.logout();
                }
                catch (OMException oEx) when (oEx.OMgetLastError() == 9)
                {
                    // reconnecting: the session stays as it was, to be logged out later
                    lock (PRI_oSessionLock)
                    {
                        // Example with Md and Ts: Md's logout has already been issued, then Ts
                        // throws 9. The session goes back to its previous state and the loop
                        // stops, and the rethrow reaches manageSession or the caller for a retry.
                        PRI_eSessionState = ePrevState;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other error is logged and the loop moves on, so one failing connection
                    // does not stop the rest from being logged out.
                    log("REngine::logout() : " + oConn.Description() + " : " + ex.Message, TraceEventType.Error);
                }
            }

            StringBuilder sb = new StringBuilder();

            // The meters are written at Information level at each completed logout. Nothing here
            // resets them, so later logouts show totals for the engine's whole life.
            PRI_oMeters.display(sb);
            log(sb.ToString(), TraceEventType.Information);

            lock (PRI_oSessionLock)
            {
                // The fields are set to null under the lock. From then on need finds no connection
                // and throws 11.
                PRI_oMdConn = null;
                PRI_oTsConn = null;
                PRI_oOrConn = null;
                PRI_bLogoutAsap = false;

                // NotLoggedIn is what lets the next login pass its state check.
                manageSession(SessionEvent.LogoutExit);
            }

            // what belonged to this session: its accounts, trade route subscriptions and
            // requests in flight
            lock (INT_oAccounts)
            {
                // Each table is cleared under its own lock after the session lock is released, so
                // a new login starts with empty tables. Clearing PRI_oWaiters drops pending
                // contexts without running them.
                INT_oAccounts.Clear();
            }
            lock (PRI_oFcmIbDict)
            {
                PRI_oFcmIbDict.Clear();
            }
            lock (PRI_oPrdLock)
            {
                PRI_oPrdDict.Clear();
                PRI_oTstDict.Clear();
                PRI_oWaiters.Clear();
            }

            // With PRI_oOrConn now null, TradingEnabled is false. A session that had trading
            // enabled therefore gets a TradingDisabled alert here.
            updateTradingEnabled();
        }

        /// <summary>
        /// Moves the session to the state a login or logout step leads to; called with the
        /// session lock held.
        /// </summary>
        private void manageSession(SessionEvent eEvent)
        {
            // The moves to LoggedIn and LoginFailed are not made here; the parameterless
            // manageSession derives them from the connections' states. Any other event leaves the
            // state unchanged.
            switch (eEvent)
            {
                case SessionEvent.LoginEnter:
                    PRI_eSessionState = SessionState.InLoginRoutine;
                    break;
                case SessionEvent.LoginExitWaitForConnEvents:
                    PRI_eSessionState = SessionState.LoginInProgress;
                    break;
                case SessionEvent.LogoutEnter:
                    PRI_eSessionState = SessionState.InLogoutRoutine;
                    break;
                case SessionEvent.LogoutExit:
                    PRI_eSessionState = SessionState.NotLoggedIn;
                    break;
            }
        }

        private List<BaseConn> getConns()
        {
            // The order is fixed: market data, trading system, order release. doLogout logs the
            // connections out in this order.
            List<BaseConn> oConns = new List<BaseConn>();

            if (PRI_oMdConn != null)
            {
                oConns.Add(PRI_oMdConn);
            }
            if (PRI_oTsConn != null)
            {
                oConns.Add(PRI_oTsConn);
            }
            if (PRI_oOrConn != null)
            {
                oConns.Add(PRI_oOrConn);
            }
            return oConns;
        }

        /// <summary>
        /// Raises TradingEnabled or TradingDisabled when TradingEnabled has changed.
        /// </summary>
        private void updateTradingEnabled()
        {
            // The value is read outside the lock, then compared and stored under it. Of two racing
            // calls that see the same change, only one raises the alert.
            bool bEnabled = TradingEnabled;

            lock (PRI_oSessionLock)
            {
                if (bEnabled == PRI_bTradingEnabled)
                {
                    return;
                }
                // PRI_bTradingEnabled starts false, so the first time the order release connection
                // is logged in brings a TradingEnabled alert.
                PRI_bTradingEnabled = bEnabled;
            }

            AlertInfo oInfo = new AlertInfo();

            oInfo.ConnectionId = ConnectionId.OrderRelease;
            oInfo.RpCode = 0;
            oInfo.AlertType = bEnabled ? AlertType.TradingEnabled : AlertType.TradingDisabled;
            oInfo.Message = bEnabled ? "Trading Enabled" : "Trading Disabled";

            // The alert is raised after the lock is released, so the caller's handler runs without
            // holding the session lock.
            invokeAlertCb(oInfo);
        }

        private FcmIb findFcmIb(string sFcmId, string sIbId, string sMethod)
        {
            FcmIb oFcmIb;

            lock (PRI_oFcmIbDict)
            {
                // Empty ids and a pair that no account has give the same error 6. Pairs exist only
                // after syncFcmIbToAccounts has built them from the accounts.
                if (String.IsNullOrEmpty(sFcmId) || String.IsNullOrEmpty(sIbId) ||
                    !PRI_oFcmIbDict.TryGetValue(Utils.getHash(sFcmId, sIbId), out oFcmIb))
                {
                    throw OMErrors.OMcreate(6, this, sMethod);
                }
            }
            return oFcmIb;
        }

        /// <summary>
        /// The table of a tick size type, added (with no reply yet) when new; PRI_oPrdLock held.
        /// </summary>
        private TickSizeTable addTst(string sKey)
        {
            TickSizeTable oTst;

            // The caller must hold PRI_oPrdLock; verifyPrd and giveTstypeTbl call this inside
            // their locked blocks.
            if (!PRI_oTstDict.TryGetValue(sKey, out oTst))
            {
                oTst = new TickSizeTable(sKey);
                PRI_oTstDict.Add(sKey, oTst);
            }
            return oTst;
        }

        /// <summary>
        /// Takes the waits that are complete off the list and runs them.
        /// </summary>
        private void redoReady()
        {
            List<BaseWaitRqCtx> oReady;

            lock (PRI_oPrdLock)
            {
                // Ready contexts are taken off the list under one lock, so each is redone only
                // once even when two replies arrive together. They run after the lock is released.
                oReady = PRI_oWaiters.FindAll(oCtx => oCtx.isReady());
                PRI_oWaiters.RemoveAll(oCtx => oCtx.isReady());
            }
            foreach (BaseWaitRqCtx oCtx in oReady)
            {
                redo(oCtx);
            }
        }

        private void redo(BaseRqCtx oCtx)
        {
            try
            {
                // An exception from one context's redo is logged with its type name and does not
                // stop the remaining contexts from running.
                oCtx.redo();
            }
            catch (Exception ex)
            {
                log("REngine::redo() : " + oCtx.GetType().Name + " : " + ex, TraceEventType.Error);
            }
        }

        /// <summary>
        /// The connection a public method hands on to; 11 when it is not there.
        /// </summary>
        private T need<T>(T oConn, string sMethod) where T : BaseConn
        {
            // The connection is passed in by value from the field at call time. The returned
            // reference therefore stays usable even if logout sets the field to null just after.
            if (oConn == null)
            {
                throw OMErrors.OMcreate(11, this, sMethod);
            }
            return oConn;
        }

        /// <summary>
        /// Runs a public call, counting it in the meters: total, then good or bad (by exception).
        /// </summary>
        private void meter(ref int iTotal, ref int iGood, ref int iBad, Action oCall)
        {
            // The counters are fields of the shared meters reached by ref, and calls may come from
            // several threads, hence Interlocked. Example: three calls with one throwing give
            // total 3, good 2, bad 1. While a call is running, total is one more than good plus
            // bad.
            Interlocked.Increment(ref iTotal);
            try
            {
                oCall();
            }
            catch
            {
                Interlocked.Increment(ref iBad);
                throw;
            }
            Interlocked.Increment(ref iGood);
        }

        /// <summary>
        /// Calls the caller's RCallbacks; what its code throws is logged, not passed on.
        /// </summary>
        private void invokeCb(string sName, Action<RCallbacks> oCall)
        {
            // The callbacks are read once, so the null check and the call use the same object.
            RCallbacks oCallbacks = PRI_oCallbacks;

            if (oCallbacks == null)
            {
                return;
            }
            try
            {
                oCall(oCallbacks);
            }
            catch (Exception ex)
            {
                log("REngine::invoke" + sName + "Cb() : exception from RCallbacks." + sName + " : " + ex,
                    TraceEventType.Error);
            }
        }

        /// <summary>
        /// MD5 (hex) of the program's entry assembly file, or empty.
        /// </summary>
        private static string getAppMd5()
        {
            // GetEntryAssembly can return null when there is no managed entry point, and Location
            // is empty for an assembly not loaded from a file. Both cases give an empty string.
            Assembly oAssembly = Assembly.GetEntryAssembly();
            string sPath = (oAssembly == null) ? null : oAssembly.Location;

            if (String.IsNullOrEmpty(sPath) || !File.Exists(sPath))
            {
                return String.Empty;
            }
            using (FileStream oStream = File.OpenRead(sPath))
            {
                // MD5.HashData reads the stream to its end. The 16-byte hash becomes 32 lowercase
                // hex digits.
                return Convert.ToHexStringLower(MD5.HashData(oStream));
            }
        }

        #endregion

        #region Instance data

        /// <summary>
        /// This is the name passed to the order release connection; the other two connections take
        /// theirs from Constants.
        /// </summary>
        private const string OR_OSE_NAME = "OrStreamEngine";

        /// <summary>
        /// The trace source is static, so every engine in the process writes to the same source.
        /// </summary>
        private static readonly TraceSource PRI_oTraceSource = new TraceSource("com.prideren.rapi");

        private string PRI_sAppName;
        private string PRI_sAppVersion;
        private string PRI_sAppMd5;
        private string PRI_sOsName;
        private string PRI_sOsVersion;
        private string PRI_sHostName;
        private string PRI_sCertFile;
        private string PRI_sUser;
        private string PRI_sUserType;
        private string PRI_sFcmId;
        private string PRI_sIbId;

        private AdmCallbacks PRI_oAdmCallbacks;
        private RCallbacks PRI_oCallbacks;
        private ZENBERIXVerse PRI_oVerse;
        /// <summary>
        /// This is the thread that ran the action posted in the constructor. doLogout compares it
        /// with the current thread.
        /// </summary>
        private Thread PRI_oLoopThread;
        private REngineMeters PRI_oMeters;

        private MdConn PRI_oMdConn;
        private TsConn PRI_oTsConn;
        private OrConn PRI_oOrConn;

        // session state, guarded by PRI_oSessionLock
        private readonly object PRI_oSessionLock = new object();
        private SessionState PRI_eSessionState;
        /// <summary>
        /// This counts callers let through by okToProceed with bRendezvous and not yet matched by
        /// doneProceeding. doLogout waits for it to reach 0, except on the loop thread.
        /// </summary>
        private int PRI_iRendezvous;
        /// <summary>
        /// manageSession consumes this flag once a logout can start, and doLogout clears it at the
        /// end of a completed logout.
        /// </summary>
        private bool PRI_bLogoutAsap;
        /// <summary>
        /// This holds the last TradingEnabled value reported through an alert; updateTradingEnabled
        /// compares against it.
        /// </summary>
        private bool PRI_bTradingEnabled;

        /// <summary>
        /// Distinct FCM/IB pairs of the accounts, keyed by Utils.getHash(fcm, ib). The table is
        /// locked on itself and, when both tables are held, after INT_oAccounts.
        /// </summary>
        private readonly Dictionary<string, FcmIb> PRI_oFcmIbDict = new Dictionary<string, FcmIb>();

        // order contexts by order number and by platform context id, guarded by PRI_oOrderCtxDict
        private readonly Dictionary<string, object> PRI_oOrderCtxDict = new Dictionary<string, object>();
        /// <summary>
        /// Contexts stored by addRqCtx under platform context ids. findOrderNumContext copies them
        /// under order numbers but never removes them here.
        /// </summary>
        private readonly Dictionary<string, object> PRI_oRqCtxDict = new Dictionary<string, object>();

        // price reference data by instrument key, tick size tables by tick size type, and the
        // waits on them, guarded by PRI_oPrdLock
        private readonly object PRI_oPrdLock = new object();
        private readonly Dictionary<string, PriceRefData> PRI_oPrdDict = new Dictionary<string, PriceRefData>();
        private readonly Dictionary<string, TickSizeTable> PRI_oTstDict = new Dictionary<string, TickSizeTable>();
        /// <summary>
        /// Contexts whose requests are out. redoReady removes and runs each one once its isReady is
        /// true, and a failed send removes its own.
        /// </summary>
        private readonly List<BaseWaitRqCtx> PRI_oWaiters = new List<BaseWaitRqCtx>();

        #endregion
    }
}
