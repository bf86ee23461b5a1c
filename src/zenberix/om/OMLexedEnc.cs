using System;
using System.Collections;

namespace com.prideren.zenberix.om
{
/// <summary>
/// An encyclopaedia that turns a ref into an object: the class named by the ref is looked up
/// in each package in turn, made once with its parameterless constructor and then cached.
/// </summary>
internal class OMLexedEnc : OMEnc
{
    protected internal Hashtable PRO_oCache = new Hashtable();

    public OMLexedEnc(ZENBERIXVerse oVerse, string sName)
        : base(oVerse, sName)
    {
    }

    /// <summary>
    /// The object serving sRef, or null when the ref is not known here; error 11 when it is
    /// known but no package holds its class.
    /// </summary>
    internal object OMlookup(string sRef)
    {
        lock (this)
        {
            string sPage = OMgetPage(sRef);
            if (sPage == null)
                return null;
            object oObject = getCachedObject(sPage);
            if (oObject != null)
                return oObject;
            foreach (string sPackage in PRO_oPackages)
            {
                try
                {
                    oObject = createInstance(sPackage, sPage);
                }
                catch (OMException e)
                {
                    if (e.OMgetLastError() != 11)
                        throw;
                    continue;
                }
                PRO_oCache[sPage] = oObject;
                return oObject;
            }
            throw OMErrors.OMcreate(11, this, "OMlookup");
        }
    }

    /// <summary>
    /// An instance of sPackage.sPage; error 11 if there is no such class.
    /// </summary>
    protected internal virtual object createInstance(string sPackage, string sPage)
    {
        Type oType = typeof(OMLexedEnc).Assembly.GetType(sPackage + "." + sPage);
        if (oType == null)
            throw OMErrors.OMcreate(11, this, "createInstance");
        return Activator.CreateInstance(oType);
    }

    protected internal virtual object getCachedObject(string sPage)
    {
        return PRO_oCache[sPage];
    }

    /// <summary>
    /// Empties the cache, so objects are made anew.
    /// </summary>
    protected internal virtual void initOMLexedEnc()
    {
        PRO_oCache.Clear();
    }
}

}
