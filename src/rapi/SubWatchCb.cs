/*
 * Routes market-data watch messages for a subscription to the engine's callbacks. protectedNotify
 * picks the message to use, either an update itself or the first message of the sync reply, and
 * passes it to extract once for each subscription flag set in the context. extract checks whether
 * the message carries that kind of data, builds the matching info object with the context's price
 * reference data and caller context, and invokes the engine callback. Per-kind received flags stop
 * a sync snapshot from repeating data already delivered, and a pending order-book watch holds back
 * quote callbacks until the book arrives.
 */
namespace com.prideren.rapi
{
    using com.prideren.zenberix.om;
    using com.prideren.zenberix.ose;

    internal class SubWatchCb : BaseWatchCb
    {
        public SubWatchCb(BaseConn oConn) : base(oConn)
        {
        }

        protected internal override void protectedNotify(OMNM oNM, int iType, WatchInfo oWatch, object oContext)
        {
            // A missing context, missing reference data or a NaN FtoqPrice each end the call with
            // no callback.
            if (null == oContext)
            {
                return;
            }
            // The cast is unconditional, so a context of another type throws InvalidCastException.
            SubWatchCtx oRqCtx = (SubWatchCtx)oContext;
            PriceRefData oPrd = oRqCtx.PRO_oPrd;
            OMNM oDataNM = null;

            SubscriptionFlags eFlag = SubscriptionFlags.None;

            if (null == oPrd)
            {
                return;
            }
            if (double.IsNaN(oPrd.FtoqPrice))
            {
                return;
            }

            // Updates carry the data in the notified message. Sync callbacks read the first
            // message of the first response of the watch's request, and an empty reply ends the
            // call. Any other callback type is ignored.
            if ((int)CallbackType.Update == iType)
            {
                oDataNM = oNM;
            }
            else if ((int)CallbackType.Sync == iType)
            {
                OMRequest oRq = oWatch.getRqObj();
                OMResponse oRp = oRq.OMgetRp(0);
                System.Collections.IList oRpMsgList = oRp.OMgetRpMsgs();

                int iCount = oRpMsgList.Count;
                if (iCount <= 0)
                {
                    return;
                }

                // Only the first message of the sync reply is used; later messages in the same
                // reply are not passed on.
                oDataNM = (OMNM)oRpMsgList[0];
            }
            else
            {
                return;
            }

            // Walk through every single-bit subscription flag in ascending order.
            for (int iBit = 1; iBit <= 8191; iBit *= 2)
            {
                // iBit doubles from 1 to 4096, giving thirteen single-bit values, since 8192
                // exceeds 8191. Flags are handled lowest bit first, so callbacks for one message
                // come in that order.
                eFlag = (SubscriptionFlags)iBit;
                if ((eFlag & oRqCtx.PRO_eFlags) != 0)
                {
                    // The same message goes to every set flag, so one update can produce callbacks
                    // under several subscriptions.
                    this.extract(oRqCtx, oDataNM, iType, eFlag);
                }
            }
        }

