using System;
using System.IO;
using System.Linq;
using System.Text;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// The path of a media object as a volume and the URI-escaped path on it ('/'-separated,
    /// starting with '/'; a directory's path ends with '/'). The file is found again wherever the
    /// volume is mounted now.
    /// </summary>
    public class MediaPath : IMediaPath
    {
        private readonly IVolumeDescriptor volume;
        private readonly string pathOnVolume;
        private readonly bool isDirectory;

        /// <summary>
        /// The path of a file or device URI, on the volume that holds it.
        /// </summary>
        public MediaPath(Uri uri, bool isDirectory)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            Uri fileUri = VolumeIdPathMapper.TranslateToFileUri(uri);
            if (fileUri == null)
            {
                throw new MediaPathException("The URI names no drive: " + uri);
            }

            string localPath = fileUri.LocalPath;
            string root = Path.GetPathRoot(localPath);
            this.volume = VolumeDescriptor.FromDriveName(root);
            this.pathOnVolume = NormalizeWindowsPath(localPath.Substring(root.Length), isDirectory);
            this.isDirectory = isDirectory;
        }

        /// <summary>
        /// The path of a file URI; a URI ending in a separator names a directory.
        /// </summary>
        public MediaPath(Uri uri)
            : this(uri, uri != null && (uri.OriginalString.EndsWith("/", StringComparison.Ordinal) || uri.OriginalString.EndsWith("\\", StringComparison.Ordinal)))
        {
        }

        /// <summary>
        /// The path of a full file system path.
        /// </summary>
        public MediaPath(string path, bool isDirectory)
            : this(new Uri(Path.GetFullPath(path)), isDirectory)
        {
        }

        /// <summary>
        /// The path on the volume, as NormalizeWindowsPath gives it; it is a directory's when it ends with '/'.
        /// </summary>
        public MediaPath(IVolumeDescriptor volume, string pathOnVolume)
        {
            if (volume == null)
            {
                throw new ArgumentNullException("volume");
            }

            if (pathOnVolume == null)
            {
                throw new ArgumentNullException("pathOnVolume");
            }

            this.volume = volume;
            this.pathOnVolume = pathOnVolume;
            this.isDirectory = pathOnVolume.EndsWith("/", StringComparison.Ordinal);
        }

        public static MediaPath CreateFromWindowsPath(IVolumeDescriptor volume, string windowsPath, bool isDirectory = false)
        {
            return new MediaPath(volume, NormalizeWindowsPath(windowsPath, isDirectory));
        }

        /// <summary>
        /// A path on a volume ("\Pictures\a b.jpg", with or without the drive) in the form of
        /// PathOnVolume ("/Pictures/a%20b.jpg"); a directory's ends with '/'.
        /// </summary>
        public static string NormalizeWindowsPath(string windowsPath, bool isDirectory)
        {
            if (windowsPath == null)
            {
                throw new ArgumentNullException("windowsPath");
            }

            string path = windowsPath;
            if (path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0]))
            {
                path = path.Substring(2);
            }

            var segments = path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            var result = new StringBuilder();
            foreach (var segment in segments)
            {
                result.Append('/').Append(EscapePath(segment));
            }

            if (isDirectory || result.Length == 0)
            {
                result.Append('/');
            }

            return result.ToString();
        }

        /// <summary>
        /// The name or path with every character URI-escaped but the '/' separators.
        /// </summary>
        public static string EscapePath(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            return string.Join("/", path.Split('/').Select(Uri.EscapeDataString));
        }

        public IVolumeDescriptor Volume
        {
            get { return volume; }
        }

        public string PathOnVolume
        {
            get { return pathOnVolume; }
        }

        public bool IsDirectory
        {
            get { return isDirectory; }
        }

        public Uri FindUri()
        {
            string root = VolumeDescriptor.FindRootPath(volume);
            if (root == null)
            {
                return null;
            }

            string relative = Uri.UnescapeDataString(pathOnVolume).TrimStart('/').Replace('/', Path.DirectorySeparatorChar);
            return new Uri(Path.Combine(root, relative));
        }

        public Uri FindUriRealFileName()
        {
            Uri uri = FindUri();
            if (uri == null)
            {
                return null;
            }

            // Each name is taken as the directory lists it, so a case-insensitive match gives its real spelling.
            string localPath = uri.LocalPath;
            string root = Path.GetPathRoot(localPath);
            string real = root;
            foreach (var name in localPath.Substring(root.Length).Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries))
            {
                string found = null;
                if (Directory.Exists(real))
                {
                    found = Directory.EnumerateFileSystemEntries(real)
                        .Select(Path.GetFileName)
                        .FirstOrDefault(entry => string.Equals(entry, name, StringComparison.OrdinalIgnoreCase));
                }

                real = Path.Combine(real, found ?? name);
            }

            if (isDirectory && !real.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                real += Path.DirectorySeparatorChar;
            }

            return new Uri(real);
        }

        public bool IsAncestorOf(IMediaPath path)
        {
            if (path == null || !isDirectory || volume.CompareTo(path.Volume) <= 0)
            {
                return false;
            }

            return path.PathOnVolume.Length > pathOnVolume.Length
                && path.PathOnVolume.StartsWith(pathOnVolume, StringComparison.OrdinalIgnoreCase);
        }

        public virtual bool IsExisting()
        {
            Uri uri = FindUri();
            if (uri == null)
            {
                return false;
            }

            return isDirectory ? Directory.Exists(uri.LocalPath) : File.Exists(uri.LocalPath);
        }

        public virtual DateTime TryGetLastWriteTimeUtc()
        {
            try
            {
                if (!IsExisting())
                {
                    return DateTime.MinValue;
                }

                string localPath = FindUri().LocalPath;
                return isDirectory ? Directory.GetLastWriteTimeUtc(localPath) : File.GetLastWriteTimeUtc(localPath);
            }
            catch (IOException)
            {
                return DateTime.MinValue;
            }
            catch (UnauthorizedAccessException)
            {
                return DateTime.MinValue;
            }
        }

        public override string ToString()
        {
            return volume.Serialize() + pathOnVolume;
        }
    }
}
