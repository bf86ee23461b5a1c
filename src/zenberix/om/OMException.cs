using System;
using System.Collections.Generic;
using System.Text;

namespace com.prideren.zenberix.om
{
/// <summary>
/// A framework error: a stack of error codes, each with the object and method that raised it.
/// The first is the original cause, the last the most recent one appended on the way out.
/// </summary>
public class OMException : Exception
{
    private readonly List<int> PRI_oErrors = new List<int>();
    private readonly List<string> PRI_oPlaces = new List<string>();

    internal OMException(int iErr, object oSrc, string sMethod)
    {
        OMpush(iErr, oSrc, sMethod);
    }

    internal void OMpush(int iErr, object oSrc, string sMethod)
    {
        string sSrc = oSrc as string ?? (oSrc == null ? "" : oSrc.GetType().Name);
        PRI_oErrors.Add(iErr);
        PRI_oPlaces.Add(sSrc + "." + sMethod);
    }

    public int OMgetLastError()
    {
        return PRI_oErrors[PRI_oErrors.Count - 1];
    }

    public int OMgetFirstError()
    {
        return PRI_oErrors[0];
    }

    /// <summary>
    /// Every code of the stack, most recent first, e.g. "1011 (operation failed) at
    /// ZenberixStreamEngine.addClientPages; 8 (already present) at OMEnc.OMaddPageRef".
    /// </summary>
    public override string Message
    {
        get
        {
            StringBuilder sb = new StringBuilder();
            for (int i = PRI_oErrors.Count - 1; i >= 0; i--)
            {
                if (sb.Length > 0)
                    sb.Append("; ");
                sb.Append(PRI_oErrors[i]).Append(" (").Append(OMErrors.OMgetErrorDesc(PRI_oErrors[i]))
                  .Append(") at ").Append(PRI_oPlaces[i]);
            }
            return sb.ToString();
        }
    }
}

}
