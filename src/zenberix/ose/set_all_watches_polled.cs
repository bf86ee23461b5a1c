/*
 * Switches every watch of a named stream engine to polled by calling setPolled on each, in list
 * order. The engine is fetched from field 23001 as in the other engine pages. Error 7 is raised
 * when it is missing, and error 6 when it is of another type.
 */
namespace com.prideren.zenberix.ose {
	using System;
	using System.Collections;
	using com.prideren.zenberix.om;
	internal class set_all_watches_polled:ZenberixStreamEnginePage {
		public set_all_watches_polled()
			: base() {
		}
		
		
		public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM, OMMessage oWriteMsg, string sLang)
		{
			string sOse = OMPage.getParam(oReadNM,23001);
			Object oOse = oVerse.OMfetchObject(sOse + ":ZenberixStreamEngine");

			if(oOse == null)
				throw OMErrors.OMcreate(7,this,"set_all_watches_polled");
			ZenberixStreamEngine oEngine;
			try 
			{
				oEngine = (ZenberixStreamEngine)oOse;
			}
			catch(System.InvalidCastException)
			{
				throw OMErrors.OMcreate(6,this,"set_all_watches_polled");
			}
			IList oList = oEngine.getWatchList();
			for(int i=0, j=oList.Count;i<j;i++)
			{
				WatchInfo oInfo = (WatchInfo)oList[i];
				oInfo.setPolled();
			}
		}
	}
}
