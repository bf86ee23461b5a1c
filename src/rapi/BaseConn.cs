/*
 * Manages one streaming connection for an REngine: login builds a stream engine, wires its
 * listeners and the login and logout watches, then starts it; logout stops it; reconnect closes
 * and reopens its channel. Login, logout, reconnect, break, close and login-response steps each
 * pass an event through manageConnState. That method looks up the next state in an event-by-state
 * table under a lock, throws an OM error for a forbidden transition, and hands settled states to
 * session management. Connection events and login results become AlertInfo objects sent to the
 * engine's alert callback. Derived classes supply the description and connection id, and can
 * extend the login request, the logout watch and the start and stop hooks.
 */
using System;
using System.Text;
using System.Globalization;

using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

using System.Diagnostics;

using com.prideren.zenberix.om;

using com.prideren.zenberix.ose;

using com.prideren.zenberix.omnechannel;

namespace com.prideren.rapi
{
    #pragma warning disable 0169

    /// <summary>
    /// The lifecycle methods here are not serialized against each other; the lock in
    /// manageConnState guards only the state check and the reconnecting flag.
    /// </summary>
    internal abstract class BaseConn

    {
        //
        // constructor
        //

        public BaseConn(REngine oEngine, string sName)
        {
            // ****************
            // preconditions
            // ****************

            if (oEngine == null ||
                sName == null)
            {
                // A null engine or name fails with OM error 6 before any field is set.
                throw (OMErrors.OMcreate(6, this, "constructor"));
            }
            // All field setup lives in init; the constructor adds only the null checks.
            init(oEngine, sName);
        }


        //
        // public methods
        //

        public abstract string Description();

        /// <summary>
        /// Derived classes supply the id that every alert raised here carries.
        /// </summary>
        public abstract ConnectionId ConnectionId { get; }

        public REngine Engine { get { return (PRO_oEngine); } }
        public string CnnctPt { get { return (PRI_sCnnctPt); } }
        public ConnState ConnState { get { return (PRI_eConnState); } }

        /// <summary>
        /// Null until login creates the stream engine, and null again once logout clears it;
        /// removeRq in BaseRqCb and reconnect both check for this.
        /// </summary>
        public ZenberixStreamEngine Ose { get { return (PRO_oOse); } }


        /// <summary>
        /// Appends one line per setting, with the label right-aligned in a 17-character column.
        /// Numbers use the invariant culture, so the output does not vary by locale. The encoding
        /// appears twice: as the Utils name for the encoding and secure flag, and as its raw number
        /// in parentheses.
        /// </summary>
        public virtual void DisplayInfo(StringBuilder sb)
        {
            string sFormat = "{0,17} : {1}\n";

            sb.AppendFormat(sFormat, "name", PRI_sName);
            sb.AppendFormat(sFormat, "connect point", PRI_sCnnctPt);
            sb.AppendFormat(sFormat, "proxy", PRI_sProxy);

            sb.AppendFormat(sFormat, "heartbeat freq",
                            PRI_lHeartbeatFreq.ToString(CultureInfo.InvariantCulture));

            sb.AppendFormat(sFormat, "encoding",
                            Utils.getEncodingString(PRI_iEncoding, PRI_bSecure) + " (" +
                            PRI_iEncoding.ToString(CultureInfo.InvariantCulture) + ")");

            sb.AppendFormat(sFormat, "init recover freq",
                            PRI_iInitRecoverFreq.ToString(CultureInfo.InvariantCulture));

            sb.AppendFormat(sFormat, "cur recover freq",
                            PRI_iRecoverFreq.ToString(CultureInfo.InvariantCulture));

            sb.AppendFormat(sFormat, "connection state", PRI_eConnState);
            sb.AppendFormat(sFormat, "user", PRI_sUser);
            sb.AppendFormat(sFormat, "login session id", PRI_sLoginSessionId);

            sb.AppendFormat(sFormat, "login rp code",
                            PRI_iLoginRpCode.ToString(CultureInfo.InvariantCulture));
        }


        //
        // protected and internal methods
        //

