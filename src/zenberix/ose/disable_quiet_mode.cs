/*
 * Turns quiet mode off on the engine injected into this page. It then notifies the command
 * callback, if one is set, with code 2; any exception from the callback is swallowed, so the mode
 * change stands.
 */
namespace com.prideren.zenberix.ose {
	using System;
	using com.prideren.zenberix.om;
	internal class disable_quiet_mode:OseStdPage {
		public disable_quiet_mode()
			: base() {
		}
		
		
		public override void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM, OMMessage oWriteMsg, string sLang)
		{
			ZenberixStreamEngine oEngine = getEngine();

			oEngine.PRO_bQuietMode = false;
			if(oEngine.PRO_oCmdCb!=null)
			{
				try 
				{
					oEngine.PRO_oCmdCb.notify(2,null);
				}
				catch(Exception){}
			}
		}
	}
}
