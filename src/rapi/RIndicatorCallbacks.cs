namespace com.prideren.rapi
{
    /// <summary>
    /// Receives what an indicator session delivers; subclasses must implement Alert and override
    /// the others they want.
    /// </summary>
    public abstract class RIndicatorCallbacks
    {
        //----------------------------------------------------------------------
        // construction
        protected RIndicatorCallbacks() {}

        //----------------------------------------------------------------------
        // public API

        public abstract void Alert(AlertInfo oInfo);

        /// <summary>
        /// One indicator value: a history row or a live update.
        /// </summary>
        public virtual void Indicator(IndicatorInfo oInfo) {}

        /// <summary>
        /// The end of an indicator history request.
        /// </summary>
        public virtual void IndicatorReplay(IndicatorReplayInfo oInfo) {}

        public virtual void IndicatorList(IndicatorListInfo oInfo) {}
    } // end of CLASS RIndicatorCallbacks
}
