/*
 * OMCallback subtype called with a device name, a server stream and a context object.
 */
using System;

namespace com.prideren.zenberix.om
{

internal interface OMConnectorCallback : OMCallback {
    void OMcall (System.String sDeviceName, OMServerStream oServer, Object oContext);
}
    
}
