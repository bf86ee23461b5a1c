using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace com.prideren.zenberix.om
{
/// <summary>
/// The process context of the framework: named objects, aliases, encyclopaedias, callout
/// queues, and one event-loop thread that runs, one at a time, every posted action and every
/// timer: callbacks, timeouts, channel timers, heartbeat checks and reconnects.
/// </summary>
internal class ZENBERIXVerse
{
    public const string PAGE_ENC = "pages_encyclopaedia";
    public const string CALLBACK_ENC = "callbacks_encyclopaedia";

    private readonly string PRI_sName;
    private readonly string PRI_sUniqueName;
    private readonly Hashtable PRI_oObjects = new Hashtable();
    private readonly ArrayList PRI_oAliases = new ArrayList();
    private readonly Dictionary<string, OMEnc> PRI_oEncs = new Dictionary<string, OMEnc>();
    private readonly Stack<OMCallOut> PRI_oCallOutPool = new Stack<OMCallOut>();
    private object PRI_oCaller;

    private readonly object PRI_oLoopLock = new object();
    private readonly Queue<Action> PRI_oPosted = new Queue<Action>();
    private readonly PriorityQueue<long, long> PRI_oTimerQueue = new PriorityQueue<long, long>();
    private readonly Dictionary<long, Action> PRI_oTimers = new Dictionary<long, Action>();
    private long PRI_lTimerId;
    private bool PRI_bShutdown;
    private readonly Thread PRI_oLoop;

    internal ZENBERIXVerse(string sName)
    {
        PRI_sName = sName;
        PRI_sUniqueName = sName + "-" + Environment.ProcessId + "-" + OMMisc.OMnextSeqNum();
        PRI_oLoop = new Thread(runLoop);
        PRI_oLoop.IsBackground = true;
        PRI_oLoop.Name = "ZENBERIXVerse " + sName;
        PRI_oLoop.Start();
    }

    /// <summary>
    /// A name no other verse of any process on this host has, fixed for the verse's life.
    /// </summary>
    public string OMgetUniqueName()
    {
        return PRI_sUniqueName;
    }

    public void OMaddAlias(string sAlias)
    {
        lock (this)
        {
            if (PRI_oAliases.Contains(sAlias))
                throw OMErrors.OMcreate(8, this, "OMaddAlias");
            PRI_oAliases.Add(sAlias);
        }
    }

    public object OMfetchObject(string sKey)
    {
        lock (this)
        {
            return PRI_oObjects[sKey];
        }
    }

    public void OMstoreObject(string sKey, object oObject)
    {
        lock (this)
        {
            PRI_oObjects[sKey] = oObject;
        }
    }

    public void OMremoveObject(string sKey)
    {
        lock (this)
        {
            PRI_oObjects.Remove(sKey);
        }
    }

    public void OMsetCaller(object oCaller)
    {
        PRI_oCaller = oCaller;
    }

    /// <summary>
    /// Registers an encyclopaedia under its name; error 8 if the name is taken.
    /// </summary>
    public void OMaddPageEnc(OMEnc oEnc)
    {
        lock (this)
        {
            if (PRI_oEncs.ContainsKey(oEnc.OMgetName()))
                throw OMErrors.OMcreate(8, this, "OMaddPageEnc");
            PRI_oEncs[oEnc.OMgetName()] = oEnc;
        }
    }

    /// <summary>
    /// The shared page encyclopaedia of that name, made on first use.
    /// </summary>
    public OMEnc OMgetPageEnc(string sName)
    {
        return getOrAddEnc(sName);
    }

    /// <summary>
    /// The shared callback encyclopaedia of that name, made on first use.
    /// </summary>
    public OMEnc OMgetCallbackEnc(string sName)
    {
        return getOrAddEnc(sName);
    }

    /// <summary>
    /// The encyclopaedia registered under that name, or null.
    /// </summary>
    internal OMEnc OMgetEnc(string sName)
    {
        lock (this)
        {
            OMEnc oEnc;
            return sName != null && PRI_oEncs.TryGetValue(sName, out oEnc) ? oEnc : null;
        }
    }

    public void OMremoveEnc(string sName)
    {
        lock (this)
        {
            PRI_oEncs.Remove(sName);
        }
    }

    /// <summary>
    /// A callout queue that runs its expiries on this verse's loop: a new one when bNew is set,
    /// otherwise one put back to the pool if there is one.
    /// </summary>
    public OMCallOut OMgetCallOut(bool bNew)
    {
        lock (this)
        {
            return !bNew && PRI_oCallOutPool.Count > 0 ? PRI_oCallOutPool.Pop() : new OMCallOut(this);
        }
    }

    /// <summary>
    /// Takes back a callout queue: its pending entries are dropped and it goes to the pool.
    /// </summary>
    public void OMputCallOut(OMCallOut oCallOut)
    {
        oCallOut.OMclear();
        lock (this)
        {
            PRI_oCallOutPool.Push(oCallOut);
        }
    }

    /// <summary>
    /// Stops the event loop; actions and timers not yet run are dropped.
    /// </summary>
    public void OMshutdown()
    {
        lock (PRI_oLoopLock)
        {
            PRI_bShutdown = true;
            PRI_oPosted.Clear();
            PRI_oTimers.Clear();
            Monitor.PulseAll(PRI_oLoopLock);
        }
        if (Thread.CurrentThread != PRI_oLoop)
            PRI_oLoop.Join();
    }

    /// <summary>
    /// Runs oAction on the loop thread, after the actions posted before it.
    /// </summary>
    internal void OMpost(Action oAction)
    {
        lock (PRI_oLoopLock)
        {
            if (PRI_bShutdown)
                return;
            PRI_oPosted.Enqueue(oAction);
            Monitor.PulseAll(PRI_oLoopLock);
        }
    }

    /// <summary>
    /// Runs oAction on the loop thread once lDelay ms have passed; returns an id for OMcancel.
    /// </summary>
    internal long OMschedule(long lDelay, Action oAction)
    {
        lock (PRI_oLoopLock)
        {
            long lId = ++PRI_lTimerId;
            if (PRI_bShutdown)
                return lId;
            PRI_oTimers[lId] = oAction;
            PRI_oTimerQueue.Enqueue(lId, Environment.TickCount64 + Math.Max(lDelay, 0));
            Monitor.PulseAll(PRI_oLoopLock);
            return lId;
        }
    }

    internal void OMcancel(long lId)
    {
        lock (PRI_oLoopLock)
        {
            PRI_oTimers.Remove(lId);
        }
    }

    /// <summary>
    /// Due timers go first, then posted actions; each runs outside the loop lock, and an
    /// exception from one is traced and does not stop the loop.
    /// </summary>
    private void runLoop()
    {
        while (true)
        {
            Action oAction = null;
            lock (PRI_oLoopLock)
            {
                while (oAction == null)
                {
                    if (PRI_bShutdown)
                        return;
                    long lWait = Timeout.Infinite;
                    long lId, lDue;
                    while (PRI_oTimerQueue.TryPeek(out lId, out lDue))
                    {
                        if (!PRI_oTimers.ContainsKey(lId))
                        {
                            PRI_oTimerQueue.Dequeue();
                            continue;
                        }
                        long lNow = Environment.TickCount64;
                        if (lDue <= lNow)
                        {
                            PRI_oTimerQueue.Dequeue();
                            oAction = PRI_oTimers[lId];
                            PRI_oTimers.Remove(lId);
                        }
                        else
                            lWait = Math.Min(lDue - lNow, int.MaxValue);
                        break;
                    }
                    if (oAction == null && PRI_oPosted.Count > 0)
                        oAction = PRI_oPosted.Dequeue();
                    if (oAction == null)
                        Monitor.Wait(PRI_oLoopLock, (int)lWait);
                }
            }
            try
            {
                oAction();
            }
            catch (Exception e)
            {
                Trace.TraceError("ZENBERIXVerse " + PRI_sName + " : " + e);
            }
        }
    }

    private OMEnc getOrAddEnc(string sName)
    {
        lock (this)
        {
            OMEnc oEnc;
            if (!PRI_oEncs.TryGetValue(sName, out oEnc))
                PRI_oEncs[sName] = oEnc = new OMLexedEnc(this, sName);
            return oEnc;
        }
    }
}

}
