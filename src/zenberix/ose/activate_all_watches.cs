/*
 * Activates every watch of a named stream engine that is not yet active. The engine is fetched as
 * the value of field 23001 plus ":ZenberixStreamEngine". A missing object raises error 7, and an
 * object of another type raises error 6.
 */
namespace com.prideren.zenberix.ose {
	using System;
	using System.Collections;
	using com.prideren.zenberix.om;
	internal class activate_all_watches:ZenberixStreamEnginePage {
		public activate_all_watches()
			: base() {
		}
		
		
		public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM, OMMessage oWriteMsg, string sLang)
		{
			string sOse = OMPage.getParam(oReadNM,23001);
			Object oOse = oVerse.OMfetchObject(sOse + ":ZenberixStreamEngine");

			if(oOse == null)
				throw OMErrors.OMcreate(7,this,"activate_all_watches");
			ZenberixStreamEngine oEngine;
			try 
			{
				oEngine = (ZenberixStreamEngine)oOse;
			}
			catch(System.InvalidCastException)
			{
				throw OMErrors.OMcreate(6,this,"activate_all_watches");
			}
			IList oList = oEngine.getWatchList();
			for(int i=0, j=oList.Count;i<j;i++)
			{
				WatchInfo oInfo = (WatchInfo)oList[i];
				// Watches already active are skipped.
				if(!oInfo.isActivated()) oEngine.activateWatch(oInfo);
			}
		}
	}
}
