using com.prideren.zenberix;

namespace com.prideren.rapi
{
//----------------------------------------------------------------------
  internal interface IndicatorReplayCb
  {
    /// <summary>
    /// This callback is provided to the SubscribeIndicatorReplay() function
    /// in rapi::RApiPlus.
    /// </summary>
    void call( IndicatorReplayInfo oInfo );
  }
}
