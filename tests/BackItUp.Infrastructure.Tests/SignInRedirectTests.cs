using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BackItUp.Infrastructure.CommonUtility;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Services;
using BIUCore.Models;
using Utilities;
using Xunit;

namespace BackItUp.Infrastructure.Tests
{
    /// <summary>
    /// A sign-in address sends the browser back to this machine's loopback, on the port where the
    /// program's redirect listener waits.
    /// </summary>
    public class SignInRedirectTests
    {
        [Fact]
        public void GoogleSignInRedirectReachesTheListenerOnTheSettingsPort()
        {
            Uri login = OnlineStorageUtility.GetGoogleDriveLoginUri();
            string redirect = null;
            foreach (string pair in login.Query.TrimStart('?').Split('&'))
            {
                if (pair.StartsWith("redirect_uri=", StringComparison.Ordinal))
                    redirect = Uri.UnescapeDataString(pair.Substring("redirect_uri=".Length));
            }
            var redirectUri = new Uri(redirect);
            Assert.Equal("127.0.0.1", redirectUri.Host);

            var server = new OnlineStorageHttpServer(AppSettings.Instance.AvailablePort, "/", OnlineTarget.GoogleDrive);
            HttpServerEventArgs received = null;
            var done = new ManualResetEvent(false);
            server.Callback += (s, e) => { received = e; done.Set(); };
            new Thread(server.listen) { IsBackground = true }.Start();
            try
            {
                string reply = null;
                for (int i = 0; i < 100 && reply == null; i++)
                {
                    try
                    {
                        using (var client = new TcpClient(redirectUri.Host, redirectUri.Port))
                        using (var stream = client.GetStream())
                        {
                            byte[] request = Encoding.ASCII.GetBytes("GET " + redirectUri.AbsolutePath + "?code=abc HTTP/1.1\r\nHost: " + redirectUri.Authority + "\r\n\r\n");
                            stream.Write(request, 0, request.Length);
                            reply = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                        }
                    }
                    catch (SocketException)
                    {
                        Thread.Sleep(20);
                    }
                }

                Assert.StartsWith("HTTP/1.0 200 OK", reply);
                Assert.True(done.WaitOne(5000));
                Assert.Equal("?code=abc", received.Query);
            }
            finally
            {
                server.StopListen();
            }
        }
    }
}
