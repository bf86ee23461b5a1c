/*
 * Collects the price reference data and tick size tables that a request still needs, then sends
 * the follow-up lookup. preparePrdRq has the engine verify the message's instrument and, if
 * present, its leg, and records the results in the BasePrdRqCtx dictionaries. sendPrdRq reads
 * those dictionaries to choose a redo, a tick size request or a reference data request.
 * prepareForRp empties the context before each response.
 */
using System;
using System.Diagnostics;
using com.prideren.zenberix.om;

namespace com.prideren.rapi
{
	abstract class BasePrdRqCb : BaseRqCb
	{
		#region Protected Functions
		protected internal BasePrdRqCb(BaseConn oConn)
				: base(oConn)
		{
		}

		/// <summary>
		/// A null context has nothing to reset. Any other context must be a BasePrdRqCtx, or the
		/// cast throws.
		/// </summary>
		protected override void prepareForRp(OMRequest oRq, OMNM oNM, object oContext)
		{
			if (null == oContext)
			{
				return;
			}
			BasePrdRqCtx oCtx = (BasePrdRqCtx)oContext;
			oCtx.prepareForRp(oRq, oNM);
		}
		
		protected void preparePrdRq(OMNM oNM, BasePrdRqCtx oCtx)
		{
			if (null == oCtx)
			{
				return;
			}
			PriceRefData oPrd = null;
			TickSizeTable oTst = null;
			bool bAddPrd = false;
			bool bAddTst = false;
			string sExch = string.Empty;
			string sSym = string.Empty;
			int iRapiRc = 0;

			PriceRefData oLegPrd = null;
			TickSizeTable oLegTst = null;
			bool bAddLegPrd = false;
			bool bAddLegTst = false;
			string sLegExch = string.Empty;
			string sLegSym = string.Empty;
			int iLegRapiRc = 0;

			// Without both exchange and symbol, the method logs and returns and leaves the context
			// unchanged.
			sExch = oNM.OMgetDataString(10101, 0);
			if (true == string.IsNullOrEmpty(sExch))
			{
				PRO_oEngine.log("BasePrdRdCb::preparePrdRq() : Exchange is empty",
					TraceEventType.Information);
				return;
			}

			sSym = oNM.OMgetDataString(10100, 0);
			if (true == string.IsNullOrEmpty(sSym))
			{
				PRO_oEngine.log("BasePrdRdCb::preparePrdRq() : Symbol is empty",
					TraceEventType.Information);
				return;
			}

			// bAddPrd and bAddTst say whether the reference data and the tick size table are to be
			// added to the context. iRapiRc carries the lookup's result code.
			PRO_oEngine.verifyPrd(sExch, sSym, out oPrd, out oTst, out iRapiRc, out bAddPrd, out bAddTst);

			// Leg data is looked up only when both leg fields are present and the leg is another
			// instrument than the main one (its symbol or its exchange differs).
			sLegExch = oNM.OMgetDataString(54452, 0);
			sLegSym = oNM.OMgetDataString(54451, 0);

			if ((false == String.IsNullOrEmpty(sLegSym)) && (false == String.IsNullOrEmpty(sLegExch)) && ((sLegSym != sSym) || (sLegExch != sExch)))
			{
				PRO_oEngine.verifyPrd(sLegExch, sLegSym, out oLegPrd, out oLegTst, out iLegRapiRc, out bAddLegPrd, out bAddLegTst);
			}

			// An instrument flagged for either lookup goes into the combo dictionary. The
			// ContainsKey checks stop repeated calls from throwing on duplicate keys. A nonzero
			// code with nothing to add throws before the leg is recorded.
			if ((true == bAddPrd) || (true == bAddTst))
			{
				if (false == oCtx.PRO_oPrdComboDict.ContainsKey(oPrd.Key))
				{
					oCtx.PRO_oPrdComboDict.Add(oPrd.Key, oPrd);
				}

				if ((true == bAddPrd) && (false == oCtx.PRO_oPrdDict.ContainsKey(oPrd.Key)))
				{
					oCtx.PRO_oPrdDict.Add(oPrd.Key, oPrd);
				}

				if ((true == bAddTst) && (false == oCtx.PRO_oTstDict.ContainsKey(oTst.Key)))
				{
					oCtx.PRO_oTstDict.Add(oTst.Key, oTst);
				}

			}
			else if (0 != iRapiRc)
			{
				throw OMErrors.OMcreate(iRapiRc, this, "preparePrdRq");
			}

			// If no leg lookup ran, its flags stay false and its code stays 0, so this block does
			// nothing. For example, a leg that needs only its tick size table adds one combo entry
			// and one tick size entry.
			if ((true == bAddLegPrd) || (true == bAddLegTst))
			{
				if (false == oCtx.PRO_oPrdComboDict.ContainsKey(oLegPrd.Key))
				{
					oCtx.PRO_oPrdComboDict.Add(oLegPrd.Key, oLegPrd);
				}

				if ((true == bAddLegPrd) && (false == oCtx.PRO_oPrdDict.ContainsKey(oLegPrd.Key)))
				{
					oCtx.PRO_oPrdDict.Add(oLegPrd.Key, oLegPrd);
				}

				if ((true == bAddLegTst) && (false == oCtx.PRO_oTstDict.ContainsKey(oLegTst.Key)))
				{
					oCtx.PRO_oTstDict.Add(oLegTst.Key, oLegTst);
				}

			}
			else if (0 != iLegRapiRc)
			{
				throw OMErrors.OMcreate(iLegRapiRc, this, "preparePrdRq");
			}
		}

		protected void sendPrdRq(OMRequest oRq, BasePrdRqCtx oCtx)
		{
			// With nothing gathered, a redo goes through the callback held by a new
			// PriceRefDataRqCtx. If that callback is null, nothing is sent.
			if ((0 == oCtx.PRO_oPrdDict.Count) && (0 == oCtx.PRO_oPrdComboDict.Count) && (0 == oCtx.PRO_oTstDict.Count))
			{
				PRO_oEngine.log("BasePrdRqCb::sendPrdRq() : oCtx.PRO_oPrdDict.Count : " + oCtx.PRO_oPrdDict.Count + " : oCtx.PRO_oPrdComboDict.Count : " + oCtx.PRO_oPrdComboDict.Count
					+ " : oCtx.PRO_oTstDict.Count : " + oCtx.PRO_oTstDict.Count + "attempting redo", TraceEventType.Information);

				PriceRefDataRqCtx oPrdMoreRqCtx = new PriceRefDataRqCtx(oRq, this, oCtx, oCtx.PRO_oPrdComboDict);
				if (null != oPrdMoreRqCtx.PRO_oRedoRpCb)
				{
					oPrdMoreRqCtx.PRO_oRedoRpCb.renotify(oPrdMoreRqCtx.PRO_oRedoRpRq, oPrdMoreRqCtx.PRO_oRedoRpCtx);
					return;
				}
			}
			else if (0 == oCtx.PRO_oPrdDict.Count)
			{
				TstDefRqCtx oTstDefRqCtx = new TstDefRqCtx(oRq, this, oCtx, oCtx.PRO_oTstDict);
				PRO_oEngine.giveTstypeTbl(oTstDefRqCtx);
			}
			else
			{
				PriceRefDataRqCtx oPrdDefRqCtx = new PriceRefDataRqCtx(oRq, this, oCtx, oCtx.PRO_oPrdComboDict);
				PRO_oEngine.priceRefData(oPrdDefRqCtx);
			}
		}


		#endregion
	}
}
