using System.Collections;
using System.Text;
using com.prideren.zenberix.om;

namespace com.prideren.zenberix.ose
{
/// <summary>
/// A filter: key sets held in the engine's filter subscriptions, and the watches it is attached
/// to. An update that matches one of its key sets is not delivered to those watches.
/// </summary>
internal class FilterInfo
{
    protected internal OMSubscriptions PRO_oFilterSubs;
    protected internal IList PRO_oKeysList = new ArrayList();
    protected internal IList PRO_oWatchList = new ArrayList();
    protected internal int PRO_iAssocWatches;

    public FilterInfo(OMSubscriptions oFilterSubs)
    {
        if (oFilterSubs == null)
            throw OMErrors.OMcreate(11, this, "FilterInfo");
        PRO_oFilterSubs = oFilterSubs;
    }

    /// <summary>
    /// Takes this filter out of the filter subscriptions, dropping key sets no other filter
    /// holds.
    /// </summary>
    public void delete()
    {
        lock (PRO_oFilterSubs)
        {
            foreach (OMField[] aFlds in PRO_oKeysList)
            {
                IList oList = (IList)PRO_oFilterSubs.OMfind(aFlds);
                if (oList == null)
                    continue;
                oList.Remove(this);
                if (oList.Count == 0)
                    PRO_oFilterSubs.OMremove(aFlds);
            }
            PRO_oKeysList.Clear();
        }
    }

    public void OMdump(StringBuilder sb)
    {
        sb.Append("Filter (").Append(GetHashCode()).Append(")\n");
        sb.Append("Watches : ").Append(PRO_iAssocWatches).Append('\n');
        foreach (OMField[] aFlds in PRO_oKeysList)
            sb.Append("   Keys : [").Append(string.Join<OMField>(", ", aFlds)).Append("]\n");
    }
}

}
