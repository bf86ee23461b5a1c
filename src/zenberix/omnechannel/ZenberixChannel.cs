using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using com.prideren.zenberix.om;

namespace com.prideren.zenberix.omnechannel
{
/// <summary>
/// One client connection to a device list ("host:port[,host:port...]", tried in order), over
/// TLS when secure and through an HTTP CONNECT proxy when one is given. A reader thread decodes
/// the frames and posts each message to the verse's loop, where a page request is run as a
/// page and anything else goes to the service callback. Callers send directly, one frame at a
/// time under a write lock. After a break the channel reconnects by itself until it is closed.
/// </summary>
/// Connection events, callbacks, timers, the heartbeat check and the reconnect schedule all run
/// on the verse's loop.
internal class ZenberixChannel
{
    public const int CHANNEL_FLOW_CONTROL_MEMORY_BACK_PRESSURE = 1;
    public const int CHANNEL_FLOW_CONTROL_BLOCKING = 2;

    /// <summary>
    /// Status values; CONNECTED, CLOSED and BROKEN are also the connection event types.
    /// </summary>
    public const int NOT_OPENED = 0;
    public const int OPENING = 1;
    public const int CONNECTED = 2;
    public const int CLOSED = 3;
    public const int BROKEN = 4;

    /// <summary>
    /// Suffix of the key the channel is stored under in its verse.
    /// </summary>
    internal const string KEY_SUFFIX = ":ZenberixChannel";
    private const string PING = "ping";

    private readonly string PRI_sName;
    private readonly List<string> PRI_oDevices = new List<string>();
    private readonly ZENBERIXVerse PRI_oVerse;
    private readonly object PRI_oContext;
    private readonly OMNmCallback PRI_oServiceCB;
    private readonly OMOpenCloseCallback PRI_oFinishOpenCB;
    private readonly OMOpenCloseCallback PRI_oStartCloseCB;
    private readonly bool PRI_bSecure;
    private readonly X509Certificate2 PRI_oTrustCert;
    private readonly string PRI_sProxyAddr;
    private readonly Encoding PRI_oEncoding;
    private readonly bool PRI_bQueued;
    private readonly int PRI_iFlowControl;
    private readonly long PRI_lQueueThreshold;

    private readonly object PRI_oLock = new object();
    private readonly object PRI_oWriteLock = new object();
    private int PRI_iStatus = NOT_OPENED;
    private bool PRI_bCleaned;
    // Raised by every break, close and clean: work started for an older value is dropped.
    private int PRI_iGeneration;
    private int PRI_iDevice;
    private string PRI_sDevice;
    private TcpClient PRI_oClient;
    private Stream PRI_oStream;
    private Thread PRI_oIoThread;
    private readonly Queue<byte[]> PRI_oQueue = new Queue<byte[]>();
    private string PRI_sEncName;
    private OMConnectionListener PRI_oConnListener;
    private HeartbeatListener PRI_oHeartbeatListener;
    private long PRI_lHeartbeat;
    private long PRI_lHeartbeatTimer;
    private long PRI_lLastRcvd;
    private bool PRI_bQuietTold;
    private int PRI_iInitRecoverFreq = 100;
    private int PRI_iRecoverFreq = 5000;
    private long PRI_lRecoverTimer;
    private readonly Dictionary<string, (OMTimerCallback oCb, long lFreq, object oContext, long lId, bool bEvent, bool bAsync)> PRI_oTimers =
        new Dictionary<string, (OMTimerCallback, long, object, long, bool, bool)>();
    private int PRI_iTimerSeq;