        protected internal void init(REngine oEngine, string sName)
        {
            PRO_oEngine = oEngine;
            PRI_sName = sName;
            // The heartbeat, connection and watch callbacks are created here, bound to this
            // connection, so they exist before login hands them to the stream engine.
            PRI_oStethoscope = new Stethoscope(this);
            PRI_oConnListener = new ConnListener(this);
            // Every connection starts in NotLoggedIn, and manageConnState moves it from there.
            PRI_eConnState = ConnState.NotLoggedIn;

            // will possibly be setup later via environment variables

            PRI_iInitRecoverFreq = 0;
            // Login overwrites both frequencies on every path, with either the parsed environment
            // value or a constant default, before passing them to the channel.
            PRI_iRecoverFreq = 0;

            PRI_oLoginWatchCb = new LoginWatchCb(this);
            PRI_oLogoutWatchCb = new LogoutWatchCb(this);
            PRI_iLoginRpCode = 0;
            // The request sequence restarts at zero, so the first id from buildRqId after init
            // ends in ":1".
            PRI_lSeqNum = 0;
        }


        //
        // alerts are passed on to the REngine
        //

        public virtual void invokeAlertCb(AlertInfo oInfo)
        {
            // Every alert raised by this class goes through here, so an override sees all of them
            // before the engine does.
            PRO_oEngine.invokeAlertCb(oInfo);
        }


        public virtual void connBroken()
        {
            // The state change comes first; if the table rejects the event, the exception leaves
            // before any ConnectionBroken alert is raised.
            manageConnState(ConnEvent.ConnBroken);

            AlertInfo oInfo = new AlertInfo();

            oInfo.Exchange = null;
            oInfo.Symbol = null;
            oInfo.ConnectionId = ConnectionId;
            oInfo.RpCode = 0;

            oInfo.AlertType = AlertType.ConnectionBroken;
            oInfo.Message = Description() + " Broken";

            invokeAlertCb(oInfo);
        }


        public virtual void connClosed()
        {
            // As with connBroken, a rejected transition throws before the ConnectionClosed alert
            // is built.
            manageConnState(ConnEvent.ConnClosed);

            AlertInfo oInfo = new AlertInfo();

            oInfo.Exchange = null;
            oInfo.Symbol = null;
            oInfo.ConnectionId = ConnectionId;
            oInfo.RpCode = 0;

            oInfo.AlertType = AlertType.ConnectionClosed;
            oInfo.Message = Description() + " Closed";

            invokeAlertCb(oInfo);
        }


        /// <summary>
        /// Unlike broken and closed, an opened connection raises its alert without any state
        /// transition.
        /// </summary>
        public virtual void connOpened()
        {
            AlertInfo oInfo = new AlertInfo();

            oInfo.Exchange = null;
            oInfo.Symbol = null;
            oInfo.ConnectionId = ConnectionId;
            oInfo.RpCode = 0;

            oInfo.AlertType = AlertType.ConnectionOpened;
            oInfo.Message = Description() + " Opened";

            invokeAlertCb(oInfo);
        }


        public void quietChannel(long lLastMsgRcvd, ZenberixChannel oChannel, object oContext)
        {
            AlertInfo oInfo = new AlertInfo();

            oInfo.Exchange = null;
            oInfo.Symbol = null;
            oInfo.ConnectionId = ConnectionId;
            oInfo.RpCode = 0;

            oInfo.AlertType = AlertType.QuietHeartbeat;
            // Integer division by 1000 drops the remainder: 2500 reports 2 seconds, and anything
            // below 1000 reports 0 seconds.
            oInfo.Message = Description() + " - Heartbeat has been quiet for " +
                            lLastMsgRcvd / 1000 + " seconds.";

            invokeAlertCb(oInfo);
        }


        public virtual bool okToProceed(bool bRendezvous, bool bStrict, out int iCodeIn)
        {
            // The lockout check is delegated to the engine, which also sets iCodeIn; BaseRqCb
            // calls this before it processes each response.
            return (PRO_oEngine.okToProceed(bRendezvous, bStrict, out iCodeIn));
        }


        public virtual void doneProceeding()
        {
            PRO_oEngine.doneProceeding();
        }


        /// <summary>
        /// Asks the engine to log out while tolerating some OM errors. Code 9 sets the engine's
        /// LogoutAsap flag, codes 8, 10 and 11 are ignored, and any other OM error is rethrown.
        /// Exceptions that are not OMException are not caught.
        /// </summary>
        public virtual void sessionLogout()
        {
            try
            {
                PRO_oEngine.logout();
            }
            catch (OMException oEx)
            {
                int iErr = oEx.OMgetLastError();

                if (iErr == 9)
                {
                    PRO_oEngine.LogoutAsap = true;
                }
                else if (iErr == 10 ||
                         iErr == 8 ||
                         iErr == 11)
                {
                    // drop below
                }
                else
                {
                    throw;
                }
            }
        }


