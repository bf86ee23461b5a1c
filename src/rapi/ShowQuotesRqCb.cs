using System.Diagnostics;
using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	/// <summary>
	/// Builds a quote replay from the rows of a show quotes reply, one quote per row. When a
	/// row's instrument has no price reference data yet, the rest of the reply only gathers what
	/// is missing; once it has arrived the reply is processed again from its first row.
	/// </summary>
	class ShowQuotesRqCb : BasePrdRqCb
	{
		#region Public Functions
		public ShowQuotesRqCb(BaseConn oConn) : base(oConn)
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
			((ShowQuotesRqCtx)oContext).PRO_oInfo.Quotes.Clear();
		}

		/// <summary>
		/// A row that cannot be read is logged and left out of the replay.
		/// </summary>
		protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
		{
			ShowQuotesRqCtx oCtx = (ShowQuotesRqCtx)oContext;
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

				QuoteReport oQuote = new QuoteReport();
				oQuote.extract(PRO_oEngine, oNM, Consts.OM_NOT_ASYNC);
				oCtx.PRO_oInfo.Quotes.Add(oQuote);
			}
			catch (OMException oEx)
			{
				PRO_oEngine.log("ShowQuotesRqCb::processRqHndl() : OMException : " +
					oEx.OMgetLastError(), TraceEventType.Error);
			}
		}

		/// <summary>
		/// Fetches the missing reference data, or hands the replay, with the reply code, to the
		/// application and releases the request.
		/// </summary>
		protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
		{
			ShowQuotesRqCtx oCtx = (ShowQuotesRqCtx)oContext;
			if (true == oCtx.PRO_bJustGatherPrdInfo)
			{
				try
				{
					sendPrdRq(oRq, oCtx);
					return;
				}
				catch (OMException oEx)
				{
					// The data cannot be asked for (no market data connection): the replay ends
					// now, with that error.
					iRpCode = oEx.OMgetLastError();
				}
			}

			oCtx.PRO_oInfo.RpCode = iRpCode;
			PRO_oEngine.invokeQuoteReplayCb(oCtx.PRO_oInfo);
			removeRq(oRq);
		}
		#endregion
	}
}
