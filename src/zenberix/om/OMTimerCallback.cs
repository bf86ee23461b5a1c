/*
 * OMCallback subtype called with a device name and a context, the same shape as
 * OMOpenCloseCallback.
 */
using System;

namespace com.prideren.zenberix.om
{

internal interface OMTimerCallback : OMCallback {
    void OMcall (System.String sDeviceName, System.Object oContext);
}

}
