/*
 * Reports the requests of a named stream engine. Each OMRequest's dump goes into field 20008 of
 * its own reply message.
 */
namespace com.prideren.zenberix.ose {
	using System;
	using System.Collections;
	using System.Text;
	using com.prideren.zenberix.om;
	internal class display_request_info:ZenberixStreamEnginePage {
		public display_request_info()
			: base() {
		}
		
		
		public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM, OMMessage oWriteMsg, string sLang)
		{
			bool bAll = false;
			string sOse = OMPage.getParam(oReadNM,23001);
			Object oOse = oVerse.OMfetchObject(sOse + ":ZenberixStreamEngine");

			if(oOse == null)
				throw OMErrors.OMcreate(7,this,"display_request_info");
			ZenberixStreamEngine oEngine;
			try 
			{
				oEngine = (ZenberixStreamEngine)oOse;
			}
			catch(System.InvalidCastException)
			{
				throw OMErrors.OMcreate(6,this,"display_request_info");
			}
			// Field 20001 is optional. Empty gives the short dump, exactly "all" passes true to
			// OMdump, and any other value raises error 6 before anything is written.
			string sReport = OMPage.getOptParam(oReadNM,20001);
			if(sReport!="")
			{
				if(sReport.CompareTo("all")==0)
					bAll = true;
				else
					throw OMErrors.OMcreate(6, this, "display_request_info");
			}
			IList oList = oEngine.getRqList();
			// An engine with no requests produces an empty reply.
			for(int i=0, j=oList.Count;i<j;i++)
			{
				OMRequest oReq = (OMRequest)oList[i];
				OMNM oWriteNM = new OMNM();
				StringBuilder sbData = new StringBuilder();
				oReq.OMdump(bAll, sbData);
				oWriteNM.OMaddData(20008,sbData.ToString());
				oWriteMsg.OMappendMsg(oWriteNM.OMwriteMsg());
			}
		}
	}
}
