/*
 * Keeps the state of one market data subscription: the price reference data it targets, its
 * subscription flags, a caller-supplied context object, two watch handles and one flag per data
 * field marking whether that field has been received. The public properties give read-only access,
 * with exchange and symbol read through the stored price reference data.
 */
using System;


namespace com.prideren.rapi
{
  //----------------------------------------------------------------------
  internal class SubWatchCtx
  {
    //--------------------------------------------------------------
    // PROTECTED
    //--------------------------------------------------------------
    // Public properties
    public string Exchange { get { return PRO_oPrd.Exchange; } }
    /// <summary>
    /// Like Exchange, this reads through the stored price reference data, so a null one passed to
    /// the constructor makes this getter throw.
    /// </summary>
    public string Symbol { get { return PRO_oPrd.Symbol; } }
    public SubscriptionFlags Flags { get { return PRO_eFlags; } }
    public object Context { get { return PRO_oUserCtx; } }

    // Protected members
    protected internal PriceRefData PRO_oPrd;
    protected internal SubscriptionFlags PRO_eFlags;
    protected internal object PRO_oUserCtx;
    protected internal com.prideren.zenberix.ose.WatchInfo PRO_oWatch;
    protected internal com.prideren.zenberix.ose.WatchInfo PRO_oGobWatch;
    /// <summary>
    /// These received flags start false because the constructor never sets them.
    /// </summary>
    protected internal bool PRO_bRcvdPrints;
    protected internal bool PRO_bRcvdBestAsk;
    protected internal bool PRO_bRcvdBestBid;
    protected internal bool PRO_bRcvdClose;
    protected internal bool PRO_bRcvdPrintsCond;
    protected internal bool PRO_bRcvdSettlement;
    protected internal bool PRO_bRcvdOpen;
    protected internal bool PRO_bRcvdMarketMode;
    protected internal bool PRO_bRcvdHigh;
    protected internal bool PRO_bRcvdLow;
    protected internal bool PRO_bRcvdTradeVolume;
    protected internal bool PRO_bRcvdClosingIndicator;
    protected internal bool PRO_bRcvdOpeningIndicator;
    protected internal bool PRO_bRcvdOpenInterest;

    //--------------------------------------------------------------
    // PRIVATE
    //--------------------------------------------------------------
    protected internal SubWatchCtx( PriceRefData oPrd, SubscriptionFlags eFlags, object oUserCtx )
    {
      // Only these three values are set here; both watch handles start as null.
      PRO_oPrd = oPrd;
      PRO_eFlags = eFlags;
      PRO_oUserCtx = oUserCtx;
    }

  } // End SubWatchCtx class
} // End namespace com.prideren.rapi
