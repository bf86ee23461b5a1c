/*
 * Holds the per-request gathering state. Each dictionary is keyed by the Key of the object it
 * stores, is filled by BasePrdRqCb.preparePrdRq and is read by sendPrdRq.
 */
using System.Collections.Generic;
using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	class BaseRqCtx
	{
		protected internal virtual void redo() { }
	}

	class BasePrdRqCtx : BaseRqCtx
	{
		#region Protected Attributes 
		protected internal Dictionary<string, PriceRefData> PRO_oPrdDict;
		protected internal Dictionary<string, PriceRefData> PRO_oPrdComboDict;
		protected internal Dictionary<string, TickSizeTable> PRO_oTstDict;
		protected internal bool PRO_bJustGatherPrdInfo;
		#endregion

		#region Protected Functions
		protected internal BasePrdRqCtx()
		{
			PRO_oPrdDict = new Dictionary<string, PriceRefData>();
			PRO_oPrdComboDict = new Dictionary<string, PriceRefData>();
			PRO_oTstDict = new Dictionary<string, TickSizeTable>();
			PRO_bJustGatherPrdInfo = false;
		}

		/// <summary>
		/// Clears all three dictionaries and the gather flag, so a new response starts without
		/// entries from an earlier one.
		/// </summary>
		protected internal void prepareForRp(OMRequest oRq, OMNM oNM)
		{
			PRO_oPrdDict.Clear();
			PRO_oPrdComboDict.Clear();
			PRO_oTstDict.Clear();
			PRO_bJustGatherPrdInfo = false;
		}

		#endregion

	}
}
