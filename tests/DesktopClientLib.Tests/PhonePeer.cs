/*
 * Serves HTTP on a loopback port for the client tests. The constructor binds port 0 and starts a
 * background thread that handles one connection at a time. Each request is parsed and appended to
 * Requests, then matched by path against the routes registered with On or OnXml. It is answered
 * with the route's status and body, or 404 and an empty body. Routes and Requests are locked
 * because the test thread and the serving thread both use them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DesktopClientLib.Tests
{
    /// <summary>
    /// The phone's REST service as the tests run it: an TCP listener on loopback, on a free port, speaking plain HTTP,
    /// that answers each path with what the test hands it and keeps the requests it got.
    /// </summary>
    public sealed class PhonePeer : IDisposable
    {
        public const string Xsd = "urn:android.ellemex.com:xsd";

        public sealed class Received
        {
            public string Method;
            public string Path;
            public string Query;
            public string ContentType;
            public long ContentLength;
            public byte[] Body;
        }

        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Keys are request paths without the leading slash, such as DiverseService/alive; a later
        /// On for the same path replaces the answer.
        /// </summary>
        private readonly Dictionary<string, Func<Received, Tuple<int, string>>> routes = new Dictionary<string, Func<Received, Tuple<int, string>>>();
        public readonly List<Received> Requests = new List<Received>();

        public PhonePeer()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get; private set; }

        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        public void On(string path, Func<Received, Tuple<int, string>> answer)
        {
            lock (routes) routes[path] = answer;
        }

        public void OnXml(string path, string xml)
        {
            On(path, r => Tuple.Create(200, xml));
        }

        /// <summary>
        /// Reads up to a line feed or the end of the stream and drops carriage returns; each byte
        /// becomes one char, enough for ASCII headers.
        /// </summary>
        private static string ReadLine(Stream s)
        {
            StringBuilder sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) >= 0 && b != '\n')
                if (b != '\r') sb.Append((char)b);
            return sb.ToString();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient c;
                // Dispose stops the listener, which makes the accept throw and ends the thread.
                try { c = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                using (c)
                using (NetworkStream s = c.GetStream())
                {
                    string[] first = ReadLine(s).Split(' ');
                    Received r = new Received();
                    r.Method = first[0];
                    // Resolving against BaseUrl splits the request target into path and query;
                    // Query keeps its leading question mark.
                    Uri url = new Uri(new Uri(BaseUrl), first[1]);
                    r.Path = url.AbsolutePath.TrimStart('/');
                    r.Query = url.Query;
                    // -1 marks a request without Content-Length; such a request, like one of
                    // length 0, gets an empty body.
                    r.ContentLength = -1;
                    string line;
                    while ((line = ReadLine(s)).Length > 0)
                    {
                        int colon = line.IndexOf(':');
                        // Header names are lowercased so matching ignores case; only the type and
                        // length are kept.
                        string name = line.Substring(0, colon).Trim().ToLowerInvariant();
                        string value = line.Substring(colon + 1).Trim();
                        if (name == "content-type") r.ContentType = value;
                        if (name == "content-length") r.ContentLength = long.Parse(value);
                    }
                    if (r.ContentLength > 0)
                    {
                        byte[] body = new byte[r.ContentLength];
                        int got = 0, n;
                        // Reads until the declared length is in or the peer closes, since one Read
                        // may return fewer bytes.
                        while (got < body.Length && (n = s.Read(body, got, body.Length - got)) > 0)
                            got += n;
                        r.Body = body;
                    }
                    else
                    {
                        r.Body = new byte[0];
                    }
                    lock (Requests) Requests.Add(r);
                    Func<Received, Tuple<int, string>> answer;
                    lock (routes) routes.TryGetValue(r.Path, out answer);
                    Tuple<int, string> result = answer != null ? answer(r) : Tuple.Create(404, "");
                    byte[] bytes = Encoding.UTF8.GetBytes(result.Item2 ?? "");
                    // Every answer is text/xml with its length stated and Connection: close, so
                    // each connection carries one exchange.
                    string head = "HTTP/1.1 " + result.Item1 + " X\r\nContent-Type: text/xml\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    s.Write(headBytes, 0, headBytes.Length);
                    s.Write(bytes, 0, bytes.Length);
                }
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
