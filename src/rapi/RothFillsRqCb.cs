using System.Diagnostics;
using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Builds an executions replay from the rows of a fills reply, one fill report per row. Rows
	/// wait for their instruments' price reference data as in ShowOrdersRqCb.
	/// </summary>
	class RothFillsRqCb : BasePrdRqCb
	{
		#region Public Functions
		public RothFillsRqCb(BaseConn oConn) : base(oConn)
		{
		}
		#endregion

		#region Protected Functions
		/// <summary>
		/// Each pass over the reply starts from an empty replay.
		/// </summary>
		protected override void prepareForRp(OMRequest oRq, OMNM oNM, object oContext)
		{
			base.prepareForRp(oRq, oNM, oContext);
			if (null != oContext)
			{
				((RothFillsRqCtx)oContext).PRO_oInfo.Fills.Clear();
			}
		}

		/// <summary>
		/// A row that cannot be read is logged and left out of the replay.
		/// </summary>
		protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
		{
			if (null == oContext)
			{
				return;
			}
			RothFillsRqCtx oCtx = (RothFillsRqCtx)oContext;
			try
			{
				preparePrdRq(oNM, oCtx);
				if (0 != oCtx.PRO_oPrdComboDict.Count)
				{
					oCtx.PRO_bJustGatherPrdInfo = true;
				}
				if (true == oCtx.PRO_bJustGatherPrdInfo)
				{
					return;
				}

				PriceRefData oPrd;
				PriceRefData oTriggerPrd;
				OrderFillReport oFill = new OrderFillReport();
				oFill.extract(PRO_oEngine, oNM, Constants.HISTORY_CB, out oPrd, out oTriggerPrd);
				oCtx.PRO_oInfo.Fills.Add(oFill);
			}
			catch (OMException oEx)
			{
				PRO_oEngine.log("RothFillsRqCb::processRqHndl() : OMException : " +
					oEx.OMgetLastError(), TraceEventType.Error);
			}
		}

		/// <summary>
		/// Fetches the missing reference data, or hands the replay, with the reply code, to the
		/// application and releases the request.
		/// </summary>
		protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
		{
			if (null == oContext)
			{
				return;
			}
			RothFillsRqCtx oCtx = (RothFillsRqCtx)oContext;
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

			oCtx.PRO_oInfo.RpCode = iRpCode;
			PRO_oEngine.invokeExecutionReplayCb(oCtx.PRO_oInfo);
			removeRq(oRq);
		}
		#endregion
	}
}
