/*
 * Looks up the named engine and writes a watch's meters into the reply, one message per watch.
 * With no index in field 53005 it covers every watch in the engine's list; with an index it covers
 * only that one. Each message holds a header with the loop position and the watch's hash code,
 * then the watch's own meter dump.
 */
namespace com.prideren.zenberix.ose {
	using System;
	using System.Collections;
	using System.Text;
	using com.prideren.zenberix.om;
	/// <summary>
	/// Writes the meters of each watch of the named engine as its own message, either all of
	/// them or only the one at the given index.
	/// </summary>
	internal class display_watch_meters:ZenberixStreamEnginePage {
		public display_watch_meters()
			: base() {
			OMsetHelp("MNM_OMNESTREAMENGINE_NAME 1 data [MNM_INDEX_FIELD 1 data]\n");
		}


		public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM, OMMessage oWriteMsg, string sLang)
		{
			string sOse = OMPage.getParam(oReadNM,23001);
			Object oOse = oVerse.OMfetchObject(sOse + ":ZenberixStreamEngine");

			if(oOse == null)
				throw OMErrors.OMcreate(7,this,"display_watch_meters");
			ZenberixStreamEngine oEngine;
			try 
			{
				oEngine = (ZenberixStreamEngine)oOse;
			}
			catch(System.InvalidCastException)
			{
				throw OMErrors.OMcreate(6,this,"display_watch_meters");
			}
			string sIdx = OMPage.getOptParam(oReadNM,53005);
			IList oList = oEngine.getWatchList();
			// getOptParam returns an empty string when the optional index is absent, which selects
			// the all-watches path.
			if(sIdx!="")
			{
				int iIdx;
				try
				{
					iIdx = Convert.ToInt32(sIdx);
				}
				catch(System.FormatException)
				{
					throw OMErrors.OMcreate(6,this,"display_watch_meters");
				}
				// With three watches only 0 to 2 pass; 3 or -1 gives error 6.
				if(iIdx<0 || iIdx>=oList.Count)
					throw OMErrors.OMcreate(6,this,"display_watch_meters");
				WatchInfo oOne = (WatchInfo)oList[iIdx];
				// Replacing the list with a one-element list lets the loop below serve both cases.
				// The header's number is then the loop position, so index 2 prints as "Watch #0".
				oList = new ArrayList();
				oList.Add(oOne);
			}
			for(int i=0, j=oList.Count;i<j;i++)
			{
				WatchInfo oInfo = (WatchInfo)oList[i];
				OMNM oWriteNM = new OMNM();
				StringBuilder sbData = new StringBuilder();
				sbData.Append("Watch #"+i+" ("+oInfo.GetHashCode()+")\n\n");
				oInfo.dumpMeters(sbData);
				oWriteNM.OMaddData(20008,sbData.ToString());
				oWriteMsg.OMappendMsg(oWriteNM.OMwriteMsg());
			}
		}
	}
}