    internal ZenberixChannel(string sName, string sDevice, ZENBERIXVerse oVerse, object oContext, OMNmCallback oServiceCB,
                             OMOpenCloseCallback oFinishOpenCB, OMOpenCloseCallback oStartCloseCB, bool bSecure, string sCertFile,
                             string sProxyAddr, int iEncoding, bool bQueued, int iFlowControl, long lQueueThreshold)
    {
        foreach (string sDev in (sDevice ?? "").Split(','))
        {
            if (sDev.Trim().Length > 0)
                addDevice(sDev.Trim());
        }
        if (PRI_oDevices.Count == 0)
            throw OMErrors.OMcreate(11, this, "ZenberixChannel");
        if (!string.IsNullOrEmpty(sProxyAddr))
            parseAddr(sProxyAddr);
        PRI_oEncoding = OMNM.OMgetEncoding(iEncoding);
        if (bSecure && !string.IsNullOrEmpty(sCertFile))
        {
            try
            {
                PRI_oTrustCert = X509CertificateLoader.LoadCertificateFromFile(sCertFile);
            }
            catch (Exception)
            {
                throw OMErrors.OMcreate(6, this, "ZenberixChannel");
            }
        }
        PRI_sName = sName;
        PRI_sDevice = PRI_oDevices[0];
        PRI_oVerse = oVerse;
        PRI_oContext = oContext;
        PRI_oServiceCB = oServiceCB;
        PRI_oFinishOpenCB = oFinishOpenCB;
        PRI_oStartCloseCB = oStartCloseCB;
        PRI_bSecure = bSecure;
        PRI_sProxyAddr = sProxyAddr;
        PRI_bQueued = bQueued;
        PRI_iFlowControl = iFlowControl;
        PRI_lQueueThreshold = lQueueThreshold;
    }

    public int getStatus()
    {
        lock (PRI_oLock)
        {
            return PRI_iStatus;
        }
    }

    /// <summary>
    /// Frames kept to be written when the channel opens (a queued channel keeps what it is
    /// given while not connected).
    /// </summary>
    public int getPendingOutput()
    {
        lock (PRI_oLock)
        {
            return PRI_oQueue.Count;
        }
    }

    /// <summary>
    /// Starts connecting. Error 11 once cleaned, 8 if already open or opening.
    /// </summary>
    public void openChannel()
    {
        int iGen;
        lock (PRI_oLock)
        {
            if (PRI_bCleaned)
                throw OMErrors.OMcreate(11, this, "openChannel");
            if (PRI_iStatus != NOT_OPENED && PRI_iStatus != CLOSED)
                throw OMErrors.OMcreate(8, this, "openChannel");
            PRI_iStatus = OPENING;
            iGen = ++PRI_iGeneration;
        }
        startAttempt(iGen, true);
    }

    /// <summary>
    /// Runs the start-close callback, closes the connection (or stops reconnecting), waits for
    /// the reader to end and tells the listener (event 3). Error 11 once cleaned, 8 if not open.
    /// </summary>
    public void closeChannel()
    {
        lock (PRI_oLock)
        {
            if (PRI_bCleaned)
                throw OMErrors.OMcreate(11, this, "closeChannel");
            if (PRI_iStatus == NOT_OPENED || PRI_iStatus == CLOSED)
                throw OMErrors.OMcreate(8, this, "closeChannel");
        }
        if (PRI_oStartCloseCB != null)
        {
            try
            {
                PRI_oStartCloseCB.OMcall(PRI_sDevice, PRI_oContext);
            }
            catch (Exception e)
            {
                Trace.TraceError("ZenberixChannel " + PRI_sName + " start-close callback : " + e);
            }
        }
        shut(false);
        PRI_oVerse.OMpost(() => fireEvent(CLOSED));
    }

    /// <summary>
    /// Closes without callbacks or events and drops the timers and the heartbeat; the channel
    /// cannot be opened again. Error 8 on a second call.
    /// </summary>
    public void clean()
    {
        lock (PRI_oLock)
        {
            if (PRI_bCleaned)
                throw OMErrors.OMcreate(8, this, "clean");
            PRI_bCleaned = true;
        }
        shut(true);
        lock (PRI_oVerse)
        {
            if (PRI_oVerse.OMfetchObject(PRI_sName + KEY_SUFFIX) == this)
                PRI_oVerse.OMremoveObject(PRI_sName + KEY_SUFFIX);
        }
    }

    public void sendMsg(OMNM oNM)
    {
        send(oNM.OMencode(PRI_oEncoding));
    }

