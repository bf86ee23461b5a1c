using System;
using System.Collections.Generic;

using com.prideren.zenberix.om;
using com.prideren.zenberix.ose;

namespace com.prideren.rapi
{
    /// <summary>
    /// The market data connection: market data subscriptions (one SubWatchCb watch per
    /// instrument, plus the order book watch with the Quotes flag), and the price reference data
    /// and tick size table requests the engine sends for every connection.
    /// </summary>
    internal class MdConn : BaseConn
    {
        /// <summary>
        /// Name of the market data image request; its reply row carries 10101, 10100 and the
        /// instrument's current prices in the fields the info classes read.
        /// </summary>
        internal const string MARKET_DATA_IMAGE_RQ = "market_data_image";

        protected internal SubWatchCb PRO_oSubWatchCb;
        protected internal PriceRefDataRqCb PRO_oPriceRefDataRqCb;
        protected internal TstDefRqCb PRO_oTstDefRqCb;
        protected internal Dictionary<string, SubWatchCtx> PRO_oSubWatchDict;

        public override String Description() { return "Market Data Connection"; }
        public override ConnectionId ConnectionId
        {
            get { return ConnectionId.MarketData; }
        }

        public MdConn(REngine oEngine, String sName)
            : base(oEngine, sName)
        {
            PRO_oSubWatchCb = new SubWatchCb(this);
            PRO_oPriceRefDataRqCb = new PriceRefDataRqCb(this);
            PRO_oTstDefRqCb = new TstDefRqCb(this);
            PRO_oSubWatchDict = new Dictionary<string, SubWatchCtx>();
        }

        protected override void preStart()
        {
            int[] aiKeys = { 10101, 10100 };

            PRI_oImageRqInfo = PRO_oOse.addRqInfo(aiKeys, MARKET_DATA_IMAGE_RQ);
            PRI_oOrderBookRqInfo = PRO_oOse.addRqInfo(aiKeys, Constants.GET_ORDER_BOOK_RQ);
        }

        /// <summary>
        /// Subscribes to an instrument's market data. The watches are added once the instrument's
        /// price reference data is there (at once when it already is).
        /// </summary>
        protected internal void subscribe(string sExchange, string sSymbol, SubscriptionFlags eFlags,
                                          object oContext)
        {
            if (String.IsNullOrEmpty(sExchange) || String.IsNullOrEmpty(sSymbol))
            {
                throw OMErrors.OMcreate(6, this, "subscribe");
            }
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(11, this, "subscribe");
            }

            PriceRefData oPrd;
            TickSizeTable oTst;
            int iRc;
            bool bPrdNeeded;
            bool bTstNeeded;

            PRO_oEngine.verifyPrd(sExchange, sSymbol, out oPrd, out oTst, out iRc, out bPrdNeeded, out bTstNeeded);
            if (!bPrdNeeded && iRc != 0)
            {
                throw OMErrors.OMcreate(iRc, this, "subscribe");
            }

            SubWatchCtx oCtx = new SubWatchCtx(oPrd, eFlags, oContext);

            lock (PRO_oSubWatchDict)
            {
                if (PRO_oSubWatchDict.ContainsKey(oPrd.Key))
                {
                    throw OMErrors.OMcreate(8, this, "subscribe");
                }
                PRO_oSubWatchDict.Add(oPrd.Key, oCtx);
            }

            if (!bPrdNeeded)
            {
                addSubWatch(oCtx);
                return;
            }
            try
            {
                PRO_oEngine.priceRefData(new PriceRefDataRqCtx(new SubscribeRqCtx(this, oCtx), oPrd));
            }
            catch
            {
                lock (PRO_oSubWatchDict)
                {
                    PRO_oSubWatchDict.Remove(oPrd.Key);
                }
                throw;
            }
        }