        /// <summary>
        /// manageConnState calls this only after the state has settled in NotLoggedIn, LoggedIn,
        /// LoginFailed or LogoutFailed, and outside its lock.
        /// </summary>
        public virtual void manageSession(ConnEvent eEvent)
        {
            // by default, the conn object does not do any session management; derived
            // connections may override this method and do their own session management.

            PRO_oEngine.manageSession();
        }


        /// <summary>
        /// Records the connection settings, builds and wires a new stream engine, registers both
        /// watches and starts the engine. Along the way the state moves through login-enter, then
        /// login-exit ok or not ok. Failures inside the setup are logged and become the not-ok
        /// event rather than an exception, though a transition the table rejects still reaches the
        /// caller.
        /// </summary>
        public void login(string sUser, string sPassword, string sCnnctPt,
                          string sProxy, int iEncoding, bool bSecure, long lHeartbeatFreq)
        {
            // This runs before any field changes, so a login that the state table refuses leaves
            // the previous settings intact.
            manageConnState(ConnEvent.LoginEnter);

            PRI_bSecure = bSecure;
            PRI_bQueued = false;
            PRI_iFlowControl = ZenberixChannel.CHANNEL_FLOW_CONTROL_BLOCKING;
            PRI_sCertFile = PRO_oEngine.CertFile;
            PRI_lMemThreshold = 0;
            PRI_sCnnctPt = sCnnctPt;
            PRI_sProxy = sProxy;
            PRI_iEncoding = iEncoding;
            PRI_lHeartbeatFreq = lHeartbeatFreq;

            // Each recovery frequency is read from its environment variable; an unset, empty or
            // non-integer value falls back to the constant default. For example, "500" gives 500,
            // while "fast" gives DEFAULT_INIT_RECOVER_FREQ.
            string sTemp = OMMisc.OMgetEnv("RAPI_INIT_RECOVER_FREQ_MILLISECS");

            if (String.IsNullOrEmpty(sTemp) ||
                !Utils.TryParseInt32(sTemp, out PRI_iInitRecoverFreq))
            {
                PRI_iInitRecoverFreq = Constants.DEFAULT_INIT_RECOVER_FREQ;
            }

            sTemp = OMMisc.OMgetEnv("RAPI_RECOVER_FREQ_MILLISECS");

            if (String.IsNullOrEmpty(sTemp) ||
                !Utils.TryParseInt32(sTemp, out PRI_iRecoverFreq))
            {
                PRI_iRecoverFreq = Constants.DEFAULT_RECOVER_FREQ;
            }

            try
            {
                // create engine

                PRO_oOse = new ZenberixStreamEngine(PRO_oEngine.ZENBERIXVerse, PRI_sName, PRI_bSecure, PRI_sCertFile,
                                                PRI_sProxy, PRI_sCnnctPt, PRI_bQueued, PRI_iFlowControl,
                                                PRI_iEncoding, PRI_lMemThreshold);

                // set the connection listener - to be notified about connection-oriented events

                PRO_oOse.setConnectionListener(PRI_oConnListener);

                // set the command listener - to be told when the server turns quiet mode on or off

                PRO_oOse.setCmdListener(new CmdListener(this));

                // Enable heartbeat. When heartbeat is enabled, the channel will monitor for heart beat
                // responses and try to detect missing responses. The application will be informed of heartbeat
                // problems via the stethoscope. The application can interpret missing heart beat responses as
                // a dropped connection.

                PRO_oOse.enableHeartbeat(PRI_oStethoscope, PRI_lHeartbeatFreq);

                ZenberixChannel oChannel = PRO_oOse.getZenberixChannel();

                // The recovery frequencies reach the channel after heartbeat setup and before
                // start.
                oChannel.setInitRecoverFreq(PRI_iInitRecoverFreq);
                oChannel.setRecoverFreq(PRI_iRecoverFreq);

                // setup watches

                addLoginWatch(sUser, sPassword);
                // This must follow addLoginWatch, which stores the user name that the logout watch
                // uses. Both watches need PRO_oOse, so they come after the engine is created.
                addLogoutWatch();

                // Hook for derived classes to act on the fully configured engine just before it
                // starts; the default does nothing.
                preStart();

                // start

                PRO_oEngine.log("Ose::start() : in (" + ConnectionId + ")", TraceEventType.Information);
                PRO_oOse.start();
                PRO_oEngine.log("Ose::start() : out (" + ConnectionId + ")", TraceEventType.Information);

                // Reached only if start returns without throwing.
                manageConnState(ConnEvent.LoginExitOk);
            }
            catch (Exception ex)
            {
                // Any exception from engine creation, listener or watch setup, preStart or start
                // is logged with its stack trace and swallowed. The caller learns of the failure
                // through the state, not through an exception.
                PRO_oEngine.log("BaseConn::login() : exception " + ex.GetType() + " : " +
                                ex.Message + " : " + ex.StackTrace, TraceEventType.Error);

                manageConnState(ConnEvent.LoginExitNotOk);
            }
        }


