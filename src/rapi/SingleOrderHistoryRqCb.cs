using System.Diagnostics;
using com.prideren.zenberix.om;
using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
	/// <summary>
	/// Replays one order's history: once every row's instrument has price reference data, each
	/// row goes, in order, through the order report watch callback (rows with a report type) or
	/// the line watch callback (the others) as history.
	/// </summary>
	class SingleOrderHistoryRqCb : BasePrdRqCb
	{
		#region Private Attributes
		private OrderReportWatchCb PRI_oOrderReportWatchCb;
		private LineInfoWatchCb PRI_oLineInfoWatchCb;
		#endregion

		#region Public Functions
		public SingleOrderHistoryRqCb(BaseConn oConn, OrderReportWatchCb oOrderReportWatchCb,
			LineInfoWatchCb oLineInfoWatchCb)
			: base(oConn)
		{
			PRI_oOrderReportWatchCb = oOrderReportWatchCb;
			PRI_oLineInfoWatchCb = oLineInfoWatchCb;
		}
		#endregion

		#region Protected Functions
		/// <summary>
		/// Each pass over the reply starts with no rows kept.
		/// </summary>
		protected override void prepareForRp(OMRequest oRq, OMNM oNM, object oContext)
		{
			base.prepareForRp(oRq, oNM, oContext);
			if (null != oContext)
			{
				((SingleOrderHistoryRqCtx)oContext).PRO_oRows.Clear();
			}
		}

		protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
		{
			if (null == oContext)
			{
				return;
			}
			SingleOrderHistoryRqCtx oCtx = (SingleOrderHistoryRqCtx)oContext;
			try
			{
				preparePrdRq(oNM, oCtx);
			}
			catch (OMException oEx)
			{
				PRO_oEngine.log("SingleOrderHistoryRqCb::processRqHndl() : OMException : " +
					oEx.OMgetLastError(), TraceEventType.Error);
			}
			if (0 != oCtx.PRO_oPrdComboDict.Count)
			{
				oCtx.PRO_bJustGatherPrdInfo = true;
			}
			oCtx.PRO_oRows.Add(oNM);
		}

		/// <summary>
		/// Fetches the missing reference data first; otherwise a non-zero reply code is raised as
		/// a service error alert, the rows are replayed and the request is released.
		/// </summary>
		protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
		{
			if (null == oContext)
			{
				return;
			}
			SingleOrderHistoryRqCtx oCtx = (SingleOrderHistoryRqCtx)oContext;
			if (true == oCtx.PRO_bJustGatherPrdInfo)
			{
				try
				{
					sendPrdRq(oRq, oCtx);
					return;
				}
				catch (OMException oEx)
				{
					// The data cannot be asked for (no market data connection): the reply ends
					// now, with that error.
					iRpCode = oEx.OMgetLastError();
				}
			}

			if (0 != iRpCode)
			{
				processServiceError(oRq, iRpCode);
			}
			foreach (OMNM oRow in oCtx.PRO_oRows)
			{
				WatchCb oCb = PRI_oLineInfoWatchCb;
				if (0 < oRow.OMgetFieldCount(20001))
				{
					oCb = PRI_oOrderReportWatchCb;
				}
				oCb.notify(oRow, Constants.HISTORY_CB, null, oCtx.PRO_oUserCtx);
			}
			removeRq(oRq);
		}
		#endregion
	}
}
