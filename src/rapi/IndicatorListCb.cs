using com.prideren.zenberix;

namespace com.prideren.rapi
{
//----------------------------------------------------------------------
  internal interface IndicatorListCb
  {
    /// <summary>
    /// This callback is provided to the SubscribeIndicatorList() function
    /// in rapi::RApiPlus.
    /// </summary>
    void call( IndicatorListInfo oInfo );
  }
}
