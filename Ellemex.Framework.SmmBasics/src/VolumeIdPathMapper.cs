using System;
using System.IO;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Maps the URIs of files on mounted devices (usb, psp, ...) to file URIs and drive roots.
    /// A device URI names the drive the device is mounted at either as its first path segment
    /// (usb:///E:/DCIM/a.jpg) or as a one-letter host (usb://e/DCIM/a.jpg).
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
            else
            {
                return null;
            }

            return new Uri("file:///" + drive + (path.Length == 0 ? "/" : path));
        }

        /// <summary>
        /// The root of the drive that holds the object ("E:\"). Throws ArgumentException when the URI names no drive.
        /// </summary>
        public static string GetRootPath(Uri uri)
        {
            Uri fileUri = TranslateToFileUri(uri);
            if (fileUri == null)
            {
                throw new ArgumentException("The URI names no drive: " + uri, "uri");
            }

            return Path.GetPathRoot(fileUri.LocalPath);
        }
    }
}
