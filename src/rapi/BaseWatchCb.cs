/*
 * Dispatches watch messages to subclass handlers after a connection check, and handles account
 * assignment and removal for the engine's current user. The explicit notify asks the connection
 * whether to proceed, calls protectedNotify, and logs any exception instead of passing it back.
 * AssignAccountWatchCb changes the engine's shared account table while holding a lock on it, calls
 * unsubscribeOrder for removed accounts, and then calls the engine's syncFcmIbToAccounts.
 */
using System;
using System.Diagnostics;
using com.prideren.zenberix.om;
using com.prideren.zenberix.ose;


namespace com.prideren.rapi
{
    // This class serves as a wrapper so we can share the notify() 
    // implementation for all the watch callbacks.
    internal abstract class BaseWatchCb : WatchCb
    {
        //----------------------------------------------------------------------
        // construction

        public BaseWatchCb(BaseConn oConn)
        {
            // A null connection is refused at once, because notify and every subclass reach the
            // engine and the connection through these fields.
            if (oConn == null)
            {
                throw OMErrors.OMcreate(6, this, "constructor");
            }
            PRO_oConn = oConn;
            PRO_oEngine = PRO_oConn.Engine;
        }

        //----------------------------------------------------------------------
        // implement WatchCb

        void WatchCb.notify(OMNM oNM, int iType, WatchInfo oWatch, Object oContext)
        {
            int iStatus;
            
            // When the connection says not to proceed, the message is dropped silently and the
            // status is not used.
            if (!PRO_oConn.okToProceed(false, false, out iStatus))
            {
                return;
            }
            
            // Exceptions are logged at Error level and swallowed here, so a failing handler,
            // including one that rethrows from a subclass, does not propagate out of notify.
            try
            {
                protectedNotify(oNM, iType, oWatch, oContext);
            }
            catch (OMException oOM)
            {
                PRO_oEngine.log("BaseWatchCb::notify() : OMException : " +
                        oOM.OMgetLastError(), TraceEventType.Error);
            }
            catch (Exception oEx)
            {
                PRO_oEngine.log("BaseWatchCb::notify() : Exception : " +
                        oEx.GetType() + " " + oEx.StackTrace, TraceEventType.Error);
            }
        }

        //----------------------------------------------------------------------
        // protected API

        // The sub-class must override this method.
        protected internal abstract void protectedNotify(OMNM oNM, int iType,
                WatchInfo oWatch, Object oContext);

        //----------------------------------------------------------------------
        // protected fields

        protected internal REngine PRO_oEngine;
        protected internal BaseConn PRO_oConn;
    } // end of CLASS BaseWatchCb



    //--------------------------------------------------------------------------
    // This class handles messages that assign accounts to or remove them
    // from the user.
    internal class AssignAccountWatchCb : BaseWatchCb
    {
        //----------------------------------------------------------------------
        // construction
        public AssignAccountWatchCb(BaseConn oConn)
                : base(oConn)
        {
        }


        //----------------------------------------------------------------------
        // implement WatchCb
        protected internal override void protectedNotify(OMNM oNM, int iType,
                WatchInfo oWatch, Object oContext)
        {
            AccountInfo oAccountInfo = new AccountInfo();
            string sUserId = oNM.OMgetDataString(31003, 0);

            // Messages for any other user are ignored; the string comparison is exact and
            // case-sensitive.
            if (sUserId != PRO_oEngine.User)
            {
                return;
            }
            
            string sMessageType = oNM.OMgetDataString(54288, 0);
            
            oAccountInfo.extract(oNM);
            if (sMessageType == "assign_account_to_user")
            {
                // Locking the dictionary itself serialises this with any other code that locks the
                // same object. A repeated assignment leaves the existing entry in place.
                lock (PRO_oEngine.INT_oAccounts)
                {
                    if (!PRO_oEngine.INT_oAccounts.ContainsKey(oAccountInfo.getHash()))
                    {
                        PRO_oEngine.INT_oAccounts.Add(oAccountInfo.getHash(), oAccountInfo);
                    }
                }
            }
            else if (sMessageType == "remove_account_from_user")
            {
                lock (PRO_oEngine.INT_oAccounts)
                {
                    if (PRO_oEngine.INT_oAccounts.ContainsKey(oAccountInfo.getHash()))
                    {
                        PRO_oEngine.INT_oAccounts.Remove(oAccountInfo.getHash());
                    }
                }
                // Calls TsConn.unsubscribeOrder for the removed account after the lock has been
                // released.
                try
                {
                    PRO_oEngine.TsConn.unsubscribeOrder(oAccountInfo);
                }
                catch (OMException oOM)
                {
                    // Status 8 is treated as informative and ignored. Any other status is
                    // rethrown, skips the resync below, and ends up logged by notify.
                    int iStatus = oOM.OMgetLastError();
                    // informative exception
                    if (iStatus != 8)
                    {
                        throw oOM;
                    }
                }
            }
            else
            {
                return;
            }
            // Runs after every handled assign or remove, even when the table did not change.
            PRO_oEngine.syncFcmIbToAccounts();
        }
    } // end of CLASS AssignAccountWatchCb
}
