using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace com.prideren.zenberix.om
{
/// <summary>
/// Maps key sets (arrays of OMField, compared as sets by value) to data, and finds the data of
/// every key set a message matches. Every method locks this object.
/// </summary>
internal class OMSubscriptions
{
    private readonly Dictionary<string, (OMField[] aFlds, object oData)> PRI_oEntries =
        new Dictionary<string, (OMField[], object)>();
    private readonly OMSubscriptionMeters PRI_oMeters = new OMSubscriptionMeters();

    public OMSubscriptions()
    {
    }

    /// <summary>
    /// Stores oData under the key set, replacing what was stored under an equal set.
    /// </summary>
    public void OMadd(OMField[] aFlds, object oData)
    {
        lock (this)
        {
            PRI_oEntries[keyOf(aFlds)] = ((OMField[])aFlds.Clone(), oData);
            PRI_oMeters.PRO_lAdditions++;
        }
    }

    /// <summary>
    /// The data stored under an equal key set, or null.
    /// </summary>
    public object OMfind(OMField[] aFlds)
    {
        lock (this)
        {
            (OMField[] aFlds, object oData) oEntry;
            return PRI_oEntries.TryGetValue(keyOf(aFlds), out oEntry) ? oEntry.oData : null;
        }
    }

    public void OMremove(OMField[] aFlds)
    {
        lock (this)
        {
            if (PRI_oEntries.Remove(keyOf(aFlds)))
                PRI_oMeters.PRO_lRemovals++;
        }
    }

    /// <summary>
    /// The data of every key set whose fields all match oNM.
    /// </summary>
    public IList OMmatch(OMNM oNM)
    {
        lock (this)
        {
            IList oList = new ArrayList();
            foreach ((OMField[] aFlds, object oData) oEntry in PRI_oEntries.Values)
            {
                if (Array.TrueForAll(oEntry.aFlds, oFld => oFld.OMmatches(oNM)))
                    oList.Add(oEntry.oData);
            }
            PRI_oMeters.PRO_lMatches++;
            if (oList.Count > 0)
                PRI_oMeters.PRO_lGoodMatches++;
            else
                PRI_oMeters.PRO_lBadMatches++;
            return oList;
        }
    }

    public OMSubscriptionMeters OMgetMeters()
    {
        return PRI_oMeters;
    }

    /// <summary>
    /// Writes each key set and its data to the console.
    /// </summary>
    public void OMdump()
    {
        lock (this)
        {
            foreach ((OMField[] aFlds, object oData) oEntry in PRI_oEntries.Values)
                Console.Out.WriteLine("[" + string.Join<OMField>(", ", oEntry.aFlds) + "] -> " + oEntry.oData);
        }
    }

    /// <summary>
    /// The same text for key sets equal as sets, whatever their order: each field sorted, with
    /// the value's length so that no two sets share a text.
    /// </summary>
    internal static string keyOf(OMField[] aFlds)
    {
        OMField[] aSorted = (OMField[])aFlds.Clone();
        Array.Sort(aSorted);
        StringBuilder sb = new StringBuilder();
        foreach (OMField oFld in aSorted)
        {
            sb.Append(oFld.OMgetFieldId());
            string sData = oFld.OMgetData();
            if (sData == null)
                sb.Append('*');
            else
                sb.Append('=').Append(sData.Length).Append(':').Append(sData);
            sb.Append(';');
        }
        return sb.ToString();
    }
}

}
