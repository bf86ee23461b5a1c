using System;
using System.Threading;

using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
    /// <summary>
    /// An indicator session with one source of the indicator service: log in, list the source's
    /// indicators, get an indicator's history, subscribe to its updates and log out. What the
    /// session delivers goes to the RIndicatorCallbacks given at login.
    /// </summary>
    public class RIndicatorConn
    {
        //----------------------------------------------------------------------
        // construction

        public RIndicatorConn(REngine oEngine)
        {
            if (oEngine == null)
            {
                throw OMErrors.OMcreate(6, this, "constructor");
            }
            PRI_oEngine = oEngine;
            PRI_oIndConn = null;
            PRI_eSessionState = SessionState2.NotLoggedIn;
            PRI_iProceeding = 0;
        }

        //----------------------------------------------------------------------
        // public API

        /// <summary>
        /// Starts the login; its outcome comes as a LoginComplete or LoginFailed alert. Throws 8
        /// when a session is already open or opening.
        /// </summary>
        public void login(string sCnnctPt, string sSource, string sUser, string sPassword,
                          RIndicatorCallbacks oCallbacks)
        {
            manageSession(SessionEvent2.LoginEnter);
            try
            {
                PRI_oIndConn = new IndConn(PRI_oEngine, this, "IndStreamEngine-" + sSource);
                PRI_oIndConn.login(sCnnctPt, sSource, sUser, sPassword, PRI_oEngine.CertFile,
                                   oCallbacks);
            }
            catch
            {
                manageSession(SessionEvent2.LoginExitDontWaitForConnEvents);
                throw;
            }

            // A connection that could not start has failed already; there is nothing to wait for.
            if (PRI_oIndConn.ConnState == ConnState.LoginFailed)
            {
                manageSession(SessionEvent2.LoginExitDontWaitForConnEvents);
            }
            else
            {
                manageSession(SessionEvent2.LoginExitWaitForConnEvents);
            }
        }

        public void listIndicators(string sSource, object oContext)
        {
            proceed("listIndicators", () => PRI_oIndConn.listIndicators(sSource, oContext));
        }

        /// <summary>
        /// The values between two times (0 leaves that end open) come to Indicator as history,
        /// then IndicatorReplay ends the request.
        /// </summary>
        public void getIndicator(string sSource, string sIndicator, string sSymbol,
                                 int iStartSsboe, int iEndSsboe, object oContext)
        {
            proceed("getIndicator", () => PRI_oIndConn.getIndicator(sSource, sIndicator, sSymbol,
                                                                    iStartSsboe, iEndSsboe, oContext));
        }

        public void subscribeIndicator(string sSource, string sIndicator, string sSymbol,
                                       object oContext)
        {
            proceed("subscribeIndicator", () => PRI_oIndConn.subscribeIndicator(sSource, sIndicator,
                                                                                sSymbol, oContext));
        }

        public void unsubscribeIndicator(string sSource, string sIndicator, string sSymbol)
        {
            proceed("unsubscribeIndicator", () => PRI_oIndConn.unsubscribeIndicator(sSource,
                                                                                    sIndicator, sSymbol));
        }

        /// <summary>
        /// Ends the session once the calls under way have finished. Also run by the connection
        /// itself after a failed or forced logout. Throws 11 when no session is open and 8 when it
        /// is already closing.
        /// </summary>
        public void logout()
        {
            manageSession(SessionEvent2.LogoutEnter);
            try
            {
                lock (this)
                {
                    while (PRI_iProceeding > 0)
                    {
                        Monitor.Wait(this);
                    }
                }
                if (PRI_oIndConn != null)
                {
                    PRI_oIndConn.logout();
                }
            }
            finally
            {
                manageSession(SessionEvent2.LogoutExit);
            }
        }

        //----------------------------------------------------------------------
        // internal API (the connection's session gate and events)

        /// <summary>
        /// Callbacks proceed while the session is logged in or logging in; bStrict asks for logged
        /// in only. With bRendezvous the caller is counted until doneProceeding, and logout waits
        /// for it. iCode is 11 when the answer is no.
        /// </summary>
        internal bool okToProceed(bool bRendezvous, bool bStrict, out int iCode)
        {
            lock (this)
            {
                bool bOk = (PRI_eSessionState == SessionState2.LoggedIn) ||
                           (!bStrict && ((PRI_eSessionState == SessionState2.InLoginRoutine) ||
                                         (PRI_eSessionState == SessionState2.LoginInProgress)));
                iCode = bOk ? 0 : 11;
                if (bOk && bRendezvous)
                {
                    PRI_iProceeding++;
                }
                return bOk;
            }
        }

        internal void doneProceeding()
        {
            lock (this)
            {
                PRI_iProceeding--;
                Monitor.PulseAll(this);
            }
        }

        /// <summary>
        /// Moves the session state on an event. Login and logout events that do not fit the
        /// current state throw (8 already, 11 not logged in); a login result that comes late (the
        /// session already closing or closed) changes nothing.
        /// </summary>
        internal void manageSession(SessionEvent2 eEvent)
        {
            lock (this)
            {
                SessionState2 eState = PRI_eSessionState;
                bool bLoggingIn = (eState == SessionState2.InLoginRoutine) ||
                                  (eState == SessionState2.LoginInProgress);
                switch (eEvent)
                {
                    case SessionEvent2.LoginEnter:
                        if ((eState != SessionState2.NotLoggedIn) && (eState != SessionState2.LoginFailed))
                        {
                            throw OMErrors.OMcreate(8, this, "login");
                        }
                        eState = SessionState2.InLoginRoutine;
                        break;
                    case SessionEvent2.LoginExitWaitForConnEvents:
                        if (eState == SessionState2.InLoginRoutine)
                        {
                            eState = SessionState2.LoginInProgress;
                        }
                        break;
                    case SessionEvent2.LoginExitDontWaitForConnEvents:
                        if (eState == SessionState2.InLoginRoutine)
                        {
                            eState = SessionState2.LoginFailed;
                        }
                        break;
                    case SessionEvent2.LoginOk:
                        if (bLoggingIn)
                        {
                            eState = SessionState2.LoggedIn;
                        }
                        break;
                    case SessionEvent2.LoginNotOk:
                        if (bLoggingIn || (eState == SessionState2.LoggedIn))
                        {
                            eState = SessionState2.LoginFailed;
                        }
                        break;
                    case SessionEvent2.LogoutEnter:
                        if (eState == SessionState2.NotLoggedIn)
                        {
                            throw OMErrors.OMcreate(11, this, "logout");
                        }
                        if (eState == SessionState2.InLogoutRoutine)
                        {
                            throw OMErrors.OMcreate(8, this, "logout");
                        }
                        eState = SessionState2.InLogoutRoutine;
                        break;
                    case SessionEvent2.LogoutExit:
                        eState = SessionState2.NotLoggedIn;
                        break;
                    default:
                        break;
                }
                PRI_eSessionState = eState;
            }
        }

        //----------------------------------------------------------------------
        // private

        /// <summary>
        /// Runs one call on the connection while the session is logged in, counted so that logout
        /// waits for it; throws 11 otherwise.
        /// </summary>
        private void proceed(string sFunc, Action oCall)
        {
            int iCode;
            if (!okToProceed(true, true, out iCode))
            {
                throw OMErrors.OMcreate(iCode, this, sFunc);
            }
            try
            {
                oCall();
            }
            finally
            {
                doneProceeding();
            }
        }

        private REngine PRI_oEngine;
        private IndConn PRI_oIndConn;
        private SessionState2 PRI_eSessionState;
        private int PRI_iProceeding;
    } // end of CLASS RIndicatorConn
}
