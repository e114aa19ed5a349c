/*
 * Walks and queries a URI-addressed store through COM accessors obtained from UriAccessFactory,
 * exposing it as IFileSystem through the single GenericFileSystem.Instance. The public
 * GetDirectoriesRecursive opens the root as an INMDSDirectory and streams a private recursive
 * iterator. That iterator reads child ids, descends into subdirectories and collects the remaining
 * entries as GenericFileInfo objects inside a GenericDirectoryInfo. Each accessor the walk and the
 * GenericFileInfo constructors obtain is handed to Marshal.ReleaseComObject in a finally block
 * once read. Most failures are passed to MHStackTrace and turned into false, null or a shortened
 * enumeration rather than thrown, and GenericFileInfo calls back into the singleton for its Exists
 * and IsDriveReady answers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using Ellemex.FileScannerLib;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using NMCoFoundationLib;
using NMDataServicesLib;

namespace Elnolin.IndexingManager
{
    public class GenericFileSystem : IFileSystem
    {
        #region Static Constructor

        /// <summary>
        /// Runs once before the type is first used, so Instance is already set when it is read; the
        /// private constructor keeps this the only instance.
        /// </summary>
        static GenericFileSystem()
        {
            instance = new GenericFileSystem();
            Ellemex.Library.Diagnostics.Trace.SetMark(typeof(GenericFileSystem).FullName + " (.cctor)");
        }

        #endregion

        private static GenericFileSystem instance;

        private GenericFileSystem()
        {
            Ellemex.Library.Diagnostics.Trace.SetMark(this.GetType().FullName + " (.ctor)");
        }

        public static GenericFileSystem Instance
        {
            get { return instance; }
        }

        #region IFileSystem Members

        /// <summary>
        /// Enumeration is deferred, so nothing is opened until the caller starts iterating. A root
        /// that cannot be opened is traced and gives an empty sequence instead of an exception.
        /// </summary>
        public IEnumerable<IDirectoryInfo> GetDirectoriesRecursive(Uri rootFolder)
        {
            INMDSDirectory rootDirectory = null;
            try
            {
                rootDirectory = UriAccessFactory.OpenUriAs<INMDSDirectory>(rootFolder);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }

            if (rootDirectory != null)
            {
                IEnumerable<IDirectoryInfo> directories = null;
                try
                {
                    directories = GetDirectoriesRecursive(rootDirectory);
                }
                catch (FileNotFoundException)
                {
                    System.Diagnostics.Trace.Fail("GetDirectoriesRecursive encounter FileNotFoundException, maybe device was removed.");
                }

                if (directories != null)
                {
                    foreach (IDirectoryInfo diectory in directories)
                    {
                        yield return diectory;
                    }
                }
            }
        }

        /// <summary>
        /// Ownership of directory passes to this iterator: the outer finally releases it, also when
        /// the caller stops early and the enumerator is disposed, so callers must not use directory
        /// afterwards. Directories come out in post-order: every descendant directory is yielded
        /// before the GenericDirectoryInfo of directory itself.
        /// </summary>
        private static IEnumerable<IDirectoryInfo> GetDirectoriesRecursive(INMDSDirectory directory)
        {
            INMCFStringEnumerator directoryEnumerator = null;
            try
            {
                GenericDirectoryInfo directoryInfo;
                // This setup has its own try/catch because C# forbids yield return inside a try
                // that has a catch clause. Any failure here, including one thrown by the
                // GenericDirectoryInfo constructor, ends this directory with nothing yielded.
                try
                {
                    directoryInfo = new GenericDirectoryInfo(directory);
                    directoryEnumerator = directory.EnumChildrenIds(0);
                    // With no enumerator there is nothing to read, and the directory itself is
                    // then not yielded either.
                    if (directoryEnumerator == null)
                    {
                        yield break;
                    }
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                    yield break;
                }

                while (true)
                {
                    string entryId = string.Empty;
                    try
                    {
                        if (!directoryEnumerator.MoveNext())
                        {
                            break;
                        }

                        entryId = directoryEnumerator.GetCurrent();
                    }
                    catch (Exception e)
                    {
                        // must break here, MoveNext on closed stream object still allowed
                        MHStackTrace.Instance.Trace(e);
                        break;
                    }

                    bool isDirectory = false;
                    INMDSDirEntryBasicInfo basicInfo = null;

                    try
                    {
                        basicInfo = UriAccessFactory.GetAccessorForId<INMDSDirEntryBasicInfo>(directory, entryId);

                        // Only the directory bit decides the branch; an entry without it is
                        // treated as a file whatever its other attribute bits are.
                        isDirectory = ((basicInfo.GetAttributes() & (int)EnumNMDSDirEntryAttr.nmdsDERA_Directory) != 0);
                    }
                    catch (Exception e)
                    {
                        MHStackTrace.Instance.Trace(e);
                        // An entry whose attributes cannot be read is traced and skipped; the
                        // finally block still releases basicInfo before the loop moves on.
                        continue;
                    }
                    finally
                    {
                        if (basicInfo != null && Marshal.IsComObject(basicInfo))
                        {
                            Marshal.ReleaseComObject(basicInfo);
                        }
                    }

                    if (isDirectory)
                    {
                        INMDSDirectory directoryEntry = null;

                        try
                        {
                            // If this accessor cannot be obtained, the subdirectory is traced and
                            // left out together with everything below it.
                            directoryEntry = UriAccessFactory.GetAccessorForId<INMDSDirectory>(directory, entryId);
                        }
                        catch (Exception e)
                        {
                            MHStackTrace.Instance.Trace(e);
                        }

                        if (directoryEntry != null)
                        {
                            // Recursion depth follows the folder nesting depth, and the nested
                            // iterator releases directoryEntry itself.
                            foreach (IDirectoryInfo subDir in GetDirectoriesRecursive(directoryEntry))
                            {
                                yield return subDir;
                            }
                        }
                    }
                    else
                    {
                        // AddFile catches and traces its own errors, so one unreadable file does
                        // not stop the walk.
                        directoryInfo.AddFile(directory, entryId);
                    }
                }

                // Yielded only after every child has been read, so GetFiles on this object already
                // returns the complete list.
                yield return directoryInfo;
            }
            finally
            {
                if (directoryEnumerator != null && Marshal.IsComObject(directoryEnumerator))
                {
                    Marshal.ReleaseComObject(directoryEnumerator);
                }

                // Released here even when directory is the root opened by the public overload.
                if (Marshal.IsComObject(directory))
                    Marshal.ReleaseComObject(directory);
            }
        }

        public Uri GetDirectoryName(Uri uri)
        {
            return new Uri(uri, new Uri(".", UriKind.Relative));
        }

        public string GetLocalizedFolderName(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            // Path.GetFileName returns an empty string for a path ending in a separator, so the
            // trailing separator is removed first to obtain the last folder name.
            return Path.GetFileName(uri.AbsolutePath.RemoveTrailingAltDirectorySeparator());
        }

        /// <summary>
        /// Returns false both when the entry is missing and when the lookup throws; the two cases
        /// are not told apart.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool DirectoryExists(Uri uri)
        {
            try
            {
                INMDSDirEntryBasicInfo accessor = UriAccessFactory.OpenUriAs<INMDSDirEntryBasicInfo>(uri);
                if (accessor != null)
                {
                    int attrs = accessor.GetAttributes();
                    return ((attrs & (int)EnumNMDSDirEntryAttr.nmdsDERA_Directory) != 0);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            return false;
        }

        /// <summary>
        /// True only when the entry opens and lacks the directory bit; missing entries and errors
        /// both give false.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool FileExists(Uri uri)
        {
            try
            {
                INMDSDirEntryBasicInfo accessor = UriAccessFactory.OpenUriAs<INMDSDirEntryBasicInfo>(uri);
                if (accessor != null)
                {
                    int attrs = accessor.GetAttributes();
                    return ((attrs & (int)EnumNMDSDirEntryAttr.nmdsDERA_Directory) == 0);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            return false;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public IFileInfo GetFileInfo(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            try
            {
                // An entry for which either accessor comes back null keeps IsValid false and is
                // reported as null, the same as one that throws.
                var info = new GenericFileInfo(uri);
                if (info.IsValid)
                {
                    return info;
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }

            return null;
        }

        /// <summary>
        /// No URI is reported as lying in a system folder for this store.
        /// </summary>
        public bool IsInSystemFolder(Uri uri)
        {
            return false;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool IsDriveReady(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            INMDSDirEntrySourceInfo accessor = null;
            string server = uri.GetLeftPart(UriPartial.Authority);
            if (server.IsNullOrEmpty())
            {
                return false;
            }

            try
            {
                // Ready means only that opening the server root did not throw; the accessor is not
                // inspected, just released.
                accessor = UriAccessFactory.OpenUriAs<INMDSDirEntrySourceInfo>(new Uri(server));
                return true;
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
                return false;
            }
            finally
            {
                if (accessor != null && Marshal.IsComObject(accessor))
                {
                    Marshal.ReleaseComObject(accessor);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Directory snapshot built during the walk: the constructor fixes Uri and Name, AddFile
    /// appends entries, and GetFiles hands out the internal list itself rather than a copy.
    /// </summary>
    internal class GenericDirectoryInfo : IDirectoryInfo
    {
        private List<IFileInfo> files = new List<IFileInfo>();

        public GenericDirectoryInfo(INMDSDirectory directory)
        {
            INMDSDirEntrySourceInfo sourceInfo = null;
            try
            {
                // Exceptions from these calls are not caught here, so a directory whose source URI
                // cannot be read fails construction and the walk's catch block handles it.
                sourceInfo = UriAccessFactory.GetAccessorForId<INMDSDirEntrySourceInfo>(directory, null);

                string urlString = sourceInfo.GetUri();
                // A trailing separator is appended so the URI denotes a folder, and relative
                // resolution against it stays inside that folder.
                Uri = new Uri(urlString.AddTrailingAltDirectorySeparator());
                Name = LibraryPathHelper.GetFolderNamePart(Uri);
            }
            finally
            {
                if (sourceInfo != null && Marshal.IsComObject(sourceInfo))
                {
                    Marshal.ReleaseComObject(sourceInfo);
                    sourceInfo = null;
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void AddFile(INMDSDirectory directory, string entryId)
        {
            try
            {
                var info = new GenericFileInfo(directory, entryId);
                // Entries whose accessors come back null are dropped silently; those that throw
                // are traced.
                if (info.IsValid)
                {
                    this.files.Add(info);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        #region IDirectoryInfo Members

        public Uri Uri
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public IEnumerable<IFileInfo> GetFiles()
        {
            return this.files;
        }

        #endregion
    }


    /// <summary>
    /// Snapshot of a single entry: both constructors open a basic-info and a source-info accessor,
    /// copy their data through Initialize and release them. Later, only Exists and IsDriveReady
    /// reach the store again. IsValid stays false unless both accessors were obtained.
    /// </summary>
    internal class GenericFileInfo : IFileInfo
    {
        public GenericFileInfo(Uri fileUri)
        {
            INMDSDirEntryBasicInfo basicInfo = null;
            INMDSDirEntrySourceInfo sourceInfo = null;
            try
            {
                // Exceptions from opening either accessor propagate to the caller after the
                // finally block has released whatever was obtained.
                basicInfo = UriAccessFactory.OpenUriAs<INMDSDirEntryBasicInfo>(fileUri);
                sourceInfo = UriAccessFactory.OpenUriAs<INMDSDirEntrySourceInfo>(fileUri);
                if (basicInfo != null && sourceInfo != null)
                {
                    Initialize(basicInfo, sourceInfo);
                    IsValid = true;
                }
            }
            finally
            {
                if (sourceInfo != null && Marshal.IsComObject(sourceInfo))
                {
                    Marshal.ReleaseComObject(sourceInfo);
                    sourceInfo = null;
                }

                if (basicInfo != null && Marshal.IsComObject(basicInfo))
                {
                    Marshal.ReleaseComObject(basicInfo);
                    basicInfo = null;
                }
            }
        }

        public GenericFileInfo(INMDSDirectory directory, string entryId)
        {
            // This method does not Trace exceptions (for performance reasons). Please remember the calling method to Trace.
            INMDSDirEntryBasicInfo basicInfo = null;
            INMDSDirEntrySourceInfo sourceInfo = null;
            try
            {
                basicInfo = UriAccessFactory.GetAccessorForId<INMDSDirEntryBasicInfo>(directory, entryId);
                sourceInfo = UriAccessFactory.GetAccessorForId<INMDSDirEntrySourceInfo>(directory, entryId);
                if (basicInfo != null && sourceInfo != null)
                {
                    Initialize(basicInfo, sourceInfo);
                    IsValid = true;
                }
            }
            finally
            {
                if (sourceInfo != null && Marshal.IsComObject(sourceInfo))
                {
                    Marshal.ReleaseComObject(sourceInfo);
                    sourceInfo = null;
                }
                if (basicInfo != null && Marshal.IsComObject(basicInfo))
                {
                    Marshal.ReleaseComObject(basicInfo);
                    basicInfo = null;
                }
            }
        }

        private void Initialize(INMDSDirEntryBasicInfo basicInfo, INMDSDirEntrySourceInfo sourceInfo)
        {
            string urlString = sourceInfo.GetUri();
            // Trailing separators are stripped so the URI names the entry itself rather than a
            // folder.
            Uri = new Uri(urlString.RemoveAnyTrailingDirectorySeparator());

            Extension = LibraryPathHelper.GetExtensionPart(Uri);
            Name = LibraryPathHelper.GetFileNamePart(Uri) + Extension; //in general, NMDSDirEntry do not include extensions.

            NMDSInt64 size = basicInfo.GetFileSize();
            // lLow is cast to uint so it is added without sign extension: with lHigh 1 and lLow -1
            // (0xFFFFFFFF) the length is 4294967296 + 4294967295 = 8589934591.
            Length = (uint)size.lLow + ((long)size.lHigh << 32);

            NMDSTimeStamp lastAccessTmPtr, lastModTmPtr, creationTmPtr;
            basicInfo.GetFileTimes(out lastAccessTmPtr, out lastModTmPtr, out creationTmPtr);

            try
            {
                // The two 32-bit halves form a Windows FILETIME count of 100-nanosecond intervals.
                // FromFileTimeUtc throws for values outside its range, and such a value falls back
                // to the default DateTime (DateTime.MinValue) rather than failing the whole entry.
                LastWriteTimeUtc = DateTime.FromFileTimeUtc(((long)(lastModTmPtr.lHigh) << 32) | (uint)lastModTmPtr.lLow);
            }
            catch (ArgumentOutOfRangeException)
            {
                LastWriteTimeUtc = new DateTime();
            }
            try
            {
                // Same combination of halves and same fallback as for LastWriteTimeUtc.
                CreationTimeUtc = DateTime.FromFileTimeUtc(((long)(lastAccessTmPtr.lHigh) << 32) | (uint)lastAccessTmPtr.lLow);
            }
            catch (ArgumentOutOfRangeException)
            {
                CreationTimeUtc = new DateTime();
            }

            int attributes = basicInfo.GetAttributes();
            // True when either the hidden or the system bit is set.
            IsSystemOrHidden = ((attributes & ((int)EnumNMDSDirEntryAttr.nmdsDERA_Hidden | (int)EnumNMDSDirEntryAttr.nmdsDERA_System)) != 0);
        }

        #region IFileInfo Members

        public bool IsValid
        {
            get;
            private set;
        }

        public Uri Uri
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public string Extension
        {
            get;
            private set;
        }

        public long Length
        {
            get;
            private set;
        }

        /// <summary>
        /// Not cached: each read queries the store again through the singleton's FileExists.
        /// </summary>
        public bool Exists
        {
            get { return GenericFileSystem.Instance.FileExists(Uri); }
        }

        public DateTime LastWriteTimeUtc
        {
            get;
            private set;
        }

        public DateTime CreationTimeUtc
        {
            get;
            private set;
        }

        public bool IsSystemOrHidden
        {
            get;
            private set;
        }

        public bool IsOffline
        {
            get
            {
                return false;
            }
        }

        public void Delete()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Each read asks the singleton about the server part of this entry's Uri.
        /// </summary>
        public bool IsDriveReady
        {
            get { return GenericFileSystem.Instance.IsDriveReady(Uri); }
        }

        #endregion
    }

}
