using System;
using System.IO;
using Ellemex.Framework.SmmBasics;

namespace Ellemex.Framework.MediaLibrary.Helper
{
    /// <summary>
    /// Splits a location into the parts the library stores: the drive name ("C:"; a device's root
    /// address, usb://e/), the folder name with leading and trailing separators ("\Photos\2020\"),
    /// the file name and the extension (".jpg"), and joins them again.
    /// </summary>
    public static class LibraryPathHelper
    {
        static readonly char[] Separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

        public static string GetDriveNamePart(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException("uri");
            return uri.IsFile ? GetLocalDriveNamePart(uri.LocalPath) : VolumeIdPathMapper.GetRootPath(uri);
        }

        public static string GetFolderNamePart(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException("uri");
            var path = uri.LocalPath;
            // a file: its folder; a folder (a trailing separator, or a folder that exists): the folder itself
            return GetLocalFolderNamePart(path.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) || Directory.Exists(path) ? path : Path.GetDirectoryName(path));
        }

        /// <summary>
        /// The folder name ("\Photos\2020\") of a folder location on a drive: the path after the
        /// drive name (for a drive that stands for a device or share, its root URI or path).
        /// </summary>
        public static string GetFolderNamePart(string driveName, Uri uri)
        {
            if (uri == null) throw new ArgumentNullException("uri");
            var path = uri.IsFile ? uri.LocalPath : Uri.UnescapeDataString(uri.AbsoluteUri);
            string rest;
            if (!string.IsNullOrEmpty(driveName) && path.StartsWith(driveName, StringComparison.OrdinalIgnoreCase))
            {
                rest = path.Substring(driveName.Length);
            }
            else
            {
                rest = path.Substring(GetLocalDriveNamePart(path).Length);
            }
            var folder = rest.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar).Trim(Separators);
            var separator = Path.DirectorySeparatorChar.ToString();
            return folder.Length == 0 ? separator : separator + folder + separator;
        }

        public static string GetFileNamePart(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException("uri");
            return Path.GetFileNameWithoutExtension(uri.LocalPath);
        }

        public static string GetExtensionPart(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException("uri");
            return Path.GetExtension(uri.LocalPath);
        }

        public static string GetLocalDriveNamePart(string path)
        {
            if (path == null) throw new ArgumentNullException("path");
            var root = Path.GetPathRoot(path) ?? string.Empty;
            return root.TrimEnd(Separators);
        }

        public static string GetLocalFolderNamePart(string path)
        {
            if (path == null) throw new ArgumentNullException("path");
            var folder = path.Substring(GetLocalDriveNamePart(path).Length).Trim(Separators);
            var separator = Path.DirectorySeparatorChar.ToString();
            return folder.Length == 0 ? separator : separator + folder + separator;
        }

        /// <summary>
        /// The location of a file from its stored parts.
        /// </summary>
        public static Uri BuildUri(string driveName, string folderName, string fileName)
        {
            return new Uri((driveName ?? string.Empty).TrimEnd(Separators) + folderName + fileName);
        }
    }
}
