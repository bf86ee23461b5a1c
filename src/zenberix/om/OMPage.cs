namespace com.prideren.zenberix.om
{
/// <summary>
/// A page: a named command a server can send to the process. It reads its parameters from the
/// request NM and appends its reply NMs to the write message.
/// </summary>
internal abstract class OMPage
{
    protected string PRO_sHelp;

    public abstract void OMrunPage(ZENBERIXVerse oVerse, string sDeviceName, OMNM oReadNM, OMMessage oWriteMsg, string sLang);

    /// <summary>
    /// The usage text of the page.
    /// </summary>
    protected void OMsetHelp(string sHelp)
    {
        PRO_sHelp = sHelp;
    }

    /// <summary>
    /// A required parameter; error 6 when the request does not carry it.
    /// </summary>
    public static string getParam(OMNM oNM, int iFld)
    {
        string sValue = oNM.OMgetDataString(iFld, 0);
        if (sValue == null)
            throw OMErrors.OMcreate(6, "com.prideren.zenberix.om.OMPage", "getParam");
        return sValue;
    }

    /// <summary>
    /// An optional parameter, "" when the request does not carry it.
    /// </summary>
    public static string getOptParam(OMNM oNM, int iFld)
    {
        return oNM.OMgetDataString(iFld, 0) ?? "";
    }
}

}
