/*
 * Callback that ose_stream_callback invokes with a non-watch request, its reply OMNM and a
 * context.
 */
using System;
using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{

internal interface RqCb {
    void notify(com.prideren.zenberix.om.OMRequest oRq, OMNM oNM, System.Object oContext);
}

}
