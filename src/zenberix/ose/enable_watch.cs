namespace com.prideren.zenberix.ose {
	using System;
	using System.Collections;
	using com.prideren.zenberix.om;
	/// <summary>
	/// Enables the watch at the given index of the named engine's watch list.
	/// </summary>
	internal class enable_watch:ZenberixStreamEnginePage {
		public enable_watch()
			: base() {
			OMsetHelp("MNM_OMNESTREAMENGINE_NAME 1 data MNM_INDEX_FIELD 1 data + \n");
		}
		
		
		public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM, OMMessage oWriteMsg, string sLang)
		{
			string sOse = OMPage.getParam(oReadNM,23001);
			Object oOse = oVerse.OMfetchObject(sOse + ":ZenberixStreamEngine");

			if(oOse == null)
				throw OMErrors.OMcreate(7,this,"enable_watch");
			ZenberixStreamEngine oEngine;
			try 
			{
				oEngine = (ZenberixStreamEngine)oOse;
			}
			catch(System.InvalidCastException)
			{
				throw OMErrors.OMcreate(6,this,"enable_watch");
			}
			// The index is required and is checked against the current watch list.
			string sIdx = OMPage.getParam(oReadNM,53005);
			int iIdx;
			try
			{
				iIdx = Convert.ToInt32(sIdx);
			}
			catch(System.FormatException)
			{
				// Text that is not a number gives error 6, the same error as an index out of
				// range.
				throw OMErrors.OMcreate(6,this,"enable_watch");
			}
			IList oList = oEngine.getWatchList();
			if(iIdx<0 || iIdx>=oList.Count)
				throw OMErrors.OMcreate(6,this,"enable_watch");
			oEngine.enableWatch((WatchInfo)oList[iIdx]);
		}
	}
}
