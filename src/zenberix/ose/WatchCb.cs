/*
 * Watch callback that takes an OMNM, a type code, the WatchInfo and a context; IMAGE_AND_UPDATES,
 * which is 3, equals IMAGE_ONLY OR UPDATES_ONLY.
 */
using System;

namespace com.prideren.zenberix.ose
{

internal interface WatchCb {
const int IMAGE_ONLY = 1;
const int UPDATES_ONLY = 2;
const int IMAGE_AND_UPDATES = 3;

void notify (com.prideren.zenberix.om.OMNM oNM, int iType, WatchInfo oWatch, System.Object oContext);           
           
}
}
