/*
 * Order Release connection that builds and sends trigger requests to release held orders.
 * triggerRequest validates its input and the engine state, packs the orders into one message, and
 * converts each given price from quote to feed units using the instrument's price reference data.
 * If any instrument lacks usable reference data or tick-size tables, the message is not sent; the
 * request context is wrapped and handed to the engine to fetch the missing data. Replies go to the
 * TriggerRequestRqCb created in init.
 */
namespace com.prideren.rapi
{
    using com.prideren.zenberix.om;
    using com.prideren.zenberix.ose;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;

    internal class OrConn : BaseConn
    {
        protected internal TriggerRequestRqCb PRO_oTriggerRequestRqCb = null;

        public override String Description()
        {
            return "Order Release Connection";
        }
        public override ConnectionId ConnectionId
        {
            get { return ConnectionId.OrderRelease; }
        }

        public OrConn(REngine oEngine, String sName)
            : base(oEngine, sName)
        {
            // The callback is created after the base constructor has run and is given this
            // connection.
            this.init(oEngine, sName);
        }
        protected internal void init(REngine oEngine, String sName)
        {
            PRO_oTriggerRequestRqCb = new TriggerRequestRqCb(this);
        }
        protected override void preStart()
        {
        }
        protected override void postStop()
        {
        }

        #region OrderRelease Connection's APIs

