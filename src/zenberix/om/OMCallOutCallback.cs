/*
 * OMCallback subtype whose single method receives only a context object.
 */
using System;

namespace com.prideren.zenberix.om
{


internal interface OMCallOutCallback : OMCallback {
    void OMcall (Object oContext);
}
    
}
