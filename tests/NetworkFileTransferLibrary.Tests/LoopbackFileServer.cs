using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace NetworkFileTransferLibrary.Tests
{
    /// <summary>
    /// An HTTP server on a free loopback port that serves one file and honours Range requests. It
    /// can cut the first ranged response after half of its bytes (the connection is dropped), or
    /// hold it there until released, and it records the start of every ranged request.
    /// </summary>
    internal sealed class LoopbackFileServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;
        private readonly byte[] content;
        private readonly string path;
        private int rangedRequests;

        public LoopbackFileServer(string path, byte[] content)
        {
            this.path = path;
            this.content = content;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseAddress = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseAddress);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public string BaseAddress { get; private set; }

        public string FileUri { get { return BaseAddress + path; } }

        /// <summary>Answer a request without a range chunked, with no length.</summary>
        public bool SendChunked { get; set; }

        /// <summary>Drop the connection after half of the first ranged response.</summary>
        public bool CutFirstRange { get; set; }

        /// <summary>When set, the first ranged response stops after half of its bytes until it is set.</summary>
        public ManualResetEventSlim HoldFirstRange { get; set; }

        public readonly ManualResetEventSlim FirstRangeHalfSent = new ManualResetEventSlim();

        public readonly List<long> RangeStarts = new List<long>();

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                if (context.Request.Url.AbsolutePath != "/" + path)
                {
                    response.StatusCode = 404;
                    response.Close();
                    return;
                }

                string range = context.Request.Headers["Range"];
                if (range == null)
                {
                    if (SendChunked)
                    {
                        response.SendChunked = true;
                    }
                    else
                    {
                        response.ContentLength64 = content.Length;
                    }

                    response.OutputStream.Write(content, 0, content.Length);
                    response.Close();
                    return;
                }

                // "bytes=start-end"
                string[] bounds = range.Substring("bytes=".Length).Split('-');
                long start = long.Parse(bounds[0]);
                long end = bounds[1].Length == 0 ? content.Length - 1 : Math.Min(long.Parse(bounds[1]), content.Length - 1);
                bool first;
                lock (RangeStarts)
                {
                    RangeStarts.Add(start);
                    first = ++rangedRequests == 1;
                }

                int length = (int)(end - start + 1);
                response.StatusCode = 206;
                response.AddHeader("Content-Range", "bytes " + start + "-" + end + "/" + content.Length);
                response.ContentLength64 = length;
                if (first && (CutFirstRange || HoldFirstRange != null))
                {
                    response.OutputStream.Write(content, (int)start, length / 2);
                    response.OutputStream.Flush();
                    FirstRangeHalfSent.Set();
                    if (HoldFirstRange != null)
                    {
                        HoldFirstRange.Wait(TimeSpan.FromSeconds(30));
                    }

                    response.Abort();
                    return;
                }

                response.OutputStream.Write(content, (int)start, length);
                response.Close();
            }
            catch (Exception)
            {
                // The client closed the connection (a size request reads only the headers).
                response.Abort();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
