using System;

namespace com.prideren.zenberix.ose
{

/// <summary>
/// iType tells the watch callback the kind of notification being delivered.
/// </summary>
internal interface WatchCb {
void notify (com.prideren.zenberix.om.OMNM oNM, int iType, WatchInfo oWatch, System.Object oContext);           
           
}
}
