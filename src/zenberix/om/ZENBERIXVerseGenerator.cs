namespace com.prideren.zenberix.om
{
/// <summary>
/// Makes verses. The admin client settings are process-wide and are kept for the verses made
/// after they are set.
/// </summary>
internal static class ZENBERIXVerseGenerator
{
    private static string PRI_sAdminClnt;
    private static bool PRI_bOpenAdminClnt;
    private static bool PRI_bEncryptAdminClnt;

    public static void setAdminClnt(string sAdminSrvr)
    {
        PRI_sAdminClnt = sAdminSrvr;
    }

    public static void openAdminClnt(bool bOpen)
    {
        PRI_bOpenAdminClnt = bOpen;
    }

    public static void encryptAdminClnt(bool bEncrypt)
    {
        PRI_bEncryptAdminClnt = bEncrypt;
    }

    /// <summary>
    /// A new verse with its event loop running; OMshutdown stops it.
    /// </summary>
    public static ZENBERIXVerse create(string sName)
    {
        if (sName == null || sName.Length == 0)
            throw OMErrors.OMcreate(11, "com.prideren.zenberix.om.ZENBERIXVerseGenerator", "create");
        return new ZENBERIXVerse(sName);
    }
}

}
