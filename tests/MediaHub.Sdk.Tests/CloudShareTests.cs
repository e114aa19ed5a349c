using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BackItUpCloud;
using Elnolin.Sdk.Helper.BackItUp;
using Xunit;
using Directory = System.IO.Directory;
using File = Elnolin.Sdk.Helper.BackItUp.File;

namespace MediaHub.Sdk.Tests
{
    /// <summary>
    /// The cloud account on the cloud stand-in: sign-in as CallManager runs it (code, permanent token, storage
    /// subscription), two files uploaded into the application's folder as FileManager runs it and listed, then a share of one made,
    /// listed and deleted as the share view model asks. CallManager and its managers hand results on through
    /// Dispatcher.BeginInvoke, which Mono lacks, so the calls are sent one after the other through CloudRequest.
    /// </summary>
    public sealed class CloudShareTests : IDisposable
    {
        private const string Email = "user@example.com";
        private const string Password = "secret";
        private readonly CloudServer server;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "CloudShareTests_" + Guid.NewGuid().ToString("N"));

        public CloudShareTests()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = new CloudServer(port);
            server.CreateAccount(Email, Password);
            Environment.SetEnvironmentVariable("BACKITUP_CLOUD_ADDRESS", server.BaseAddress);
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void Share_OfAnUploadedFile_IsMadeListedAndDeleted()
        {
            var code = Send(new OAuthCall1("https://services.backup.example/api/v1/oauth/token", Email, Password), null, null);
            var permanent = Send(new OAuthCall2(code.Redirect), null, null);
            var subscription = Send(new SubscriptionsCall(), permanent.TokenType + " " + permanent.AccessToken, null);
            Assert.Equal(CallResult.Ok, subscription.Result);
            string token = subscription.TokenType + " " + subscription.AccessToken;
            string storage = subscription.APIHost;

            var bytes = new byte[3000];
            new Random(1).NextBytes(bytes);
            var appFolder = Send(new CreateFileCall("Media Home", string.Empty, 0, DateTime.Now) { ParentId = "0" }, token, storage);
            foreach (string name in new[] { "photo.jpg", "second.jpg" })
            {
                string path = Path.Combine(folder, name);
                System.IO.File.WriteAllBytes(path, bytes);
                var created = Send(new CreateFileCall(path, "image/jpeg", bytes.Length, DateTime.Now) { ParentId = appFolder.Entry.Id }, token, storage);
                Assert.Equal(CallResult.Ok, Send(new UploadFileCall((File)created.Entry, path, "image/jpeg", 0), token, storage).Result);
            }

            // Every call after the uploads still gets its answer: the list shows both files.
            var entries = Send(new ListEntriesCall(appFolder.Entry.Id, 0, -1), token, storage).Entries;
            Assert.Equal(new[] { "photo.jpg", "second.jpg" }, entries.Select(e => e.Name).OrderBy(n => n));
            var stored = (File)entries.First(e => e.Name == "photo.jpg");
            using (var client = new WebClient())
            {
                client.Headers.Add("Authorization", token);
                Assert.Equal(bytes, client.DownloadData(stored.Download));
            }

            var share = Send(new CreateShareCall(new[] { "Media Home/photo.jpg" }), token, storage);
            Assert.Equal(CallResult.Ok, share.Result);
            Assert.Equal(share.File.Id, Assert.Single(Send(new ListSharesCall(0, -1), token, storage).Entries).Id);
            Assert.Equal(CallResult.Ok, Send(new DeleteShareCall(share.File.Id), token, storage).Result);
            Assert.Null(Send(new ListSharesCall(0, -1), token, storage).Entries);
        }

        [Fact]
        public void SignIn_WithAWrongPassword_IsRefused()
        {
            var code = Send(new OAuthCall1("https://services.backup.example/api/v1/oauth/token", Email, "wrong"), null, null);

            Assert.Equal(CallResult.Unauthorized, code.Result);
            Assert.Null(code.Redirect);
        }

        // Sends a call as CallManager.RequestCall does (token header, storage address) and waits for its callback.
        private static T Send<T>(T call, string token, string storage) where T : CloudCall
        {
            using (var done = new ManualResetEventSlim())
            {
                call.Headers = new NameValueCollection();
                if (token != null)
                {
                    call.Headers.Add("Authorization", token);
                }

                call.StorageServer = storage;
                call.Callback = c => done.Set();
                new CloudRequest(call);
                Assert.True(done.Wait(TimeSpan.FromSeconds(20)), call.GetType().Name + " got no answer");
            }

            return call;
        }
    }
}
