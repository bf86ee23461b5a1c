using System;
using System.Collections.Generic;

namespace com.prideren.zenberix.om
{
/// <summary>
/// An object that tells its observers when it has been marked changed; a callout expiry calls
/// notifyObservers with the context given at insert time.
/// </summary>
internal class Observable
{
    private readonly List<Observer> PRI_oObservers = new List<Observer>();
    private bool PRI_bChanged;

    public void addObserver(Observer oObserver)
    {
        lock (PRI_oObservers)
        {
            if (oObserver != null && !PRI_oObservers.Contains(oObserver))
                PRI_oObservers.Add(oObserver);
        }
    }

    public void deleteObserver(Observer oObserver)
    {
        lock (PRI_oObservers)
        {
            PRI_oObservers.Remove(oObserver);
        }
    }

    protected void setChanged()
    {
        lock (PRI_oObservers)
        {
            PRI_bChanged = true;
        }
    }

    /// <summary>
    /// Calls update(this, oArg) on every observer if the object was marked changed, and clears
    /// the mark first, so one change is told once.
    /// </summary>
    internal void notifyObservers(Object oArg)
    {
        Observer[] aObservers;
        lock (PRI_oObservers)
        {
            if (!PRI_bChanged)
                return;
            PRI_bChanged = false;
            aObservers = PRI_oObservers.ToArray();
        }
        foreach (Observer oObserver in aObservers)
            oObserver.update(this, oArg);
    }
}

}
