/*
 * Dispatches each reply message of an unstored request as soon as the request framework hands it
 * to notify. A connection check comes first, then the message is routed to processRp or
 * processRqHndl, which subclasses override. Neither step lets an exception escape; both log it
 * through the engine.
 */
using System;
using System.Diagnostics;

using com.prideren.zenberix.om;
using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
    /// <summary>
    /// Base callback for requests sent without storing their replies: the framework hands over
    /// every reply message as it arrives, so each one is processed at once, a row through
    /// processRqHndl and the final message (the one carrying 32766) through processRp.
    /// </summary>
    internal abstract class DontStoreRqCb : BaseRqCb, RqCb
    {
        protected internal DontStoreRqCb(BaseConn oConn)
            : base(oConn)
        {
        }


        /// <summary>
        /// Implemented explicitly, so notify is reachable only through the RqCb interface.
        /// </summary>
        void RqCb.notify(OMRequest oRq, OMNM oNM, object oContext)
        {
            // ***********
            // lockout
            // ***********

            try
            {
                int iRpCodeIn;

                // When the connection says not to proceed, the message is logged with that reply
                // code and dropped without processing.
                if (!PRO_oConn.okToProceed(false, false, out iRpCodeIn))
                {
                    PRO_oEngine.log("DontStoreRqCb::notify() : " + oRq.OMgetRequest() +
                                    " !okToProceed() : " + iRpCodeIn, TraceEventType.Information);
                    return;
                }
            }
            catch (OMException oEx)
            {
                // An exception from the check is logged but does not stop the message, so the
                // processing below still runs.
                PRO_oEngine.log("DontStoreRqCb::notify() : okToProceed() : OMException : " +
                                oEx.OMgetLastError(), TraceEventType.Error);
            }
            catch (Exception ex)
            {
                PRO_oEngine.log("DontStoreRqCb::notify() : okToProceed() : Exception : " +
                                ex.GetType() + " " + ex.StackTrace, TraceEventType.Error);
            }

            // ***********
            // processing
            // ***********

            try
            {
                // A message is final when it carries field 32766 or the request reports done. The
                // final message goes to processRp with the reply code read from 32766, and every
                // earlier one goes to processRqHndl.
                if (oNM.OMgetFieldCount(32766) > 0 || oRq.OMisDone())
                {
                    int iRpCode;

                    Utils.extractInt32(oNM, 32766, 0, 0, out iRpCode);
                    processRp(oRq, oNM, oContext, iRpCode);
                }
                else
                {
                    processRqHndl(oRq, oNM, oContext);
                }
            }
            catch (OMException oEx)
            {
                PRO_oEngine.log("DontStoreRqCb::notify() : OMException : " + oEx.OMgetLastError(),
                                TraceEventType.Error);
            }
            catch (Exception ex)
            {
                PRO_oEngine.log("DontStoreRqCb::notify() : Exception : " + ex.GetType() + " " +
                                ex.StackTrace, TraceEventType.Error);
            }
        }
    }
}