    public void sendRawMsg(OMMessage oMsg)
    {
        send(oMsg.OMencode(PRI_oEncoding));
    }

    public void setConnectionListener(OMConnectionListener oListener)
    {
        PRI_oConnListener = oListener;
    }

    public void setHeartbeatListener(HeartbeatListener oListener)
    {
        PRI_oHeartbeatListener = oListener;
    }

    /// <summary>
    /// Names the encyclopaedia (in the verse) whose pages this channel serves first.
    /// </summary>
    public void setEnc(string sEncName)
    {
        PRI_sEncName = sEncName;
    }

    /// <summary>
    /// Delay in ms before the first reconnect after a break.
    /// </summary>
    public void setInitRecoverFreq(int iMillis)
    {
        if (iMillis < 0)
            throw OMErrors.OMcreate(6, this, "setInitRecoverFreq");
        PRI_iInitRecoverFreq = iMillis;
    }

    /// <summary>
    /// Delay in ms between later reconnects.
    /// </summary>
    public void setRecoverFreq(int iMillis)
    {
        if (iMillis <= 0)
            throw OMErrors.OMcreate(6, this, "setRecoverFreq");
        PRI_iRecoverFreq = iMillis;
    }

    /// <summary>
    /// Every lInterval ms: when connected and nothing has come for lInterval ms a ping is sent,
    /// and once nothing has come for twice that long the heartbeat listener is told, once for
    /// each quiet spell.
    /// </summary>
    public void enableHeartbeat(long lInterval)
    {
        if (lInterval <= 0)
            throw OMErrors.OMcreate(6, this, "enableHeartbeat");
        lock (PRI_oLock)
        {
            if (PRI_bCleaned)
                throw OMErrors.OMcreate(11, this, "enableHeartbeat");
            PRI_oVerse.OMcancel(PRI_lHeartbeatTimer);
            PRI_lHeartbeat = lInterval;
            PRI_lHeartbeatTimer = PRI_oVerse.OMschedule(lInterval, heartbeat);
        }
    }

    public void disableHeartbeat()
    {
        lock (PRI_oLock)
        {
            PRI_oVerse.OMcancel(PRI_lHeartbeatTimer);
            PRI_lHeartbeat = 0;
        }
    }

    /// <summary>
    /// A stopped periodic timer that calls oCallback every lFreq ms once started; returns its
    /// name.
    /// </summary>
    public string addTimer(OMTimerCallback oCallback, long lFreq, object oContext)
    {
        if (lFreq <= 0)
            throw OMErrors.OMcreate(6, this, "addTimer");
        return newTimer("timer", oCallback, lFreq, oContext, false, false);
    }

    public void startTimer(string sName)
    {
        lock (PRI_oLock)
        {
            var oTimer = getTimer(sName, "startTimer");
            if (oTimer.lId != 0)
                throw OMErrors.OMcreate(8, this, "startTimer");
            oTimer.lId = scheduleTimer(sName, oTimer.lFreq);
            PRI_oTimers[sName] = oTimer;
        }
    }

    public void stopTimer(string sName)
    {
        lock (PRI_oLock)
        {
            var oTimer = getTimer(sName, "stopTimer");
            if (oTimer.lId == 0)
                throw OMErrors.OMcreate(8, this, "stopTimer");
            PRI_oVerse.OMcancel(oTimer.lId);
            oTimer.lId = 0;
            PRI_oTimers[sName] = oTimer;
        }
    }

    /// <summary>
    /// Changes a timer's frequency; a running timer next fires lFreq ms from now.
    /// </summary>
    public void setTimerFreq(string sName, long lFreq)
    {
        if (lFreq <= 0)
            throw OMErrors.OMcreate(6, this, "setTimerFreq");
        lock (PRI_oLock)
        {
            var oTimer = getTimer(sName, "setTimerFreq");
            oTimer.lFreq = lFreq;
            if (oTimer.lId != 0)
            {
                PRI_oVerse.OMcancel(oTimer.lId);
                oTimer.lId = scheduleTimer(sName, lFreq);
            }
            PRI_oTimers[sName] = oTimer;
        }
    }

