/*
 * OMCallback subtype called with a device name, an OMMessage and a context object.
 */
using System;

namespace com.prideren.zenberix.om
{

internal interface OMStreamCallback : OMCallback {
    void OMcall (System.String sDeviceName, OMMessage oMsg, System.Object oContext);
}
    
}
