using System;
using System.IO;
using System.Threading;
using Ellemex.Framework.SmmContracts;
using Ellemex.MediaLibrary;

namespace Ellemex.Framework.MediaLibrary.Tests
{
    /// <summary>
    /// A media library over a database in a new temporary folder, opened on the test's thread as
    /// a LibraryAdapter opens it on its database thread (no adapter: its dispatcher thread does not
    /// run under Mono), with the program's IPC that the adapter hands it.
    /// </summary>
    internal sealed class TestLibrary : IDisposable
    {
        public const string Prefix = "MediaHubTest";

        public TestLibrary()
        {
            LibraryFolder = Path.Combine(Path.GetTempPath(), "mltest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(LibraryFolder);
        }

        public string LibraryFolder { get; private set; }

        public MediaLibrary Open()
        {
            return new MediaLibrary(LibraryFolder, Prefix, false, LibraryFeatures.None, SmmComponents.SimpleIpc, null, null, null, null, null, null, true, false);
        }

        /// <summary>
        /// Whether the program's IPC delivers the message within five seconds of the action.
        /// </summary>
        public static bool Broadcasts(SimpleIpcMessage message, Action action)
        {
            var received = new ManualResetEvent(false);
            EventHandler<ISimpleIpcEventArgs> handler = (sender, e) =>
            {
                if (e.Message == message)
                {
                    received.Set();
                }
            };
            SmmComponents.SimpleIpc.MessageReceived += handler;
            try
            {
                action();
                return received.WaitOne(5000);
            }
            finally
            {
                SmmComponents.SimpleIpc.MessageReceived -= handler;
            }
        }

        /// <summary>
        /// A drive, a folder on it and one photo in the folder, saved.
        /// </summary>
        public static File AddPhoto(MediaLibrary library, string name)
        {
            var drive = Drive.CreateDrive(0, "C:", true, false);
            library.Entities.AddToDrive(drive);
            library.Save(false);
            var folder = Ellemex.Framework.MediaLibrary.Folder.CreateFolder(0, drive.PKDrive, "\\Photos", 0);
            library.Entities.AddToFolder(folder);
            library.Save(false);
            var now = DateTime.UtcNow;
            var file = File.CreateFile(0, folder.PKFolder, name, ".jpg", 10, now, now, MediaLibrary.MediaKindPictureString, null, null, now);
            library.Entities.AddToFile(file);
            library.Save(true);
            return file;
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(LibraryFolder, true);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
