using System.Collections.Generic;
using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Context of one order's history request: the reply rows, kept in order until every
	/// instrument they name has its price reference data.
	/// </summary>
	class SingleOrderHistoryRqCtx : BasePrdRqCtx
	{
		#region Protected Attributes
		protected internal List<OMNM> PRO_oRows;
		protected internal object PRO_oUserCtx;
		#endregion

		#region Protected Functions
		protected internal SingleOrderHistoryRqCtx(BaseConn oConn, AccountInfo oAccount,
			string sOrderNum, string sDate, object oContext)
		{
			PRO_oRows = new List<OMNM>();
			PRO_oUserCtx = oContext;
		}
		#endregion
	}
}
