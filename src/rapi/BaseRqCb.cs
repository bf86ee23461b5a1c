/*
 * Base response callback for requests made on a BaseConn. The stream engine calls notify, which
 * first asks the connection whether processing may proceed and then walks the first response's
 * messages through the subclass hooks. prepareForRp runs once before the messages, processRqHndl
 * runs once per message, and processRp runs once at the end with the response code. Exceptions in
 * either phase are logged rather than passed back to notify's caller. Helper methods raise
 * service-error alerts, remove requests from the engine and replay a stored response.
 */
using System;
using System.Collections;

using System.Diagnostics;

using com.prideren.zenberix.om;
using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
    #pragma warning disable 0169

    // callback for responses

    abstract class BaseRqCb : RqCb
    {
        /// <summary>
        /// The engine is captured once here and used for all of this callback's logging.
        /// </summary>
        protected internal BaseRqCb(BaseConn oConn)
        {
            PRO_oConn = oConn;
            PRO_oEngine = PRO_oConn.Engine;
        }


        void RqCb.notify(OMRequest oRq, OMNM oNM, object oContext)
        {
            // ***********
            // lockout
            // ***********

            try
            {
                int iRpCodeIn;

                // A false answer logs the returned code and drops the response; an exception from
                // the check is only logged, and processing continues.
                if (!PRO_oConn.okToProceed(false, false, out iRpCodeIn))
                {
                    PRO_oEngine.log("BaseRqCb::notify() : " + oRq.OMgetRequest() +
                                    " !okToProceed() : " + iRpCodeIn, TraceEventType.Information);
                    return;
                }
            }
            catch (OMException oEx)
            {
                PRO_oEngine.log("BaseRqCb::notify() : okToProceed() : OMException : " +
                                oEx.OMgetLastError(), TraceEventType.Error);
            }
            catch (Exception ex)
            {
                PRO_oEngine.log("BaseRqCb::notify() : okToProceed() : Exception : " +
                                ex.GetType() + " " + ex.StackTrace, TraceEventType.Error);
            }

            // ***********
            // processing
            // ***********

            try
            {
                // get the number of rp records in the rp...
                
                int iRpCount = oRq.OMgetRpCount();

                // A request with no responses is logged as an error and ignored.
                if (iRpCount <= 0)
                {
                    PRO_oEngine.log("BaseRqCb::notify() : iRpCount : " + iRpCount, TraceEventType.Error);
                    return;
                }

                // figure out the rp error code
                
                OMResponse oRp = oRq.OMgetRp(0);
                int iRpCode;

                // The code is read with Utils.extractInt32 from field 32766 of the message passed
                // to notify, not from the response object.
                Utils.extractInt32(oNM, 32766, 0, 0, out iRpCode);


                // see if any rp subclass needs to do anything before the msgs are actually processed

                prepareForRp(oRq, oNM, oContext);


                IList oMsgArray = oRp.OMgetRpMsgs();

                // Only the first response's messages are processed, in their stored order.
                for (int i = 0; i < oMsgArray.Count; i++)
                {
                    OMNM oRpNM = (OMNM) oMsgArray[i];

                    processRqHndl(oRq, oRpNM, oContext);
                }

                // processRp runs only after every message has been handled.
                processRp(oRq, oNM, oContext, iRpCode);
            }
            catch (OMException oEx)
            {
                PRO_oEngine.log("BaseRqCb::notify() : OMException : " + oEx.OMgetLastError(),
                                TraceEventType.Error);
            }
            catch (Exception ex)
            {
                PRO_oEngine.log("BaseRqCb::notify() : Exception : " + ex.GetType() + " " +
                                ex.StackTrace, TraceEventType.Error);
            }
        }


        protected virtual void prepareForRp(OMRequest oRq, OMNM oNM, object oContext)
        {
        }


        protected internal abstract void processRp(OMRequest oRq, OMNM oNM, object oContext,
                                                   int iRpCode);


        protected internal abstract void processRqHndl(OMRequest oRq, OMNM oNM, object oContext);


        /// <summary>
        /// Builds a ServiceError alert from the original request message: the request id from field
        /// 0, the exchange from 10101 and the symbol from 10100, each at index 0. The message reads
        /// "&lt;id&gt; error : &lt;code&gt;".
        /// </summary>
        protected internal void processServiceError(OMRequest oRq, int iRpCode)
        {
            OMNM oNM = oRq.OMgetRqNM();
            string sRqId = oNM.OMgetDataString(0, 0);
            string sExchange = oNM.OMgetDataString(10101, 0);
            string sSymbol = oNM.OMgetDataString(10100, 0);

            AlertInfo oInfo = new AlertInfo();

            oInfo.ConnectionId = PRO_oConn.ConnectionId;

            oInfo.AlertType = AlertType.ServiceError;
            oInfo.Message = sRqId + " error : " + iRpCode;
            oInfo.Exchange = sExchange;
            oInfo.Symbol = sSymbol;
            oInfo.RpCode = iRpCode;

            PRO_oConn.invokeAlertCb(oInfo);
        }


        /// <summary>
        /// Does nothing when the connection has no engine, as after logout; OM error 11 from the
        /// removal is ignored and any other error is rethrown.
        /// </summary>
        protected internal virtual void removeRq(OMRequest oRq)
        {
            ZenberixStreamEngine oOse = PRO_oConn.Ose;

            if (oOse != null)
            {
                try
                {
                    oOse.removeRq(oRq);
                }
                catch (OMException oEx)
                {
                    int iError = oEx.OMgetLastError();

                    if (iError != 11)
                    {
                        throw;
                    }
                }
            }
        }


        /// <summary>
        /// Replays the first response's code message through the full notify path, including the
        /// lockout check; a request with no responses is skipped.
        /// </summary>
        protected internal virtual void renotify(OMRequest oRq, object oContext)
        {
            int iRpCount = oRq.OMgetRpCount();

            if (iRpCount <= 0)
            {
                return;
            }

            int iRpIdx = 0;

            OMResponse oRp = oRq.OMgetRp(iRpIdx);

            OMNM oNM = oRp.OMgetRpCodeMsg();

            ((RqCb)this).notify(oRq, oNM, oContext);
        }


        // instance data

        protected internal BaseConn PRO_oConn;
        protected internal REngine PRO_oEngine;
    }
}
