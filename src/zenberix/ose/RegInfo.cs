using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{
/// <summary>
/// A service the engine registers with the server: its name, the page that serves it and the
/// registration rule (sent in field 10025).
/// </summary>
internal class RegInfo
{
    public const int REGISTER = 1;

    protected internal string PRO_sSrvc;
    protected internal string PRO_sPage;
    protected internal int PRO_iRule;

    /// <summary>
    /// Error 11 for a missing service or page name, 6 for a negative rule.
    /// </summary>
    public RegInfo(string sSrvc, string sPage, int iRule)
    {
        if (string.IsNullOrEmpty(sSrvc) || string.IsNullOrEmpty(sPage))
            throw OMErrors.OMcreate(11, this, "RegInfo");
        if (iRule < 0)
            throw OMErrors.OMcreate(6, this, "RegInfo");
        PRO_sSrvc = sSrvc;
        PRO_sPage = sPage;
        PRO_iRule = iRule;
    }

    public string getSrvc()
    {
        return PRO_sSrvc;
    }

    public int getRule()
    {
        return PRO_iRule;
    }
}

}
