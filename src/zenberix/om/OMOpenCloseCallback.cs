/*
 * OMCallback subtype called with a device name and a context object.
 */
using System;

namespace com.prideren.zenberix.om
{

internal interface OMOpenCloseCallback : OMCallback {
    void OMcall (System.String sDeviceName, Object oContext);
}

}
