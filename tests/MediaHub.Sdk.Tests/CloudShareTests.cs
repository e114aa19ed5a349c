using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Threading;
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
    /// listed and deleted as the share view model asks; the cloud tabs' searches and the space after uploads. CallManager and
    /// its managers hand results on through Dispatcher.BeginInvoke, which Mono lacks, so the calls are sent one after the other
    /// through CloudRequest.
    /// </summary>
    public sealed class CloudShareTests : IDisposable
    {
        private const string Email = "user@example.com";
        private const string Password = "secret";
        private readonly CloudServer server;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "CloudShareTests_" + Guid.NewGuid().ToString("N"));
        private string permanent, token, storage, appFolderId;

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
            SignIn();
            var bytes = new byte[3000];
            new Random(1).NextBytes(bytes);
            foreach (string name in new[] { "photo.jpg", "second.jpg" })
            {
                Upload(name, "image/jpeg", bytes);
            }

            // Every call after the uploads still gets its answer: the list shows both files.
            var entries = Send(new ListEntriesCall(appFolderId, 0, -1), token, storage).Entries;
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
        public void CloudTabs_AfterUploads_ListTheirMediaTypesAndTheSpaceUsed()
        {
            var subscription = SignIn();
            var files = new[] { "kids.jpg:image/jpeg", "clip.mp4:video/mp4", "tune.mp3:audio/mpeg", "notes.txt:text/plain" };
            for (int i = 0; i < files.Length; i++)
            {
                Upload(files[i].Split(':')[0], files[i].Split(':')[1], new byte[1000 * (i + 1)]);
            }

            // The photos/videos tab and the music tab, as BackItUpFilesManager asks for them.
            var pictures = Send(new SearchEntriesCall("image|video", 0, 500), token, storage).Entries;
            Assert.Equal(new[] { "clip.mp4", "kids.jpg" }, pictures.Select(e => e.Name).OrderBy(n => n));
            Assert.Equal("tune.mp3", Assert.Single(Send(new SearchEntriesCall("audio", 0, 500), token, storage).Entries).Name);

            // The space BIUAccountViewModel.RefreshCapacity asks for after the uploads.
            var space = Send(new GetSubscriptionsInfoCall(subscription.Provider), permanent, null);
            Assert.Equal(CallResult.Ok, space.Result);
            Assert.Equal(0, subscription.Used);
            Assert.Equal(10000, space.Used);
            Assert.Equal(space.Capacity - 10000, space.Free);
        }

        [Fact]
        public void Upload_OfAnEmptyFile_MakesAFile()
        {
            SignIn();
            Upload("empty.txt", "text/plain", new byte[0]);

            Assert.IsType<File>(Assert.Single(Send(new ListEntriesCall(appFolderId, 0, -1), token, storage).Entries));
        }

        [Fact]
        public void SignIn_WithAWrongPassword_IsRefused()
        {
            var code = Send(new OAuthCall1("https://services.backup.example/api/v1/oauth/token", Email, "wrong"), null, null);

            Assert.Equal(CallResult.Unauthorized, code.Result);
            Assert.Null(code.Redirect);
        }

        [Fact]
        public void Share_WhoseServerTakesTheBodyButNeverAnswers_FailsAfterTheTimeout()
        {
            // A storage server that reads the request and never sends a response.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                // The call is sent from a thread with a running dispatcher, as CallManager sends it; the dispatcher is left
                // when the callback has come or after 90 seconds.
                var frame = new DispatcherFrame();
                var deadline = DateTime.Now.AddSeconds(90);
                var call = new CreateShareCall(new[] { "Media Home/photo.jpg" }) { StorageServer = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port };
                bool answered = false;
                call.Callback = c => answered = true;
                var poll = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
                poll.Tick += (s, e) => frame.Continue = !answered && DateTime.Now < deadline;
                poll.Start();
                new CloudRequest(call);
                Dispatcher.PushFrame(frame);
                poll.Stop();

                Assert.True(answered, "the call got no answer");
                Assert.Equal(CallResult.NoConnection, call.Result);
            }
            finally
            {
                silent.Stop();
            }
        }

        // Signs in as CallManager.Start does (the one-time code, the permanent token, then the storage subscription) and
        // makes the application's folder.
        private SubscriptionsCall SignIn()
        {
            var code = Send(new OAuthCall1("https://services.backup.example/api/v1/oauth/token", Email, Password), null, null);
            var oauth = Send(new OAuthCall2(code.Redirect), null, null);
            permanent = oauth.TokenType + " " + oauth.AccessToken;
            var subscription = Send(new SubscriptionsCall(), permanent, null);
            Assert.Equal(CallResult.Ok, subscription.Result);
            token = subscription.TokenType + " " + subscription.AccessToken;
            storage = subscription.APIHost;
            appFolderId = Send(new CreateFileCall("Media Home", string.Empty, 0, DateTime.Now) { ParentId = "0" }, token, storage).Entry.Id;
            return subscription;
        }

        // Creates the file in the application's folder and uploads its bytes, as FileManager does.
        private void Upload(string name, string mimeType, byte[] bytes)
        {
            string path = Path.Combine(folder, name);
            System.IO.File.WriteAllBytes(path, bytes);
            var created = Send(new CreateFileCall(path, mimeType, bytes.Length, DateTime.Now) { ParentId = appFolderId }, token, storage);
            Assert.Equal(CallResult.Ok, Send(new UploadFileCall((File)created.Entry, path, mimeType, 0), token, storage).Result);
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
