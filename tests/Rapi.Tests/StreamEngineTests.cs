using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using com.prideren.zenberix.om;
using com.prideren.zenberix.omnechannel;
using com.prideren.zenberix.ose;
using Xunit;
using static Rapi.Tests.LoopbackPeer;
using static Rapi.Tests.StandIn;

namespace Rapi.Tests
{
    /// <summary>
    /// A real ZenberixStreamEngine on its own verse against a loopback peer.
    /// </summary>
    public class StreamEngineTests
    {
        [Fact]
        public void RequestRowsAndFinalReachTheRqCb()
        {
            using (Session s = new Session())
            {
                // The peer sees the request carrying its id in field 32760; the replies below echo
                // that id so the engine can route them back to this request.
                OMRequest oRq = s.Engine.addRq(Nm(0, "list_accounts", 31003, "u1"), s.Rec, "ctx");
                OMNM oSent = s.Peer.Next("list_accounts");
                string sIdx = oSent.OMgetDataString(32760, 0);
                Assert.Equal(oRq.OMgetId(), sIdx);
                Assert.Equal("u1", oSent.OMgetDataString(31003, 0));

                // Two rows and one message carrying 32766 are sent. Only that last message reaches
                // the callback, while both rows are stored on the request's first reply, in
                // arrival order.
                s.Peer.Send(Nm(32760, sIdx, 54008, "A1"), Nm(32760, sIdx, 54008, "A2"), Nm(32760, sIdx, 32766, "0"));
                var oReply = Take(s.Rec.Replies);
                Assert.Same(oRq, oReply.oRq);
                Assert.Equal("0", oReply.oNM.OMgetDataString(32766, 0));
                Assert.Equal("ctx", oReply.oContext);
                Assert.Equal(new[] { "A1", "A2" }, oRq.OMgetRp(0).OMgetRpMsgs().Cast<OMNM>().Select(n => n.OMgetDataString(54008, 0)));
                // Three messages produced exactly one notify call.
                Assert.Empty(s.Rec.Replies);
            }
        }

        [Fact]
        public void KeyedWatchGetsItsImageThenOnlyMatchingUpdates()
        {
            using (Session s = new Session())
            {
                // Keys 10100 and 10101 are the fields a watch matches on, and "md_image" is the
                // request sent to fetch its image.
                RqInfo oInfo = s.Engine.addRqInfo(new[] { 10100, 10101 }, "md_image");
                WatchInfo oWatch = s.Engine.addWatch(oInfo, new[] { "ES", "CME" }, WatchCb.IMAGE_AND_UPDATES, s.Rec, "w", false, true);
                OMNM oSub = s.Peer.Next("subscribe");
                // The subscribe message carries the watch's values in the key fields, in the order
                // the keys were given.
                Assert.Equal(new[] { "ES", "CME" }, new[] { oSub.OMgetDataString(10100, 0), oSub.OMgetDataString(10101, 0) });
                string sIdx = s.Peer.Next("md_image").OMgetDataString(32760, 0);

                s.Peer.Send(Nm(32760, sIdx, 300, "row"), Nm(32760, sIdx, 32766, "0", 301, "image"));
                var oImage = Take(s.Rec.Watch);
                // The image callback gets the message that carried 32766, not the row, and the row
                // is kept on the watch's request object.
                Assert.Equal((ZenberixStreamEngine.IMAGE_CB, "image", "w"), (oImage.iType, oImage.oNM.OMgetDataString(301, 0), oImage.oContext));
                Assert.Single(oWatch.getRqObj().OMgetRp(0).OMgetRpMsgs());

                // The first update differs in 10100 and must be dropped. The second lists its key
                // fields in the other order yet still matches, so field order in an update does
                // not matter.
                s.Peer.Send(Nm(10100, "NQ", 10101, "CME", 302, "other"), Nm(10101, "CME", 10100, "ES", 302, "mine"));
                var oUpdate = Take(s.Rec.Watch);
                Assert.Equal((ZenberixStreamEngine.UPDATE_CB, "mine"), (oUpdate.iType, oUpdate.oNM.OMgetDataString(302, 0)));
            }
        }