        /// <summary>
        /// Takes the engine out of PRO_oOse before stopping it, so code that reads Ose during or
        /// after the stop sees null and skips its work. The watch references are dropped at the
        /// same time.
        /// </summary>
        public virtual void logout()
        {
            // During a reconnect this event is refused with OM error 9, so logout throws before
            // anything is cleared.
            manageConnState(ConnEvent.LogoutEnter);

            ZenberixStreamEngine oOse = PRO_oOse; // oOse is local copy of omnestream engine

            PRI_oLogoutWatch = null;
            PRI_oLoginWatch = null;
            PRO_oOse = null;

            try
            {
                // stop the engine

                if (oOse != null)
                {
                    PRO_oEngine.log("Ose::stop() : in (" + ConnectionId + ")", TraceEventType.Information);
                    oOse.stop();
                    PRO_oEngine.log("Ose::stop() : out (" + ConnectionId + ")", TraceEventType.Information);
                }

                manageConnState(ConnEvent.LogoutExitOk);
            }
            catch (Exception)
            {
                manageConnState(ConnEvent.LogoutExitNotOk);

                // The failed-logout state is recorded first, then the original exception is
                // rethrown.
                throw;
            }
            finally
            {
                // postStop runs whether stop succeeded or threw, and also when there was no engine
                // to stop.
                postStop();
            }
        }


        /// <summary>
        /// Closes and reopens the existing channel in place, without building a new engine.
        /// ReconnectEnter sets the reconnecting flag. While it is set, manageConnState refuses a
        /// second reconnect and the request-enter and logout-enter events. ReconnectExit in the
        /// finally block clears the flag.
        /// </summary>
        protected internal void reconnect()
        {
            manageConnState(ConnEvent.ReconnectEnter);

            try
            {
                // With no engine or channel, as before login or after logout, this fails with OM
                // error 11; the finally block still clears the reconnecting flag.
                if (PRO_oOse == null)
                {
                    throw (OMErrors.OMcreate(11, this, "reconnect"));
                }

                ZenberixChannel oChannel = PRO_oOse.getZenberixChannel();

                if (oChannel == null)
                {
                    throw (OMErrors.OMcreate(11, this, "reconnect"));
                }

                try
                {
                    PRO_oEngine.log("closeChannel() : in", TraceEventType.Information);
                    // A close failure is logged and rethrown, so openChannel is not attempted.
                    oChannel.closeChannel();
                    PRO_oEngine.log("closeChannel() : out", TraceEventType.Information);
                }
                catch (OMException oEx)
                {
                    PRO_oEngine.log("closeChannel() exception : " + oEx.Message,
                                    TraceEventType.Information);
                    // continue propagation of the OMException
                    throw;
                }

                try
                {
                    PRO_oEngine.log("openChannel() : in", TraceEventType.Information);
                    // An open failure is logged and rethrown to the caller, after the finally
                    // block has recorded ReconnectExit.
                    oChannel.openChannel();
                    PRO_oEngine.log("openChannel() : out", TraceEventType.Information);
                }
                catch (OMException oEx)
                {
                    PRO_oEngine.log("openChannel() exception : " + oEx.Message,
                                    TraceEventType.Information);
                    // continue propagation of the OMException
                    throw;
                }
            }
            finally
            {
                manageConnState(ConnEvent.ReconnectExit);
            }
        }