        /// <summary>
        /// Handles one flag for one message, and a message not of the flag's kind produces nothing.
        /// In a sync callback, a kind whose received flag is already set is skipped; update
        /// callbacks always deliver and then set the flag.
        /// </summary>
        protected internal void extract(SubWatchCtx oCtx, OMNM oNM, int iType, SubscriptionFlags eFlag)
        {
            switch (eFlag)
            {
                case SubscriptionFlags.Quotes:
                    {
                        // While an order-book watch is pending, only a message that OrderBookInfo
                        // accepts gets past this point.
                        if (oCtx.PRO_oGobWatch != null && !OrderBookInfo.isMatch(oNM, iType))
                        {
                            break; // Limit Order book flag is set. No quote callback until the order book image has come.
                        }
                        bool bFoundAsk = false;
                        bool bFoundBid = false;

                        // Ask and bid are checked independently, so one message can produce both
                        // callbacks.
                        if (AskInfo.isMatch(oNM, true /* bQ2 */))
                        {
                            // The ask is built with bQ2 true, the same setting used to match it.
                            AskInfo oInfo = new AskInfo(oNM, oCtx.PRO_oPrd, true /* bQ2 */);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeAskQuoteCb(oInfo);
                            bFoundAsk = true;
                        }
                        if (BidInfo.isMatch(oNM, true /* bQ2 */))
                        {
                            BidInfo oInfo = new BidInfo(oNM, oCtx.PRO_oPrd, true /* bQ2 */);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeBidQuoteCb(oInfo);
                            bFoundBid = true;
                        }

                        // right now, only the first EndQuote message is usable...
                        if (!bFoundAsk && !bFoundBid)
                        {
                            // Only a message with neither ask nor bid is tested, first for
                            // end-of-quote and then for order book.
                            if (EndQuoteInfo.isMatch(oNM))
                            {
                                EndQuoteInfo oInfo = new EndQuoteInfo(oNM);
                                oInfo.Context = oCtx.PRO_oUserCtx;
                                // The callback type is set to Update here even when the message
                                // came from a sync reply.
                                oInfo.CallbackType = CallbackType.Update;
                                PRO_oEngine.invokeEndQuoteCb(oInfo);
                            }
                            else if (OrderBookInfo.isMatch(oNM, iType))
                            {
                                // Order book info is filled by extract rather than by a
                                // constructor, and it takes its context from oCtx.Context.
                                OrderBookInfo oInfo = new OrderBookInfo();
                                oInfo.extract(oNM, oCtx.PRO_oPrd);
                                oInfo.CallbackType = CallbackType.Update;
                                oInfo.Context = oCtx.Context;
                                PRO_oEngine.invokeLimitOrderBookCb(oInfo);
                                // order book update callback invoked. remove watch.
                                if (oCtx.PRO_oGobWatch != null)
                                {
                                    // Removing the pending order-book watch and clearing the
                                    // reference lifts the gate above, so later quote messages flow
                                    // through.
                                    PRO_oConn.Ose.removeWatch(oCtx.PRO_oGobWatch);
                                    oCtx.PRO_oGobWatch = null;
                                }
                            }
                        }
                        break;
                    }
                case SubscriptionFlags.Prints:
                    {
                        // Prints matches and builds TradeInfo with false, PrintsCond with true,
                        // and the two invoke different engine callbacks.
                        if (TradeInfo.isMatch(oNM, false))
                        {
                            if (iType == (int)CallbackType.Sync && oCtx.PRO_bRcvdPrints)
                            {
                                break;
                            }
                            TradeInfo oInfo = new TradeInfo(oNM, oCtx.PRO_oPrd, false);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeTradePrintCb(oInfo);
                            // The received flag is set only after the callback returns, so an
                            // exception from the callback leaves it unset.
                            oCtx.PRO_bRcvdPrints = true;
                        }
                        break;
                    }
                case SubscriptionFlags.Best:
                    {
                        // Best quotes use the plain isMatch and pass false, unlike the Quotes case
                        // above.
                        if (AskInfo.isMatch(oNM))
                        {
                            if (iType == (int)CallbackType.Sync && oCtx.PRO_bRcvdBestAsk)
                            {
                                // This break leaves the whole case, so in a sync callback with the
                                // best ask already delivered, the bid check below is not reached.
                                break;
                            }
                            AskInfo oInfo = new AskInfo(oNM, oCtx.PRO_oPrd, false);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeBestAskQuoteCb(oInfo);
                            oCtx.PRO_bRcvdBestAsk = true;
                        }
                        if (BidInfo.isMatch(oNM))
                        {
                            if (iType == (int)CallbackType.Sync && oCtx.PRO_bRcvdBestBid)
                            {
                                break;
                            }
                            BidInfo oInfo = new BidInfo(oNM, oCtx.PRO_oPrd, false);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeBestBidQuoteCb(oInfo);
                            oCtx.PRO_bRcvdBestBid = true;
                        }
                        break;
                    }
                case SubscriptionFlags.Close:
                    {
                        // Each remaining kind follows the same pattern: in sync, skip if already
                        // received; otherwise build the info, attach the caller context and
                        // callback type, invoke the callback, and mark the kind as received.
                        if (ClosePriceInfo.isMatch(oNM))
                        {
                            if (iType == (int)CallbackType.Sync && oCtx.PRO_bRcvdClose)
                            {
                                break;
                            }
                            ClosePriceInfo oInfo = new ClosePriceInfo(oNM, oCtx.PRO_oPrd);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeClosePriceCb(oInfo);
                            oCtx.PRO_bRcvdClose = true;
                        }
                        break;
                    }
                case SubscriptionFlags.PrintsCond:
                    {
                        if (TradeInfo.isMatch(oNM, true /* bQ2 */))
                        {
                            if (iType == (int)CallbackType.Sync && oCtx.PRO_bRcvdPrintsCond)
                            {
                                break;
                            }
                            // PrintsCond keeps its own received flag, independent of the Prints
                            // flag.
                            TradeInfo oInfo = new TradeInfo(oNM, oCtx.PRO_oPrd, true);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeTradeConditionCb(oInfo);
                            oCtx.PRO_bRcvdPrintsCond = true;
                        }
                        break;
                    }
                case SubscriptionFlags.Settlement:
                    {
                        if (SettlementPriceInfo.isMatch(oNM))
                        {
                            if (iType == (int)CallbackType.Sync && oCtx.PRO_bRcvdSettlement)
                            {
                                break;
                            }
                            SettlementPriceInfo oInfo = new SettlementPriceInfo(oNM, oCtx.PRO_oPrd);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeSettlementPriceCb(oInfo);
                            oCtx.PRO_bRcvdSettlement = true;
                        }
                        break;
                    }
                case SubscriptionFlags.Open:
                    {
                        if (OpenPriceInfo.isMatch(oNM))
                        {
                            if (iType == (int)CallbackType.Sync && oCtx.PRO_bRcvdOpen)
                            {
                                break;
                            }
                            OpenPriceInfo oInfo = new OpenPriceInfo(oNM, oCtx.PRO_oPrd);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeOpenPriceCb(oInfo);
                            oCtx.PRO_bRcvdOpen = true;
                        }
                        break;
                    }
                case SubscriptionFlags.HighLow:
                    {
                        if (HighPriceInfo.isMatch(oNM))
                        {
                            if (iType == (int)CallbackType.Sync && oCtx.PRO_bRcvdHigh)
                            {
                                // As with Best, a break on the high check also skips the low
                                // check.
                                break;
                            }
                            HighPriceInfo oInfo = new HighPriceInfo(oNM, oCtx.PRO_oPrd);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeHighPriceCb(oInfo);
                            oCtx.PRO_bRcvdHigh = true;
                        }
                        if (LowPriceInfo.isMatch(oNM))
                        {
                            if (iType == (int)CallbackType.Sync && oCtx.PRO_bRcvdLow)
                            {
                                break;
                            }
                            LowPriceInfo oInfo = new LowPriceInfo(oNM, oCtx.PRO_oPrd);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeLowPriceCb(oInfo);
                            oCtx.PRO_bRcvdLow = true;
                        }
                        break;
                    }
                case SubscriptionFlags.MarketMode:
                    {
                        if (MarketModeInfo.isMatch(oNM))
                        {
                            if (iType == (int)CallbackType.Sync && oCtx.PRO_bRcvdMarketMode)
                            {
                                break;
                            }
                            MarketModeInfo oInfo = new MarketModeInfo(oNM, oCtx.PRO_oPrd);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeMarketModeCb(oInfo);
                            oCtx.PRO_bRcvdMarketMode = true;
                        }
                        break;
                    }
                case SubscriptionFlags.TradeVolume:
                    {
                        // Trade volume, open interest and the opening and closing indicators each
                        // keep a separate received flag, so skipping one kind in sync does not
                        // affect the others.
                        if (TradeVolumeInfo.isMatch(oNM))
                        {
                            if (iType == (int)CallbackType.Sync && oCtx.PRO_bRcvdTradeVolume)
                            {
                                break;
                            }
                            TradeVolumeInfo oInfo = new TradeVolumeInfo(oNM, oCtx.PRO_oPrd);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeTradeVolumeCb(oInfo);
                            oCtx.PRO_bRcvdTradeVolume = true;
                        }
                        break;
                    }
                case SubscriptionFlags.OpenInterest:
                    {
                        if (OpenInterestInfo.isMatch(oNM))
                        {
                            if (iType == (int)CallbackType.Sync && oCtx.PRO_bRcvdOpenInterest)
                            {
                                break;
                            }
                            OpenInterestInfo oInfo = new OpenInterestInfo(oNM, oCtx.PRO_oPrd);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeOpenInterestCb(oInfo);
                            oCtx.PRO_bRcvdOpenInterest = true;
                        }
                        break;
                    }
                case SubscriptionFlags.OpeningIndicator:
                    {
                        if (OpeningIndicatorInfo.isMatch(oNM))
                        {
                            if (iType == (int)CallbackType.Sync && oCtx.PRO_bRcvdOpeningIndicator)
                            {
                                break;
                            }
                            OpeningIndicatorInfo oInfo = new OpeningIndicatorInfo(oNM, oCtx.PRO_oPrd);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeOpeningIndicatorCb(oInfo);
                            oCtx.PRO_bRcvdOpeningIndicator = true;
                        }
                        break;
                    }
                case SubscriptionFlags.ClosingIndicator:
                    {
                        if (ClosingIndicatorInfo.isMatch(oNM))
                        {
                            if (iType == (int)CallbackType.Sync && oCtx.PRO_bRcvdClosingIndicator)
                            {
                                break;
                            }
                            ClosingIndicatorInfo oInfo = new ClosingIndicatorInfo(oNM, oCtx.PRO_oPrd);
                            oInfo.Context = oCtx.PRO_oUserCtx;
                            oInfo.CallbackType = (CallbackType)iType;
                            PRO_oEngine.invokeClosingIndicatorCb(oInfo);
                            oCtx.PRO_bRcvdClosingIndicator = true;
                        }
                        break;
                    }
                // Bits with no case here, including flags set in the context that this switch does
                // not list, are ignored.
                default:
                    {
                        break;
                    }
            }
        }
    }
} // namespace com.prideren.rapi
