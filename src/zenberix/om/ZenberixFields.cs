namespace com.prideren.zenberix.om
{
    /// <summary>
    /// Field ids the framework's watches key on: the user id, and the record type that every
    /// order report carries.
    /// </summary>
    internal static class ZenberixFields
    {
        internal const int ZENBERIX_FID_USER_ID = 31003;
        internal const int ZENBERIX_FID_REC_TYPE0 = 20001;
    }
}
