/*
 * Supplies page objects for the stream engine. Every page it returns, whether from the cache or
 * newly created, is cast to OseStdPage and given the encoder's current channel and engine.
 * setChannel and setEngine must therefore run before pages are requested, or pages get null
 * references.
 */
namespace com.prideren.zenberix.ose {
	using System;
	using com.prideren.zenberix.om;
	internal class OseEnc:OMLexedEnc {
		protected internal com.prideren.zenberix.omnechannel.ZenberixChannel PRO_oChannel;
		protected internal ZenberixStreamEngine PRO_oEngine;

		public OseEnc(ZENBERIXVerse oVerse, String sName)
			: base(oVerse,sName) {
			initOMLexedEnc();
		}
		
		
		public virtual void setChannel(com.prideren.zenberix.omnechannel.ZenberixChannel oChannel)
		{
			PRO_oChannel = oChannel;
		}
		
		public virtual void setEngine(ZenberixStreamEngine oEngine)
		{
			PRO_oEngine = oEngine;
		}
		
		
		protected internal override Object getCachedObject(String sPage)
		{
			Object oRet = base.getCachedObject(sPage);

			// A cache miss is passed back as null, with nothing injected.
			if(oRet == null)
				return oRet;
			OseStdPage oPage;
			try 
			{
				oPage = (OseStdPage)oRet;
			}
			catch(System.InvalidCastException)
			{
				throw OMErrors.OMcreate(6, this, "getCachedObj");
			}
			// Injection repeats on every cache hit, so a cached page picks up whatever channel and
			// engine are set at the time of the fetch.
			oPage.setChannel(PRO_oChannel);
			oPage.setEngine(PRO_oEngine);
			return oPage;
		}
		
		
		protected internal override Object createInstance(String sPackage, String sPage)
		{
			Object oRet = base.createInstance(sPackage, sPage);
			OseStdPage oPage;
			try 
			{
				oPage = (OseStdPage)oRet;
			}
			catch(System.InvalidCastException)
			{
				// Anything that is not an OseStdPage is reported as error 6, as in
				// getCachedObject.
				throw OMErrors.OMcreate(6, this, "createInstance");
			}
			oPage.setChannel(PRO_oChannel);
			oPage.setEngine(PRO_oEngine);
			return oPage;
		}

		protected internal override void initOMLexedEnc()
		{
			base.initOMLexedEnc();
			// Both references are cleared after the base reset. The constructor runs this too, so
			// a new encoder starts with neither.
			PRO_oChannel = null;
			PRO_oEngine = null;
		}
	}
}
