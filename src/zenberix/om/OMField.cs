using System;

namespace com.prideren.zenberix.om
{
/// <summary>
/// One element of a subscription key set: a field id with a value to equal, or, with no value,
/// a field that only has to be present. Two OMFields with the same id and value are equal.
/// </summary>
internal class OMField : IComparable<OMField>
{
    private readonly int PRI_iFld;
    private readonly string PRI_sData;

    public OMField(int iFld)
        : this(iFld, null)
    {
    }

    public OMField(int iFld, string sData)
    {
        PRI_iFld = iFld;
        PRI_sData = sData;
    }

    internal int OMgetFieldId()
    {
        return PRI_iFld;
    }

    /// <summary>
    /// The value to equal, or null for a presence-only field.
    /// </summary>
    internal string OMgetData()
    {
        return PRI_sData;
    }

    /// <summary>
    /// True if some occurrence of the field in oNM equals the value, or, for a presence-only
    /// field, if the field occurs at all.
    /// </summary>
    internal bool OMmatches(OMNM oNM)
    {
        for (int i = 0, j = oNM.OMgetCount(); i < j; i++)
        {
            if (oNM.OMgetFieldId(i) == PRI_iFld && (PRI_sData == null || PRI_sData == oNM.OMgetData(i)))
                return true;
        }
        return false;
    }

    public int CompareTo(OMField oOther)
    {
        int iCmp = PRI_iFld.CompareTo(oOther.PRI_iFld);
        return iCmp != 0 ? iCmp : string.CompareOrdinal(PRI_sData, oOther.PRI_sData);
    }

    public override bool Equals(object oObj)
    {
        OMField oOther = oObj as OMField;
        return oOther != null && oOther.PRI_iFld == PRI_iFld && oOther.PRI_sData == PRI_sData;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(PRI_iFld, PRI_sData);
    }

    public override string ToString()
    {
        return PRI_sData == null ? PRI_iFld + "=*" : PRI_iFld + "=" + PRI_sData;
    }
}

}
