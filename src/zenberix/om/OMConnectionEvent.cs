namespace com.prideren.zenberix.om
{
/// <summary>
/// A connection status change: 2 opened, 3 closed, 4 broken.
/// </summary>
internal class OMConnectionEvent
{
    private readonly int PRI_iType;

    public OMConnectionEvent(int iType)
    {
        PRI_iType = iType;
    }

    public int getType()
    {
        return PRI_iType;
    }
}

}