        /// <summary>
        /// Builds the login request as two parallel lists, where the field id at each index labels
        /// the data string at the same index. It then registers the ids as the LOGIN_RQ request and
        /// the data as a watch on it, using the login callback from init. The lists are turned into
        /// arrays separately, so every addition must go to both, in the same order.
        /// </summary>
        protected virtual void addLoginWatch(string sUser, string sPassword)
        {
            List<Int32> oFieldList = new List<Int32>();
            List<string> oDataList = new List<string>();

            // setup the watch for the login resp and add it to the request via the login resp watch set

            // 31003 - credentials; first in list

            PRI_sUser = sUser;
            // The user name is stored in PRI_sUser because addLogoutWatch reuses it.
            oFieldList.Add(Fields.USER_ID);
            oDataList.Add(PRI_sUser);

            PRI_sPassword = sPassword;
            oFieldList.Add(30004);
            // The password is added only as the MD5 hash that Utils produces with the uppercase
            // hex format X2 and a dash argument.
            oDataList.Add(Utils.EncryptDataToMd5HashAndFormat(PRI_sPassword, "X2", "-"));

            oFieldList.Add(44020);
            oDataList.Add(PRO_oEngine.OsName);

            oFieldList.Add(44021);
            oDataList.Add(PRO_oEngine.OsVersion);

            oFieldList.Add(Fields.APP_ID);
            oDataList.Add(Constants.RAPI_NAME);

            oFieldList.Add(Fields.APP_VERSION);
            oDataList.Add(Constants.RAPI_VERSION);

            oFieldList.Add(49078);
            oDataList.Add("MACHINE_SIG_PLACEHOLDER");

            oFieldList.Add(Fields.PLATFORM_ID);
            oDataList.Add(PRO_oEngine.AppName);

            oFieldList.Add(Fields.PLATFORM_VERSION);
            oDataList.Add(PRO_oEngine.AppVersion);

            oFieldList.Add(49074);
            oDataList.Add(PRO_oEngine.AppMd5);

            // Setup Login Session ID

            buildLoginSessionId();

            oFieldList.Add(54034);
            // buildLoginSessionId must run before this add, because it sets the value appended
            // here.
            oDataList.Add(PRI_sLoginSessionId);

            IList oMacAddrList = OMMisc.OMgetMacAddrList();

            // Each MAC address adds one entry under the same field id; with no addresses, nothing
            // is added.
            for (int i=0; i<oMacAddrList.Count; i++)
            {
                oFieldList.Add(44108);
                oDataList.Add((string) oMacAddrList[i]);
            }

            // Derived classes append their own pairs here, after the base fields and before the
            // lists become arrays.
            addToLoginRq(oFieldList, oDataList);

            int[] iFieldIdList = oFieldList.ToArray();
            string[] sDataList = oDataList.ToArray();

            PRI_oLoginRqInfo = PRO_oOse.addRqInfo(iFieldIdList, Constants.LOGIN_RQ);
            // The data array matches iFieldIdList index by index, and PRI_oLoginWatchCb from init
            // is the callback attached to the watch.
            PRI_oLoginWatch = PRO_oOse.addWatch(PRI_oLoginRqInfo, sDataList, 1, PRI_oLoginWatchCb, null, false, true);
        }


        /// <summary>
        /// Adds nothing by default; an override must add to both lists together to keep them
        /// aligned.
        /// </summary>
        protected virtual void addToLoginRq(List<Int32> oFieldList, List<string> oDataList)
        {
        }


        /// <summary>
        /// Registers a second watch keyed on the stored user name and on an empty value for one
        /// more field, with the logout callback from init. Derived classes can add pairs through
        /// addToLogoutWatch before the lists are converted.
        /// </summary>
        protected void addLogoutWatch()
        {
            List<Int32> oFieldList = new List<Int32>();
            List<string> oDataList = new List<string>();

            // setup the watch for the logout resp

            oFieldList.Add(ZenberixFields.ZENBERIX_FID_USER_ID);
            oDataList.Add(PRI_sUser);

            oFieldList.Add(54342);
            oDataList.Add(String.Empty);

            addToLogoutWatch(oFieldList, oDataList);

            int[] iFieldIdList = oFieldList.ToArray();
            string[] sDataList = oDataList.ToArray();
            PRI_oLogoutWatch = PRO_oOse.addWatch(iFieldIdList, sDataList, PRI_oLogoutWatchCb, null, false, 0L, true, false, true);
        }


        /// <summary>
        /// Adds nothing by default; as with addToLoginRq, both lists must grow together.
        /// </summary>
        protected virtual void addToLogoutWatch(List<Int32> oFieldList, List<string> oDataList)
        {
        }


