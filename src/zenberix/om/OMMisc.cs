using System;
using System.Collections;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;

namespace com.prideren.zenberix.om
{
/// <summary>
/// Process-wide helpers: environment, network addresses, sequence numbers, component versions,
/// byte conversions and time formats.
/// </summary>
internal static class OMMisc
{
    private static long PRI_lSeqNum;
    private static readonly Hashtable PRI_oVersions = Hashtable.Synchronized(new Hashtable());

    public static string OMgetEnv(string sName)
    {
        return Environment.GetEnvironmentVariable(sName);
    }

    /// <summary>
    /// The physical address of every network interface that has one, as "XX-XX-XX-XX-XX-XX".
    /// </summary>
    public static IList OMgetMacAddrList()
    {
        IList oList = new ArrayList();
        foreach (NetworkInterface oIf in NetworkInterface.GetAllNetworkInterfaces())
        {
            byte[] aAddr = oIf.GetPhysicalAddress().GetAddressBytes();
            if (aAddr.Length > 0)
                oList.Add(BitConverter.ToString(aAddr));
        }
        return oList;
    }

    public static long OMnextSeqNum()
    {
        return Interlocked.Increment(ref PRI_lSeqNum);
    }

    /// <summary>
    /// Records the version of a component of the process, by component name.
    /// </summary>
    public static void OMappendVersion(string sComp, string sVersion)
    {
        PRI_oVersions[sComp] = sVersion;
    }

    /// <summary>
    /// Four bytes, most significant first.
    /// </summary>
    public static byte[] OMconvertIntToBytes(int iValue)
    {
        return new byte[] { (byte)(iValue >> 24), (byte)(iValue >> 16), (byte)(iValue >> 8), (byte)iValue };
    }

    /// <summary>
    /// One character for each byte, of the same value.
    /// </summary>
    public static string OMtoString(byte[] aBytes, int iOffset, int iLength)
    {
        return Encoding.Latin1.GetString(aBytes, iOffset, iLength);
    }

    /// <summary>
    /// Format 1 is the time of day ("HH:mm:ss.ffffff"), format 3 the date ("yyyy-MM-dd").
    /// </summary>
    public static string OMgetFmtTime(DateTime oTime, int iFormat)
    {
        switch (iFormat)
        {
            case 1: return oTime.ToString("HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
            case 3: return oTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            default: throw OMErrors.OMcreate(6, "com.prideren.zenberix.om.OMMisc", "OMgetFmtTime");
        }
    }
}

}