        /// <summary>
        /// Adds the watches of a subscription that is still wanted. Without price factors no data
        /// could be converted, so the subscription is dropped (its ServiceError alert has been
        /// raised).
        /// </summary>
        protected internal void addSubWatch(SubWatchCtx oCtx)
        {
            PriceRefData oPrd = oCtx.PRO_oPrd;
            ZenberixStreamEngine oOse = PRO_oOse;

            lock (PRO_oSubWatchDict)
            {
                SubWatchCtx oCurrent;

                if (!PRO_oSubWatchDict.TryGetValue(oPrd.Key, out oCurrent) || oCurrent != oCtx || oOse == null)
                {
                    return;
                }
                if (Double.IsNaN(oPrd.FtoqPrice))
                {
                    PRO_oSubWatchDict.Remove(oPrd.Key);
                    return;
                }

                string[] asKeys = { oPrd.Exchange, oPrd.Symbol };

                oCtx.PRO_oWatch = oOse.addWatch(PRI_oImageRqInfo, asKeys, WatchCb.IMAGE_AND_UPDATES,
                                                PRO_oSubWatchCb, oCtx, false, true);
                if ((oCtx.PRO_eFlags & SubscriptionFlags.Quotes) != 0)
                {
                    oCtx.PRO_oGobWatch = oOse.addWatch(PRI_oOrderBookRqInfo, asKeys, WatchCb.IMAGE_ONLY,
                                                       PRO_oSubWatchCb, oCtx, false, true);
                }
            }
        }

        protected internal void unsubscribe(string sExchange, string sSymbol)
        {
            if (String.IsNullOrEmpty(sExchange) || String.IsNullOrEmpty(sSymbol))
            {
                throw OMErrors.OMcreate(6, this, "unsubscribe");
            }
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(11, this, "unsubscribe");
            }

            string sKey = Utils.getHash(sExchange, sSymbol);
            SubWatchCtx oCtx;

            lock (PRO_oSubWatchDict)
            {
                if (!PRO_oSubWatchDict.TryGetValue(sKey, out oCtx))
                {
                    throw OMErrors.OMcreate(8, this, "unsubscribe");
                }
                PRO_oSubWatchDict.Remove(sKey);

                if (oCtx.PRO_oGobWatch != null)
                {
                    PRO_oOse.removeWatch(oCtx.PRO_oGobWatch);
                    oCtx.PRO_oGobWatch = null;
                }
                if (oCtx.PRO_oWatch != null)
                {
                    PRO_oOse.removeWatch(oCtx.PRO_oWatch);
                    oCtx.PRO_oWatch = null;
                }
            }
        }

        /// <summary>
        /// Sends "mrv_refdata" for one instrument: {0, 10101, 10100}.
        /// </summary>
        protected internal void priceRefData(PriceRefData oPrd)
        {
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(11, this, "priceRefData");
            }

            OMNM oNM = new OMNM();
            oNM.OMaddData(0, Constants.PRICE_REF_DATA_RQ);
            oNM.OMaddData(10101, oPrd.Exchange);
            oNM.OMaddData(10100, oPrd.Symbol);
            PRO_oOse.addRq(oNM, PRO_oPriceRefDataRqCb, oPrd);
        }

        /// <summary>
        /// Sends "give_tstype_tbl" for one tick size type: {0, 63012}.
        /// </summary>
        protected internal void giveTstypeTbl(TickSizeTable oTst)
        {
            if (PRO_oOse == null)
            {
                throw OMErrors.OMcreate(11, this, "giveTstypeTbl");
            }

            OMNM oNM = new OMNM();
            oNM.OMaddData(0, Constants.TICK_SIZE_TABLE_RQ);
            oNM.OMaddData(63012, oTst.Key);
            PRO_oOse.addRq(oNM, PRO_oTstDefRqCb, oTst);
        }

        private RqInfo PRI_oImageRqInfo;
        private RqInfo PRI_oOrderBookRqInfo;
    }
}
