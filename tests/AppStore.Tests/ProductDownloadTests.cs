using System;
using System.IO;
using System.Linq;
using System.Threading;
using Elnolin.Plugins.AppStore.ViewModels;
using NetworkFileTransferLibrary;
using NetworkFileTransferLibrary.Tests;
using Xunit;

namespace AppStore.Tests
{
    /// <summary>
    /// A purchased product is downloaded through the transfer manager as the store starts it: the
    /// task carries the product (name, licence, update and extension flags) in its tag, and a
    /// product already in the manager's list is not queued again. The store's server is a loopback
    /// file server.
    /// </summary>
    public sealed class ProductDownloadTests : IDisposable
    {
        private const string TaskTypeGuid = "{B8A732B5-6653-49CA-8E4D-9832FD3879DA}";

        private readonly NetworkFileTransferManager manager = NetworkFileTransferManager.Instance;

        // One directory for every run: the manager keeps it in the user's settings.
        private readonly string directory = Path.Combine(Path.GetTempPath(), "AppStoreTests");

        public ProductDownloadTests()
        {
            if (Directory.Exists(directory))
            {
                Directory.Delete(directory, true);
            }

            Directory.CreateDirectory(directory);
            string saved = manager.LocalDirectory;
            if (!string.IsNullOrEmpty(saved))
            {
                Directory.CreateDirectory(saved);
            }

            manager.LocalDirectory = directory;
            Poll(() => !manager.IsUpdatingDirectory);
            var initialized = new ManualResetEventSlim();
            EventHandler<EventArgs> handler = (s, e) => initialized.Set();
            manager.Initialized += handler;
            manager.Initialize();
            Assert.True(initialized.Wait(TimeSpan.FromSeconds(60)), "the manager did not initialize");
            manager.Initialized -= handler;

            // The store's download folder (its settings are internal), as the store sets it when it
            // first starts.
            var settings = typeof(ProductDownloadViewModel).Assembly.GetType("Elnolin.Plugins.AppStore.Properties.Settings");
            settings.GetProperty("DownloadPath").SetValue(settings.GetProperty("Default").GetValue(null), directory);
        }

        public void Dispose()
        {
            foreach (TransferTask task in manager.TryGetTransferTasks())
            {
                manager.RemoveTask(task.TaskId);
            }
        }

        [Fact]
        public void Download_QueuesTheProductWithItsInformation_OnceByName()
        {
            using (var server = new LoopbackFileServer("files/theme.exe", new byte[5000]))
            {
                var product = new ProductInformation { Name = "Theme Pack", License = "SERIAL-1", NeedUpdated = true, IsExtension = false };

                Assert.True(ProductDownloadViewModel.Download("Theme Pack", server.FileUri, "session=1", product));

                var task = Assert.Single(manager.TryGetTransferTasks().Cast<TransferTask>());
                Assert.StartsWith(TaskTypeGuid, task.Parameter.Tag);
                var queued = ProductInformation.Parse(task.Parameter.Tag.Substring(TaskTypeGuid.Length));
                Assert.Equal("Theme Pack", queued.Name);
                Assert.Equal("SERIAL-1", queued.License);
                Assert.True(queued.NeedUpdated);
                Assert.False(queued.IsExtension);
                Assert.Equal("session=1", task.Parameter.Cookies);

                // The same product (its name in any letter case) from another address is not queued.
                Assert.False(ProductDownloadViewModel.Download("theme pack", server.BaseAddress + "files/other.exe", string.Empty, new ProductInformation { Name = "theme pack", License = "SERIAL-1" }));
                Assert.Single(manager.TryGetTransferTasks());

                Poll(() => task.State == TaskState.Completed);
                Assert.Equal(5000, new FileInfo(task.TargetFilePath).Length);
            }
        }

        private static void Poll(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(20);
            }
        }
    }
}