        /// <summary>
        /// Throws OMException for a null or empty list, before trading is enabled, without an Ose,
        /// or when an order lacks a required field. Every throw happens before anything is queued.
        /// </summary>
        protected internal void triggerRequest(ReadOnlyCollection<ReleaseOrderParams> oList)
        {
            // The three dictionaries stay null until the first priced order whose reference data
            // or tick table is invalid. Once they are non-null, the loop below switches to
            // collect-only mode for priced orders.
            Dictionary<String, PriceRefData> oReqPrdDict = null; // K: PRD hash, V: PriceRefData
            Dictionary<String, PriceRefData> oRpPrdDict = null; // K: PRD hash, V: PriceRefData
            Dictionary<String, TickSizeTable> oTstDict = null; // K: TST hash, V: TickSizeTable
            PriceRefData oPrd = null; // Temporary variable
            TickSizeTable oTstypeTbl = null; // Temporary variable
            bool bInvPrd = false;
            bool bInvTst = false;
            int iRapiRc = OMErrors.OM_SUCCESS;

            if (oList == null || oList.Count < 1)
            {
                throw OMErrors.OMcreate(OMErrors.OM_USAGE, this, "triggerRequest");
            }
            if (!PRO_oEngine.TradingEnabled)
            {
                throw OMErrors.OMcreate(OMErrors.OM_LOGON_WAIT, this, "triggerRequest");
            }
            if (null == PRO_oOse)
            {
                throw OMErrors.OMcreate(OMErrors.OM_ILLEGAL_INVOCATION, this, "triggerRequest");
            }

            // The context keeps its own copy of the orders, so redo can replay them later.
            TriggerRequestRqCtx oRqCtx = new TriggerRequestRqCtx(this, oList);

            OMNM oRqNM = new OMNM();
            oRqNM.OMaddData(OMTags.MessageType, Constants.TRIGGER_REQUEST_RQ);
            // Price and DurationType are added as two GroupByTag_0 values.
            oRqNM.OMaddData(OMTags.GroupByTag_0, Convert.ToString(OMTags.Price, CultureInfo.InvariantCulture));
            oRqNM.OMaddData(OMTags.GroupByTag_0, Convert.ToString(OMTags.DurationType, CultureInfo.InvariantCulture));
            oRqNM.OMaddData(OMTags.HostName, PRO_oEngine.HostName);
            oRqNM.OMaddData(OMTags.ApiName, Constants.RAPI_NAME);
            oRqNM.OMaddData(OMTags.ApiVersion, Constants.RAPI_VERSION);
            oRqNM.OMaddData(OMTags.AppName, this.PRO_oEngine.AppName);
            oRqNM.OMaddData(OMTags.AppVersion, this.PRO_oEngine.AppVersion);

            foreach (ReleaseOrderParams oOrder in oList)
            {
                // Once missing data has been found, priced orders are only checked and collected,
                // not packed, because the message will not be sent. Unpriced orders still fall
                // through and are packed.
                if (oReqPrdDict != null || oTstDict != null)
                {
                    if (!Double.IsNaN(oOrder.Price))
                    {
                        if (string.IsNullOrEmpty(oOrder.Exchange) || string.IsNullOrEmpty(oOrder.Symbol))
                        {
                            throw OMErrors.OMcreate(OMErrors.OM_USAGE, this, "triggerRequest");
                        }
                        PRO_oEngine.verifyPrd(oOrder.Exchange, oOrder.Symbol,
                            out oPrd, out oTstypeTbl, out iRapiRc, out bInvPrd, out bInvTst);

                        // oRpPrdDict gathers every instrument missing either kind of data,
                        // oReqPrdDict only those whose reference data is invalid, and oTstDict the
                        // tick tables to fetch.
                        if (bInvPrd || bInvTst)
                        {
                            // The ContainsKey checks keep one entry per key when several orders
                            // share an instrument or a tick table.
                            if (!oRpPrdDict.ContainsKey(oPrd.Key))
                            {
                                oRpPrdDict.Add(oPrd.Key, oPrd);
                            }
                            if (bInvPrd && !oReqPrdDict.ContainsKey(oPrd.Key))
                            {
                                oReqPrdDict.Add(oPrd.Key, oPrd);
                            }
                            if (bInvTst && !oTstDict.ContainsKey(oTstypeTbl.Key))
                            {
                                oTstDict.Add(oTstypeTbl.Key, oTstypeTbl);
                            }
                        }
                        else if (iRapiRc != OMErrors.OM_SUCCESS)
                        {
                            throw OMErrors.OMcreate(iRapiRc, this, "triggerRequest");
                        }
                        continue;
                    }
                }

                // Order number and entry type are required, while an empty duration is still sent
                // as an empty DurationType field.
                if(string.IsNullOrEmpty(oOrder.OrderNum))
                {
                    throw OMErrors.OMcreate(OMErrors.OM_USAGE, this, "triggerRequest");
                }
                oRqNM.OMaddData(OMTags.ClientOrderID, oOrder.OrderNum);

                if (string.IsNullOrEmpty(oOrder.Duration))
                {
                    oRqNM.OMaddData(OMTags.DurationType, String.Empty);
                }
                else
                {
                    oRqNM.OMaddData(OMTags.DurationType, oOrder.Duration);
                }

                if (string.IsNullOrEmpty(oOrder.EntryType))
                {
                    throw OMErrors.OMcreate(OMErrors.OM_USAGE, this, "triggerRequest");
                }
                oRqNM.OMaddData(OMTags.W2EntryType, oOrder.EntryType);

                // NaN, the ReleaseOrderParams default, means no price: an empty Price field is
                // sent and no reference data is needed.
                if (Double.IsNaN(oOrder.Price))
                {
                    oRqNM.OMaddData(OMTags.Price, String.Empty);
                }
                else
                {
                    // Must have exchange and symbol
                    if (string.IsNullOrEmpty(oOrder.Exchange) || string.IsNullOrEmpty(oOrder.Symbol))
                    {
                        throw OMErrors.OMcreate(OMErrors.OM_USAGE, this, "triggerRequest");
                    }

                    // Get Price Reference Data
                    PRO_oEngine.verifyPrd(oOrder.Exchange, oOrder.Symbol, out oPrd, 
                        out oTstypeTbl, out iRapiRc, out bInvPrd, out bInvTst);

                    // The first invalid lookup creates the dictionaries and seeds them with this
                    // order, and this order gets no Price field.
                    if(bInvPrd || bInvTst)
                    {
                        oReqPrdDict = new Dictionary<string, PriceRefData>();
                        oRpPrdDict = new Dictionary<string, PriceRefData>();
                        oTstDict = new Dictionary<string, TickSizeTable>();

                        if(bInvPrd)
                        {
                            oReqPrdDict.Add(oPrd.Key, oPrd);
                        }
                        if (bInvPrd || bInvTst)
                        {
                            oRpPrdDict.Add(oPrd.Key, oPrd);
                        }
                        if(bInvTst)
                        {
                            oTstDict.Add(oTstypeTbl.Key, oTstypeTbl);
                        }
                    }
                    else
                    {
                        // The data is present but the lookup failed, so the engine's code is
                        // thrown as it is.
                        if(OMErrors.OM_SUCCESS != iRapiRc)
                        {
                            throw OMErrors.OMcreate(iRapiRc, this, "triggerRequest");
                        }

                        // Quote to Fill conversion.
                        // - Conversion must be performend right prior to packing a request or response.
                        Double dFeedPrice = oOrder.Price * oPrd.QtofPrice;

                        // The feed price is the order price times QtofPrice, formatted with the
                        // precision PriceRefData gives for that value. For example, price 12.5
                        // with QtofPrice 100 gives 1250, sent with the returned number of
                        // decimals.
                        int iPrecision = oPrd.getFeedPricePrecision(dFeedPrice);
                        String sPrice = Utils.formatDouble(dFeedPrice, iPrecision);

                        oRqNM.OMaddData(OMTags.Price, sPrice);
                    }
                }
            }

            // All three dictionaries null means every priced order was converted, so the request
            // goes out now with the reply callback and the context.
            if (oReqPrdDict == null && oRpPrdDict == null && oTstDict == null)
            {
                // We have all Reference Data for price conversion.
                PRO_oOse.addRq(oRqNM, PRO_oTriggerRequestRqCb, oRqCtx);
            }
            else // We don't have all Reference Data for price conversion.
            {
                // If no reference data is invalid, only tick tables are missing, so only those are
                // requested. Otherwise price reference data is requested for every instrument in
                // oRpPrdDict. In both cases the trigger context travels inside the new context.
                if (oReqPrdDict.Count == 0)
                {
                    TstDefRqCtx oTstDefRqCtx = new TstDefRqCtx(oRqCtx, oTstDict);
                    PRO_oEngine.giveTstypeTbl(oTstDefRqCtx);
                }
                else
                {
                    PriceRefDataRqCtx oPriceRqCtx = new PriceRefDataRqCtx(oRqCtx, oRpPrdDict);
                    PRO_oEngine.priceRefData(oPriceRqCtx);
                }
            }
        }