        [Fact]
        public void WatchesAddedBeforeStartAreSentOnEveryOpen()
        {
            using (Session s = new Session(bStart: false))
            {
                ZenberixChannel oChannel = s.Engine.getZenberixChannel();
                oChannel.setInitRecoverFreq(50);
                oChannel.setRecoverFreq(100);
                RqInfo oInfo = s.Engine.addRqInfo(new[] { 31003 }, "login");
                s.Engine.addWatch(oInfo, new[] { "u1" }, WatchCb.IMAGE_ONLY, s.Rec, null, false, true);
                // A second watch, made from bare keys and values, has an empty string as a value;
                // the subscribe checks below expect it sent as "".
                s.Engine.addWatch(new[] { 31003, 54342 }, new[] { "u1", "" }, s.Rec, null, false, 0L, true, false, true);
                s.Engine.start();

                // Three opens: the first from start, the second after the peer drops the socket,
                // the third after an explicit close and reopen. Each must resend both watches and
                // deliver a fresh image.
                for (int i = 0; i < 3; i++)
                {
                    Assert.Equal(2, Take(s.Rec.Events));
                    Assert.Equal("", s.Peer.Next("subscribe").OMgetDataString(54342, 0));
                    string sIdx = s.Peer.Next("login").OMgetDataString(32760, 0);
                    s.Peer.Send(Nm(32760, sIdx, 32766, "0"));
                    Assert.Equal(ZenberixStreamEngine.IMAGE_CB, Take(s.Rec.Watch).iType);
                    if (i == 0)
                    {
                        s.Peer.Drop();
                        // A dropped socket reports event type 4, and the engine reopens on its
                        // own.
                        Assert.Equal(4, Take(s.Rec.Events));
                    }
                    else if (i == 1)
                    {
                        oChannel.closeChannel();
                        // closeChannel reports event type 3 and leaves the channel CLOSED until
                        // openChannel is called.
                        Assert.Equal(3, Take(s.Rec.Events));
                        Assert.Equal(ZenberixChannel.CLOSED, oChannel.getStatus());
                        oChannel.openChannel();
                    }
                }
                // After the third open an update matching the second watch, including its empty
                // value, still arrives as UPDATE_CB.
                s.Peer.Send(Nm(31003, "u1", 54342, ""));
                Assert.Equal(ZenberixStreamEngine.UPDATE_CB, Take(s.Rec.Watch).iType);
            }
        }

        [Fact]
        public void EngineNameStaysTheFirstEngines()
        {
            using (Session s = new Session())
            {
                // Same verse, same name "eng", same address as the Session's engine.
                Func<ZenberixStreamEngine> oSameName = () => new ZenberixStreamEngine(s.Verse, "eng", false, null, null, "127.0.0.1:" + s.Peer.Port,
                                                                                    false, ZenberixChannel.CHANNEL_FLOW_CONTROL_BLOCKING, 1, 0L);
                Assert.Equal(8, Assert.Throws<OMException>(oSameName).OMgetLastError());
                // Failing a second time with the same error 8 shows the first failure left no
                // partial registration behind.
                Assert.Equal(8, Assert.Throws<OMException>(oSameName).OMgetLastError());
                // The verse still maps "eng:ZenberixStreamEngine" to the first engine.
                Assert.Same(s.Engine, s.Verse.OMfetchObject("eng:ZenberixStreamEngine"));
            }
        }

        [Fact]
        public void AllWatchCallsSkipWatchesAlreadySoAndFindersSearchAgain()
        {
            using (Session s = new Session())
            {
                WatchInfo oFirst = s.Engine.addWatch(new[] { 10100 }, new[] { "ES" }, s.Rec, null, false, 0L, true, false, false);
                WatchInfo oSecond = s.Engine.addWatch(new[] { 10100 }, new[] { "NQ" }, s.Rec, null, false, 0L, true, false, false);
                // Mixed states before each bulk call: enableAllWatches must turn on the disabled
                // one without upsetting the enabled one, and disableAllWatches the reverse.
                s.Engine.disableWatch(oSecond);
                s.Engine.enableAllWatches();
                Assert.True(oFirst.isEnabled() && oSecond.isEnabled());
                s.Engine.disableWatch(oFirst);
                s.Engine.disableAllWatches();
                Assert.False(oFirst.isEnabled() || oSecond.isEnabled());

                WatchFinder oFinder = s.Engine.getWatchFinder(null, WatchCb.UPDATES_ONLY);
                oFinder.addSubscription(new[] { 10100 }, new[] { "ES" });
                // The finder matches by key and value only: both watches are disabled, and oFirst
                // is still found while the "NQ" watch is not.
                Assert.Same(oFirst, Assert.Single(oFinder.findWatches(s.Engine)));
                // A second search returns the same single watch, so running findWatches does not
                // use up or change the finder's result.
                Assert.Same(oFirst, Assert.Single(oFinder.findWatches(s.Engine)));
            }
        }

