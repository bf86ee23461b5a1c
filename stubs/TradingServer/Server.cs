// Part of the stand-in for the trading system's servers, used to run and test the library.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace TradingServer
{
    /// <summary>
    /// The server core: one listener per port name on 127.0.0.1, its clients, the request
    /// handlers per port and name, the standard-input commands, publishing, page requests and
    /// the data model. Areas add their handlers and commands through addHandler and addCommand.
    /// </summary>
    public class Server
    {
        public const string LOGIN_RQ = "welteno_login";
        public static readonly string[] PortNames = { "md", "ts", "or", "ind" };

        private readonly Dictionary<string, Action<Client, Msg>> PRI_oHandlers = new Dictionary<string, Action<Client, Msg>>();
        private readonly Dictionary<string, Action<string[]>> PRI_oCommands = new Dictionary<string, Action<string[]>>();
        private readonly List<Client> PRI_oClients = new List<Client>();
        private readonly List<TcpListener> PRI_oListeners = new List<TcpListener>();
        private readonly Dictionary<string, string> PRI_oPages = new Dictionary<string, string>();
        private int PRI_iPageSeq = 0;
        private readonly TextWriter PRI_oOut;

        /// <summary>The data model; lock it while reading or changing it.</summary>
        public Data Data { get; private set; }
        /// <summary>The port taken for each port name given.</summary>
        public Dictionary<string, int> Ports { get; } = new Dictionary<string, int>();
        public string CertFile { get; private set; }
        public X509Certificate2 Certificate { get; private set; }
        /// <summary>Every line the server printed, in order.</summary>
        public BlockingCollection<string> Lines { get; } = new BlockingCollection<string>();

        private Server(TextWriter oOut)
        {
            PRI_oOut = oOut;
            addCommand("drop", dropCommand);
            addCommand("page", pageCommand);
            addCommand("trade", tradeCommand);
        }

        /// <summary>Raised for every trade (instrument, price in user units, size): typed or made by a fill.</summary>
        public event Action<Data.Instrument, double, int> Traded;

        /// <summary>A trade on an instrument: it becomes the last price, then Traded is raised.</summary>
        public void trade(Data.Instrument oInstrument, double dPrice, int iSize)
        {
            lock (Data)
            {
                oInstrument.LastPrice = dPrice;
            }
            Traded?.Invoke(oInstrument, dPrice, iSize);
        }

        /// <summary>
        /// Starts a server from the program's arguments (--md/--ts/--or/--ind PORT, --cert FILE,
        /// --data FILE) and prints its ports, the certificate file and "ready" to oOut (if any) and
        /// to Lines.
        /// </summary>
        public static Server start(string[] asArgs, TextWriter oOut = null)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Server oServer = new Server(oOut);
            string sData = Path.Combine(AppContext.BaseDirectory, "data.txt");
            List<KeyValuePair<string, int>> oPorts = new List<KeyValuePair<string, int>>();
            for (int i = 0; i < asArgs.Length; i += 2)
            {
                string sName = asArgs[i].TrimStart('-');
                if (i + 1 >= asArgs.Length || !asArgs[i].StartsWith("--"))
                {
                    throw new ArgumentException("usage: --md PORT --ts PORT --or PORT --ind PORT --cert FILE [--data FILE]");
                }
                if (sName == "cert")
                {
                    oServer.CertFile = asArgs[i + 1];
                }
                else if (sName == "data")
                {
                    sData = asArgs[i + 1];
                }
                else if (PortNames.Contains(sName))
                {
                    oPorts.Add(new KeyValuePair<string, int>(sName, int.Parse(asArgs[i + 1], CultureInfo.InvariantCulture)));
                }
                else
                {
                    throw new ArgumentException("unknown option " + asArgs[i]);
                }
            }
            if (oServer.CertFile == null)
            {
                throw new ArgumentException("--cert FILE is required");
            }
            oServer.Data = Data.load(sData);
            oServer.makeCertificate();
            Program.register(oServer);
            foreach (var oPort in oPorts)
            {
                oServer.listen(oPort.Key, oPort.Value);
            }
            oServer.print("cert " + oServer.CertFile);
            oServer.print("ready");
            return oServer;
        }

        public void stop()
        {
            lock (PRI_oListeners)
            {
                PRI_oListeners.ForEach(oListener => oListener.Stop());
            }
            clients(null).ForEach(oClient => oClient.close());
        }

        /// <summary>Registers the handler of request sName on port sPort.</summary>
        public void addHandler(string sPort, string sName, Action<Client, Msg> oHandler)
        {
            lock (PRI_oHandlers)
            {
                PRI_oHandlers[sPort + " " + sName] = oHandler;
            }
        }

        /// <summary>Registers a standard-input command; the handler gets the line's words, the name first.</summary>
        public void addCommand(string sName, Action<string[]> oHandler)
        {
            lock (PRI_oCommands)
            {
                PRI_oCommands[sName] = oHandler;
            }
        }

        /// <summary>Runs one standard-input line.</summary>
        public void command(string sLine)
        {
            string[] asWords = sLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (asWords.Length == 0)
            {
                return;
            }
            Action<string[]> oHandler;
            lock (PRI_oCommands)
            {
                PRI_oCommands.TryGetValue(asWords[0], out oHandler);
            }
            if (oHandler == null)
            {
                print("error: unknown command " + asWords[0]);
                return;
            }
            try
            {
                oHandler(asWords);
            }
            catch (Exception oEx)
            {
                print("error: " + oEx.Message);
            }
        }

        /// <summary>Prints one output line and adds it to Lines.</summary>
        public void print(string sLine)
        {
            lock (Lines)
            {
                if (PRI_oOut != null)
                {
                    PRI_oOut.WriteLine(sLine);
                    PRI_oOut.Flush();
                }
                Lines.Add(sLine);
            }
        }

        /// <summary>The clients on port sPort (every client when null).</summary>
        public List<Client> clients(string sPort)
        {
            lock (PRI_oClients)
            {
                return PRI_oClients.FindAll(oClient => sPort == null || oClient.Port == sPort);
            }
        }

        /// <summary>The clients logged in as sUser, on every port.</summary>
        public List<Client> clientsOf(string sUser)
        {
            return clients(null).FindAll(oClient => oClient.User == sUser);
        }

        /// <summary>Sends an update to the clients on port sPort whose subscriptions match it.</summary>
        public void publish(string sPort, Msg oMsg)
        {
            foreach (Client oClient in clients(sPort))
            {
                if (oClient.matches(oMsg))
                {
                    oClient.send(oMsg);
                }
            }
        }

        internal void removeClient(Client oClient)
        {
            lock (PRI_oClients)
            {
                PRI_oClients.Remove(oClient);
            }
        }

        /// <summary>Handles one message from a client (on its reader thread).</summary>
        internal void dispatch(Client oClient, Msg oMsg)
        {
            string sName = oMsg.get(0);
            if (sName == null)
            {
                if (oMsg.has(32760))
                {
                    pageReply(oMsg);
                }
                return;
            }
            if (sName == "ping")
            {
                oClient.send(new Msg().add(0, "ping"));
                return;
            }
            if (sName == "subscribe" || sName == "unsubscribe")
            {
                oClient.subscribe(oMsg, sName == "subscribe");
                return;
            }
            if (oClient.User == null && sName != LOGIN_RQ)
            {
                oClient.reply(oMsg, null, "13");
                return;
            }
            Action<Client, Msg> oHandler;
            lock (PRI_oHandlers)
            {
                PRI_oHandlers.TryGetValue(oClient.Port + " " + sName, out oHandler);
            }
            if (oHandler == null)
            {
                oClient.reply(oMsg, null, "11");
                return;
            }
            oHandler(oClient, oMsg);
        }

        private void listen(string sPort, int iPort)
        {
            TcpListener oListener = new TcpListener(IPAddress.Loopback, iPort);
            oListener.Start();
            lock (PRI_oListeners)
            {
                PRI_oListeners.Add(oListener);
            }
            Encoding oEncoding = sPort == "md" || sPort == "ind" ? Encoding.GetEncoding(1252) : new UTF8Encoding(false);
            Ports[sPort] = ((IPEndPoint)oListener.LocalEndpoint).Port;
            print(sPort + " 127.0.0.1:" + Ports[sPort]);
            new Thread(() =>
            {
                while (true)
                {
                    Socket oSocket;
                    try
                    {
                        oSocket = oListener.AcceptSocket();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    Client oClient = new Client(this, sPort, oEncoding, oSocket);
                    lock (PRI_oClients)
                    {
                        PRI_oClients.Add(oClient);
                    }
                    new Thread(oClient.run) { IsBackground = true, Name = sPort + " client" }.Start();
                }
            }) { IsBackground = true, Name = sPort + " listener" }.Start();
        }

        /// <summary>Makes the self-signed certificate and writes its public part in PEM to CertFile.</summary>
        private void makeCertificate()
        {
            using RSA oRsa = RSA.Create(2048);
            CertificateRequest oRq = new CertificateRequest("CN=localhost", oRsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            SubjectAlternativeNameBuilder oSan = new SubjectAlternativeNameBuilder();
            oSan.AddDnsName("localhost");
            oSan.AddIpAddress(IPAddress.Loopback);
            oRq.CertificateExtensions.Add(oSan.Build());
            DateTimeOffset oFrom = DateTimeOffset.UtcNow.AddDays(-1);
            using X509Certificate2 oCert = oRq.CreateSelfSigned(oFrom, oFrom.AddYears(1));
            // An ephemeral key is not usable by SslStream on every platform: go through PKCS#12.
            Certificate = X509CertificateLoader.LoadPkcs12(oCert.Export(X509ContentType.Pkcs12), null);
            File.WriteAllText(CertFile, oCert.ExportCertificatePem());
        }

        /// <summary>drop PORTNAME: closes every client connection on that port.</summary>
        private void dropCommand(string[] asWords)
        {
            if (asWords.Length != 2)
            {
                print("usage: drop PORTNAME");
                return;
            }
            List<Client> oClients = clients(asWords[1]);
            oClients.ForEach(oClient => oClient.close());
            print("dropped " + oClients.Count + " on " + asWords[1]);
        }

        /// <summary>trade EXCH SYM PRICE SIZE: a market trade at PRICE (user units).</summary>
        private void tradeCommand(string[] asWords)
        {
            Data.Instrument oInstrument = asWords.Length == 5 ? Data.findInstrument(asWords[1], asWords[2]) : null;
            if (oInstrument == null)
            {
                print("usage: trade EXCH SYM PRICE SIZE (a known instrument)");
                return;
            }
            trade(oInstrument, double.Parse(asWords[3], CultureInfo.InvariantCulture), int.Parse(asWords[4], CultureInfo.InvariantCulture));
            print("trade " + asWords[1] + " " + asWords[2] + " done");
        }

        /// <summary>page PORTNAME PAGE [FID=VALUE ...]: sends a page request to every logged-in client on that port.</summary>
        private void pageCommand(string[] asWords)
        {
            if (asWords.Length < 3)
            {
                print("usage: page PORTNAME PAGE [FID=VALUE ...]");
                return;
            }
            int iSent = 0;
            foreach (Client oClient in clients(asWords[1]).FindAll(oClient => oClient.User != null))
            {
                Msg oMsg = new Msg().add(0, asWords[2]);
                foreach (string sParam in asWords.Skip(3))
                {
                    string[] asParam = sParam.Split('=', 2);
                    oMsg.add(int.Parse(asParam[0], CultureInfo.InvariantCulture), asParam.Length > 1 ? asParam[1] : null);
                }
                string sIdx;
                lock (PRI_oPages)
                {
                    sIdx = "page_" + (++PRI_iPageSeq);
                    PRI_oPages[sIdx] = asWords[2];
                }
                oClient.send(oMsg.add(32760, sIdx));
                iSent++;
            }
            print("page " + asWords[2] + " sent to " + iSent);
        }

        /// <summary>A reply to a page request: prints its 20008 values, and the code on the final.</summary>
        private void pageReply(Msg oMsg)
        {
            string sPage;
            string sIdx = oMsg.get(32760) ?? "";
            bool bFinal = oMsg.has(32766);
            lock (PRI_oPages)
            {
                if (!PRI_oPages.TryGetValue(sIdx, out sPage))
                {
                    return;
                }
                if (bFinal)
                {
                    PRI_oPages.Remove(sIdx);
                }
            }
            oMsg.values(20008).ForEach(print);
            if (bFinal)
            {
                print("page " + sPage + " code " + oMsg.get(32766));
            }
        }
    }
}
