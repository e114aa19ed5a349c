// Stand-in for the data-services object behind a URI. Only local files can be reached here, and
// the files of a device whose address names where it is mounted, as VolumeIdPathMapper reads it
// (the drive as its first path segment, usb:///E:/DCIM, or as a one-letter host, usb://e/DCIM;
// where paths have no drive, the path of an address without a host, usb:///media/stick/DCIM); the
// object keeps its address.
// A thumbnail of an image is the image scaled down; other media can't be decoded here, so their
// thumbnail is a plain tile whose colour is computed from the file's bytes. The basic entry
// information (size, attributes, times) is read from the file system; a folder lists its entries by
// name and reports the changes below it (see FolderEventSubscription).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using NMCoFoundationLib;

namespace NMDataServicesLib
{
    public class DataServiceObjectClass : INMDSCreateStream, INMDSGetObjectThumbnail2, INMDSDirEntryBasicInfo,
        INMDSDirectory, INMDSDirEntrySourceInfo, INMDSSubscribeEvents
    {
        private readonly Uri uri;

        public DataServiceObjectClass(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException("uri");
            this.uri = uri;
        }

        private string LocalPath
        {
            get
            {
                Uri fileUri = uri.IsFile ? uri : MountedFileUri(uri);
                if (fileUri == null)
                    throw new FileNotFoundException("The object can't be reached: " + uri);
                return fileUri.LocalPath;
            }
        }

        private static Uri MountedFileUri(Uri address)
        {
            string path = address.AbsolutePath.TrimStart('/');
            if (path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0]))
                return new Uri("file:///" + path);
            if (address.Host.Length == 1 && char.IsLetter(address.Host[0]))
                return new Uri("file:///" + address.Host + ":/" + path);
            if (address.Host.Length == 0 && Path.DirectorySeparatorChar == '/')
                return new Uri("file:///" + path);
            return null;
        }

        public int GetAttributes()
        {
            FileAttributes attributes = File.GetAttributes(LocalPath);
            int result = 0;
            if ((attributes & FileAttributes.Directory) != 0)
                result |= (int)EnumNMDSDirEntryAttr.nmdsDERA_Directory;
            if ((attributes & FileAttributes.Hidden) != 0)
                result |= (int)EnumNMDSDirEntryAttr.nmdsDERA_Hidden;
            if ((attributes & FileAttributes.System) != 0)
                result |= (int)EnumNMDSDirEntryAttr.nmdsDERA_System;
            return result;
        }

        public INMCFStringEnumerator EnumChildrenIds(int flags)
        {
            return new StringEnumerator(Directory.EnumerateFileSystemEntries(LocalPath).Select(Path.GetFileName));
        }

        public string GetUri()
        {
            return uri.AbsoluteUri;
        }

        public INMCFEventSubscription SubscribeEvents(INMCFEventQueue queue, object context, SUBSCRIBE_EVENT_FLAGS flags)
        {
            return new FolderEventSubscription(queue, uri, (flags & SUBSCRIBE_EVENT_FLAGS.SUBSCRIBE_EVENT_FLAG_INCLUDE_SUBTREE) != 0);
        }

        public NMDSInt64 GetFileSize()
        {
            // A directory has no length of its own.
            return new NMDSInt64(Directory.Exists(LocalPath) ? 0 : new FileInfo(LocalPath).Length);
        }

        public void GetFileTimes(out NMDSTimeStamp creationTime, out NMDSTimeStamp lastWriteTime, out NMDSTimeStamp lastAccessTime)
        {
            var entry = new FileInfo(LocalPath);
            if (!entry.Exists && !Directory.Exists(LocalPath))
                throw new FileNotFoundException("The object can't be reached: " + uri);
            creationTime = new NMDSTimeStamp(entry.CreationTimeUtc);
            lastWriteTime = new NMDSTimeStamp(entry.LastWriteTimeUtc);
            lastAccessTime = new NMDSTimeStamp(entry.LastAccessTimeUtc);
        }

        public object CreateStream()
        {
            return new ManagedIStream(new FileStream(LocalPath, FileMode.Open, FileAccess.Read, FileShare.Read));
        }

        public object GetThumbnailStream(string mediaType, int sizeInPixel, uint flags)
        {
            if (sizeInPixel <= 0)
                throw new ArgumentOutOfRangeException("sizeInPixel");

            byte[] content = File.ReadAllBytes(LocalPath);
            Bitmap thumbnail;
            try
            {
                using (var image = new Bitmap(new MemoryStream(content)))
                {
                    double scale = Math.Min(1.0, (double)sizeInPixel / Math.Max(image.Width, image.Height));
                    thumbnail = new Bitmap(image, Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale)));
                }
            }
            catch (ArgumentException)
            {
                thumbnail = new Bitmap(sizeInPixel, sizeInPixel * 9 / 16 > 0 ? sizeInPixel * 9 / 16 : 1);
                using (var g = Graphics.FromImage(thumbnail))
                    g.Clear(ColorOf(content));
            }

            var output = new MemoryStream();
            using (thumbnail)
                thumbnail.Save(output, ImageFormat.Jpeg);
            output.Seek(0, SeekOrigin.Begin);
            return new ManagedIStream(output);
        }

        private static Color ColorOf(byte[] content)
        {
            int r = 0, g = 0, b = 0;
            for (int i = 0; i < content.Length; i++)
            {
                switch (i % 3)
                {
                    case 0: r = (r * 31 + content[i]) & 0xFF; break;
                    case 1: g = (g * 31 + content[i]) & 0xFF; break;
                    default: b = (b * 31 + content[i]) & 0xFF; break;
                }
            }
            return Color.FromArgb(r, g, b);
        }
    }
}
