/*
 * Drives the shared NetworkFileTransferManager singleton against a LoopbackFileServer, which
 * serves one file and can cut, hold or chunk its reply. Before each test the manager is pointed at
 * a fixed, emptied temp folder and initialized, and Dispose removes any tasks left over. Tests
 * cover resuming with Range requests, stopped tasks surviving Uninitialize and Initialize, failure
 * when no length is sent, and refusal of a duplicate server path. Events are awaited with
 * ManualResetEventSlim and states with Poll, both limited by Wait.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace NetworkFileTransferLibrary.Tests
{
    /// <summary>
    /// Downloads through NetworkFileTransferManager.Instance from a loopback server, as the App
    /// Store plug-in starts them: the manager's directory is set, it is initialized, and tasks
    /// are started with a title, tag and cookies.
    /// </summary>
    public class DownloadTests : IDisposable
    {
        /// <summary>
        /// Upper limit for every wait and poll, so a stuck transfer fails after 60 seconds instead
        /// of hanging the run.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);
        /// <summary>
        /// The singleton keeps its state between tests in one process, which is why the constructor
        /// and Dispose reset it.
        /// </summary>
        private readonly NetworkFileTransferManager manager = NetworkFileTransferManager.Instance;
        // One directory for every run: the manager saves it in the user's settings, and a new one
        // would make it move the files of the last run's directory.
        private readonly string directory = Path.Combine(Path.GetTempPath(), "NetworkFileTransferLibraryTests");

        public DownloadTests()
        {
            // Clears files left by a previous run, so they cannot mix with this test's downloads.
            if (Directory.Exists(directory))
            {
                Directory.Delete(directory, true);
            }

            Directory.CreateDirectory(directory);

            // The manager moves the files of the directory it had before; one saved by another
            // run may be gone, and the move's error log needs WPF, which Mono lacks.
            string saved = manager.LocalDirectory;
            if (!string.IsNullOrEmpty(saved))
            {
                Directory.CreateDirectory(saved);
            }

            // Waits for the directory change to finish before Initialize, so the two do not
            // overlap.
            manager.LocalDirectory = directory;
            Poll(() => !manager.IsUpdatingDirectory);
            InitializeManager();
        }

        public void Dispose()
        {
            // Removes every task so the next test starts with none. Assert.Single and Single() in
            // later tests rely on this.
            foreach (TransferTask task in manager.TryGetTransferTasks())
            {
                manager.RemoveTask(task.TaskId);
            }
        }

        [Fact]
        public void StartTask_ConnectionLostHalfway_ResumesWithARangeRequestAndCompletes()
        {
            byte[] content = MakeContent(300000);
            // CutFirstRange drops the first reply partway. The expected RangeStarts put the cut at
            // half the length, so for 300000 bytes the requests start at 0 and 150000.
            using (var server = new LoopbackFileServer("files/setup.bin", content) { CutFirstRange = true })
            {
                var states = new List<TaskState>();
                var progress = new List<ProgressInfo>();
                TaskCompletedCode? code = null;
                var completed = new ManualResetEventSlim();
                TransferTask added = null;
                // Handlers are attached when TaskAdded fires, before the transfer runs, so no
                // state or progress event is missed. Assert.Same checks that the task raised is
                // the one StartTask returns.
                EventHandler<TasksChangedEventArgs> onAdded = (s, e) =>
                {
                    added = e.Task;
                    // Events may arrive on transfer threads, so the list additions are locked.
                    e.Task.StateChanged += (ts, te) => { lock (states) states.Add(te.NewState); };
                    e.Task.ProgressChanged += (ts, te) => { lock (progress) progress.Add(te.Progress); };
                    e.Task.Completed += (ts, te) => { code = te.Code; completed.Set(); };
                };
                manager.TaskAdded += onAdded;
                TransferTask task;
                try
                {
                    task = manager.StartTask(TaskType.DownloadIBDFile, Parameter(server.FileUri));
                }
                finally
                {
                    // Detached in finally so that this handler does not attach to tasks of later
                    // tests.
                    manager.TaskAdded -= onAdded;
                }

                Assert.Same(task, added);
                Assert.True(completed.Wait(Wait), "the download did not complete");
                Assert.Equal(TaskCompletedCode.Successful, code);
                Assert.Equal(new long[] { 0, content.Length / 2 }, server.RangeStarts.ToArray());
                // The cut and the resume add no state change of their own: the task goes from
                // InProgress straight to Finished.
                Assert.Equal(new[] { TaskState.InProgress, TaskState.Finished }, states.ToArray());
                Assert.Equal(TaskState.Finished, task.State);
                Assert.Equal(content.Length, task.ContentSize);
                Assert.Equal(content.Length, task.DownloadedSize);
                Assert.Equal(content.Length, progress.Last().DownloadedSize);
                Assert.All(progress, p => Assert.Equal(content.Length, p.TotalSize));
                Assert.Equal(Path.Combine(directory, "setup.bin"), task.TargetFilePath);
                Assert.Equal(content, File.ReadAllBytes(task.TargetFilePath));
                // No ".tmp" file is left beside the finished target.
                Assert.False(File.Exists(task.TargetFilePath + ".tmp"));
            }
        }

        [Fact]
        public void Initialize_AfterUninitialize_RestoresTheStoppedTaskWhichResumesFromItsSavedPosition()
        {
            byte[] content = MakeContent(200000);
            using (var hold = new ManualResetEventSlim())
            using (var server = new LoopbackFileServer("files/update.bin", content) { HoldFirstRange = hold })
            {
                TransferTask task = manager.StartTask(TaskType.Download, Parameter(server.FileUri));
                Assert.True(server.FirstRangeHalfSent.Wait(Wait));
                // Waits until the task has counted the half that was sent, 100000 of 200000 bytes.
                Poll(() => task.DownloadedSize == content.Length / 2);

                // The program closes: its tasks are stopped and their progress stays in the config files.
                var removed = new ManualResetEventSlim();
                // Subscribed before Uninitialize, so the removal of this task cannot be missed.
                manager.TaskRemoved += (s, e) => { if (e.Task == task) removed.Set(); };
                manager.Uninitialize();
                Assert.True(removed.Wait(Wait));
                // The held reply is released only after the task is removed, so the first transfer
                // cannot complete before shutdown.
                hold.Set();
                Assert.Empty(manager.TryGetTransferTasks());

                // Initializing again reads the saved task back as a new object. It keeps the same
                // id, server path, cookies and sizes, and is in the Stopped state.
                InitializeManager();
                TransferTask restored = manager.TryGetTransferTasks().Single();
                Assert.NotSame(task, restored);
                Assert.Equal(task.TaskId, restored.TaskId);
                Assert.Equal(server.FileUri, restored.Parameter.ServerPath);
                Assert.Equal("cookie=1", restored.Parameter.Cookies);
                Assert.Equal(TaskState.Stopped, restored.State);
                Assert.Equal(content.Length, restored.ContentSize);
                Assert.Equal(content.Length / 2, restored.DownloadedSize);

                var completed = new ManualResetEventSlim();
                TaskCompletedCode? code = null;
                restored.Completed += (s, e) => { code = e.Code; completed.Set(); };
                // Resuming starts from the saved position: the second range request begins at
                // 100000, so no byte is fetched twice.
                Assert.True(restored.TryStart());
                Assert.True(completed.Wait(Wait), "the restored download did not complete");
                Assert.Equal(TaskCompletedCode.Successful, code);
                Assert.Equal(new long[] { 0, content.Length / 2 }, server.RangeStarts.ToArray());
                Assert.Equal(content, File.ReadAllBytes(Path.Combine(directory, "update.bin")));
            }
        }

        [Fact]
        public void StartTask_ServerSendsNoLength_FailsTheTaskWithoutDownloading()
        {
            // SendChunked replies without a length. The task then fails with ContentSize 0, no
            // range request is made and no target file is created.
            using (var server = new LoopbackFileServer("files/stream.bin", MakeContent(1000)) { SendChunked = true })
            {
                var completed = new ManualResetEventSlim();
                TaskCompletedCode? code = null;
                // CreateTask does not start the task, so Completed is hooked before TryStart and
                // the failure cannot be missed.
                TransferTask task = manager.CreateTask(TaskType.Download, Parameter(server.FileUri));
                task.Completed += (s, e) => { code = e.Code; completed.Set(); };
                Assert.True(task.TryStart());
                Assert.True(completed.Wait(Wait));
                Assert.Equal(TaskCompletedCode.Failed, code);
                Assert.Equal(TaskState.Failed, task.State);
                Assert.Equal(0, task.ContentSize);
                Assert.Empty(server.RangeStarts);
                Assert.False(File.Exists(Path.Combine(directory, "stream.bin")));
            }
        }

        [Fact]
        public void CreateTask_SameServerPathTwice_GivesNoSecondTask()
        {
            // Port 1 is never contacted, because these tasks are only created, never started.
            TaskParameter first = Parameter("http://127.0.0.1:1/files/a.bin");
            Assert.NotNull(manager.CreateTask(TaskType.Download, first));
            // The same path padded with spaces counts as the same server path, so CreateTask
            // returns null and adds no second task.
            Assert.Null(manager.CreateTask(TaskType.Download, Parameter(" http://127.0.0.1:1/files/a.bin ")));
            Assert.Single(manager.TryGetTransferTasks());
        }

        private TaskParameter Parameter(string serverPath)
        {
            // Every task gets the same title, cookies, folder and tag, and only the server path
            // differs. The restore test checks that the cookies are saved.
            return new TaskParameter
            {
                Title = "product",
                ServerPath = serverPath,
                Cookies = "cookie=1",
                LocalPath = directory,
                Tag = "{tag}product"
            };
        }

        /// <summary>
        /// The handler is added before Initialize so that an Initialized event raised during the
        /// call is still caught.
        /// </summary>
        private void InitializeManager()
        {
            var initialized = new ManualResetEventSlim();
            EventHandler<EventArgs> handler = (s, e) => initialized.Set();
            manager.Initialized += handler;
            manager.Initialize();
            Assert.True(initialized.Wait(Wait), "the manager did not initialize");
            manager.Initialized -= handler;
        }

        private static byte[] MakeContent(int length)
        {
            var bytes = new byte[length];
            // Seeded with the length, so a given size always yields the same bytes.
            new Random(length).NextBytes(bytes);
            return bytes;
        }

        /// <summary>
        /// Checks condition every 20 ms and fails the test once Wait has passed.
        /// </summary>
        private static void Poll(Func<bool> condition)
        {
            DateTime end = DateTime.Now + Wait;
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(20);
            }
        }
    }
}