        /// <summary>
        /// The alert is raised before logging out, so the application hears of the forced logout
        /// even if sessionLogout then throws.
        /// </summary>
        public virtual void forcedLogout()
        {
            AlertInfo oInfo = new AlertInfo();

            oInfo.Exchange = null;
            oInfo.Symbol = null;
            oInfo.ConnectionId = ConnectionId;
            oInfo.RpCode = 0;

            // have received spontaneous logout from the server; raise the
            // alert, then logout

            oInfo.AlertType = AlertType.ForcedLogout;
            oInfo.Message = "Received logout message - logging out.";

            invokeAlertCb(oInfo);

            // This goes through sessionLogout, so the same tolerated OM errors apply.
            sessionLogout();
        }

        /// <summary>
        /// Reads sRp as the login result, where null, empty or "0" means success and anything else
        /// means failure. Success moves the state through the login-ok event, clears the stored
        /// code and registers the user alias. Failure records the numeric code, using 1011 when sRp
        /// is not an integer. Either way, one alert follows: LoginComplete with code 0, or
        /// LoginFailed with the stored code.
        /// </summary>
        protected internal virtual void processLoginRp(OMNM oNM, Int32 iType, WatchInfo oWatch,
                                                       object oContext, string sRp)
        {
            if (String.IsNullOrEmpty(sRp) ||
                (sRp == "0"))
            {
                manageConnState(ConnEvent.WeltenoLoginOk);
                PRI_iLoginRpCode = 0;

                try
                {
                    addAlias(oNM, iType, oWatch, oContext, sRp);
                }
                catch (OMException oEx)
                {
                    // OM error 8 from adding the alias is ignored, so login still completes; any
                    // other error leaves the method before the alert is raised.
                    if (oEx.OMgetLastError() != 8)
                    {
                        throw;
                    }
                }
            }
            else
            {
                manageConnState(ConnEvent.WeltenoLoginNotOk);

                // For example, "42" stores 42, while "denied" fails to parse and stores 1011.
                if (!Utils.TryParseInt32(sRp, out PRI_iLoginRpCode))
                {
                    PRI_iLoginRpCode = 1011;
                }
            }

            // let the application know that login resp processing is complete

            AlertInfo oInfo = new AlertInfo();

            oInfo.Exchange = null;
            oInfo.Symbol = null;
            oInfo.ConnectionId = ConnectionId;

            if (String.IsNullOrEmpty(sRp) ||
                (sRp == "0"))
            {
                oInfo.RpCode = 0;
                oInfo.AlertType = AlertType.LoginComplete;
                oInfo.Message = Description() + " Login Complete";
            }
            else
            {
                oInfo.RpCode = PRI_iLoginRpCode;
                oInfo.AlertType = AlertType.LoginFailed;
                oInfo.Message = Description() + " Login Failed";
            }

            invokeAlertCb(oInfo);

            // After the alert, a connection that the table has left in LoginFailed stops its
            // engine through logout and then logs out through the engine.
            if (PRI_eConnState == ConnState.LoginFailed)
            {
                logout();
                sessionLogout();
            }
        }

        protected virtual void addAlias(OMNM oNM, Int32 iType, WatchInfo oWatch,
                                        object oContext, string sRp)
        {
            OMRequest oRq = oWatch.getRqObj();
            OMNM oRqNM = oRq.OMgetRqNM();

            // The alias uses the user id from the original login request message, not from the
            // response.
            string sUser = oRqNM.OMgetDataString(Fields.USER_ID, 0);

            PRO_oEngine.ZENBERIXVerse.OMaddAlias(sUser);
        }


        /// <summary>
        /// Joins the host name, the current managed thread id, the unique name from ZENBERIXVerse
        /// and a seconds.microseconds timestamp, then hashes the result into the session id.
        /// Microseconds are zero-padded to six digits: host h, thread 5, name n, 100 seconds and 42
        /// microseconds give "h-5-n-100.000042" before hashing. The hash uses the lowercase x2
        /// format with an empty string argument.
        /// </summary>
        private void buildLoginSessionId()
        {
            string sHostName = PRO_oEngine.HostName;
            int iThreadId = Thread.CurrentThread.ManagedThreadId;
            string sName = PRO_oEngine.ZENBERIXVerse.OMgetUniqueName();

            int iTimeSecs;
            int iTimeMicro;

            Utils.getTimestamp(out iTimeSecs, out iTimeMicro);

            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("{0}-{1}-{2}-{3}.{4:000000}", sHostName, iThreadId.ToString(), sName,
                            iTimeSecs, iTimeMicro);

            PRI_sLoginSessionId = sb.ToString();
            PRI_sLoginSessionId = Utils.EncryptDataToMd5HashAndFormat(sb.ToString(), "x2", String.Empty);
        }


