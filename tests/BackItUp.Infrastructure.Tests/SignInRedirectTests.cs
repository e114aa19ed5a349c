using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BackItUp.Infrastructure.CommonUtility;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Services;
using BackItUpCloud;
using BIUCore;
using BIUCore.Cloud;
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
            // The query is split into name=value pairs on "&", and the value of redirect_uri is
            // unescaped.
            foreach (string pair in login.Query.TrimStart('?').Split('&'))
            {
                if (pair.StartsWith("redirect_uri=", StringComparison.Ordinal))
                    redirect = Uri.UnescapeDataString(pair.Substring("redirect_uri=".Length));
            }
            // If the login address had no redirect_uri, redirect stays null and this constructor
            // throws.
            var redirectUri = new Uri(redirect);
            Assert.Equal("127.0.0.1", redirectUri.Host);

            // The connection below goes to the redirect's port, so it reaches this listener only
            // if that port equals AvailablePort.
            var server = new OnlineStorageHttpServer(AppSettings.Instance.AvailablePort, "/", OnlineTarget.GoogleDrive);
            HttpServerEventArgs received = null;
            var done = new ManualResetEvent(false);
            server.Callback += (s, e) => { received = e; done.Set(); };
            new Thread(server.listen) { IsBackground = true }.Start();
            try
            {
                string reply = null;
                // Each SocketException means the listener is not accepting yet; up to 100 tries,
                // 20 ms apart, give it about two seconds.
                for (int i = 0; i < 100 && reply == null; i++)
                {
                    try
                    {
                        using (var client = new TcpClient(redirectUri.Host, redirectUri.Port))
                        using (var stream = client.GetStream())
                        {
                            // The browser's redirect is imitated by the redirect path with
                            // "?code=abc" appended and the redirect's authority as the Host
                            // header.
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
                // The callback must fire within five seconds and carry the query with its leading
                // "?".
                Assert.True(done.WaitOne(5000));
                Assert.Equal("?code=abc", received.Query);
            }
            finally
            {
                server.StopListen();
            }
        }

        [Fact]
        public void CloudSignInPageSendsTheRightPasswordsCodeToTheListenerWhichSignsTheAccountIn()
        {
            // Both the CloudServer on a free port and the WebClient are disposed at the end of the
            // using blocks.
            using (var cloudServer = new CloudServer(OnlineStorageHttpServerTests.FreePort()))
            using (var browser = new WebClient())
            {
                cloudServer.CreateAccount("user@example.com", "secret");
                // The variable is set before the login address is built, which the test relies on
                // to send the address to the local CloudServer.
                Environment.SetEnvironmentVariable("BACKITUP_CLOUD_ADDRESS", cloudServer.BaseAddress);
                Uri login = OnlineStorageUtility.GetOnlineStorageLoginUri(OnlineTarget.EllemexCloud);

                // The sign-in views' listener hands the code of the redirect to the account; the sign-in window closes on
                // its authentication, the sign-in view on its sign-in.
                IMyCloud cloud = DataManager.MyCloudInstance;
                var heard = new List<CloudOperationType>();
                var signedIn = new ManualResetEvent(false);
                // Only successful operations are listed, in order; SignIn sets the event whether
                // or not it succeeded, so a failed sign-in ends the wait and the list check
                // reports it.
                cloud.Notify += (s, e) => { if (e.EvtArgs.IsSucceeded) heard.Add(e.OptType); if (e.OptType == CloudOperationType.SignIn) signedIn.Set(); };
                var server = new OnlineStorageHttpServer(AppSettings.Instance.AvailablePort, "/", OnlineTarget.EllemexCloud);
                // The code is taken from the query, trimmed, and passed as the second argument,
                // with an empty string as the first.
                server.Callback += (s, e) => cloud.SetToken(string.Empty, OnlineStorageUtility.GetCodeFromQuery(e.Query).Trim());
                new Thread(server.listen) { IsBackground = true }.Start();
                OnlineStorageHttpServerTests.WaitUntilListening(AppSettings.Instance.AvailablePort);
                try
                {
                    browser.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    // WebClient follows redirects by default, so this POST ends at the listener if
                    // the page redirects there with the code.
                    browser.UploadString(login, "email=user%40example.com&password=secret");
                    Assert.True(signedIn.WaitOne(10000));
                    // Authentication must succeed before SignIn, in that order.
                    Assert.Equal(new List<CloudOperationType> { CloudOperationType.Authentication, CloudOperationType.SignIn }, heard);
                    Assert.Equal("user@example.com", cloud.GetEmail());
                }
                finally
                {
                    server.StopListen();
                    // SignOut runs in finally so the shared cloud instance is not left signed in
                    // for other tests.
                    cloud.SignOut();
                }
            }
        }
    }
}
