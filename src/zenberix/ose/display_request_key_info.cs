/*
 * Reports the RqInfo entries of a named stream engine. Each entry is dumped into field 20008 of a
 * fresh OMNM and appended to the reply as its own message.
 */
namespace com.prideren.zenberix.ose {
	using System;
	using System.Collections;
	using System.Text;
	using com.prideren.zenberix.om;
	internal class display_request_key_info:ZenberixStreamEnginePage {
		public display_request_key_info()
			: base() {
		}
		
		
		public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM, OMMessage oWriteMsg, string sLang)
		{
			string sOse = OMPage.getParam(oReadNM,23001);
			Object oOse = oVerse.OMfetchObject(sOse + ":ZenberixStreamEngine");

			if(oOse == null)
				throw OMErrors.OMcreate(7,this,"display_request_key_info");
			ZenberixStreamEngine oEngine;
			try 
			{
				oEngine = (ZenberixStreamEngine)oOse;
			}
			catch(System.InvalidCastException)
			{
				throw OMErrors.OMcreate(6,this,"display_request_key_info");
			}
			// An empty list leaves the reply empty, and no report-type option is read here.
			IList oList = oEngine.getRqInfoList();
			for(int i=0, j=oList.Count;i<j;i++)
			{
				RqInfo oInfo = (RqInfo)oList[i];
				OMNM oWriteNM = new OMNM();
				StringBuilder sbData = new StringBuilder();
				oInfo.OMdump(sbData);
				oWriteNM.OMaddData(20008,sbData.ToString());
				oWriteMsg.OMappendMsg(oWriteNM.OMwriteMsg());
			}
		}
	}
}
