/*
 * Runs a minimal HTTP file server on a listener bound to all addresses, on a port the OS chooses.
 * Publish registers a file under a random key path and builds its URL from the local address that
 * routes to the given renderer. Serve accepts connections on a background thread and hands each
 * one to Answer on the thread pool; Answer looks the path up in the shared table and writes the
 * file or a 404. Clear drops every registration, so URLs published earlier then answer 404, and
 * Dispose stops the listener, which ends the accept loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace Elnolin.Plugins.DLNA
{
    /// <summary>
    /// Serves the local files that renderers are asked to play over HTTP (GET and HEAD), each under a path of its own, on
    /// a port of this computer's address that faces the renderer.
    /// </summary>
    internal sealed class MediaStreamServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS choose a free port; Publish reads the actual port from LocalEndpoint.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Any, 0);
        /// <summary>
        /// Maps a request path to a local file path, matched case-sensitively; it is locked because
        /// Publish, Clear and the Answer threads all use it.
        /// </summary>
        private readonly Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.Ordinal);

        public MediaStreamServer()
        {
            listener.Start();
            // The listener is started before the accept thread so AcceptTcpClient never runs on a
            // stopped listener; as a background thread it does not keep the process alive.
            new Thread(Serve) { IsBackground = true, Name = "DLNA streams" }.Start();
        }

        public Uri Publish(string path, IPAddress renderer)
        {
            // Publishing "C:\Music\My Song.mp3" gives "/<32 hex digits>/My%20Song.mp3". The GUID
            // makes every publish distinct, even for the same file, and only the escaped file name
            // is visible in the URL.
            string key = "/" + Guid.NewGuid().ToString("N") + "/" + Uri.EscapeDataString(Path.GetFileName(path));
            lock (files)
            {
                files[key] = path;
            }

            IPAddress local;
            using (var probe = new Socket(renderer.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
            {
                // Connecting a datagram socket sends nothing; it picks the local address that reaches the renderer.
                probe.Connect(renderer, 9);
                local = ((IPEndPoint)probe.LocalEndPoint).Address;
            }

            // The URL combines the address from the probe, the listener's port and the key.
            return new Uri("http://" + new IPEndPoint(local, ((IPEndPoint)listener.LocalEndpoint).Port) + key);
        }

        public void Clear()
        {
            lock (files)
            {
                files.Clear();
            }
        }

        public void Dispose()
        {
            // Stopping the listener makes the blocked AcceptTcpClient throw, which ends Serve.
            listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    // Any failure to accept ends the loop for good; the server does not start
                    // accepting again.
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                // Each connection is answered on the thread pool, so a long transfer does not hold
                // up other renderers.
                ThreadPool.QueueUserWorkItem(state => Answer(client));
            }
        }

        private void Answer(TcpClient client)
        {
            try
            {
                using (client)
                using (var stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    // A request line such as "GET /key/name HTTP/1.1" splits into method, target
                    // and version; an empty or missing line leaves a single element and ends in
                    // 404.
                    string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
                    // The remaining headers are read up to the blank line and ignored, so every
                    // success is a 200 carrying the whole file.
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }

                    string path = null;
                    lock (files)
                    {
                        if (request.Length > 1)
                        {
                            files.TryGetValue(request[1], out path);
                        }
                    }

                    // A 404 answers both an unknown key and a file that was deleted after it was
                    // published.
                    if (path == null || !File.Exists(path))
                    {
                        var notFound = Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(notFound, 0, notFound.Length);
                        return;
                    }

                    using (var file = File.OpenRead(path))
                    {
                        // Content-Type comes from the file extension; Connection: close matches
                        // the one-request-per-connection handling.
                        var header = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: " + MimeMapping.GetMimeMapping(path) +
                            "\r\nContent-Length: " + file.Length + "\r\nConnection: close\r\n\r\n");
                        stream.Write(header, 0, header.Length);
                        // Every method except HEAD gets the body.
                        if (request[0] != "HEAD")
                        {
                            file.CopyTo(stream);
                        }
                    }
                }
            }
            catch (IOException)
            {
                // The renderer closed the connection.
            }
        }
    }
}