        [Fact]
        public void ImageRequestWithoutReplyTimesOut()
        {
            using (Session s = new Session())
            {
                RqInfo oInfo = s.Engine.addRqInfo(new[] { 10100 }, "md_image");
                s.Engine.addWatch(oInfo, new[] { "ES" }, WatchCb.IMAGE_ONLY, s.Rec, "t", false, 0L, true, 200L, true, false, true);
                // The peer reads the image request and never answers it, so the only callback is
                // the timeout, with a null message and the watch's context.
                s.Peer.Next("md_image");
                var oCall = Take(s.Rec.Watch);
                Assert.Equal((ZenberixStreamEngine.TIMEOUT_CB, (OMNM)null, "t"), (oCall.iType, oCall.oNM, oCall.oContext));
            }
        }

        [Fact]
        public void HeartbeatPingsAndTellsOfAQuietSpellOnce()
        {
            using (Session s = new Session(lHeartbeat: 100))
            {
                s.Peer.Next("ping");
                // With a 100 heartbeat and no inbound traffic, one quiet report of at least twice
                // the heartbeat arrives.
                Assert.True(Take(s.Rec.Quiet) >= 200);
                s.Peer.Next("ping");
                s.Peer.Next("ping");
                // Further pings add no quiet report while the same silence goes on.
                Assert.Empty(s.Rec.Quiet);
            }
        }

        [Fact]
        public void TlsTrustsOnlyTheGivenCertificate()
        {
            X509Certificate2 oCert = MakeCert();
            string sTrusted = WritePem(oCert);
            string sOther = WritePem(MakeCert());
            try
            {
                // The peer serves oCert and the engine trusts only the PEM written from it, so the
                // request gets through.
                using (Session s = new Session(oCert, sTrusted))
                {
                    s.Engine.addRq(Nm(0, "over_tls"), s.Rec, null);
                    s.Peer.Next("over_tls");
                }
                // Here the engine trusts a different certificate. bWaitOpen is false because open
                // never comes, so the test waits for the peer's connection to end instead.
                using (Session s = new Session(oCert, sOther, bWaitOpen: false))
                {
                    Take(s.Peer.Ended);
                    Assert.NotEqual(ZenberixChannel.CONNECTED, s.Engine.getConnectionStatus());
                    // The peer received no message over the rejected connection.
                    Assert.Empty(s.Peer.Received);
                }
            }
            finally
            {
                File.Delete(sTrusted);
                File.Delete(sOther);
            }
        }

        [Fact]
        public void ProxyTunnelCarriesTheConnection()
        {
            TcpListener oProxy = new TcpListener(IPAddress.Loopback, 0);
            oProxy.Start();
            BlockingCollection<string> oConnects = new BlockingCollection<string>();
            LoopbackPeer oTarget = null;
            // A one-shot HTTP proxy: it accepts one client, reads bytes until the blank line that
            // ends the headers, and records the request line. It then dials the target and answers
            // 200. Bytes are copied both ways until either direction ends. It returns early if the
            // client closes before the headers end.
            new Thread(() =>
            {
                using (TcpClient oClient = oProxy.AcceptTcpClient())
                {
                    NetworkStream oIn = oClient.GetStream();
                    StringBuilder sb = new StringBuilder();
                    while (!sb.ToString().EndsWith("\r\n\r\n"))
                    {
                        int iByte = oIn.ReadByte();
                        if (iByte < 0)
                            return;
                        sb.Append((char)iByte);
                    }
                    oConnects.Add(sb.ToString().Split('\r')[0]);
                    // oTarget is set through oPeerReady, which Session calls before it builds the
                    // engine, so it is assigned before the engine can connect to the proxy.
                    using (TcpClient oOut = new TcpClient("127.0.0.1", oTarget.Port))
                    {
                        oIn.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                        Task.WaitAny(oIn.CopyToAsync(oOut.GetStream()), oOut.GetStream().CopyToAsync(oIn));
                    }
                }
            }) { IsBackground = true }.Start();
            try
            {
                using (Session s = new Session(sProxy: "127.0.0.1:" + ((IPEndPoint)oProxy.LocalEndpoint).Port,
                                               oPeerReady: oPeer => oTarget = oPeer))
                {
                    // The engine asked the proxy to tunnel to the peer's real address, and a
                    // request then passes through the tunnel.
                    Assert.Equal("CONNECT 127.0.0.1:" + s.Peer.Port + " HTTP/1.1", Take(oConnects));
                    s.Engine.addRq(Nm(0, "through_proxy"), s.Rec, null);
                    s.Peer.Next("through_proxy");
                }
            }
            finally
            {
                oProxy.Stop();
            }
        }