    public void removeTimer(string sName)
    {
        lock (PRI_oLock)
        {
            PRI_oVerse.OMcancel(getTimer(sName, "removeTimer").lId);
            PRI_oTimers.Remove(sName);
        }
    }

    public string postEvent(OMTimerCallback oCallback, long lDelay, object oContext)
    {
        return postEvent(oCallback, lDelay, false, oContext);
    }

    /// <summary>
    /// Calls oCallback once after lDelay ms, on the loop, or on a pool thread when bAsync is
    /// set; returns the event's name.
    /// </summary>
    public string postEvent(OMTimerCallback oCallback, long lDelay, bool bAsync, object oContext)
    {
        if (lDelay < 0)
            throw OMErrors.OMcreate(6, this, "postEvent");
        string sName = newTimer("event", oCallback, lDelay, oContext, true, bAsync);
        lock (PRI_oLock)
        {
            var oTimer = PRI_oTimers[sName];
            oTimer.lId = scheduleTimer(sName, lDelay);
            PRI_oTimers[sName] = oTimer;
        }
        return sName;
    }

    public void cancelEvent(string sName)
    {
        removeTimer(sName);
    }

    public void addDevice(string sDevice)
    {
        parseAddr(sDevice);
        lock (PRI_oLock)
        {
            if (PRI_oDevices.Contains(sDevice))
                throw OMErrors.OMcreate(8, this, "addDevice");
            PRI_oDevices.Add(sDevice);
        }
    }

    /// <summary>
    /// Error 7 if the device is not in the list, 9 if it is the only one.
    /// </summary>
    public void removeDevice(string sDevice)
    {
        lock (PRI_oLock)
        {
            int iIdx = PRI_oDevices.IndexOf(sDevice);
            if (iIdx < 0)
                throw OMErrors.OMcreate(7, this, "removeDevice");
            if (PRI_oDevices.Count == 1)
                throw OMErrors.OMcreate(9, this, "removeDevice");
            PRI_oDevices.RemoveAt(iIdx);
            PRI_iDevice %= PRI_oDevices.Count;
        }
    }

    /// <summary>
    /// Makes sPage a page this channel serves.
    /// </summary>
    public void addAdminPage(string sPage)
    {
        ownEnc().OMaddPageRef(sPage);
    }

    /// <summary>
    /// Requests for sOrigPage are served by the page sNewPage from now on.
    /// </summary>
    public void replaceAdminPage(string sOrigPage, string sNewPage)
    {
        OMEnc oEnc = ownEnc();
        oEnc.OMremovePageRef(sOrigPage);
        oEnc.OMaddPageRef(sOrigPage, sNewPage, null, 0, false);
    }

    private OMEnc ownEnc()
    {
        OMEnc oEnc = PRI_oVerse.OMgetEnc(PRI_sEncName);
        if (oEnc == null)
            throw OMErrors.OMcreate(11, this, "ownEnc");
        return oEnc;
    }

    private void startAttempt(int iGen, bool bFirst)
    {
        Thread oThread = new Thread(() => runIo(iGen, bFirst));
        oThread.IsBackground = true;
        oThread.Name = "ZenberixChannel " + PRI_sName;
        lock (PRI_oLock)
        {
            if (iGen != PRI_iGeneration)
                return;
            PRI_oIoThread = oThread;
        }
        oThread.Start();
    }

