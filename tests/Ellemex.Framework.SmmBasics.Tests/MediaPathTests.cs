/*
 * Tests the path and messaging helpers. MediaPath splits a file URI into a volume and an escaped
 * path on it, and both survive serialization and find the file again. UriAccessFactory reaches
 * directory entries by name. The file also covers ancestor checks, Windows path normalization,
 * mapping of device URIs and the path comparer. Two broadcasters are tested: one that folds
 * repeats within an interval and one that delivers to all participants of a channel. The shared
 * folder name holds a space, '#' and '%', so every path exercises escaping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Utilities;
using Ellemex.Framework.SmmContracts;
using Xunit;

namespace Ellemex.Framework.SmmBasics.Tests
{
    public class MediaPathTests : IDisposable
    {
        /// <summary>
        /// The GUID-named parent is what Dispose deletes, taking the child folder with it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "MediaPathTests " + Guid.NewGuid().ToString("N"), "a b#%");

        public MediaPathTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Deletes the GUID parent, not only the child, so nothing is left in the temp folder.
            Directory.Delete(Path.GetDirectoryName(folder), true);
        }

        [Fact]
        public void MediaPath_RoundTripsThroughVolumeAndEscapedPath_AndFindsTheFileAgain()
        {
            // The file name adds a non-ASCII letter, spaces and '#', all of which the URI form
            // must escape.
            string file = Path.Combine(folder, "Ä pic #1.jpg");
            File.WriteAllText(file, "x");
            var path = new MediaPath(new Uri(file), false);

            // The path on the volume is rooted with '/' and escaped, so it holds no spaces.
            Assert.StartsWith("/", path.PathOnVolume);
            Assert.DoesNotContain(" ", path.PathOnVolume);
            Assert.Equal(file, path.FindUri().LocalPath);
            Assert.True(path.IsExisting());
            // For an existing file the time equals the file system's UTC last write time; for a
            // missing one it is DateTime.MinValue, as checked below.
            Assert.Equal(File.GetLastWriteTimeUtc(file), path.TryGetLastWriteTimeUtc());

            // The stored form (serialized volume, Windows-style path on it) gives the same path back.
            var volume = VolumeDescriptor.Deserialize(path.Volume.Serialize());
            Assert.Equal(path.Volume.Serialize(), volume.Serialize());
            // Unescaping and turning '/' into '\' gives the Windows form, so "/a%20b/x.jpg"
            // becomes "\a b\x.jpg".
            string windowsPath = Uri.UnescapeDataString(path.PathOnVolume).Replace('/', '\\');
            var again = MediaPath.CreateFromWindowsPath(volume, windowsPath);
            Assert.Equal(path.PathOnVolume, again.PathOnVolume);
            Assert.Equal(file, again.FindUri().LocalPath);

            // A path to a missing file still builds; only IsExisting and the time lookup show that
            // it is missing.
            var gone = MediaPath.CreateFromWindowsPath(volume, windowsPath + ".missing");
            Assert.False(gone.IsExisting());
            Assert.Equal(DateTime.MinValue, gone.TryGetLastWriteTimeUtc());
        }

        [Fact]
        public void AccessorForAnEntryId_OpensTheEntryOfThatNameInTheDirectory_AndNoIdTheDirectory()
        {
            string folder = Path.Combine(Path.GetTempPath(), "uaf-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                System.IO.File.WriteAllBytes(Path.Combine(folder, "a #1%.jpg"), new byte[7]);
                // The folder is opened through its URI, and entries are then reached from it by
                // name.
                var directory = UriAccessFactory.OpenUriAs<NMDataServicesLib.INMDSDirectory>(new Uri(folder));

                // The name keeps '#' and '%' as they are, so the id is a plain file name and not
                // an escaped URI part.
                var entry = UriAccessFactory.GetAccessorForId<NMDataServicesLib.INMDSDirEntryBasicInfo>(directory, "a #1%.jpg");
                // lLow holds the 7 bytes written to the file.
                Assert.Equal(7, entry.GetFileSize().lLow);
                // A null id gives an accessor for the directory itself, whose URI equals the
                // folder's.
                var self = UriAccessFactory.GetAccessorForId<NMDataServicesLib.INMDSDirEntrySourceInfo>(directory, null);
                Assert.Equal(new Uri(folder), new Uri(self.GetUri()));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void IsAncestorOf_HoldsForPathsBelowTheFolderOnTheSameVolumeOnly()
        {
            var parent = new MediaPath(new Uri(folder), true);
            var child = new MediaPath(new Uri(Path.Combine(folder, "sub", "x.jpg")), false);
            // Shares the folder's text as a prefix without lying below it, so IsAncestorOf must
            // compare whole path segments.
            var sibling = new MediaPath(new Uri(folder + "c"), true);
            // Builds a volume that differs only by a '1' put before the value of its size
            // property, then places the child's path on that volume.
            var otherVolume = new MediaPath(VolumeDescriptor.Deserialize(parent.Volume.Serialize().Replace(VolumeDescriptor.SizeProperty + "=", VolumeDescriptor.SizeProperty + "=1")), child.PathOnVolume);

            Assert.True(parent.IsDirectory);
            Assert.True(parent.IsAncestorOf(child));
            Assert.False(parent.IsAncestorOf(parent));
            Assert.False(parent.IsAncestorOf(sibling));
            Assert.False(child.IsAncestorOf(child));
            Assert.False(parent.IsAncestorOf(otherVolume));
            // CompareTo gives 0 for the altered volume even though IsAncestorOf refused it above,
            // so the two do not judge volumes alike.
            Assert.Equal(0, parent.Volume.CompareTo(otherVolume.Volume));
            Assert.True(parent.Volume.CompareTo(child.Volume) > 0);
            // No mounted volume matches the altered descriptor, so FindUri gives null.
            Assert.Null(otherVolume.FindUri());
        }

        [Fact]
        public void NormalizeWindowsPath_DropsTheDriveAndEscapesNames()
        {
            // The drive letter is dropped, spaces become %20, and the trailing separator stays
            // when the second argument is true.
            Assert.Equal("/Pictures/a%20b/", MediaPath.NormalizeWindowsPath("E:\\Pictures\\a b\\", true));
            Assert.Equal("/Pictures/a%20b", MediaPath.NormalizeWindowsPath("\\Pictures\\a b", false));
            // A lone separator becomes the root "/".
            Assert.Equal("/", MediaPath.NormalizeWindowsPath("\\", false));
        }

        [Fact]
        public void VolumeIdPathMapper_MapsDeviceUrisToTheirDrive()
        {
            // usb and psp URIs map to file URIs on their drive, with psp taking the host "e" as
            // drive E. A wifi URI has no drive and maps to null, though its root path is its
            // scheme and host.
            Assert.Equal(new Uri("file:///E:/DCIM/a%20b.jpg"), VolumeIdPathMapper.TranslateToFileUri(new Uri("usb:///E:/DCIM/a%20b.jpg")));
            Assert.Equal(new Uri("file:///E:/DCIM/a.jpg"), VolumeIdPathMapper.TranslateToFileUri(new Uri("psp://e/DCIM/a.jpg")));
            Assert.Null(VolumeIdPathMapper.TranslateToFileUri(new Uri("wifi://phone/DCIM/a.jpg")));
            Assert.Equal("wifi://phone/", VolumeIdPathMapper.GetRootPath(new Uri("wifi://phone/a.jpg")));
        }

        [Fact]
        public void PathComparer_TakesSeparatorsCaseAndTrailingSeparatorAsAlike()
        {
            // The comparer makes both spellings one key, so the second assignment overwrites the
            // first.
            var changes = new Dictionary<string, int>(new PathComparer());
            changes["C:\\Pictures\\A.jpg"] = 1;
            changes["c:/pictures/a.jpg/"] = 2;
            Assert.Single(changes);
            Assert.False(new PathComparer().Equals("C:\\Pictures\\A.jpg", "C:\\Pictures\\B.jpg"));
        }

        /// <summary>
        /// Records every message passed to it, under a lock, because the delayed repeat arrives
        /// from another thread.
        /// </summary>
        private sealed class RecordingBroadcast : ISimpleBroadcast
        {
            public readonly List<SimpleIpcMessage> Sent = new List<SimpleIpcMessage>();

            public void Broadcast(SimpleIpcMessage message)
            {
                lock (Sent)
                {
                    Sent.Add(message);
                }
            }
        }

        [Fact]
        public void CompressingSimpleIpc_SendsTheFirstAtOnce_AndRepeatsWithinTheIntervalOnceAtItsEnd()
        {
            var inner = new RecordingBroadcast();
            // With an interval of 300, the first Thumbnails goes out at once and the next two are
            // held as a single pending repeat. ThumbnailCorruption is a different message, so it
            // goes out at once too.
            var ipc = new CompressingSimpleIpc(inner, 300, true);
            ipc.Broadcast(SimpleIpcMessage.Thumbnails);
            ipc.Broadcast(SimpleIpcMessage.Thumbnails);
            ipc.Broadcast(SimpleIpcMessage.Thumbnails);
            ipc.Broadcast(SimpleIpcMessage.ThumbnailCorruption);
            Assert.Equal(new[] { SimpleIpcMessage.Thumbnails, SimpleIpcMessage.ThumbnailCorruption }, inner.Sent.ToArray());

            // Waiting well past the interval lets the one pending Thumbnails repeat go out.
            Thread.Sleep(1000);
            Assert.Equal(new[] { SimpleIpcMessage.Thumbnails, SimpleIpcMessage.ThumbnailCorruption, SimpleIpcMessage.Thumbnails }, inner.Sent.ToArray());
        }

        [Fact]
        public void SimpleIpc_DeliversABroadcastToEveryParticipantOfTheChannel()
        {
            var channel = Guid.NewGuid();
            using (var first = new SimpleIpc(channel, 1))
            using (var second = new SimpleIpc(channel, 2))
            using (var elsewhere = new SimpleIpc(Guid.NewGuid(), 3))
            {
                var received = new List<string>();
                // Two signals are expected, one for each participant on the shared channel,
                // including the sender itself.
                var done = new CountdownEvent(2);
                EventHandler<ISimpleIpcEventArgs> record = (sender, e) =>
                {
                    lock (received)
                    {
                        // Records the receiver's SenderId, the message and the sender's id, for
                        // example "1:TaskFinished from 2".
                        received.Add(((SimpleIpc)sender).SenderId + ":" + e.Message + " from " + e.SenderId);
                    }

                    done.Signal();
                };
                first.MessageReceived += record;
                second.MessageReceived += record;
                elsewhere.MessageReceived += record;

                second.Broadcast(SimpleIpcMessage.TaskFinished);

                Assert.True(done.Wait(5000));
                // A short extra wait gives the participant on the other channel time to receive by
                // mistake before the list is checked.
                Thread.Sleep(200);
                // Sorted because the two receivers may be called in either order.
                received.Sort();
                Assert.Equal(new[] { "1:TaskFinished from 2", "2:TaskFinished from 2" }, received);
            }
        }
    }
}
