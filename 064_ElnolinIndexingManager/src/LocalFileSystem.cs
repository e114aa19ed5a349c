/*
 * Implements IFileSystem for file: URIs on top of System.IO, exposed through the single
 * LocalFileSystem.Instance. Public methods reject a null URI with ArgumentNullException, and all
 * but IsInSystemFolder also reject a non-file URI with ArgumentException. GetDirectoriesRecursive
 * walks the tree lazily in pre-order and prunes folders that lie inside the system folder list or
 * carry hidden or system attributes. It yields LocalFSDirectoryInfo wrappers whose GetFiles
 * produces LocalFSFileInfo wrappers, and these wrappers read DirectoryInfo and FileInfo properties
 * on demand rather than copying them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Ellemex.FileScannerLib;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics.Extensions;
using Ellemex.Library;

namespace Elnolin.IndexingManager
{
    public class LocalFileSystem : IFileSystem
    {
        #region Static Constructor

        /// <summary>
        /// Fills the special folder list together with the instance, so SystemFolders can be
        /// enumerated from the first use on.
        /// </summary>
        static LocalFileSystem()
        {
            instance = new LocalFileSystem();
            specailFolders = new Environment.SpecialFolder[] 
            {
                Environment.SpecialFolder.ApplicationData, 
                Environment.SpecialFolder.CommonApplicationData, 
                Environment.SpecialFolder.CommonProgramFiles, 
                Environment.SpecialFolder.Cookies, 
                Environment.SpecialFolder.InternetCache, 
                Environment.SpecialFolder.LocalApplicationData, 
                Environment.SpecialFolder.System
            };

            Ellemex.Library.Diagnostics.Trace.SetMark(typeof(LocalFileSystem).FullName + " (.cctor)");
        }

        #endregion

        private static LocalFileSystem instance;
        /// <summary>
        /// Seven special folders; SystemFolders adds the temp path as an eighth entry.
        /// </summary>
        private static Environment.SpecialFolder[] specailFolders;

        private LocalFileSystem()
        {
            Ellemex.Library.Diagnostics.Trace.SetMark(this.GetType().FullName + " (.ctor)");
        }

        public static LocalFileSystem Instance
        {
            get { return instance; }
        }

        #region IFileSystem Members

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public IEnumerable<IDirectoryInfo> GetDirectoriesRecursive(Uri rootFolder)
        {
            if (rootFolder == null)
            {
                throw new ArgumentNullException("rootFolder");
            }

            if (!rootFolder.IsFile)
            {
                throw new ArgumentException("LocalFileSystem only works with file uris", "rootFolder");
            }

            // Only the DirectoryInfo constructor runs here, because calling an iterator method
            // does not execute its body. Errors during the walk are handled inside the private
            // iterator, so this catch covers invalid root paths.
            try
            {
                return GetDirectoriesRecursive(new DirectoryInfo(rootFolder.LocalPath));
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            return new IDirectoryInfo[0];
        }

        /// <summary>
        /// Pre-order: a directory is yielded before any of its descendants. The checks and
        /// GetDirectories sit in a try with catch clauses, where C# forbids yield return, so the
        /// result is carried out in subDirectories and yielded afterwards. Any failure ends only
        /// this branch.
        /// </summary>
        private IEnumerable<IDirectoryInfo> GetDirectoriesRecursive(DirectoryInfo directory)
        {
            DirectoryInfo[] subDirectories;

            try
            {
                // A folder in the system list is pruned together with everything below it.
                if (IsInSystemFolder(new Uri(directory.FullName)))
                {
                    yield break;
                }

                // Hidden or system folders are skipped, except a drive root, which can carry these
                // attributes and still has to be walked.
                if ((directory.Attributes & (FileAttributes.Hidden | FileAttributes.System)) != 0
                    && !directory.Root.FullName.Equals(directory.FullName, StringComparison.OrdinalIgnoreCase))
                {
                    yield break;
                }

                subDirectories = directory.GetDirectories();
            }
            catch (PathTooLongException ex)
            {
                Trace.TraceWarning(string.Format(CultureInfo.InvariantCulture, "Path Is Too Long: {0}", ex));
                yield break;
            }
            catch (Exception ex)
            {
                // The folder name is checked before use so that building the message cannot throw
                // inside the handler.
                string folderName = string.Empty;
                if (directory != null && !string.IsNullOrEmpty(directory.FullName))
                {
                    folderName = directory.FullName;
                }
                Trace.TraceError("Unable to get subfolders of [" + folderName + "]:" + ex.ToString());
                MHStackTrace.Instance.Trace(ex);
                yield break;
            }

            // Files are not listed here; the wrapper reads them when GetFiles is called.
            yield return new LocalFSDirectoryInfo(directory);

            if (subDirectories != null)
            {
                foreach (DirectoryInfo subDirectory in subDirectories)
                {
                    foreach (IDirectoryInfo dirInfo in GetDirectoriesRecursive(subDirectory))
                    {
                        yield return dirInfo;
                    }
                }
            }
        }

        public Uri GetDirectoryName(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            if (!uri.IsFile)
            {
                throw new ArgumentException("LocalFileSystem only works with file uris", "uri");
            }

            string path = null;
            try
            {
                // Drops the last segment: C:\Music\song.mp3 gives C:\Music, which becomes
                // C:\Music\ below.
                path = Path.GetDirectoryName(uri.LocalPath);
            }
            catch (PathTooLongException)
            {
                // Fallback cut at the last separator. Slashes are normalized only to find the
                // index, and because Replace keeps the length, the index is valid on the original
                // LocalPath. If there is no separator after position 0, the whole path is kept.
                path = uri.LocalPath.Replace('/', '\\');
                int length = path.LastIndexOf('\\');
                if (length > 0)
                    path = uri.LocalPath.Substring(0, length);
                else
                {
                    path = uri.LocalPath;
                }
            }
            return new Uri(path.AddTrailingDirectorySeparator());
        }

        public string GetLocalizedFolderName(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            if (!uri.IsFile)
            {
                throw new ArgumentException("LocalFileSystem only works with file uris", "uri");
            }

            return ShellHelper.GetLocalizedFolderName(uri.LocalPath);
        }

        public bool DirectoryExists(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            if (!uri.IsFile)
            {
                throw new ArgumentException("LocalFileSystem only works with file uris", "uri");
            }

            // False for a missing or inaccessible path; only the argument checks throw.
            return Directory.Exists(uri.LocalPath);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public IFileInfo GetFileInfo(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            if (!uri.IsFile)
            {
                throw new ArgumentException("LocalFileSystem only works with file uris", "uri");
            }
            try
            {
                // FileInfo does not require the file to exist, so a wrapper is returned for a
                // missing file too, with Exists false. Null comes back only when constructing the
                // FileInfo throws, for example on an invalid path.
                return new LocalFSFileInfo(new FileInfo(uri.LocalPath));
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            return null;
        }

        public bool FileExists(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            if (!uri.IsFile)
            {
                throw new ArgumentException("LocalFileSystem only works with file uris", "uri");
            }

            return File.Exists(uri.LocalPath);
        }

        public bool IsInSystemFolder(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            string localPath = uri.LocalPath;
            // True when localPath lies inside any of the eight folders, as decided by
            // IsInsideFolder.
            return SystemFolders.Any(systemFolder => localPath.IsInsideFolder(systemFolder));
        }

        /// <summary>
        /// Re-resolved on every enumeration, so the paths follow the current user and environment
        /// rather than a cached copy.
        /// </summary>
        private static IEnumerable<string> SystemFolders
        {
            get
            {
                foreach (Environment.SpecialFolder specailFolder in specailFolders)
                {
                    yield return Environment.GetFolderPath(specailFolder);
                }

                yield return Path.GetTempPath();
            }
        }

        public bool IsDriveReady(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            if (uri.IsFile)
            {
                return Ellemex.MediaLibrary.FileOperations.IsDriveReady(uri.LocalPath);
            }

            throw new ArgumentException("File uri expected");
        }

        #endregion
    }

    /// <summary>
    /// Wraps a DirectoryInfo without copying it; Uri and Name are read from it on each access.
    /// </summary>
    internal class LocalFSDirectoryInfo : IDirectoryInfo
    {
        private DirectoryInfo directoryInfo;

        public LocalFSDirectoryInfo(DirectoryInfo directoryInfo)
        {
            this.directoryInfo = directoryInfo;
        }

        #region IDirectoryInfo Members

        public Uri Uri
        {
            get { return new Uri(directoryInfo.FullName); }
        }

        public string Name
        {
            get { return directoryInfo.Name; }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public IEnumerable<IFileInfo> GetFiles()
        {
            try
            {
                // Select is lazy, but the LocalFSFileInfo constructor only stores its argument.
                // I/O errors therefore come from GetFiles itself and turn into an empty array.
                return directoryInfo.GetFiles().Select(file => (IFileInfo)new LocalFSFileInfo(file));
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            return new IFileInfo[0];
        }

        #endregion
    }

    /// <summary>
    /// Thin FileInfo wrapper. FileInfo caches file state on its first property read until Refresh
    /// is called, so Exists, Length and Attributes reflect that first read.
    /// </summary>
    internal class LocalFSFileInfo : IFileInfo
    {
        /// <summary>
        /// An attribute bit that FileAttributes does not name, so it is cast in; IsOffline tests it
        /// alongside Offline.
        /// </summary>
        private const FileAttributes RecallOnDataAccess = (FileAttributes)0x400000;

        private FileInfo fileInfo;

        public LocalFSFileInfo(FileInfo fileInfo)
        {
            this.fileInfo = fileInfo;
        }

        #region IFileInfo Members

        public Uri Uri
        {
            get { return new Uri(fileInfo.FullName); }
        }

        public string Name
        {
            get { return fileInfo.Name; }
        }

        public string Extension
        {
            get { return fileInfo.Extension; }
        }

        public long Length
        {
            // FileInfo.Length throws FileNotFoundException for a missing file instead of returning
            // zero.
            get { return fileInfo.Length; }
        }

        public bool Exists
        {
            get { return fileInfo.Exists; }
        }

        public DateTime LastWriteTimeUtc
        {
            get { return fileInfo.SafeLastWriteTimeUtc(); }
        }

        public DateTime CreationTimeUtc
        {
            get { return fileInfo.SafeCreationTimeUtc(); }
        }

        public bool IsSystemOrHidden
        {
            get { return (fileInfo.Attributes & (FileAttributes.Hidden | FileAttributes.System)) != 0; }
        }

        public bool IsOffline
        {
            get { return (fileInfo.Attributes & FileAttributes.Offline) != 0 || (fileInfo.Attributes & RecallOnDataAccess) != 0; }
        }

        public void Delete()
        {
            fileInfo.Delete();
        }

        public bool IsDriveReady
        {
            get { return LocalFileSystem.Instance.IsDriveReady(Uri); }
        }

        #endregion
    }
}
