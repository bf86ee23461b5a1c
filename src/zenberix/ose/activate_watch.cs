/*
 * Activates one watch of a named stream engine, chosen by its position in the engine's watch list.
 * The engine name comes from field 23001 and the index from field 53005.
 */
namespace com.prideren.zenberix.ose {
	using System;
	using System.Collections;
	using com.prideren.zenberix.om;
	internal class activate_watch:ZenberixStreamEnginePage {
		public activate_watch()
			: base() {
			OMsetHelp("MNM_OMNESTREAMENGINE_NAME 1 data MNM_INDEX_FIELD 1 data + \n");
		}
		
		
		public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM, OMMessage oWriteMsg, string sLang)
		{
			string sOse = OMPage.getParam(oReadNM,23001);
			Object oOse = oVerse.OMfetchObject(sOse + ":ZenberixStreamEngine");

			if(oOse == null)
				throw OMErrors.OMcreate(7,this,"activate_watch");
			ZenberixStreamEngine oEngine;
			try 
			{
				oEngine = (ZenberixStreamEngine)oOse;
			}
			catch(System.InvalidCastException)
			{
				throw OMErrors.OMcreate(6,this,"activate_watch");
			}
			// A non-numeric index raises error 6, and so does one outside the list.
			string sIdx = OMPage.getParam(oReadNM,53005);
			int iIdx;
			try
			{
				iIdx = Convert.ToInt32(sIdx);
			}
			catch(System.FormatException)
			{
				throw OMErrors.OMcreate(6,this,"activate_watch");
			}
			IList oList = oEngine.getWatchList();
			// Example: with three watches, "2" activates the last one and "3" is rejected.
			if(iIdx<0 || iIdx>=oList.Count)
				throw OMErrors.OMcreate(6,this,"activate_watch");
			oEngine.activateWatch((WatchInfo)oList[iIdx]);
		}
	}
}
