using System;
using System.Collections.Generic;
using System.IO;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.MediaLibrary.Tests
{
    /// <summary>
    /// A media library over a database in a new temporary folder, opened on the test's thread as
    /// a LibraryAdapter opens it on its database thread (no adapter: its dispatcher thread does not
    /// run under Mono).
    /// </summary>
    internal sealed class TestLibrary : IDisposable
    {
        public const string Prefix = "MediaHubTest";

        public TestLibrary()
        {
            LibraryFolder = Path.Combine(Path.GetTempPath(), "mltest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(LibraryFolder);
            Ipc = new RecordingIpc();
        }

        public string LibraryFolder { get; private set; }

        public RecordingIpc Ipc { get; private set; }

        public MediaLibrary Open()
        {
            return new MediaLibrary(LibraryFolder, Prefix, false, LibraryFeatures.None, Ipc, null, null, null, null, null, null, true, false);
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
            var file = File.CreateFile(0, folder.PKFolder, name, ".jpg", 10, now, now, "Image", null, null, now);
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

    /// <summary>
    /// Keeps the messages that the library broadcasts.
    /// </summary>
    internal sealed class RecordingIpc : ISimpleIpc
    {
        public readonly List<SimpleIpcMessage> Messages = new List<SimpleIpcMessage>();

        public int SenderId
        {
            get { return 1; }
        }

        public event EventHandler<ISimpleIpcEventArgs> MessageReceived
        {
            add { }
            remove { }
        }

        public void Broadcast(SimpleIpcMessage message)
        {
            Messages.Add(message);
        }
    }
}
