using System.Diagnostics;
using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Builds an order replay from the rows of a show orders or order history summary reply, one
	/// order line per row. When a row's instrument has no price reference data yet, the rest of
	/// the reply only gathers what is missing; once it has arrived the reply is processed again
	/// from its first row.
	/// </summary>
	class ShowOrdersRqCb : BasePrdRqCb
	{
		#region Public Functions
		public ShowOrdersRqCb(BaseConn oConn) : base(oConn)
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
				((ShowOrdersRqCtx)oContext).PRO_oInfo.Orders.Clear();
			}
		}

		/// <summary>
		/// A row that cannot be read is logged and left out of the replay. A dated summary gives
		/// history lines, the others image lines.
		/// </summary>
		protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
		{
			if (null == oContext)
			{
				return;
			}
			ShowOrdersRqCtx oCtx = (ShowOrdersRqCtx)oContext;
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

				LineInfo oLine = new LineInfo();
				oLine.extract(PRO_oEngine, oNM,
					string.IsNullOrEmpty(oCtx.PRO_oInfo.Date) ? Consts.OM_NOT_ASYNC : Constants.HISTORY_CB);
				if ((null != oLine.Account) &&
					((true == oCtx.PRO_bAll) || (Constants.LINE_STATUS_COMPLETE != oLine.Status)))
				{
					oCtx.PRO_oInfo.Orders.Add(oLine);
				}
			}
			catch (OMException oEx)
			{
				PRO_oEngine.log("ShowOrdersRqCb::processRqHndl() : OMException : " +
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
			ShowOrdersRqCtx oCtx = (ShowOrdersRqCtx)oContext;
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
			PRO_oEngine.invokeOrderReplayCb(oCtx.PRO_oInfo);
			removeRq(oRq);
		}
		#endregion
	}
}
