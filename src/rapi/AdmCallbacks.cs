/*
 * Abstract base that callers subclass to receive alerts; each alert arrives as one AlertInfo
 * through the Alert override.
 */
namespace com.prideren.rapi
{
    public abstract class AdmCallbacks
    {
        //----------------------------------------------------------------------
        // construction
        protected AdmCallbacks() {}

        //----------------------------------------------------------------------
        // public API

        public abstract void Alert(AlertInfo oInfo);
    } // end of CLASS AdmCallbacks
}
