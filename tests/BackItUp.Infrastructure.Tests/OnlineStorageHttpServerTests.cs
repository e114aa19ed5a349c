/*
 * Tests OnlineStorageHttpServer, whose listen method blocks on a background thread and records the
 * query of a request to its path. The helpers pick a free loopback port, start the server, poll
 * until it accepts connections, and send raw HTTP text over TCP, reading the reply until the
 * server closes. The test expects a request to another path to leave the stored query unchanged,
 * and a POST to get 404 without changing it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Services;
using BIUCore.Models;
using Xunit;

namespace BackItUp.Infrastructure.Tests
{
    /// <summary>
    /// The OAuth redirect listener: the browser's redirect to this machine's loopback hands the
    /// query to the sign-in window.
    /// </summary>
    public class OnlineStorageHttpServerTests
    {
        internal static int FreePort()
        {
            // Port 0 lets the system choose a free port; stopping the probe leaves that port for
            // the server.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static OnlineStorageHttpServer Start(int port, string id)
        {
            var server = new OnlineStorageHttpServer(port, id, OnlineTarget.GoogleDrive);
            // As a background thread, a listen call that is still blocked cannot keep the test
            // process alive.
            new Thread(server.listen) { IsBackground = true }.Start();
            WaitUntilListening(port);
            return server;
        }

        /// <summary>listen() blocks on its own thread; waits until it accepts.</summary>
        internal static void WaitUntilListening(int port)
        {
            // Up to 100 tries 20 ms apart gives about two seconds; if the server never accepts,
            // the loop returns quietly and the test fails later when sending.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    // The connection is opened and closed at once, only to show that the server
                    // accepts.
                    using (new TcpClient("127.0.0.1", port)) { }
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(20);
                }
            }
        }

        private static string Send(int port, string request)
        {
            using (var client = new TcpClient("127.0.0.1", port))
            using (var stream = client.GetStream())
            {
                var bytes = Encoding.ASCII.GetBytes(request);
                stream.Write(bytes, 0, bytes.Length);
                // ReadToEnd returns only when the server closes the connection, so the whole reply
                // is in hand.
                return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            }
        }

        [Fact]
        public void OtherPathKeepsTheEarlierQueryAndOtherMethodsAreRefused()
        {
            int port = FreePort();
            var server = Start(port, "/auth");
            try
            {
                // The stored query keeps its leading "?", as the expected "?code=first" shows.
                Send(port, "GET /auth?code=first HTTP/1.1\r\nHost: 127.0.0.1:" + port + "\r\n\r\n");
                // The path /favicon.ico differs from /auth, so its query "?x=1" is not stored.
                Send(port, "GET /favicon.ico?x=1 HTTP/1.1\r\nHost: 127.0.0.1:" + port + "\r\n\r\n");
                Assert.Equal("?code=first", server.Query);

                string reply = Send(port, "POST /auth?code=second HTTP/1.1\r\nHost: 127.0.0.1:" + port + "\r\n\r\n");
                Assert.StartsWith("HTTP/1.0 404", reply);
                Assert.Equal("?code=first", server.Query);
            }
            finally
            {
                // StopListen runs in finally so the port is released even when an assertion fails.
                server.StopListen();
            }
        }
    }
}