    /// <summary>
    /// One connection attempt, then, once connected, the read loop. A failed attempt schedules
    /// the next: after the initial recover delay if it was the first, else after the recover
    /// delay.
    /// </summary>
    private void runIo(int iGen, bool bFirst)
    {
        Stream oStream = connect(iGen);
        if (oStream == null)
        {
            lock (PRI_oLock)
            {
                if (iGen == PRI_iGeneration)
                    PRI_lRecoverTimer = PRI_oVerse.OMschedule(bFirst ? PRI_iInitRecoverFreq : PRI_iRecoverFreq, () => startAttempt(iGen, false));
            }
            return;
        }
        PRI_oVerse.OMpost(() => opened(iGen));
        try
        {
            OMNM oNM;
            while ((oNM = OMNM.OMread(oStream, PRI_oEncoding)) != null)
            {
                lock (PRI_oLock)
                {
                    PRI_lLastRcvd = Environment.TickCount64;
                    PRI_bQuietTold = false;
                }
                if (oNM.OMgetCount() == 1 && oNM.OMgetFieldId(0) == 0 && oNM.OMgetData(0) == PING)
                    continue;
                OMNM oRead = oNM;
                PRI_oVerse.OMpost(() => dispatch(oRead));
            }
        }
        catch (Exception)
        {
        }
        broken(iGen);
    }

    /// <summary>
    /// Tries each device once, from the current one on; the stream of the first that connects,
    /// or null.
    /// </summary>
    private Stream connect(int iGen)
    {
        int iFirst, iCount;
        lock (PRI_oLock)
        {
            iFirst = PRI_iDevice;
            iCount = PRI_oDevices.Count;
        }
        for (int i = 0; i < iCount; i++)
        {
            TcpClient oClient = new TcpClient();
            string sDevice;
            lock (PRI_oLock)
            {
                if (iGen != PRI_iGeneration)
                {
                    oClient.Dispose();
                    return null;
                }
                sDevice = PRI_oDevices[(iFirst + i) % PRI_oDevices.Count];
                PRI_oClient = oClient;
            }
            try
            {
                Stream oStream = open(oClient, sDevice);
                lock (PRI_oLock)
                {
                    if (iGen != PRI_iGeneration)
                    {
                        oStream.Dispose();
                        return null;
                    }
                    PRI_oStream = oStream;
                    PRI_sDevice = sDevice;
                    PRI_iDevice = PRI_oDevices.IndexOf(sDevice);
                    PRI_lLastRcvd = Environment.TickCount64;
                    return oStream;
                }
            }
            catch (Exception)
            {
                oClient.Dispose();
            }
        }
        return null;
    }

    private Stream open(TcpClient oClient, string sDevice)
    {
        (string sHost, int iPort) = parseAddr(sDevice);
        bool bProxy = !string.IsNullOrEmpty(PRI_sProxyAddr);
        (string sConnHost, int iConnPort) = bProxy ? parseAddr(PRI_sProxyAddr) : (sHost, iPort);
        oClient.Connect(sConnHost, iConnPort);
        oClient.NoDelay = true;
        Stream oStream = oClient.GetStream();
        if (bProxy)
            tunnel(oStream, sDevice);
        if (PRI_bSecure)
        {
            SslStream oSsl = new SslStream(oStream, false, validate);
            oSsl.AuthenticateAsClient(sHost);
            oStream = oSsl;
        }
        return oStream;
    }

    /// <summary>
    /// Asks the proxy for a tunnel to sDevice and reads its reply header; anything but status
    /// 200 fails the attempt.
    /// </summary>
    private static void tunnel(Stream oStream, string sDevice)
    {
        oStream.Write(Encoding.ASCII.GetBytes("CONNECT " + sDevice + " HTTP/1.1\r\nHost: " + sDevice + "\r\n\r\n"));
        StringBuilder sb = new StringBuilder();
        while (sb.Length < 4 || sb.ToString(sb.Length - 4, 4) != "\r\n\r\n")
        {
            int iByte = oStream.ReadByte();
            if (iByte < 0 || sb.Length > 8192)
                throw new IOException("proxy refused the tunnel");
            sb.Append((char)iByte);
        }
        string[] asStatus = sb.ToString().Split('\r')[0].Split(' ');
        if (asStatus.Length < 2 || asStatus[1] != "200")
            throw new IOException("proxy refused the tunnel");
    }

