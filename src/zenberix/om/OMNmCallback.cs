/*
 * OMCallback subtype called with a device name, an OMNM and a context object.
 */
using System;

namespace com.prideren.zenberix.om
{

internal interface OMNmCallback : OMCallback {
    void OMcall (System.String sDeviceName, OMNM oNm, System.Object oContext);
}

}
