using System;
using System.IO;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Maps the URIs of files on mounted devices (usb, psp, ...) to file URIs and drive roots.
    /// A device URI names the drive the device is mounted at either as its first path segment
    /// (usb:///E:/DCIM/a.jpg) or as a one-letter host (usb://e/DCIM/a.jpg); where paths have no
    /// drive (Unix), the path of a URI without a host is the path it is mounted at
    /// (usb:///media/stick/DCIM/a.jpg).
    /// </summary>
    public static class VolumeIdPathMapper
    {
        /// <summary>
        /// The file URI of the object, or null when the URI names no drive.
        /// </summary>
        public static Uri TranslateToFileUri(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            if (uri.IsFile)
            {
                return uri;
            }

            // The path stays escaped; a leading '/' before the drive is dropped.
            string path = uri.AbsolutePath.TrimStart('/');
            string drive;
            if (path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0]))
            {
                drive = path.Substring(0, 2);
                path = path.Substring(2);
            }
            else if (uri.Host.Length == 1 && char.IsLetter(uri.Host[0]))
            {
                drive = uri.Host.ToUpperInvariant() + ":";
                path = "/" + path;
            }
            else if (uri.Host.Length == 0 && Path.DirectorySeparatorChar == '/')
            {
                return new Uri("file:///" + path);
            }
            else
            {
                return null;
            }

            return new Uri("file:///" + drive + (path.Length == 0 ? "/" : path));
        }

        /// <summary>
        /// The name of the drive that holds the object, as the library names its drives: a file's
        /// drive without the separator ("E:"), a device's by its root address (usb://e/, usb:///E:/,
        /// wpd://phone/), mounted or not.
        /// </summary>
        public static string GetRootPath(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            if (uri.IsFile)
            {
                return Path.GetPathRoot(uri.LocalPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }

            string path = uri.AbsolutePath.TrimStart('/');
            string drive = path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0]) ? path.Substring(0, 2) + "/" : string.Empty;
            return uri.Scheme + Uri.SchemeDelimiter + uri.Authority + "/" + drive;
        }
    }
}
