namespace com.prideren.zenberix.om
{
    /// <summary>
    /// Field ids of the order release messages. MessageType is the request name field; the
    /// others keep the numbers the login and order messages use for the same data, or get
    /// their own.
    /// </summary>
    internal static class OMTags
    {
        internal const int MessageType = 0;
        internal const int AppName = 30002;
        internal const int ApiName = 30007;
        internal const int AppVersion = 31804;
        internal const int ApiVersion = 31805;
        internal const int RqStatus = 32764;
        internal const int ClientOrderID = 10300;
        internal const int Price = 10306;
        internal const int DurationType = 12005;
        internal const int W2EntryType = 54710;
        internal const int HostName = 62001;
        internal const int GroupByTag_0 = 62002;
    }
}