        //
        // private methods
        //

        private void manageConnState(ConnEvent eEvent)
        {
            int iError = 0;

            // Rows follow ConnEvent's numeric values and columns follow ConnState's, so reordering
            // either enum changes what the table means. The table is rebuilt on every call.
            int iErrBase = 10000;

            //
            // rows are events, columns are current states; entries are the
            // new state, or iErrBase plus the error
            //

            System.Int32[,] iEvents =
                {
                    { 1, 0, 0, 0, 0, 0, 0 },    // 0
                    { 0, 2, 2, 3, 4, 0, 0 },    // 1
                    { 0, 3, 3, 3, 3, 0, 0 },    // 2
                    { 5, 0, 5, 5, 5, 0, 5 },    // 3
                    { 0, 5, 2, 3, 4, 0, 6 },    // 4
                    { 0, 5, 2, 3, 4, 6, 6 },    // 5
                    { 0, 1, 2, 3, 4, 5, 6 },    // 6
                    { 0, 0, 0, 0, 0, 0, 0 },    // 7
                    { 2, 2, 2, 3, 2, 5, 6 },    // 8
                    { 0, 1, 2, 3, 4, 5, 6 },    // 9
                    { 4, 4, 4, 4, 4, 5, 4 },    // 10
                    { 3, 3, 3, 3, 3, 5, 6 },    // 11
                    { 0, 1, 2, 3, 4, 5, 6 },    // 12
                    { 0, 0, 2, 3, 4, 0, 6 },    // 13
                    { 0, 1, 2, 3, 4, 5, 6 },    // 14
                };


            // These cells become 10000 plus an OM error code. For example, row 0, column 1 becomes
            // 10010, so that event in state 1 throws OM error 10 and leaves the state unchanged.
            // Row 0, column 0 still holds 1, so the same event moves state 0 to state 1.
            iEvents[0, 1] = iErrBase + 10;
            iEvents[0, 2] = iErrBase + 10;
            iEvents[0, 3] = iErrBase + 9;
            iEvents[0, 4] = iErrBase + 8;
            iEvents[0, 5] = iErrBase + 9;
            iEvents[0, 6] = iErrBase + 9;

            iEvents[1, 0] = iErrBase + 31;
            iEvents[1, 5] = iErrBase + 31;
            iEvents[1, 6] = iErrBase + 31;

            iEvents[2, 0] = iErrBase + 31;
            iEvents[2, 5] = iErrBase + 31;
            iEvents[2, 6] = iErrBase + 31;

            iEvents[3, 1] = iErrBase + 9;
            iEvents[3, 5] = iErrBase + 9;

            iEvents[13, 1] = iErrBase + 9;
            iEvents[13, 5] = iErrBase + 9;

            // ************************************
            // sanity check the state transition
            // ************************************

            lock (this)
            {
                // 
                // if reconnecting, don't allow any state transitions unless it is the 
                // outcome of the reconnecting...
                //

                if (eEvent == ConnEvent.ReconnectEnter)
                {
                    // A second ReconnectEnter while one is in progress throws OM error 10 before
                    // the table is consulted; otherwise the flag is set before the table check
                    // runs.
                    if (PRI_bReconnecting)
                    {
                        iError = 10;

                        PRO_oEngine.log("BaseConn::manageConnState() : " + Description() + 
                                        " state : " + PRI_eConnState.ToString() + " event : " +
                                        eEvent.ToString() + " error : " + iError +
                                        " (already reconnecting)",TraceEventType.Error);

                        throw(OMErrors.OMcreate(iError, this, "manageConnState"));
                    }

                    PRI_bReconnecting = true;
                }
                else if (eEvent == ConnEvent.ReconnectExit)
                {
                    // The flag is cleared first, so the check below no longer blocks and the exit
                    // event itself goes through the table.
                    PRI_bReconnecting = false;
                }

                // While reconnecting, the request-enter and logout-enter events throw OM error 9;
                // other events still go to the table.
                if (PRI_bReconnecting)
                {
                    if (eEvent == ConnEvent.InvokeRqEnter ||
                        eEvent == ConnEvent.LogoutEnter)
                    {
                        iError = 9;
                        PRO_oEngine.log("BaseConn::manageConnState() : " + Description() +
                                        " state : " + PRI_eConnState.ToString() + " event : " +
                                        eEvent.ToString() + " error : " + iError +
                                        " (reconnecting)",TraceEventType.Error);

                        throw(OMErrors.OMcreate(iError, this, "manageConnState"));
                    }
                }

                //
                // state table check
                //

                iError = iEvents[(int)eEvent, (int)PRI_eConnState];

                // An entry above 10000 marks a forbidden transition: the error is logged and
                // thrown with the base removed, and the state stays unchanged.
                if (iError > iErrBase)
                {
                    PRO_oEngine.log("BaseConn::manageConnState() : " + Description() +
                                    " state : " + PRI_eConnState.ToString() + " event : " +
                                    eEvent.ToString() + " error : " + (iError - iErrBase),
                                    TraceEventType.Error);

                    throw(OMErrors.OMcreate(iError - iErrBase, this, "manageConnState"));
                }

                // Otherwise the entry is the numeric value of the new state.
                PRI_eConnState = (ConnState) iError;
            }

            // Session management runs outside the lock and only for these four states; other
            // states do not trigger it.
            if (PRI_eConnState == ConnState.NotLoggedIn ||
                PRI_eConnState == ConnState.LoggedIn ||
                PRI_eConnState == ConnState.LoginFailed ||
                PRI_eConnState == ConnState.LogoutFailed)
            {
                manageSession(eEvent);
            }
        }