    /// <summary>
    /// With a certificate file, the server's certificate must be for the host and chain up to
    /// the file's certificate; without one, the system's validation decides.
    /// </summary>
    private bool validate(object oSender, X509Certificate oCert, X509Chain oChain, SslPolicyErrors eErrors)
    {
        if (PRI_oTrustCert == null)
            return eErrors == SslPolicyErrors.None;
        if (oCert == null || (eErrors & SslPolicyErrors.RemoteCertificateNameMismatch) != 0)
            return false;
        using (X509Chain oCustom = new X509Chain())
        {
            oCustom.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
            oCustom.ChainPolicy.CustomTrustStore.Add(PRI_oTrustCert);
            oCustom.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            return oCustom.Build(oCert as X509Certificate2 ?? X509CertificateLoader.LoadCertificate(oCert.GetRawCertData()));
        }
    }

    /// <summary>
    /// On the loop, once connected: the channel counts as connected, frames kept while it was
    /// not are written, the finish-open callback runs and then the listener is told (event 2).
    /// </summary>
    private void opened(int iGen)
    {
        byte[][] aQueued;
        lock (PRI_oLock)
        {
            if (iGen != PRI_iGeneration)
                return;
            PRI_iStatus = CONNECTED;
            PRI_bQuietTold = false;
            aQueued = PRI_oQueue.ToArray();
            PRI_oQueue.Clear();
        }
        try
        {
            foreach (byte[] aFrame in aQueued)
                send(aFrame);
            if (PRI_oFinishOpenCB != null)
                PRI_oFinishOpenCB.OMcall(PRI_sDevice, PRI_oContext);
        }
        catch (Exception e)
        {
            Trace.TraceError("ZenberixChannel " + PRI_sName + " open : " + e);
        }
        fireEvent(CONNECTED);
    }

    /// <summary>
    /// After the end of the stream or an I/O error on the connection of generation iGen: the
    /// channel counts as broken, the listener is told (event 4) and a reconnect to the next
    /// device is scheduled after the initial recover delay.
    /// </summary>
    private void broken(int iGen)
    {
        Stream oStream;
        TcpClient oClient;
        lock (PRI_oLock)
        {
            if (iGen != PRI_iGeneration || PRI_bCleaned)
                return;
            int iNewGen = ++PRI_iGeneration;
            PRI_iStatus = BROKEN;
            oStream = PRI_oStream;
            oClient = PRI_oClient;
            PRI_oStream = null;
            PRI_oClient = null;
            PRI_iDevice = (PRI_iDevice + 1) % PRI_oDevices.Count;
            PRI_lRecoverTimer = PRI_oVerse.OMschedule(PRI_iInitRecoverFreq, () => startAttempt(iNewGen, false));
        }
        closeQuietly(oStream, oClient);
        PRI_oVerse.OMpost(() => fireEvent(BROKEN));
    }

    /// <summary>
    /// Stops the connection or the reconnecting, and waits for the reader to end; bClean also
    /// drops the timers, the heartbeat and the kept frames.
    /// </summary>
    private void shut(bool bClean)
    {
        Stream oStream;
        TcpClient oClient;
        Thread oIoThread;
        lock (PRI_oLock)
        {
            PRI_iGeneration++;
            PRI_iStatus = CLOSED;
            oStream = PRI_oStream;
            oClient = PRI_oClient;
            oIoThread = PRI_oIoThread;
            PRI_oStream = null;
            PRI_oClient = null;
            PRI_oIoThread = null;
            PRI_oVerse.OMcancel(PRI_lRecoverTimer);
            if (bClean)
            {
                PRI_oVerse.OMcancel(PRI_lHeartbeatTimer);
                PRI_lHeartbeat = 0;
                foreach (var oTimer in PRI_oTimers.Values)
                    PRI_oVerse.OMcancel(oTimer.lId);
                PRI_oTimers.Clear();
                PRI_oQueue.Clear();
            }
        }
        closeQuietly(oStream, oClient);
        if (oIoThread != null && oIoThread != Thread.CurrentThread)
            oIoThread.Join(10000);
    }

