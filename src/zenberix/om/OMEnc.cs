using System;
using System.Collections;
using System.Collections.Generic;

namespace com.prideren.zenberix.om
{
/// <summary>
/// An encyclopaedia: the packages (namespaces) its pages and callbacks live in, and the refs
/// it knows, each naming the page class that serves it.
/// </summary>
internal class OMEnc
{
    protected internal ZENBERIXVerse PRO_oVerse;
    protected internal string PRO_sName;
    protected internal IList PRO_oPackages = new ArrayList();
    protected internal Dictionary<string, (string sPage, string sHelp, int iLevel, bool bHidden)> PRO_oRefs =
        new Dictionary<string, (string, string, int, bool)>();

    public OMEnc(ZENBERIXVerse oVerse, string sName)
    {
        PRO_oVerse = oVerse;
        PRO_sName = sName;
    }

    public string OMgetName()
    {
        return PRO_sName;
    }

    /// <summary>
    /// Adds a package searched for page classes; error 8 if already added.
    /// </summary>
    public void OMaddPackage(string sPackage)
    {
        lock (this)
        {
            if (PRO_oPackages.Contains(sPackage))
                throw OMErrors.OMcreate(8, this, "OMaddPackage");
            PRO_oPackages.Add(sPackage);
        }
    }

    /// <summary>
    /// Adds a ref served by the page class of the same name.
    /// </summary>
    public void OMaddPageRef(string sRef)
    {
        OMaddPageRef(sRef, sRef, null, 0, false);
    }

    /// <summary>
    /// Adds a ref served by the page class sPage, with its help text, the access level needed
    /// to run it and whether it is left out of listings; error 8 if the ref is already known.
    /// </summary>
    public void OMaddPageRef(string sRef, string sPage, string sHelp, int iLevel, bool bHidden)
    {
        lock (this)
        {
            if (sRef == null || sPage == null)
                throw OMErrors.OMcreate(11, this, "OMaddPageRef");
            if (PRO_oRefs.ContainsKey(sRef))
                throw OMErrors.OMcreate(8, this, "OMaddPageRef");
            PRO_oRefs[sRef] = (sPage, sHelp, iLevel, bHidden);
        }
    }

    /// <summary>
    /// Forgets a ref; error 7 if it is not known.
    /// </summary>
    public void OMremovePageRef(string sRef)
    {
        lock (this)
        {
            if (sRef == null || !PRO_oRefs.Remove(sRef))
                throw OMErrors.OMcreate(7, this, "OMremovePageRef");
        }
    }

    /// <summary>
    /// The page class name of a ref, or null if the ref is not known.
    /// </summary>
    internal string OMgetPage(string sRef)
    {
        lock (this)
        {
            (string sPage, string sHelp, int iLevel, bool bHidden) oRef;
            return sRef != null && PRO_oRefs.TryGetValue(sRef, out oRef) ? oRef.sPage : null;
        }
    }
}

}