        /// <summary>
        /// Called by login after the watches are set and before the engine starts; the default does
        /// nothing.
        /// </summary>
        protected virtual void preStart()
        {
        }

        /// <summary>
        /// Called from logout's finally block after any stop attempt; the default does nothing.
        /// </summary>
        protected virtual void postStop()
        {
        }

        /// <summary>
        /// Each request id is the login session id, a colon and a per-connection sequence number.
        /// Interlocked.Increment gives every concurrent caller a distinct number. After init the
        /// ids run "&lt;session&gt;:1", "&lt;session&gt;:2", and so on.
        /// </summary>
        protected virtual string buildRqId()
        {
            StringBuilder oBuilder = new StringBuilder();

            long lSeqNum = Interlocked.Increment(ref PRI_lSeqNum);

            oBuilder.AppendFormat("{0}:{1}", PRI_sLoginSessionId,
                                  lSeqNum.ToString(CultureInfo.InvariantCulture));

            return (oBuilder.ToString());
        }


        //
        // instance data
        //

        protected REngine PRO_oEngine;
        /// <summary>
        /// Created by login and set to null by logout before the engine is stopped.
        /// </summary>
        protected ZenberixStreamEngine PRO_oOse;

        // these are all set during login...

        private string PRI_sName;
        private string PRI_sCnnctPt;
        private string PRI_sProxy;
        private Int32 PRI_iEncoding;
        private ConnListener PRI_oConnListener;
        private Stethoscope PRI_oStethoscope;
        private long PRI_lHeartbeatFreq;
        private bool PRI_bSecure;
        private string PRI_sCertFile;
        private bool PRI_bQueued;            // always false
        private Int32 PRI_iFlowControl;      // always belt
        private long PRI_lMemThreshold;      // always 0

        private ConnState PRI_eConnState;
        /// <summary>
        /// Read and written only under lock(this) in manageConnState; it is true from
        /// ReconnectEnter until ReconnectExit.
        /// </summary>
        private bool PRI_bReconnecting;

        // initial and current recovery starting frequencies

        private Int32 PRI_iRecoverFreq;
        /// <summary>
        /// Login fills both and passes them to the channel; DisplayInfo also shows them.
        /// </summary>
        private Int32 PRI_iInitRecoverFreq;

        // internal usage only for login capability

        private RqInfo PRI_oLoginRqInfo;
        private LoginWatchCb PRI_oLoginWatchCb;
        private WatchInfo PRI_oLoginWatch;
        private LogoutWatchCb PRI_oLogoutWatchCb;
        private WatchInfo PRI_oLogoutWatch;

        private string PRI_sLoginSessionId;
        private string PRI_sUser;
        private string PRI_sPassword;
        /// <summary>
        /// Zero after a successful login response; otherwise the parsed failure code, or 1011.
        /// </summary>
        private Int32 PRI_iLoginRpCode;

        /// <summary>
        /// Changed only by Interlocked.Increment in buildRqId, apart from the reset in init.
        /// </summary>
        private long PRI_lSeqNum;
    }
}