    private static void closeQuietly(Stream oStream, TcpClient oClient)
    {
        try
        {
            if (oStream != null)
                oStream.Dispose();
            if (oClient != null)
                oClient.Dispose();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Writes one or more frames; error 11 when not connected, unless the channel is queued,
    /// which keeps them to write when it opens. A failed write breaks the connection.
    /// </summary>
    private void send(byte[] aFrames)
    {
        Stream oStream;
        int iGen;
        lock (PRI_oLock)
        {
            if (PRI_iStatus != CONNECTED)
            {
                if (!PRI_bQueued || PRI_bCleaned)
                    throw OMErrors.OMcreate(11, this, "send");
                PRI_oQueue.Enqueue(aFrames);
                return;
            }
            oStream = PRI_oStream;
            iGen = PRI_iGeneration;
        }
        try
        {
            lock (PRI_oWriteLock)
            {
                oStream.Write(aFrames);
                oStream.Flush();
            }
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
        {
            broken(iGen);
            throw OMErrors.OMcreate(11, this, "send");
        }
    }

    /// <summary>
    /// On the loop: a message naming a page known to this channel's encyclopaedia or to the
    /// verse's pages encyclopaedia is run as that page; anything else goes to the service
    /// callback.
    /// </summary>
    private void dispatch(OMNM oNM)
    {
        string sName = oNM.OMgetDataString(0, 0);
        // Only a message with a name (field 0) can be a page request.
        if (sName != null)
        {
            foreach (string sEnc in new string[] { PRI_sEncName, ZENBERIXVerse.PAGE_ENC })
            {
                OMLexedEnc oEnc = PRI_oVerse.OMgetEnc(sEnc) as OMLexedEnc;
                if (oEnc != null && oEnc.OMgetPage(sName) != null)
                {
                    runPage(oEnc, sName, oNM);
                    return;
                }
            }
        }
        if (PRI_oServiceCB != null)
            PRI_oServiceCB.OMcall(PRI_sDevice, oNM, PRI_oContext);
    }

    /// <summary>
    /// Runs a page and sends its output, each NM with the request's index (32760), then a
    /// final NM with the index and the code (32766): 0, or the page's last error.
    /// </summary>
    private void runPage(OMLexedEnc oEnc, string sRef, OMNM oReadNM)
    {
        int iCount = oReadNM.OMgetFieldCount(OMRequest.INDEX_FIELD);
        string sIdx = iCount > 0 ? oReadNM.OMgetDataString(OMRequest.INDEX_FIELD, iCount - 1) : null;
        OMMessage oWriteMsg = new OMMessage();
        int iCode = 0;
        try
        {
            OMPage oPage = oEnc.OMlookup(sRef) as OMPage;
            if (oPage == null)
                throw OMErrors.OMcreate(6, this, "runPage");
            oPage.OMrunPage(PRI_oVerse, PRI_sDevice, oReadNM, oWriteMsg, "en");
        }
        catch (OMException e)
        {
            iCode = e.OMgetLastError();
        }
        catch (Exception e)
        {
            Trace.TraceError("ZenberixChannel " + PRI_sName + " page " + sRef + " : " + e);
            iCode = 1;
        }
        OMNM oFinal = new OMNM();
        oWriteMsg.OMaddNM(oFinal);
        foreach (OMNM oNM in oWriteMsg.OMgetNMs())
        {
            if (sIdx != null)
                oNM.OMaddData(OMRequest.INDEX_FIELD, sIdx);
        }
        oFinal.OMaddData(OMRequest.RP_CODE_FIELD, iCode.ToString(CultureInfo.InvariantCulture));
        try
        {
            sendRawMsg(oWriteMsg);
        }
        catch (OMException)
        {
        }
    }

    private void fireEvent(int iType)
    {
        OMConnectionListener oListener = PRI_oConnListener;
        if (oListener != null)
            oListener.statusChange(new OMConnectionEvent(iType));
    }

    /// <summary>
    /// The heartbeat check, on the loop every heartbeat interval.
    /// </summary>
    private void heartbeat()
    {
        long lQuiet;
        bool bTell;
        lock (PRI_oLock)
        {
            if (PRI_lHeartbeat == 0)
                return;
            PRI_lHeartbeatTimer = PRI_oVerse.OMschedule(PRI_lHeartbeat, heartbeat);
            if (PRI_iStatus != CONNECTED)
                return;
            lQuiet = Environment.TickCount64 - PRI_lLastRcvd;
            if (lQuiet < PRI_lHeartbeat)
                return;
            bTell = lQuiet >= 2 * PRI_lHeartbeat && !PRI_bQuietTold;
            if (bTell)
                PRI_bQuietTold = true;
        }
        OMNM oPing = new OMNM();
        oPing.OMaddData(0, PING);
        try
        {
            sendMsg(oPing);
        }
        catch (OMException)
        {
        }
        HeartbeatListener oListener = PRI_oHeartbeatListener;
        if (bTell && oListener != null)
            oListener.quietChannel(lQuiet, this, PRI_oContext);
    }

    private string newTimer(string sKind, OMTimerCallback oCallback, long lFreq, object oContext, bool bEvent, bool bAsync)
    {
        if (oCallback == null)
            throw OMErrors.OMcreate(11, this, "newTimer");
        lock (PRI_oLock)
        {
            if (PRI_bCleaned)
                throw OMErrors.OMcreate(11, this, "newTimer");
            string sName = PRI_sName + "_" + sKind + "_" + (++PRI_iTimerSeq);
            PRI_oTimers[sName] = (oCallback, lFreq, oContext, 0, bEvent, bAsync);
            return sName;
        }
    }

    /// <summary>
    /// Error 7 if there is no timer of that name. The caller holds PRI_oLock.
    /// </summary>
    private (OMTimerCallback oCb, long lFreq, object oContext, long lId, bool bEvent, bool bAsync) getTimer(string sName, string sMethod)
    {
        (OMTimerCallback oCb, long lFreq, object oContext, long lId, bool bEvent, bool bAsync) oTimer;
        if (sName == null || !PRI_oTimers.TryGetValue(sName, out oTimer))
            throw OMErrors.OMcreate(7, this, sMethod);
        return oTimer;
    }

    /// <summary>
    /// The caller holds PRI_oLock, which fireTimer takes before it reads the id, so the id is
    /// set and stored before it is read.
    /// </summary>
    private long scheduleTimer(string sName, long lDelay)
    {
        long[] alId = new long[1];
        alId[0] = PRI_oVerse.OMschedule(lDelay, () => fireTimer(sName, alId));
        return alId[0];
    }

    private void fireTimer(string sName, long[] alId)
    {
        (OMTimerCallback oCb, long lFreq, object oContext, long lId, bool bEvent, bool bAsync) oTimer;
        lock (PRI_oLock)
        {
            if (!PRI_oTimers.TryGetValue(sName, out oTimer) || oTimer.lId != alId[0])
                return;
            if (oTimer.bEvent)
                PRI_oTimers.Remove(sName);
            else
            {
                oTimer.lId = scheduleTimer(sName, oTimer.lFreq);
                PRI_oTimers[sName] = oTimer;
            }
        }
        if (oTimer.bAsync)
            ThreadPool.QueueUserWorkItem(oState => oTimer.oCb.OMcall(PRI_sDevice, oTimer.oContext));
        else
            oTimer.oCb.OMcall(PRI_sDevice, oTimer.oContext);
    }

    /// <summary>
    /// "host:port"; error 6 for anything else.
    /// </summary>
    private (string sHost, int iPort) parseAddr(string sAddr)
    {
        int iColon = sAddr == null ? -1 : sAddr.LastIndexOf(':');
        int iPort;
        if (iColon <= 0 || !int.TryParse(sAddr.Substring(iColon + 1), NumberStyles.None, CultureInfo.InvariantCulture, out iPort) ||
            iPort < 1 || iPort > 65535)
            throw OMErrors.OMcreate(6, this, "parseAddr");
        return (sAddr.Substring(0, iColon), iPort);
    }
}

}
