/*
 * Passes connection status events to the owning BaseConn, which must not be null at construction.
 */
using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	class ConnListener : OMConnectionListener
	{
		#region Attributes
		private BaseConn PRI_oConn;
		#endregion
		#region Public Functions

		public ConnListener(BaseConn oConn)
		{
			if (null == oConn)
			{
				throw OMErrors.OMcreate(6, this, "constructor");
			}
			
			PRI_oConn = oConn;
		}

		public void statusChange(OMConnectionEvent oEvent)
		{
			// Event types 2, 4 and 3 map to opened, broken and closed. Other types are ignored.
			switch (oEvent.getType())
			{
				case 2:
					PRI_oConn.connOpened();
					break;
				case 4:
					PRI_oConn.connBroken();
					break;
				case 3:
					PRI_oConn.connClosed();
					break;
				default:
					break;
			}
		}

		#endregion
	}

}