        private static X509Certificate2 MakeCert()
        {
            using (RSA oKey = RSA.Create(2048))
            {
                CertificateRequest oRq = new CertificateRequest("CN=localhost", oKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                SubjectAlternativeNameBuilder oSan = new SubjectAlternativeNameBuilder();
                oSan.AddIpAddress(IPAddress.Loopback);
                oSan.AddDnsName("localhost");
                oRq.CertificateExtensions.Add(oSan.Build());
                using (X509Certificate2 oCert = oRq.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1)))
                    return X509CertificateLoader.LoadPkcs12(oCert.Export(X509ContentType.Pfx), null);
            }
        }

        /// <summary>
        /// Writes only the public certificate as PEM to a new temp file and returns its path; the
        /// caller deletes it.
        /// </summary>
        private static string WritePem(X509Certificate2 oCert)
        {
            string sPath = Path.GetTempFileName();
            File.WriteAllText(sPath, oCert.ExportCertificatePem());
            return sPath;
        }

        /// <summary>
        /// A peer, a verse and an engine "eng" on them, started and open unless told otherwise.
        /// </summary>
        private sealed class Session : IDisposable
        {
            public readonly LoopbackPeer Peer;
            public readonly ZENBERIXVerse Verse = ZENBERIXVerseGenerator.create("test");
            public readonly Recorder Rec = new Recorder();
            public readonly ZenberixStreamEngine Engine;

            /// <summary>
            /// oPeerReady runs after the peer exists and before the engine is created. TLS is
            /// turned on exactly when a certificate is given. With bStart false the caller must
            /// call start itself; with bWaitOpen false it must handle the connection events itself.
            /// </summary>
            public Session(X509Certificate2 oCert = null, string sCertFile = null, bool bStart = true, bool bWaitOpen = true,
                           long lHeartbeat = 0, string sProxy = null, Action<LoopbackPeer> oPeerReady = null)
            {
                Peer = new LoopbackPeer(oCert);
                oPeerReady?.Invoke(Peer);
                Engine = new ZenberixStreamEngine(Verse, "eng", oCert != null, sCertFile, sProxy, "127.0.0.1:" + Peer.Port, false,
                                                  ZenberixChannel.CHANNEL_FLOW_CONTROL_BLOCKING, 1, 0L);
                Engine.setConnectionListener(Rec);
                if (lHeartbeat > 0)
                    Engine.enableHeartbeat(Rec, lHeartbeat);
                if (!bStart)
                    return;
                Engine.start();
                if (bWaitOpen)
                    Assert.Equal(2, Take(Rec.Events));
            }

            public void Dispose()
            {
                Engine.stop();
                Verse.OMshutdown();
                Peer.Dispose();
            }
        }

        /// <summary>
        /// Records every callback the engine makes.
        /// </summary>
        private sealed class Recorder : OMConnectionListener, HeartbeatListener, RqCb, WatchCb
        {
            /// <summary>
            /// The engine's callbacks land here, so each goes into a blocking collection the test
            /// thread can wait on.
            /// </summary>
            public readonly BlockingCollection<int> Events = new BlockingCollection<int>();
            public readonly BlockingCollection<long> Quiet = new BlockingCollection<long>();
            public readonly BlockingCollection<(OMRequest oRq, OMNM oNM, object oContext)> Replies =
                new BlockingCollection<(OMRequest, OMNM, object)>();
            public readonly BlockingCollection<(OMNM oNM, int iType, object oContext)> Watch =
                new BlockingCollection<(OMNM, int, object)>();

            public void statusChange(OMConnectionEvent oEvent)
            {
                Events.Add(oEvent.getType());
            }

            public void quietChannel(long lQuiet, ZenberixChannel oChannel, object oContext)
            {
                Quiet.Add(lQuiet);
            }

            public void notify(OMRequest oRq, OMNM oNM, object oContext)
            {
                Replies.Add((oRq, oNM, oContext));
            }

            public void notify(OMNM oNM, int iType, WatchInfo oWatch, object oContext)
            {
                Watch.Add((oNM, iType, oContext));
            }
        }
    }
}
