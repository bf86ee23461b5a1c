// Part of the stand-in for the trading system's servers, used to run and test the library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;

namespace TradingServer
{
    /// <summary>
    /// One client connection on one port: TLS or plain (by its first byte), a reader thread that
    /// hands every message to the server, locked writes, the logged-in user and the key sets the
    /// client subscribed to.
    /// </summary>
    public class Client
    {
        private readonly Server PRI_oServer;
        private readonly Socket PRI_oSocket;
        private volatile Stream PRI_oStream;
        private readonly object PRI_oWriteLock = new object();
        private readonly List<Msg> PRI_oSubscriptions = new List<Msg>();

        /// <summary>The port name: md, ts, or or ind.</summary>
        public string Port { get; }
        public Encoding Encoding { get; }
        /// <summary>The logged-in user; null until a login succeeds.</summary>
        public string User { get; set; }
        /// <summary>The indicator source given at login on the ind port.</summary>
        public string Source { get; set; }

        internal Client(Server oServer, string sPort, Encoding oEncoding, Socket oSocket)
        {
            PRI_oServer = oServer;
            Port = sPort;
            Encoding = oEncoding;
            PRI_oSocket = oSocket;
        }

        /// <summary>The reader thread: sets up the stream, then dispatches messages until the end.</summary>
        internal void run()
        {
            try
            {
                byte[] abFirst = new byte[1];
                if (PRI_oSocket.Receive(abFirst, 1, SocketFlags.Peek) == 1)
                {
                    Stream oStream = new NetworkStream(PRI_oSocket, true);
                    if (abFirst[0] == 0x16)
                    {
                        SslStream oSsl = new SslStream(oStream, false);
                        oSsl.AuthenticateAsServer(PRI_oServer.Certificate);
                        oStream = oSsl;
                    }
                    PRI_oStream = oStream;
                    Msg oMsg;
                    while ((oMsg = Frame.read(oStream, Encoding)) != null)
                    {
                        PRI_oServer.dispatch(this, oMsg);
                    }
                }
            }
            catch (Exception oEx) when (oEx is IOException || oEx is SocketException || oEx is ObjectDisposedException
                                        || oEx is System.Security.Authentication.AuthenticationException)
            {
            }
            catch (Exception oEx)
            {
                Console.Error.WriteLine(Port + " client: " + oEx);
            }
            finally
            {
                close();
                PRI_oServer.removeClient(this);
            }
        }

        public void send(Msg oMsg)
        {
            byte[] abFrame = Frame.encode(oMsg, Encoding);
            lock (PRI_oWriteLock)
            {
                try
                {
                    PRI_oStream?.Write(abFrame);
                    PRI_oStream?.Flush();
                }
                catch (Exception oEx) when (oEx is IOException || oEx is ObjectDisposedException)
                {
                    close();
                }
            }
        }

        /// <summary>
        /// Replies to a request: each row, then the final with the code (and the final's data),
        /// all carrying the request index (the last 32760 of the request).
        /// </summary>
        public void reply(Msg oRq, IList<Msg> oRows, string sCode, Msg oFinal = null)
        {
            string sIdx = oRq.get(32760);
            foreach (Msg oRow in oRows ?? new List<Msg>())
            {
                Msg oOut = new Msg().add(32760, sIdx);
                oOut.Entries.AddRange(oRow.Entries);
                send(oOut);
            }
            Msg oLast = new Msg().add(32760, sIdx).add(32766, sCode);
            if (oFinal != null)
            {
                oLast.Entries.AddRange(oFinal.Entries);
            }
            send(oLast);
        }

        public void close()
        {
            try
            {
                PRI_oSocket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            PRI_oSocket.Close();
        }

        /// <summary>Adds (bAdd) or removes one equal key set: the entries other than 0 and 32760.</summary>
        internal void subscribe(Msg oMsg, bool bAdd)
        {
            Msg oKeys = new Msg();
            oKeys.Entries.AddRange(oMsg.Entries.Where(oEntry => oEntry.Key != 0 && oEntry.Key != 32760));
            lock (PRI_oSubscriptions)
            {
                if (bAdd)
                {
                    PRI_oSubscriptions.Add(oKeys);
                    return;
                }
                int iIdx = PRI_oSubscriptions.FindIndex(oSub => oSub.Entries.SequenceEqual(oKeys.Entries));
                if (iIdx >= 0)
                {
                    PRI_oSubscriptions.RemoveAt(iIdx);
                }
            }
        }

        /// <summary>
        /// True when every key of one subscribed key set is in the update with an equal value, or
        /// merely present when the key has no value.
        /// </summary>
        public bool matches(Msg oUpdate)
        {
            lock (PRI_oSubscriptions)
            {
                return PRI_oSubscriptions.Exists(oKeys => oKeys.Entries.All(oKey => oKey.Value == null
                    ? oUpdate.has(oKey.Key) : oUpdate.values(oKey.Key).Contains(oKey.Value)));
            }
        }
    }
}
