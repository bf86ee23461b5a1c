/*
 * A test server for the client's wire layer. An accept thread loops over incoming connections and
 * starts one read thread per connection; each frame decoded goes into Received, and each end of a
 * connection, clean or failed, goes into Ended. Only the latest accepted stream is kept in
 * PRI_oStream, so Send and Drop act on that one. The lock on this object guards that field between
 * the accept thread and calls from the test.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using com.prideren.zenberix.om;

namespace Rapi.Tests
{
    /// <summary>
    /// A server on 127.0.0.1 (a free port) speaking the frame format, in UTF-8, over TLS when
    /// given a certificate. It records what it receives and sends what a test tells it to.
    /// </summary>
    internal sealed class LoopbackPeer : IDisposable
    {
        /// <summary>
        /// Filled by the read threads; Next takes from it, so a message taken once is gone for
        /// later calls.
        /// </summary>
        public readonly BlockingCollection<OMNM> Received = new BlockingCollection<OMNM>();
        /// <summary>
        /// One entry each time a connection ends or fails its TLS handshake.
        /// </summary>
        public readonly BlockingCollection<Exception> Ended = new BlockingCollection<Exception>();
        /// <summary>
        /// The listener is given port 0, so the system picks a free one; this reads the port chosen
        /// after Start.
        /// </summary>
        public int Port { get { return ((IPEndPoint)PRI_oListener.LocalEndpoint).Port; } }

        private readonly TcpListener PRI_oListener = new TcpListener(IPAddress.Loopback, 0);
        private readonly X509Certificate2 PRI_oCert;
        private Stream PRI_oStream;

        public LoopbackPeer(X509Certificate2 oCert = null)
        {
            PRI_oCert = oCert;
            PRI_oListener.Start();
            // A background thread, so an accept still blocked when the test ends does not keep the
            // process alive.
            new Thread(accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Arguments alternate an int field id and a string value, so they must come in complete
        /// pairs.
        /// </summary>
        public static OMNM Nm(params object[] aPairs)
        {
            OMNM oNM = new OMNM();
            for (int i = 0; i < aPairs.Length; i += 2)
                oNM.OMaddData((int)aPairs[i], (string)aPairs[i + 1]);
            return oNM;
        }

        /// <summary>
        /// A client must have connected first, as PRI_oStream stays null until then; writing every
        /// frame under the lock keeps one call's frames back to back.
        /// </summary>
        public void Send(params OMNM[] aNMs)
        {
            lock (this)
            {
                foreach (OMNM oNM in aNMs)
                    PRI_oStream.Write(oNM.OMencode(OMNM.OMgetEncoding(1)));
            }
        }

        /// <summary>
        /// The next message received whose field iFld is sValue; those before it are dropped.
        /// </summary>
        public OMNM Next(int iFld, string sValue)
        {
            return StandIn.Take(Received, oNM => oNM.OMgetDataString(iFld, 0) == sValue, "message with " + iFld + " = " + sValue);
        }

        public OMNM Next(string sName)
        {
            return Next(0, sName);
        }

        public void Drop()
        {
            lock (this)
            {
                // Disposing the stream closes the connection from this side; its read thread then
                // adds an entry to Ended.
                PRI_oStream.Dispose();
            }
        }

        public void Dispose()
        {
            // Stopping the listener makes AcceptTcpClient throw, which ends the accept thread
            // through its catch.
            PRI_oListener.Stop();
            lock (this)
            {
                if (PRI_oStream != null)
                    PRI_oStream.Dispose();
            }
        }

        private void accept()
        {
            while (true)
            {
                TcpClient oClient;
                try
                {
                    oClient = PRI_oListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                Stream oStream = oClient.GetStream();
                if (PRI_oCert != null)
                {
                    SslStream oSsl = new SslStream(oStream);
                    try
                    {
                        // A failed handshake is recorded and the loop goes on to the next
                        // connection, so the peer stays up.
                        oSsl.AuthenticateAsServer(PRI_oCert);
                    }
                    catch (Exception e)
                    {
                        Ended.Add(e);
                        oClient.Dispose();
                        continue;
                    }
                    oStream = oSsl;
                }
                lock (this)
                {
                    // A new connection replaces the previous one as target of Send and Drop; the
                    // old one's read thread keeps running.
                    PRI_oStream = oStream;
                }
                new Thread(() => read(oStream)) { IsBackground = true }.Start();
            }
        }

        private void read(Stream oStream)
        {
            try
            {
                OMNM oNM;
                // OMread returns null at a clean end of stream, which leads to the
                // EndOfStreamException entry below; an error while reading is recorded as thrown.
                while ((oNM = OMNM.OMread(oStream, OMNM.OMgetEncoding(1))) != null)
                    Received.Add(oNM);
            }
            catch (Exception e)
            {
                Ended.Add(e);
                return;
            }
            Ended.Add(new EndOfStreamException());
        }
    }
}