        /// <summary>
        /// Validates the orders, then collects into oPrdDict each instrument whose reference data
        /// must still be requested. These are instruments the engine does not know yet, which
        /// addPrd registers, and known ones with a NaN QtofPrice. A known entry whose request state
        /// is already RpRcvd raises IDX_PRICE_REFDATA instead. Dictionary.Add throws if oPrdDict
        /// already holds the key.
        /// </summary>
        private void preparePrdDict(ReadOnlyCollection<ReleaseOrderParams> oList, Dictionary<String, PriceRefData> oPrdDict)
        {
            if(oList==null || oPrdDict==null)
            {
                throw OMErrors.OMcreate(OMErrors.OM_USAGE, this, "preparePrdDict");
            }

            foreach(ReleaseOrderParams oOrder in oList)
            {
                if(!Double.IsNaN(oOrder.Price))
                {
                    if(string.IsNullOrEmpty(oOrder.Exchange) || string.IsNullOrEmpty(oOrder.Symbol))
                    {
                        throw OMErrors.OMcreate(OMErrors.OM_USAGE, this, "preparePrdDict");
                    }
                }
                
                // The key is computed for unpriced orders too, even when exchange or symbol is
                // empty.
                String key = Utils.getHash(oOrder.Exchange, oOrder.Symbol);
                PriceRefData oPrd;
                if(!PRO_oEngine.TryGetPrd(key, out oPrd))
                {
                    oPrd = PRO_oEngine.addPrd(oOrder.Exchange, oOrder.Symbol);
                    oPrdDict.Add(oPrd.Key, oPrd);
                }
                else
                {
                    if(Double.IsNaN(oPrd.QtofPrice))
                    {
                        // If the PRD request was responded with an exception, throw an IDX_PRICE_REFDATA exception.
                        if(RqState.RpRcvd == oPrd.PRO_eRqState)
                        {
                            throw OMErrors.OMcreate(OMErrors.IDX_PRICE_REFDATA, this, "preparePrdDict");
                        }

                        // Collect this kind of Price Reference Data.
                        oPrdDict.Add(oPrd.Key, oPrd);
                    }
                }
            }
        }
        #endregion
    }
} // namespace com.prideren.rapi
