using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace com.prideren.zenberix.om
{
/// <summary>
/// A timeout queue. An Observable inserted with a delay is removed when the delay is over and
/// its observers are told, on the verse's loop, with the context given at insert time. An
/// object is in the queue at most once.
/// </summary>
internal class OMCallOut
{
    private readonly ZENBERIXVerse PRI_oVerse;
    private readonly Dictionary<Observable, (object oContext, long lId, long lDue, bool bAsync)> PRI_oEntries =
        new Dictionary<Observable, (object, long, long, bool)>();
    private bool PRI_bClosed;

    internal OMCallOut(ZENBERIXVerse oVerse)
    {
        PRI_oVerse = oVerse;
    }

    /// <summary>
    /// Queues oObs to expire after lMillis ms; with bAsync its observers are told on a pool
    /// thread instead of the loop. Error 8 if it is already queued, 11 if null or closed.
    /// </summary>
    public void OMinsert(Observable oObs, object oContext, bool bAsync, long lMillis)
    {
        lock (this)
        {
            if (oObs == null || PRI_bClosed)
                throw OMErrors.OMcreate(11, this, "OMinsert");
            if (PRI_oEntries.ContainsKey(oObs))
                throw OMErrors.OMcreate(8, this, "OMinsert");
            long[] alId = new long[1];
            alId[0] = PRI_oVerse.OMschedule(lMillis, () => expire(oObs, alId));
            PRI_oEntries[oObs] = (oContext, alId[0], Environment.TickCount64 + lMillis, bAsync);
        }
    }

    /// <summary>
    /// Takes oObs out of the queue. Error 7 if it is not queued (never inserted, or already
    /// expired), 11 if null.
    /// </summary>
    public void OMdelete(Observable oObs)
    {
        lock (this)
        {
            if (oObs == null)
                throw OMErrors.OMcreate(11, this, "OMdelete");
            if (!PRI_oEntries.ContainsKey(oObs))
                throw OMErrors.OMcreate(7, this, "OMdelete");
            PRI_oVerse.OMcancel(PRI_oEntries[oObs].lId);
            PRI_oEntries.Remove(oObs);
        }
    }

    /// <summary>
    /// Drops every entry and refuses further inserts.
    /// </summary>
    public void OMclose()
    {
        lock (this)
        {
            OMclear();
            PRI_bClosed = true;
        }
    }

    public void OMdump()
    {
        StringBuilder sb = new StringBuilder();
        OMdump(sb);
        Console.Out.Write(sb.ToString());
    }

    /// <summary>
    /// One line for each queued object: its type and hash code, its context and the ms left.
    /// </summary>
    public void OMdump(StringBuilder sb)
    {
        lock (this)
        {
            long lNow = Environment.TickCount64;
            sb.Append("Entries : ").Append(PRI_oEntries.Count).Append('\n');
            foreach (KeyValuePair<Observable, (object oContext, long lId, long lDue, bool bAsync)> oEntry in PRI_oEntries)
            {
                sb.Append(oEntry.Key.GetType().Name).Append(" (").Append(oEntry.Key.GetHashCode()).Append(") context ")
                  .Append(oEntry.Value.oContext).Append(" due in ").Append(Math.Max(oEntry.Value.lDue - lNow, 0)).Append(" ms")
                  .Append('\n');
            }
        }
    }

    internal void OMclear()
    {
        lock (this)
        {
            foreach ((object oContext, long lId, long lDue, bool bAsync) oEntry in PRI_oEntries.Values)
                PRI_oVerse.OMcancel(oEntry.lId);
            PRI_oEntries.Clear();
        }
    }

    /// <summary>
    /// Runs on the loop; the insert holds this object's lock until the id is set, so the id
    /// read here, under that lock, is the one the entry keeps.
    /// </summary>
    private void expire(Observable oObs, long[] alId)
    {
        (object oContext, long lId, long lDue, bool bAsync) oEntry;
        lock (this)
        {
            if (!PRI_oEntries.TryGetValue(oObs, out oEntry) || oEntry.lId != alId[0])
                return;
            PRI_oEntries.Remove(oObs);
        }
        if (oEntry.bAsync)
            ThreadPool.QueueUserWorkItem(oState => oObs.notifyObservers(oEntry.oContext));
        else
            oObs.notifyObservers(oEntry.oContext);
    }
}

}
