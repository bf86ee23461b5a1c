/*
 * Contract with a pair of hooks, OMpreNotify and OMpostNotify, each taking a device name.
 */
using System;

namespace com.prideren.zenberix.om
{

internal interface OMNotifier {
    void OMpreNotify(String sDeviceName);
    void OMpostNotify(String sDeviceName);
}

}
