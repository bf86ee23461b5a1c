using System.Text;
using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{
/// <summary>
/// The syntax of an image request: its name (field 0) and the ids of its key fields.
/// </summary>
internal class RqInfo
{
    /// <summary>
    /// Top of the framework's reserved field ids.
    /// </summary>
    public const int MNM_RSVD_MAX = 32767;

    /// <summary>
    /// Field ids the framework itself uses: request name, hot spare group, request index,
    /// row code and reply code.
    /// </summary>
    protected internal static int[] PRO_aiRsvd = { 0, 32756, OMRequest.INDEX_FIELD, 32764, OMRequest.RP_CODE_FIELD };

    protected internal int[] PRO_aiKeys;
    protected internal string PRO_sRqName;

    public RqInfo(int[] aiKeys, string sRqName)
    {
        if (aiKeys == null || sRqName == null)
            throw OMErrors.OMcreate(11, this, "RqInfo");
        PRO_aiKeys = (int[])aiKeys.Clone();
        PRO_sRqName = sRqName;
    }

    public int[] getKeys()
    {
        return PRO_aiKeys;
    }

    public void OMdump(StringBuilder sb)
    {
        sb.Append("Request : ").Append(PRO_sRqName).Append('\n');
        sb.Append("   Keys : ").Append(string.Join(" ", PRO_aiKeys)).Append('\n');
    }
}

}
