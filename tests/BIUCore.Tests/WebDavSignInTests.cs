/*
 * Signs a WebDavCloud in against an HttpListener on loopback that uses Basic authentication and
 * answers a single PROPFIND, then checks the space figures, the refusal of a wrong password, and
 * that an account survives a reload of WebDavCloudManager. The constructor picks a free port,
 * starts the listener and runs Serve on a pool thread. Dispose closes the listener, which ends the
 * serve loop.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BackItUp.OnlineService.WebDav;
using BIUCore.Cloud.WebDav;
using BIUCore.Models;
using Xunit;

namespace BIUCore.Tests
{
    /// <summary>
    /// A WebDAV account signs in as the sign-in window does it (connect, then read the space)
    /// against a small WebDAV server on loopback that knows one user.
    /// </summary>
    public class WebDavSignInTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly int port;

        public WebDavSignInTests()
        {
            port = FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            // With Basic authentication the listener fills context.User with an
            // HttpListenerBasicIdentity, whose name and password the serve loop compares.
            listener.AuthenticationSchemes = AuthenticationSchemes.Basic;
            listener.Start();
            Task.Run(() => Serve());
        }

        /// <summary>A loopback port that no one listens on now.</summary>
        internal static int FreePort()
        {
            // Binding to port 0 lets the system pick a free port; stopping the probe releases that
            // port for the caller to bind.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            listener.Close();
        }

        // Answers a PROPFIND of /backup/ by user "anna" with password "secret": the folder's quota.
        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext blocks until a request arrives; once Dispose closes the listener
                    // it throws, and the catch ends the thread.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                var identity = context.User == null ? null : context.User.Identity as HttpListenerBasicIdentity;
                // Any request other than a PROPFIND of /backup/ gets 404, wrong credentials get
                // 401, and only user anna with password secret gets the 207 multistatus.
                if (context.Request.HttpMethod != "PROPFIND" || context.Request.Url.AbsolutePath != "/backup/")
                    context.Response.StatusCode = 404;
                else if (identity == null || identity.Name != "anna" || identity.Password != "secret")
                    context.Response.StatusCode = 401;
                else
                {
                    context.Response.StatusCode = 207;
                    // The body reports 1000 bytes used and 9000 available; the tests expect a
                    // total space of 10000, their sum.
                    byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><d:multistatus xmlns:d=\"DAV:\"><d:response><d:href>/backup/</d:href>" +
                        "<d:propstat><d:prop><d:quota-used-bytes>1000</d:quota-used-bytes><d:quota-available-bytes>9000</d:quota-available-bytes></d:prop>" +
                        "<d:status>HTTP/1.1 200 OK</d:status></d:propstat></d:response></d:multistatus>");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                // Closing the response sends it, with or without a body, and frees the connection
                // for the next request.
                context.Response.Close();
            }
        }

        private async Task<bool> SignIn(WebDavCloud cloud)
        {
            var cancellation = new CancellationTokenSource();
            // The && means RefreshCloudInfoAsync runs only after ConnectAsync succeeds, and the
            // result is true only if both succeed.
            return await cloud.WebDavClient.ConnectAsync(cancellation) && await cloud.RefreshCloudInfoAsync(cancellation);
        }

        private WebDavCloud Cloud(string password)
        {
            // The base address has no path; RootDirectory supplies /backup/, the only folder the
            // server answers for.
            return new WebDavCloud(new WebDavClientParams
            {
                BaseAddress = new Uri("http://127.0.0.1:" + port),
                Credentials = new NetworkCredential("anna", password),
                RootDirectory = "/backup/",
                Timeout = WebDavConstant.DEFAULT_TIMEOUT
            }, OnlineTarget.WebDavCustom, WebDavCustomType.NextCloud);
        }

        [Fact]
        public async Task AccountSignsInAndReadsItsSpace()
        {
            WebDavCloud cloud = Cloud("secret");

            Assert.True(await SignIn(cloud));
            Assert.True(cloud.IsSignedIn);
            // Used space is the 1000 from the reply, and total space is 1000 used plus 9000
            // available.
            Assert.Equal(1000, cloud.GetUsedSpace(false));
            Assert.Equal(10000, cloud.GetTotalSpace(false));
            // The host name comes from the base address and the user name from the credentials.
            Assert.Equal("127.0.0.1", cloud.HostName);
            Assert.Equal("anna", cloud.UserName);
        }

        [Fact]
        public async Task WrongPasswordIsRefused()
        {
            WebDavCloud cloud = Cloud("wrong");

            // The password "wrong" draws a 401, so sign-in fails and the account stays signed out.
            Assert.False(await SignIn(cloud));
            Assert.False(cloud.IsSignedIn);
        }
    
        [Fact]
        public async Task AccountKeptByTheManagerSignsInAgainAfterARestartUntilItIsRemoved()
        {
            // The account file has a GUID name, and the finally block deletes it whether or not an
            // assertion fails.
            string file = Path.Combine(Path.GetTempPath(), "WebDavAccounts_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                WebDavCloud cloud = Cloud("secret");
                Assert.True(await SignIn(cloud));
                // The account is added through one manager and looked up through a second manager
                // on the same file, as after a restart.
                new WebDavCloudManager(file).AddCloud(cloud);

                var restarted = new WebDavCloudManager(file);
                // The lookup is by host and user name; the as cast gives null for any other cloud
                // type, which the NotNull check catches.
                var kept = restarted.GetWebDavCloud("127.0.0.1", "anna") as WebDavCloud;
                Assert.NotNull(kept);
                Assert.Equal("/backup/", kept.RootDirectory);
                Assert.Equal(WebDavCustomType.NextCloud, kept.WebDavCustomType);
                // The server accepts only "secret", so signing in again shows that the password
                // came back from the file with the account.
                Assert.True(await SignIn(kept));
                restarted.RemoveCloud(kept);

                // A third manager on the file finds no accounts, so the removal was written to the
                // file.
                Assert.Empty(new WebDavCloudManager(file).WebDavCloudList);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
