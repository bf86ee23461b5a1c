using System;
using com.prideren.zenberix.om;

namespace com.prideren.zenberix.omnechannel
{
/// <summary>
/// Makes channels. The settings are set one by one just before createZenberixChannel, which
/// uses them and resets them; they belong to the calling thread, so two threads making
/// channels at once do not mix their settings.
/// </summary>
internal static class ZenberixChannelGenerator
{
    [ThreadStatic] private static bool PRI_bSecure;
    [ThreadStatic] private static ZENBERIXVerse PRI_oVerse;
    [ThreadStatic] private static object PRI_oContext;
    [ThreadStatic] private static bool PRI_bQueued;
    [ThreadStatic] private static string PRI_sServiceCB;
    [ThreadStatic] private static string PRI_sFinishOpenCB;
    [ThreadStatic] private static string PRI_sStartCloseCB;
    [ThreadStatic] private static string PRI_sProxyAddr;
    [ThreadStatic] private static int? PRI_iFlowControl;
    [ThreadStatic] private static long PRI_lQueueThreshold;
    [ThreadStatic] private static int? PRI_iEncoding;
    [ThreadStatic] private static string PRI_sCertFile;

    public static void setSecure(bool bSecure)
    {
        PRI_bSecure = bSecure;
    }

    public static void setZenberixVerse(ZENBERIXVerse oVerse)
    {
        PRI_oVerse = oVerse;
    }

    public static void setContext(object oContext)
    {
        PRI_oContext = oContext;
    }

    public static void setQueued(bool bQueued)
    {
        PRI_bQueued = bQueued;
    }

    public static void setServiceCB(string sName)
    {
        PRI_sServiceCB = sName;
    }

    public static void setFinishOpenCB(string sName)
    {
        PRI_sFinishOpenCB = sName;
    }

    public static void setStartCloseCB(string sName)
    {
        PRI_sStartCloseCB = sName;
    }

    public static void setProxyAddr(string sProxyAddr)
    {
        PRI_sProxyAddr = sProxyAddr;
    }

    public static void setFlowControl(int iFlowControl)
    {
        PRI_iFlowControl = iFlowControl;
    }

    public static void setQueueThreshold(long lThreshold)
    {
        PRI_lQueueThreshold = lThreshold;
    }

    public static void setEncoding(int iEncoding)
    {
        PRI_iEncoding = iEncoding;
    }

    public static void setCertFile(string sCertFile)
    {
        PRI_sCertFile = sCertFile;
    }

    /// <summary>
    /// A channel named sName to the device list sDevice ("host:port[,host:port...]"), with the
    /// callbacks named in the settings found in the verse's callbacks encyclopaedia. Error 8 if
    /// the verse already has a channel of that name, 11 if no verse is set.
    /// </summary>
    public static ZenberixChannel createZenberixChannel(string sName, string sDevice)
    {
        try
        {
            ZENBERIXVerse oVerse = PRI_oVerse;
            if (oVerse == null || sName == null)
                throw OMErrors.OMcreate(11, "com.prideren.zenberix.omnechannel.ZenberixChannelGenerator", "createZenberixChannel");
            lock (oVerse)
            {
                if (oVerse.OMfetchObject(sName + ZenberixChannel.KEY_SUFFIX) != null)
                    throw OMErrors.OMcreate(8, "com.prideren.zenberix.omnechannel.ZenberixChannelGenerator", "createZenberixChannel");
                OMLexedEnc oEnc = (OMLexedEnc)oVerse.OMgetCallbackEnc(ZENBERIXVerse.CALLBACK_ENC);
                ZenberixChannel oChannel = new ZenberixChannel(sName, sDevice, oVerse, PRI_oContext,
                    (OMNmCallback)lookup(oEnc, PRI_sServiceCB), (OMOpenCloseCallback)lookup(oEnc, PRI_sFinishOpenCB),
                    (OMOpenCloseCallback)lookup(oEnc, PRI_sStartCloseCB), PRI_bSecure, PRI_sCertFile, PRI_sProxyAddr,
                    PRI_iEncoding ?? 1, PRI_bQueued, PRI_iFlowControl ?? ZenberixChannel.CHANNEL_FLOW_CONTROL_BLOCKING,
                    PRI_lQueueThreshold);
                oVerse.OMstoreObject(sName + ZenberixChannel.KEY_SUFFIX, oChannel);
                return oChannel;
            }
        }
        finally
        {
            PRI_bSecure = PRI_bQueued = false;
            PRI_oVerse = null;
            PRI_oContext = null;
            PRI_sServiceCB = PRI_sFinishOpenCB = PRI_sStartCloseCB = PRI_sProxyAddr = PRI_sCertFile = null;
            PRI_iFlowControl = PRI_iEncoding = null;
            PRI_lQueueThreshold = 0;
        }
    }

    /// <summary>
    /// The callback of that name, or null for no name; error 11 if the name is not known.
    /// </summary>
    private static object lookup(OMLexedEnc oEnc, string sName)
    {
        if (sName == null)
            return null;
        return oEnc.OMlookup(sName) ?? throw OMErrors.OMcreate(11, "com.prideren.zenberix.omnechannel.ZenberixChannelGenerator", "lookup");
    }
}

}
