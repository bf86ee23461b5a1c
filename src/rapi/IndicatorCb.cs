using com.prideren.zenberix;

namespace com.prideren.rapi
{
//----------------------------------------------------------------------
  internal interface IndicatorCb
  {
    /// <summary>
    /// This callback is provided to the SubscribeIndicator() function
    /// in rapi::RApiPlus.
    /// </summary>
    void call( IndicatorInfo oInfo );
  }
}
