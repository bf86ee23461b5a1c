/*
 * Reports watches of a named stream engine: either all of them, or the one at the optional index
 * in field 53005. Each watch becomes its own reply message, holding a "Watch #" header, its hash
 * code and its dump in field 20008.
 */
namespace com.prideren.zenberix.ose {
	using System;
	using System.Collections;
	using System.Text;
	using com.prideren.zenberix.om;
	internal class display_watch_info:ZenberixStreamEnginePage {
		public display_watch_info()
			: base() {
			OMsetHelp("MNM_OMNESTREAMENGINE_NAME 1 data [MNM_REPORT_TYPE 1 all] [MNM_INDEX_FIELD 1 data]\n");
		}


		public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM, OMMessage oWriteMsg, string sLang)
		{
			bool bAll = false;
			int iIdx = 0;
			string sOse = OMPage.getParam(oReadNM,23001);
			Object oOse = oVerse.OMfetchObject(sOse + ":ZenberixStreamEngine");

			if(oOse == null)
				throw OMErrors.OMcreate(7,this,"display_watch_info");
			ZenberixStreamEngine oEngine;
			try 
			{
				oEngine = (ZenberixStreamEngine)oOse;
			}
			catch(System.InvalidCastException)
			{
				throw OMErrors.OMcreate(6,this,"display_watch_info");
			}
			// The report type is read from field 20001. Empty gives bAll false, "all" gives true,
			// and anything else raises error 6. bAll is passed on to WatchInfo.dump.
			string sReport = OMPage.getOptParam(oReadNM,20001);
			if(sReport!="")
			{
				if(sReport.CompareTo("all")==0)
					bAll = true;
				else
					throw OMErrors.OMcreate(6, this, "display_watch_info");
			}
			
			string sIdx = OMPage.getOptParam(oReadNM,53005);
			IList oList;
			WatchInfo oInfo;
			// With an index, the list is swapped for a new one-element list holding just that
			// watch. This lets the loop below serve both cases.
			if(sIdx!="")
			{
				iIdx = Convert.ToInt32(sIdx);
				oList = oEngine.getWatchList();
				oInfo = (WatchInfo)oList[iIdx];
				oList = new ArrayList();
				oList.Add(oInfo);
			}
			else 
				oList = oEngine.getWatchList();
			for(int i=0, j=oList.Count;i<j;i++)
			{
				oInfo = (WatchInfo)oList[i];
				OMNM oWriteNM = new OMNM();
				StringBuilder sbData = new StringBuilder();
				sbData.Append("Watch #"+i+" ("+oInfo.GetHashCode()+")\n\n");
				oInfo.dump(sbData,bAll);
				oWriteNM.OMaddData(20008,sbData.ToString());
				oWriteMsg.OMappendMsg(oWriteNM.OMwriteMsg());
			}
		}
	}
}
