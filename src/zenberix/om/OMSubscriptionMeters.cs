namespace com.prideren.zenberix.om
{
/// <summary>
/// Counters of an OMSubscriptions: key sets added and removed, match calls, and match calls
/// that found at least one key set (good) or none (bad).
/// </summary>
internal class OMSubscriptionMeters
{
    protected internal long PRO_lAdditions;
    protected internal long PRO_lRemovals;
    protected internal long PRO_lMatches;
    protected internal long PRO_lGoodMatches;
    protected internal long PRO_lBadMatches;

    public long OMgetAdditions()
    {
        return PRO_lAdditions;
    }

    public long OMgetRemovals()
    {
        return PRO_lRemovals;
    }

    public long OMgetMatches()
    {
        return PRO_lMatches;
    }

    public long OMgetGoodMatches()
    {
        return PRO_lGoodMatches;
    }

    public long OMgetBadMatches()
    {
        return PRO_lBadMatches;
    }
}

}
