/*
 * Reports the filters of a named stream engine. Each FilterInfo is dumped to text, placed in a
 * fresh OMNM as field 20008, and appended to the reply as a message of its own.
 */
namespace com.prideren.zenberix.ose {
	using System;
	using System.Collections;
	using System.Text;
	using com.prideren.zenberix.om;
	internal class display_filter_info:ZenberixStreamEnginePage {
		public display_filter_info()
			: base() {
		}
		
		
		public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM, OMMessage oWriteMsg, string sLang)
		{
			string sOse = OMPage.getParam(oReadNM,23001);
			Object oOse = oVerse.OMfetchObject(sOse + ":ZenberixStreamEngine");

			if(oOse == null)
				throw OMErrors.OMcreate(7,this,"display_filter_info");
			ZenberixStreamEngine oEngine;
			try {
				oEngine = (ZenberixStreamEngine)oOse;
			}
			catch(System.InvalidCastException) {
				throw OMErrors.OMcreate(6,this,"display_filter_info");
			}
			IList oList = oEngine.getFilterList();
			// The reply holds one message per filter, and none when the engine has no filters.
			for(int i=0, j=oList.Count;i<j;i++)
			{
				FilterInfo oInfo = (FilterInfo)oList[i];
				OMNM oWriteNM = new OMNM();
				StringBuilder sbData = new StringBuilder();
				oInfo.OMdump(sbData);
				oWriteNM.OMaddData(20008,sbData.ToString());
				oWriteMsg.OMappendMsg(oWriteNM.OMwriteMsg());
			}
		}
	}
}
