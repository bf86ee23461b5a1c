namespace com.prideren.zenberix.ose {
	using System;
	using System.Collections;
	using com.prideren.zenberix.om;
	/// <summary>
	/// Disables every watch of the named engine; calls go straight to each watch and not through the
	/// engine.
	/// </summary>
	internal class disable_all_watches:ZenberixStreamEnginePage {
		public disable_all_watches()
			: base() {
		}
		
		
		public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM, OMMessage oWriteMsg, string sLang)
		{
			string sOse = OMPage.getParam(oReadNM,23001);
			Object oOse = oVerse.OMfetchObject(sOse + ":ZenberixStreamEngine");

			if(oOse == null)
				throw OMErrors.OMcreate(7,this,"disable_all_watches");
			ZenberixStreamEngine oEngine;
			try 
			{
				oEngine = (ZenberixStreamEngine)oOse;
			}
			catch(System.InvalidCastException)
			{
				throw OMErrors.OMcreate(6,this,"disable_all_watches");
			}
			IList oList = oEngine.getWatchList();
			for(int i=0, j=oList.Count;i<j;i++)
			{
				WatchInfo oInfo = (WatchInfo)oList[i];
				oInfo.disable();
			}
		}
	}
}
