/*
 * Accepts TCP connections on a loopback port and hands each one to an HttpProcessor running on its
 * own background thread. Subclasses decide how GET requests are answered by overriding
 * handleGETRequest. listen blocks its caller until StopListen is called from another thread.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using BackItUp.NLogger;

namespace BackItUp.Infrastructure.Services
{
    public abstract class HttpServer
    {
        protected int port;
        TcpListener listener;

        public abstract void handleGETRequest(HttpProcessor p);

        /// <summary>
        /// Checked once per accepted connection, so clearing it ends the loop only after the
        /// pending AcceptTcpClient returns or throws.
        /// </summary>
        private bool is_active = true;

        public HttpServer(int port)
        {
            this.port = port;
        }

        /// <summary>
        /// This call is blocking
        /// </summary>
        public void listen()
        {
            try
            {
                // The redirect listener is reached from this machine's browser only: loopback.
                listener = new TcpListener(System.Net.IPAddress.Loopback, port);
                listener.Start();

                while (is_active)
                {
                    try
                    {
                        // Blocks until a client connects. After StopListen stops the listener,
                        // this call throws a SocketException, the catch below logs it, and the
                        // loop then sees is_active false and exits.
                        TcpClient s = listener.AcceptTcpClient();

                        HttpProcessor processor = new HttpProcessor(s, this);

                        Thread thread = new Thread(processor.process)
                        {
                            IsBackground = true,
                        };

                        thread.Start();

                        Thread.Sleep(1);
                    }
                    catch (SocketException ex)
                    {
                        LogHelper.UILogger.DebugFormat("HttpServer listen exception: {0}", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.DebugFormat("HttpServer listen exception: {0}", ex);
            }
        }

        public void StopListen()
        {
            this.is_active = false;
            // Must run after listen has created the listener. Stopping it wakes the blocked accept
            // so the listen loop can exit.
            listener.Stop();
        }
    }
}
