/*
 * Callback that receives an integer command code and a context; enable_quiet_mode sends code 1.
 */
using System;

namespace com.prideren.zenberix.ose
{

internal interface CmdCb {
    void notify (int iCmd, Object oContext);
}

}
