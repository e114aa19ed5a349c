/*
 * Starts a local CloudServer on a free port with one account, points the program at it through the
 * BACKITUP_CLOUD_ADDRESS environment variable, and then drives the shared
 * DataManager.MyCloudInstance through a refused sign-in, an accepted one and an upload by a backup
 * job. SignIn turns the event-based sign-in into a blocking call that returns the Notify arguments
 * it heard. The steps depend on their order: the job runs only after the accepted sign-in. Dispose
 * stops the server and deletes the temporary folder.
 */
using System;
using System.IO;
using System.Threading;
using BackItUpCloud;
using BIUCore.Cloud;
using BIUCore.Models;
using Xunit;

namespace BIUCore.Tests
{
    /// <summary>
    /// The account at the maker's cloud, on the cloud stand-in: a wrong password is refused, the right one signs in
    /// and gives the account's user and space, and an online backup job to the account uploads its files there.
    /// </summary>
    public sealed class CloudBackupTests : IDisposable
    {
        private const string Email = "user@example.com";
        /// <summary>
        /// xUnit makes a new instance for each test, and the Guid gives each instance its own
        /// folder, so runs do not share files; the test creates the folder when it builds the
        /// source tree.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "BIUCoreCloud_" + Guid.NewGuid().ToString("N"));
        private readonly CloudServer server;

        public CloudBackupTests()
        {
            server = new CloudServer(WebDavSignInTests.FreePort());
            server.CreateAccount(Email, "secret");
            // The address is read from the server after it is built, so it carries the port picked
            // above.
            Environment.SetEnvironmentVariable("BACKITUP_CLOUD_ADDRESS", server.BaseAddress);
        }

        public void Dispose()
        {
            server.Dispose();
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private static CloudNotifyEventArgs SignIn(IMyCloud cloud, string password)
        {
            // The handler keeps the last arguments it heard and sets the event; a ManualResetEvent
            // stays set, so a notification raised before WaitOne starts is not lost.
            CloudNotifyEventArgs heard = null;
            var done = new ManualResetEvent(false);
            CloudNotifyEventHandler handler = (s, e) => { heard = e; done.Set(); };
            // Subscribed before SignIn is called, so a notification raised during that call still
            // reaches the handler.
            cloud.Notify += handler;
            cloud.SignIn(Email, password);
            Assert.True(done.WaitOne(10000));
            // Unsubscribed so that on the next SignIn only that call's own handler writes a
            // result.
            cloud.Notify -= handler;
            return heard;
        }

        [Fact]
        public void SignedInAccountTakesAnOnlineBackupJobsFiles()
        {
            IMyCloud cloud = DataManager.MyCloudInstance;
            CloudNotifyEventArgs refused = SignIn(cloud, "wrong");
            // The wrong password is tried first: the Login notification must carry an
            // UnauthorizedAccessException and leave the instance signed out.
            Assert.Equal(CloudOperationType.Login, refused.OptType);
            Assert.IsType<UnauthorizedAccessException>(refused.EvtArgs.Exception);
            Assert.False(cloud.IsSignedIn);

            Assert.True(SignIn(cloud, "secret").EvtArgs.IsSucceeded);
            Assert.Equal(Email, cloud.GetEmail());
            Assert.Equal(1L << 30, cloud.GetTotalSpace(false));

            // An online job to the account, as the backup wizard saves it.
            string source = Path.Combine(folder, "Docs");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "hello");
            File.WriteAllText(Path.Combine(source, "sub", "b.txt"), "goodbye");
            // The target is the cloud root path; together with OnlineTarget.Ellemex and the
            // account's email set below, this marks the job as one for the signed-in account.
            var job = new BackupJob { JobName = "Docs", TargetPath = CloudHelper.GetRootPath(), JobTarget = JobTarget.ExtendedHardDisk };
            job.SourceList.Add(new BackupSource { SourcePath = source });
            job.Option.OnlineUserEmail = Email;
            job.ExtendJobTarget.OnlineTarget = OnlineTarget.Ellemex;
            var ended = new ManualResetEvent(false);
            // Subscribed before ForceStart so the end of the run cannot be missed.
            job.JobStatus.JobEndEventHandler += (s, e) => ended.Set();

            new UIJobManager(folder).ForceStart(job);

            Assert.True(ended.WaitOne(10000));
            Assert.Equal(UIJobState.Success, job.JobStatus.UIState);
            // File.WriteAllText writes UTF-8 without a byte order mark, so the used space is the 5
            // letters of hello plus the 7 of goodbye: 12 bytes.
            Assert.Equal(12, cloud.GetUsedSpace(true));
            // No Docs folder under the root path shows that the files went to the account and not
            // to a local folder.
            Assert.False(Directory.Exists(Path.Combine(job.TargetPath, "Docs")));
            // Signs out so the shared instance does not stay signed in after the test.
            cloud.SignOut();
        }
    }
}
