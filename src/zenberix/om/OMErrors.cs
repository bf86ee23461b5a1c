namespace com.prideren.zenberix.om
{
/// <summary>
/// Builds OMExceptions and names the error codes. A named code has the value its callers use
/// as a literal elsewhere for the same case.
/// </summary>
internal static class OMErrors
{
    public const int OM_SUCCESS = 0;
    public const int OM_NOERROR = 0;
    public const int PARAM_ERROR_ID = 6;
    public const int OM_USAGE = 6;
    public const int ALREADY_SUBSCRIBED_ERROR_ID = 8;
    public const int ENGINE_NOT_STARTED_ERROR_ID = 11;
    public const int OM_ILLEGAL_INVOCATION = 11;
    public const int OM_NULL_PTR = 11;
    public const int OM_LOGON_WAIT = 12;
    public const int OM_UNEXPECTED_FIELD_TYPE = 13;
    public const int IDX_PRICE_REFDATA = 23;

    public static OMException OMcreate(int iErr, object oSrc, string sMethod)
    {
        return new OMException(iErr, oSrc, sMethod);
    }

    /// <summary>
    /// Pushes iErr on e, so it becomes e's last error, and returns e.
    /// </summary>
    public static OMException OMappend(OMException e, int iErr, object oSrc, string sMethod)
    {
        e.OMpush(iErr, oSrc, sMethod);
        return e;
    }

    public static string OMgetErrorDesc(int iErr)
    {
        switch (iErr)
        {
            case 0: return "success";
            case 1: return "unexpected system error";
            case 6: return "invalid parameter or usage";
            case 7: return "not found";
            case 8: return "already present";
            case 9: return "in use";
            case 10: return "operation already in progress";
            case 11: return "not available";
            case OM_LOGON_WAIT: return "logon or trading not yet enabled";
            case OM_UNEXPECTED_FIELD_TYPE: return "unexpected field type";
            case 17: return "required data missing";
            case IDX_PRICE_REFDATA: return "price reference data not yet received";
            case 31: return "invalid data";
            case 1011: return "operation failed";
            default: return "error " + iErr;
        }
    }
}

}
