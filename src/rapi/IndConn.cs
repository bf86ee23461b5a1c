/*
 * Implements an indicator connection: IndConn checks its arguments, builds OMNM requests keyed by
 * field numbers and hands them to PRO_oOse together with a callback object and a per-request
 * context. Replies and updates come back through GetIndicatorRqCb, ListIndicatorsRqCb and
 * IndicatorWatchCb, which unpack that context and call IndConn's explicit interface methods. Those
 * methods forward to the RIndicatorCallbacks stored by login, so login has to run before any
 * results arrive. Subscriptions are tracked in a locked dictionary keyed by a hash of source,
 * indicator and symbol, so each triple can be subscribed only once until it is unsubscribed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using OMNM = com.prideren.zenberix.om.OMNM;
using OMRequest = com.prideren.zenberix.om.OMRequest;
using OseWatchInfo = com.prideren.zenberix.ose.WatchInfo;

namespace com.prideren.rapi
{
	/// <summary>
	/// Turns each watch update into an IndicatorInfo of type Update and hands it to the callback
	/// held in the watch context; an update with no context is dropped.
	/// </summary>
	internal class IndicatorWatchCb : BaseWatchCb
	{
	    public IndicatorWatchCb(BaseConn oConn) :  base(oConn) { }

	    protected internal override void protectedNotify(OMNM oNM, int iType, OseWatchInfo oWatch, object oContext)
		{
			if (oContext == null) return;

			// The context is the IndicatorWatchCtx that subscribeIndicator passed to addWatch,
			// which is why the cast holds for watches made there.
			IndicatorWatchCtx oWatchCtx = (IndicatorWatchCtx)oContext;
			IndicatorInfo oInfo = new IndicatorInfo(oNM);
			oInfo.Context = oWatchCtx.oUserCtx;
			oInfo.CallbackType = CallbackType.Update;
			oWatchCtx.oCb.call(oInfo);		
		}
	}

	/// <summary>
	/// Per-subscription state: the callback, the caller's context and the watch handle that
	/// unsubscribeIndicator needs. oWatch stays null until addWatch returns.
	/// </summary>
	internal class IndicatorWatchCtx
	{
		public IndicatorCb oCb;
		public object oUserCtx;
		public OseWatchInfo oWatch = null;

		public IndicatorWatchCtx(IndicatorCb oCbIn, object oUserCtxIn)
		{
			if (oCbIn == null)
				throw com.prideren.zenberix.om.OMErrors.OMcreate(6, this, "constructor");
			
			oCb = oCbIn;
			oUserCtx = oUserCtxIn;
		}
	}

	/// <summary>
	/// Context for one getIndicator request: history rows go to oCb and the closing summary goes to
	/// oReplayCb. Both are required, and in getIndicator both are the IndConn itself.
	/// </summary>
	internal class GetIndicatorRqCtx : BaseRqCtx
	{
		public IndicatorCb oCb;
		public IndicatorReplayCb oReplayCb;
		public object oUserCtx;

		protected internal GetIndicatorRqCtx(IndicatorCb oCbIn, IndicatorReplayCb oReplayCbIn, object oContext)
		{
			if ((oCbIn == null) || (oReplayCbIn == null))
				throw com.prideren.zenberix.om.OMErrors.OMcreate(6, this, "constructor");

			oCb = oCbIn;
			oReplayCb = oReplayCbIn;
			oUserCtx = oContext;			
		}
	}


	internal class IndConn : BaseConn, IndicatorListCb, IndicatorCb, IndicatorReplayCb
	{
		public override string Description()
		{
			return "Indicator Connection";
		}

		public override ConnectionId ConnectionId
		{
			get
			{
				return com.prideren.rapi.ConnectionId.Indicator;
			}
		}

		/// <summary>
		/// Watch key fields in the order that subscribeIndicator fills rqValues: source, indicator,
		/// symbol. The array's length sizes rqValues, so indexes 0 to 2 there rely on it having
		/// exactly three entries.
		/// </summary>
		protected static int[] PRO_aiIndicatorFlds = new int[] { 10999, 57703, 10100 };
		protected internal RIndicatorConn PRO_oRiConn = null;
		protected internal RIndicatorCallbacks PRO_oCallbacks = null;

		private IndicatorWatchCb PRI_oIndicatorWatchCb = null;
		private GetIndicatorRqCb PRI_oGetIndicatorRqCb = null;
		private ListIndicatorsRqCb PRI_oListIndicatorsRqCb = null;
		/// <summary>
		/// Source given to login; it is sent with both the login request and the logout watch.
		/// </summary>
		private string PRI_sSource = null;

		/// <summary>
		/// Active subscriptions keyed by the hash of source, indicator and symbol; the dictionary
		/// also serves as the lock object.
		/// </summary>
		private Dictionary<string, IndicatorWatchCtx> PRI_oIndicatorDict = null;

		public IndConn(REngine oEngine, RIndicatorConn oRiConn, string sName) : base(oEngine, sName)
		{
			if ((oEngine == null) || (oRiConn == null))
				throw com.prideren.zenberix.om.OMErrors.OMcreate(6, this, "constructor");

			init(oEngine, oRiConn);
		}

		protected internal void init(REngine oEngine, RIndicatorConn oRiConn)
		{
			PRO_oEngine = oEngine;
			PRO_oRiConn = oRiConn;

			// Each callback object is bound to this connection, so every reply path ends in the
			// interface methods below.
			PRI_oIndicatorWatchCb = new IndicatorWatchCb(this);
			PRI_oGetIndicatorRqCb = new GetIndicatorRqCb(this);
			PRI_oListIndicatorsRqCb = new ListIndicatorsRqCb(this);

			PRI_oIndicatorDict = new Dictionary<string, IndicatorWatchCtx>();
		}

		/// <summary>
		/// PRO_oCallbacks is null until login sets it, so this method and the three below throw
		/// NullReferenceException if they run before login.
		/// </summary>
		public override void invokeAlertCb(AlertInfo oInfo)
		{
			PRO_oCallbacks.Alert(oInfo);
		}

		/// <summary>
		/// getIndicator and subscribeIndicator pass this connection as their callbacks, so their
		/// results reach the user's RIndicatorCallbacks through these methods.
		/// </summary>
		void IndicatorCb.call(IndicatorInfo oInfo)
		{
			PRO_oCallbacks.Indicator(oInfo);
		}

		void IndicatorReplayCb.call(IndicatorReplayInfo oInfo)
		{
			PRO_oCallbacks.IndicatorReplay(oInfo);
		}

		void IndicatorListCb.call(IndicatorListInfo oInfo)
		{
			PRO_oCallbacks.IndicatorList(oInfo);
		}

		protected override void addAlias(OMNM oNM, int iType, OseWatchInfo oWatch, object oContext, String sRp)
		{		
			// User and source are read from the original login request message, not from the reply
			// in oNM.
			OMRequest oRq = oWatch.getRqObj();
			OMNM oRqNM = oRq.OMgetRqNM();

			string sUser = oRqNM.OMgetDataString(31003, 0);
			string sSource = oRqNM.OMgetDataString(10999, 0);
			// This runs on the login reply: the alias joins the source and the user of the login
			// request as "source-user", for example "SRC1-alice".
			PRO_oEngine.ZENBERIXVerse.OMaddAlias(sSource + "-" + sUser);
		}

		protected override void addToLoginRq(List<int> oFieldList, List<string> oDataList)
		{
			// The source goes out as an extra field so that login and logout carry the same
			// source.
			oFieldList.Add(10999);
			oDataList.Add(PRI_sSource);
		}

		protected override void addToLogoutWatch(List<int> oFieldList, List<string> oDataList)
		{
			oFieldList.Add(10999);
			oDataList.Add(PRI_sSource);
		}

		// ------------------------- functional APIs ------------------------------

		protected internal void getIndicator(string sSource, string sIndicator, string sSymbol, int iStartSsboe, int iEndSsboe, Object oContext)
		{
			// Zero is allowed for either bound; only negative values throw.
			if ((String.IsNullOrEmpty(sSource)) || (String.IsNullOrEmpty(sIndicator)) || (String.IsNullOrEmpty(sSymbol)) || (iStartSsboe < 0) || (iEndSsboe < 0))
				throw com.prideren.zenberix.om.OMErrors.OMcreate(6, this, "getIndicator");

			if (PRO_oOse == null)
				throw com.prideren.zenberix.om.OMErrors.OMcreate(11, this, "getIndicator");

			GetIndicatorRqCtx oCtx = new GetIndicatorRqCtx(this, this, oContext);
			OMNM oRq = new OMNM();
			oRq.OMaddData(0, Constants.GET_INDICATOR_RQ);
			oRq.OMaddData(10999, sSource);
			oRq.OMaddData(57703, sIndicator);
			oRq.OMaddData(10100, sSymbol);
			// A zero bound is sent as an empty field rather than "0". For example, start 0 and end
			// 1000 send an empty start field and "1000". The invariant culture keeps the digits
			// free of locale formatting.
			if (iStartSsboe != 0) oRq.OMaddData(53002, iStartSsboe.ToString(CultureInfo.InvariantCulture));
			else oRq.OMaddData(53002, String.Empty);
			if (iEndSsboe != 0) oRq.OMaddData(53003, iEndSsboe.ToString(CultureInfo.InvariantCulture));
			else oRq.OMaddData(53003, String.Empty);

			// The reply is handled by GetIndicatorRqCb, which removes the request itself once the
			// final reply has been delivered.
			PRO_oOse.addRqDontStore(oRq, PRI_oGetIndicatorRqCb, oCtx);
		}

		protected internal void login(string sCnnctPt, string sSource, string sUser, string sPassword, string sCertFile, RIndicatorCallbacks oCallbacks)
		{
			if ((String.IsNullOrEmpty(sCnnctPt)) || (String.IsNullOrEmpty(sSource)) || (String.IsNullOrEmpty(sUser)) || (String.IsNullOrEmpty(sPassword)) || (oCallbacks == null))
				throw com.prideren.zenberix.om.OMErrors.OMcreate(6, this, "login");

			string sValue = com.prideren.zenberix.om.OMMisc.OMgetEnv("RAPI_HEARTBEAT_FREQ_MILLISECS");
			long lHtBtMsec;
			// The heartbeat comes from the environment and falls back to 40000 ms when it is
			// missing or is not a 64-bit integer.
			if ((String.IsNullOrEmpty(sValue)) || (Utils.TryParseInt64(sValue, out lHtBtMsec) == false)) lHtBtMsec = 40000L;

			sValue = com.prideren.zenberix.om.OMMisc.OMgetEnv("RAPI_IND_ENCODING");
			int iOseEncoding, iAppEncoding;
			bool bEncrypt;
			// An encoding from the environment is converted into the OSE encoding and encryption
			// flag; otherwise encoding 2 with encryption is used.
			if ((!String.IsNullOrEmpty(sValue)) && (Utils.TryParseInt32(sValue, out iAppEncoding) == true))
			{
				Utils.convertEncoding(iAppEncoding, out iOseEncoding, out bEncrypt);
			}
			else
			{
				iOseEncoding = 2;
				bEncrypt = true;
			}

			// These are stored before the base login starts, because addToLoginRq reads the source
			// and replies use the callbacks.
			PRI_sSource = sSource;
			PRO_oCallbacks = oCallbacks;

			login(sUser, sPassword, sCnnctPt, null, iOseEncoding, bEncrypt, lHtBtMsec);
		}

		protected internal OMRequest listIndicators(string sSource, Object oContext)
		{
			if (String.IsNullOrEmpty(sSource))
				throw com.prideren.zenberix.om.OMErrors.OMcreate(6, this, "listIndicators");

			if (PRO_oOse == null)
				throw com.prideren.zenberix.om.OMErrors.OMcreate(11, this, "listIndicators");

			OMNM oRq = new OMNM();
			oRq.OMaddData(0, Constants.LIST_INDICATORS_RQ);
			if (!String.IsNullOrEmpty(sSource)) oRq.OMaddData(10999, sSource);
			ListIndicatorsRqCtx oCtx = new ListIndicatorsRqCtx(this, oContext);
			// Returns the request handle that addRq gives back; the result itself arrives later
			// through ListIndicatorsRqCb.
			return PRO_oOse.addRq(oRq, PRI_oListIndicatorsRqCb, oCtx);
		}

		protected internal void subscribeIndicator(string sSource, string sIndicator, string sSymbol, Object oContext)
		{
		    if ((String.IsNullOrEmpty(sSource)) || (String.IsNullOrEmpty(sIndicator)) || (String.IsNullOrEmpty(sSymbol)))
		        throw com.prideren.zenberix.om.OMErrors.OMcreate(6, this, "subscribeIndicator");

		    if (PRO_oOse == null)
		        throw com.prideren.zenberix.om.OMErrors.OMcreate(11, this, "subscribeIndicator");

		    IndicatorWatchCtx oWatchCtx = null;
		    List<string> oTmpList = new List<string>(3);
		    oTmpList.Add(sSource);
		    oTmpList.Add(sIndicator);
		    oTmpList.Add(sSymbol);
		    // The same three values are hashed in unsubscribeIndicator, so the order of the list
		    // must stay the same in both methods.
		    String sHash = Utils.getHash(oTmpList);

		    lock (PRI_oIndicatorDict)
		    {
		        // A second subscribe with the same triple throws before any watch is added.
		        if (PRI_oIndicatorDict.TryGetValue(sHash, out oWatchCtx))
		            throw com.prideren.zenberix.om.OMErrors.OMcreate(8, this, "subscribeIndicator");

		        oWatchCtx = new IndicatorWatchCtx(this, oContext);

                String[] rqValues = new String[PRO_aiIndicatorFlds.Length];
		        rqValues[0] = sSource;
		        rqValues[1] = sIndicator;
		        rqValues[2] = sSymbol;

                // The watch is added inside the lock so that two callers with the same triple
                // cannot both add one. If addWatch throws, the dictionary is left unchanged.
                oWatchCtx.oWatch = PRO_oOse.addWatch(PRO_aiIndicatorFlds, rqValues, PRI_oIndicatorWatchCb, oWatchCtx, false, 0, true, false, true);

		        PRI_oIndicatorDict.Add(sHash, oWatchCtx);
		    }
		}

		public void unsubscribeIndicator(string sSource, string sIndicator, string sSymbol)
		{
		    if ((String.IsNullOrEmpty(sSource)) || (String.IsNullOrEmpty(sIndicator)) || (String.IsNullOrEmpty(sSymbol)))
		        throw com.prideren.zenberix.om.OMErrors.OMcreate(6, this, "unsubscribeIndicator");

		    if (PRO_oOse == null)
		        throw com.prideren.zenberix.om.OMErrors.OMcreate(11, this, "unsubscribeIndicator");

		    List<string> oTmpList = new List<string>(3);
		    oTmpList.Add(sSource);
		    oTmpList.Add(sIndicator);
		    oTmpList.Add(sSymbol);
		    String sHash = Utils.getHash(oTmpList);

		    lock (PRI_oIndicatorDict)
		    {
		        IndicatorWatchCtx oWatchCtx = null;
		        // An unknown triple throws, using the same code as a duplicate subscribe.
		        if (PRI_oIndicatorDict.TryGetValue(sHash, out oWatchCtx) == false)
		            throw com.prideren.zenberix.om.OMErrors.OMcreate(8, this, "unsubscribeIndicator");

		        // The entry is removed even when no watch handle was stored.
		        if (oWatchCtx.oWatch != null) PRO_oOse.removeWatch(oWatchCtx.oWatch);
		        PRI_oIndicatorDict.Remove(sHash);
		    }
		}

		public override bool okToProceed(bool bRendezvous, bool bStrict, out int iCodeIn)
		{
			// The strict flag is always sent as false, whatever bStrict is.
			return PRO_oRiConn.okToProceed(bRendezvous, false, out iCodeIn);
		}

		public override void doneProceeding()
		{
			PRO_oRiConn.doneProceeding();
		}

		public override void sessionLogout()
		{
			PRO_oRiConn.logout();
		}

		public override void manageSession(ConnEvent eEvent)
		{
			SessionEvent2 eSessionEvent;
			// Only the two login outcomes reach the session manager; any other event returns
			// without effect.
			if (eEvent == ConnEvent.WeltenoLoginOk)
				eSessionEvent = SessionEvent2.LoginOk;
			else if (eEvent == ConnEvent.WeltenoLoginNotOk)
				eSessionEvent = SessionEvent2.LoginNotOk;
			else
				return;

			PRO_oRiConn.manageSession(eSessionEvent);
		}
	}

	/// <summary>
	/// Each handle becomes a History IndicatorInfo sent to oCb. The final reply becomes an
	/// IndicatorReplayInfo, and then the request is removed.
	/// </summary>
	internal class GetIndicatorRqCb : DontStoreRqCb
	{
	    public GetIndicatorRqCb(BaseConn oConn) : base(oConn) { }

	    protected override void prepareForRp(OMRequest oRq, OMNM oNM, Object oContext)
		{
			// Do nothing
		}

        protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
        {
            if (oContext == null) {
                return;
            }

            GetIndicatorRqCtx oCtx = (GetIndicatorRqCtx)oContext;
            IndicatorReplayInfo oInfo = new IndicatorReplayInfo();

            // The summary echoes the fields of the request that getIndicator built, not data from
            // the reply, so the caller can match it to its call.
            OMNM oRqNM = oRq.OMgetRqNM();
            String sSource = oRqNM.OMgetDataString(10999, 0);
            String sIndicator = oRqNM.OMgetDataString(57703, 0);
            String sSymbol = oRqNM.OMgetDataString(10100, 0);

            int iStartSsboe = 0;
            Utils.extractInt32(oRqNM, 53002, 0, 0, out iStartSsboe);
            int iEndSsboe = 0;
            Utils.extractInt32(oRqNM, 53003, 0, 0, out iEndSsboe);

            oInfo.Source = sSource;
            oInfo.Indicator = sIndicator;
            oInfo.Symbol = sSymbol;
            oInfo.StartSsboe = iStartSsboe;
            oInfo.EndSsboe = iEndSsboe;
            oInfo.Context = oCtx.oUserCtx;
            oInfo.RpCode = iRpCode;

            oCtx.oReplayCb.call(oInfo);

            // Removed only after the replay callback returns.
            removeRq(oRq);
        }

        protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
        {
            if (oContext == null) {
                return;
            }

            GetIndicatorRqCtx oCtx = (GetIndicatorRqCtx)oContext;

            IndicatorInfo oInfo = new IndicatorInfo(oNM);
            oInfo.Context = oCtx.oUserCtx;
            oInfo.CallbackType = CallbackType.History;

            oCtx.oCb.call(oInfo);
        }
	}

	internal class ListIndicatorsRqCtx : BaseRqCtx
	{
		protected internal object PRO_oUserCtx = null;
		protected internal IndicatorListCb PRO_oCb = null;

		public ListIndicatorsRqCtx(IndicatorListCb oCb, Object oUserCtx)
		{
			if (oCb == null) throw com.prideren.zenberix.om.OMErrors.OMcreate(6, this, "constructor");

			PRO_oUserCtx = oUserCtx;
			PRO_oCb = oCb;
		}
	}

	/// <summary>
	/// One IndicatorListInfo instance is reused for all replies through this callback: prepareForRp
	/// resets it, each handle appends to it, and processRp finishes it and passes that same object
	/// to the user.
	/// </summary>
	internal class ListIndicatorsRqCb : BaseRqCb
	{
	    private IndicatorListInfo PRI_oInfo;

	    public ListIndicatorsRqCb(BaseConn oConn) : base(oConn)
	    {
	        PRI_oInfo = new IndicatorListInfo();
	    }

	    protected override void prepareForRp(OMRequest oRq, OMNM oNM, object oContext)
	    {
	        if (oContext == null) {
	            return;
	        }

	        ListIndicatorsRqCtx oCtx = (ListIndicatorsRqCtx)oContext;
	        base.prepareForRp(oRq, oNM, oContext);
	        // The shared info is reset ahead of the reply's handles and is given the caller's
	        // context.
	        PRI_oInfo.clearHandles();
	        PRI_oInfo.Context = oCtx.PRO_oUserCtx;
	    }

	    protected internal override void processRqHndl(OMRequest oRq, OMNM oNM, object oContext)
	    {
	        if (oContext == null) {
	            return;
	        }
        
	        String sString = String.Empty;

	        int iRpCode;
	        // Each handle's code overwrites the one before it, so only the last handle's code
	        // remains.
	        Utils.extractInt32(oNM, 32764, 0, 0, out iRpCode);
            PRI_oInfo.RpCode = iRpCode;

	        // Indicators and descriptions are gathered as parallel lists, one entry per index;
	        // processRp checks that their counts agree.
	        int iCount = oNM.OMgetFieldCount(57703);
	        for (int i = 0; i < iCount; i++) {
	            sString = oNM.OMgetDataString(57703, i);
	            PRI_oInfo.Indicators.Add(sString);
	        }

	        iCount = oNM.OMgetFieldCount(3);
	        for (int i = 0; i < iCount; i++) {
	            sString = oNM.OMgetDataString(3, i);
	            PRI_oInfo.Descriptions.Add(sString);
	        }
	    }

	    protected internal override void processRp(OMRequest oRq, OMNM oNM, object oContext, int iRpCode)
        {
            if (oContext == null) {
                return;
            }

            ListIndicatorsRqCtx oCtx = (ListIndicatorsRqCtx)oContext;

            // process request info
            OMNM oRqNM = oRq.OMgetRqNM();
            String sSource = oRqNM.OMgetDataString(10999, 0);

            // A nonzero reply code always wins. When both the reply code and the handle code are
            // 0, unequal counts set 1011; for example, 5 indicators and 4 descriptions give 1011.
            // A nonzero handle code with a zero reply code is kept, and the count check is
            // skipped.
            if ((PRI_oInfo.RpCode == 0) || (iRpCode != 0))
            {
                if (iRpCode != 0)
                    PRI_oInfo.RpCode = iRpCode;
                else if (PRI_oInfo.Indicators.Count != PRI_oInfo.Descriptions.Count)
                    PRI_oInfo.RpCode = 1011;
            }

            PRI_oInfo.Source = sSource;
            PRI_oInfo.Context = oCtx.PRO_oUserCtx;
            
            // invoke user callback
            oCtx.PRO_oCb.call(PRI_oInfo);
            
            // The request is removed after the user callback returns, as in GetIndicatorRqCb.
            removeRq(oRq);
        }
    }
}
