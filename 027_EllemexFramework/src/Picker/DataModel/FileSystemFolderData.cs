/*
 * Represents a shell folder addressed by an absolute PIDL. It lists the folder's children through
 * IShellFolder and IEnumIDList and turns each one into a file or folder data object, which is
 * handed to a FileCache built on the populate callback. Populate binds the PIDL under syncObject,
 * starts a FileSystemWatcher on a background thread and then scans. Watcher events become
 * DataChanged notifications, with new names resolved back into child objects. A stop request from
 * the attached stopper, or Dispose, sets a locked flag that the scan checks between items and
 * disposes the watcher. Dispose then frees the PIDL under the lock that Populate holds.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Permissions;
using System.Text;
using System.Threading;

using Ellemex.Framework.Picker.DataLibrary;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.Toolkit.ShellLib;
using static Ellemex.Framework.Toolkit.ShellLib.ShellApi;
using SystemPath = System.IO.Path;
using SystemThread = System.Threading.Thread;

namespace Ellemex.Framework.Picker.DataModel
{
    /// <summary>
    /// Папка файловой системы
    /// </summary>
    [SecurityPermission(SecurityAction.LinkDemand), SecurityPermission(SecurityAction.InheritanceDemand)]
    internal class FileSystemFolderData : FileSystemFileData, INotifyFileDataChanged
    {
        #region PIDL

        /// <summary>
        /// CreateShellFolder compares this with the item's desktop-absolute parsing name. A match
        /// marks the folder as network, and ScanFolder then retries fetches that come back empty.
        /// </summary>
        public const string NetworkParseName = "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}";

        /// <summary>
        /// Гетер PIDL
        /// </summary>
        public ItemIdentifierCollection PIDL => pidl;

        /// <summary>
        /// Starts as a new collection, so the display-name-only constructor still has a non-null
        /// PIDL. The other constructor replaces it with the collection it is given; this object
        /// then owns it and frees it in Dispose.
        /// </summary>
        private readonly ItemIdentifierCollection pidl = new ItemIdentifierCollection();

        #endregion

        #region Constructor

        /// <summary>
        /// Конструктор для файловой системы папки
        /// </summary>
        /// <param name="displayName">Отображаемое имя</param>
        internal FileSystemFolderData(string displayName, IPickerStopper stopper) : base(displayName)
        {
            // Going through the setter subscribes ForceStop to the stopper's StopEvent.
            Stopper = stopper;
        }

        /// <summary>
        /// Конструктор для файловой системы папки
        /// </summary>
        internal FileSystemFolderData(string displayName, ItemIdentifierCollection pidl, IPickerStopper stopper) : base(displayName, RetrieveUri(pidl, true))
        {
            Stopper = stopper;
            // The folder takes ownership of this PIDL. ScanFolder and GetChild rely on that and do
            // not free combined PIDLs that they pass to a new folder.
            this.pidl = pidl;

            // RetrieveUri returns null when the PIDL has no file-system path. Such a folder gets
            // no key and no network path.
            if (Uri == null) return;
            var sUri = Uri.Segments.Last();
            var foldername = Uri.UnescapeDataString(sUri.TrimEnd(SystemPath.AltDirectorySeparatorChar.ToString(CultureInfo.InvariantCulture).ToCharArray()));
            try
            {
                // Drive detection can throw, for instance for a UNC path that DriveInfo does not
                // accept. Any such exception is swallowed, so construction never fails here.
                var driverInfo = new DriveInfo(Uri.LocalPath);
                if (driverInfo.DriveType == DriveType.Network)
                {
                    NetWorkPath = GetNetworkPath(Uri.LocalPath);
                }
            }
            catch (Exception)
            {
            }

            // Key is set only when the file-system folder name differs from the name the shell
            // displays.
            if (foldername != displayName) Key = foldername;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Called both by the stopper's StopEvent and by Dispose. The flag makes the running scan
        /// stop at its next fetched item, and the watcher is disposed so no further DataChanged
        /// events arrive.
        /// </summary>
        private void ForceStop()
        {
            ShallScanningStop = true;
            StopWatching();
        }

        protected override void Dispose(bool disposing)
        {
            Logger.Debug(1d);
            // Scanning and watching are stopped before the PIDL is freed, because both use it; a
            // scan still running (under the lock) ends before the PIDL is freed.
            ForceStop();
            // Populate holds syncObject for the whole scan, so this waits for a running scan to
            // finish before the PIDL is freed.
            lock (syncObject)
            {
                pidl?.Free();
            }
            // Detaches ForceStop from the stopper's event, so the stopper no longer references
            // this disposed folder.
            Stopper = null;
            base.Dispose(disposing);
            Logger.Debug(2d);
        }

        #endregion

        #region Scanning

        // Stop scanning
        private readonly object lockStopScanning = new object();
        /// <summary>
        /// Nothing shown resets this to false. After a stop, every later scan of this object
        /// therefore ends at its first fetched item.
        /// </summary>
        private bool bShallScanningStop;

        // Stop scanning
        private bool ShallScanningStop
        {
            get
            {
                bool shallStop;
                // The stop request can come from another thread (the stopper's event or Dispose),
                // so both reading and writing take lockStopScanning.
                lock (lockStopScanning)
                {
                    shallStop = bShallScanningStop;
                }

                return shallStop;
            }

            set
            {
                lock (lockStopScanning)
                {
                    bShallScanningStop = value;
                }
            }
        }

        #endregion

        #region FileSystemWatcher

        // Synchronisation
        private readonly object syncObject = new object();

        /// <summary>
        /// Файловая система Наблюдателя
        /// </summary>
        private FileSystemWatcher fileSystemWatcher;

        /// <summary>
        /// Lock
        /// </summary>
        private readonly object lockFileSystemWatcher = new object();

        #endregion

        #region Properties

        public override bool IsFolder => true;

        #endregion

        #region Methods

        /// <summary>
        /// Maps a drive-letter path to its network form by asking WNetGetConnection about the first
        /// two characters. For example, "Z:\Docs" with Z: connected to \\srv\share becomes
        /// "\\srv\share\Docs". A bare "Z:\" returns only the remote name, without the trailing
        /// backslash. Any failure or exception returns the input unchanged.
        /// </summary>
        public string GetNetworkPath(string path)
        {
            var sb = new StringBuilder(512);
            // The buffer capacity of 512 characters is passed by reference as the size
            // WNetGetConnection may fill.
            var size = sb.Capacity;
            try
            {
                if (path.Length >= 2 && path[1] == ':')
                {
                    var c = path[0];
                    if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
                    {
                        // The trailing TrimEnd with an empty array removes only whitespace from
                        // the remote name.
                        if (NativeMethods.WNetGetConnection(path.Substring(0, 2), sb, ref size) == 0)
                        {
                            if (path.Length > 3)
                            {
                                return sb.ToString().TrimEnd(Array.Empty<char>()) + path.Substring(2);
                            }
                            return sb.ToString().TrimEnd(Array.Empty<char>());
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return path;
        }

        /// <summary>
        /// Fetches one item at a time and reads the four attributes it needs. It builds an absolute
        /// PIDL, icons and a name for each item and adds the resulting file or folder object to the
        /// cache. The cache is disposed when the scan ends, including on early return.
        /// </summary>
        private void ScanFolder(PopulateCallback callback, IntPtr itemsEnumPtr, IShellFolder shellFolder, bool isNetWork)
        {
            using (var cache = new FileCache(callback))
            {
                var en = (IEnumIDList)Marshal.GetTypedObjectForIUnknown(itemsEnumPtr, typeof(IEnumIDList));
                // The runtime wrapper holds its own reference to the enumerator, so the raw
                // reference returned by EnumObjects is released right away.
                Marshal.Release(itemsEnumPtr);

                // One STRRET buffer is reused for every item and freed in the outer finally.
                var pStrRet = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(NativeMethods.STRRET)));
                try
                {
                    if (en != null)
                    {
                        while (true)
                        {
                            int fetched;
                            IntPtr itemPtr;

                            // get next item
                            var result = en.Next(1, out itemPtr, out fetched);
                            // Next returns a result other than S_OK at the end of the list. A
                            // network enumeration may report that too early, so it is retried
                            // twice, sleeping one second before each try. For example, if both
                            // retries still fetch nothing, the loop ends after about two seconds.
                            if (result != NativeMethods.S_OK || fetched != 1)
                            {
                                if (isNetWork)
                                {
                                    for (var j = 0; j < 2; j++)
                                    {
                                        SystemThread.Sleep(1000);

                                        result = en.Next(1, out itemPtr, out fetched);
                                        if (fetched != 0)
                                        {
                                            break;
                                        }
                                    }

                                    if (result != NativeMethods.S_OK)
                                    {
                                        break;
                                    }
                                    // A retry that reports S_OK but fetches no item ends the scan;
                                    // the outer finally still runs.
                                    if (fetched != 1)
                                    {
                                        return;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }

                            // stop
                            if (ShallScanningStop)
                            {
                                return;
                            }

                            try
                            {
                                // get display name
                                Marshal.WriteInt32(pStrRet, 0, 0);

                                // get attributes
                                var attrs = NativeMethods.SFGAO.CANMONIKER | NativeMethods.SFGAO.FILESYSANCESTOR | NativeMethods.SFGAO.FILESYSTEM | NativeMethods.SFGAO.FOLDER;
                                // On input the call receives the four flags of interest and on
                                // output it reports which of them apply. An item whose attributes
                                // can't be read is skipped.
                                if (shellFolder.GetAttributesOf(1, new[] { itemPtr }, ref attrs) == NativeMethods.S_OK)
                                {
                                    var isFileMoniker = (attrs & NativeMethods.SFGAO.CANMONIKER) != 0;
                                    var isFileSystem = (attrs & NativeMethods.SFGAO.FILESYSTEM) != 0;
                                    var isFolder = (attrs & NativeMethods.SFGAO.FOLDER) != 0;
                                    // ILCombine makes a new absolute PIDL, so the child PIDL can
                                    // be freed in the finally block while a new folder object keeps
                                    // the combined one.
                                    var pidl = new ItemIdentifierCollection(ItemIdentifierCollection.ILCombine(this.pidl.Ptr, itemPtr));

                                    var shfi = new NativeMethods.SHFILEINFO();
                                    // get the icon first, because otherwise the call can take several seconds
                                    var hSysImgList = NativeMethods.SHGetFileInfo(pidl.Ptr, NativeMethods.FILE_ATTRIBUTE.NORMAL, ref shfi, Marshal.SizeOf(shfi), NativeMethods.SHGFI.DISPLAYNAME | NativeMethods.SHGFI.PIDL | NativeMethods.SHGFI.SMALLICON | NativeMethods.SHGFI.SYSICONINDEX);
                                    FileSystemFileData file = null;
                                    // Case choice: non-folders, and folders that report
                                    // CANMONIKER, become plain file data. Folders without
                                    // CANMONIKER but with FILESYSANCESTOR become folder data. Any
                                    // other folder gets no object.
                                    if (!isFolder || isFileMoniker)
                                    {
                                        string name = null;
                                        // File-system items ask for their parsing name relative to
                                        // this folder; other items ask for their in-folder display
                                        // name. If either call fails, the name from SHGetFileInfo
                                        // is used.
                                        if (shellFolder.GetDisplayNameOf(itemPtr, NativeMethods.SHGNO.INFOLDER | (isFileSystem ? NativeMethods.SHGNO.FORPARSING : 0), pStrRet) == 0)
                                        {
                                            var buffer = new StringBuilder(NativeMethods.MAX_PATH);
                                            if (NativeMethods.StrRetToBuf(pStrRet, itemPtr, buffer, NativeMethods.MAX_PATH) == 0)
                                            {
                                                name = buffer.ToString();
                                            }
                                        }
                                        file = new FileSystemFileData(name ?? shfi.szDisplayName, RetrieveUri(pidl, false));
                                    }
                                    else if ((attrs & NativeMethods.SFGAO.FILESYSANCESTOR) == NativeMethods.SFGAO.FILESYSANCESTOR)
                                    {
                                        // The new folder takes ownership of the combined PIDL,
                                        // which is why the check below does not free it for
                                        // folders.
                                        file = new FileSystemFolderData(shfi.szDisplayName, pidl, stopper);
                                    }

                                    if (file != null)
                                    {
                                        file.SmallIcon = IconCache.GetIcon(hSysImgList, shfi.iIcon);

                                        // open folder icon                                                
                                        hSysImgList = NativeMethods.SHGetFileInfo(pidl.Ptr, NativeMethods.FILE_ATTRIBUTE.NORMAL, ref shfi, Marshal.SizeOf(shfi), NativeMethods.SHGFI.OPENICON | NativeMethods.SHGFI.PIDL | NativeMethods.SHGFI.SMALLICON | NativeMethods.SHGFI.SYSICONINDEX);
                                        file.SmallIconOpen = IconCache.GetIcon(hSysImgList, shfi.iIcon);

                                        cache.Add(file);
                                    }

                                    // Frees the combined PIDL for file children and for skipped
                                    // items (file is null). A folder child keeps its PIDL.
                                    if (!(file is FileSystemFolderData))
                                    {
                                        pidl.Free();
                                    }
                                }
                            }
                            finally
                            {
                                // The relative child PIDL from Next is freed on every processed
                                // item. The combined PIDL is a separate allocation.
                                Marshal.FreeCoTaskMem(itemPtr);
                            }
                        }
                    }
                }
                finally
                {
                    // Runs on normal end, early return or exception, releasing the STRRET buffer
                    // and the enumerator's wrapper.
                    Marshal.FreeCoTaskMem(pStrRet);
                    if (en != null)
                        Marshal.ReleaseComObject(en);
                }
            }
        }

        public override string ToString()
        {
            return DisplayName + " <" + GetType().Name + ">";
        }

        /// <summary>
        /// Holding syncObject for the whole enumeration serializes concurrent Populate calls. It
        /// also keeps Dispose from freeing the PIDL while the scan uses it.
        /// </summary>
        public override void Populate(PopulateCallback callback)
        {
            lock (syncObject)
            {
                bool isNetWork;
                var subFolder = CreateShellFolder(out isNetWork);
                if (subFolder == null)
                {
                    Trace.Fail("Error creating shell folder", TraceHelper.CurrentCallFrame);
                    return;
                }

                // create enumerator for current folder
                IntPtr itemsEnumPtr;
                // Asks for folders, non-folders and hidden items in one enumeration.
                var result = subFolder.EnumObjects(IntPtr.Zero, NativeMethods.SHCONTF.FOLDERS | NativeMethods.SHCONTF.NONFOLDERS | NativeMethods.SHCONTF.INCLUDEHIDDEN, out itemsEnumPtr);
                if (result == NativeMethods.S_OK && itemsEnumPtr != IntPtr.Zero)
                {
                    // The watcher starts only when enumeration succeeded, and before the scan, so
                    // changes made during the scan can still raise events.
                    StartWatchingAsync();
                    ScanFolder(callback, itemsEnumPtr, subFolder, isNetWork);
                }
                Marshal.ReleaseComObject(subFolder);
            }
        }

        private static Uri RetrieveUri(ItemIdentifierCollection pidl, bool isFolder)
        {
            var buf = new StringBuilder(NativeMethods.MAX_PATH);
            if (NativeMethods.SHGetPathFromIDList(pidl.Ptr, buf))
            {
                try
                {
                    var s = buf.ToString();
                    if (isFolder && !s.EndsWith(SystemPath.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal)) // dos uri requires trailing backslash for root path
                    {
                        // add dirctory separator for correct parsing
                        buf.Append(SystemPath.DirectorySeparatorChar);
                        s = buf.ToString();
                    }
                    return new Uri(s);
                }
                catch (UriFormatException ex)
                {
                    CustomExtensions.Assert(ex);
                }
            }
            return null;
        }

        /// <summary>
        /// Parses a name relative to this folder into a relative child PIDL, which the caller must
        /// free with FreeCoTaskMem. The attribute flags are in/out, as in ScanFolder. If parsing or
        /// binding fails, the result is IntPtr.Zero and isFolder is false.
        /// </summary>
        internal IntPtr ObtainChildPidl(string name, out bool isFolder)
        {
            bool isNetWork;
            var parent = CreateShellFolder(out isNetWork);
            isFolder = false;

            if (parent == null)
            {
                return IntPtr.Zero;
            }

            uint dwAttributes = 0;
            IntPtr childPidl;
            var attrs = NativeMethods.SFGAO.CANMONIKER | NativeMethods.SFGAO.FILESYSANCESTOR | NativeMethods.SFGAO.FILESYSTEM | NativeMethods.SFGAO.FOLDER;
            var result = parent.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, name, ref dwAttributes, out childPidl, ref attrs);
            if (result == NativeMethods.S_OK) // child found
            {
                isFolder = (attrs & NativeMethods.SFGAO.FOLDER) != 0;
                return childPidl;
            }
            Marshal.ReleaseComObject(parent);
            return IntPtr.Zero;
        }

        internal IShellFolder GetDesktopFolder()
        {
            IntPtr rawDesktopFolder;
            // The desktop is the root from which CreateShellFolder binds absolute PIDLs.
            var hr = NativeMethods.SHGetDesktopFolder(out rawDesktopFolder);
            if (hr != NativeMethods.S_OK)
            {
                Trace.Fail(string.Format(CultureInfo.InvariantCulture, "SHGetDesktopFolder failed! hr = {0:X}", hr));
            }
            IShellFolder desktopFolder;
            desktopFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(rawDesktopFolder, typeof(IShellFolder));
            Marshal.AddRef(rawDesktopFolder);
            return desktopFolder;
        }

        /// <summary>
        /// An empty PIDL means the desktop itself; otherwise the absolute PIDL is bound from the
        /// desktop. If binding fails, null is returned, and Populate and ObtainChildPidl treat null
        /// as failure. isNetWork is set only when the bind succeeds and the parsing name matches
        /// NetworkParseName.
        /// </summary>
        internal IShellFolder CreateShellFolder(out bool isNetWork)
        {
            isNetWork = false;

            IShellFolder ret = null;
            var desktopFolder = GetDesktopFolder();

            if (ItemIdentifierCollection.IsEmpty(pidl.Ptr))
            {
                ret = desktopFolder;
            }
            else
            {
                IntPtr rawPsf;
                var hr = desktopFolder.BindToObject(pidl.Ptr, IntPtr.Zero, ref NativeMethods.IID_IShellFolder, out rawPsf);
                if (hr != NativeMethods.S_OK)
                {
                    Trace.Fail(string.Format(CultureInfo.InvariantCulture, "BindToObject failed! hr = {0:X}", hr));
                }
                else
                {
                    IShellItem psi;
                    var hr2 = ShellApi.SHCreateShellItem(IntPtr.Zero, null, pidl.Ptr, out psi);
                    if (hr2 == NativeMethods.S_OK)
                    {
                        // query display name (parsing path)
                        IntPtr pszName = IntPtr.Zero;
                        psi.GetDisplayName(SIGDN.SIGDN_DESKTOPABSOLUTEPARSING, out pszName);
                        if (Marshal.PtrToStringAuto(pszName) == NetworkParseName)
                        {
                            isNetWork = true;
                        }
                    }
                    ret = (IShellFolder)Marshal.GetTypedObjectForIUnknown(rawPsf, typeof(IShellFolder));
                    // As in ScanFolder, the wrapper keeps its own reference, so the raw pointer
                    // from BindToObject is released.
                    Marshal.Release(rawPsf);
                }
            }

            return ret;
        }

        /// <summary>
        /// The check is repeated under the lock in StartWatching, so two quick Populate calls
        /// create at most one watcher. The separate below-normal thread lets the scan go on while
        /// the watcher is created.
        /// </summary>
        private void StartWatchingAsync()
        {
            if (fileSystemWatcher == null && Uri != null && Uri.IsFile)
            {
                var t = new SystemThread(StartWatching) { Priority = ThreadPriority.BelowNormal };
                t.Start();
            }
        }

        private void StartWatching()
        {
            lock (lockFileSystemWatcher)
            {
                try
                {
                    if (fileSystemWatcher == null && Uri != null)
                    {
                        // The constructor throws for a directory that doesn't exist or a path it
                        // rejects. The catch below treats ArgumentException and
                        // FileNotFoundException as expected and traces only other exceptions.
                        fileSystemWatcher = new FileSystemWatcher(Uri.LocalPath);
                        fileSystemWatcher.Created += fileSystemWatcher_Created;
                        fileSystemWatcher.Deleted += fileSystemWatcher_Deleted;
                        fileSystemWatcher.Renamed += fileSystemWatcher_Renamed;
                        fileSystemWatcher.Error += fileSystemWatcher_Error;

                        // Only name changes directly in this folder are reported. Content edits
                        // and nested folders raise no events.
                        fileSystemWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName;
                        fileSystemWatcher.IncludeSubdirectories = false;
                        fileSystemWatcher.EnableRaisingEvents = true;
                    }
                }
                catch (Exception exc)
                {
                    // StopWatching takes lockFileSystemWatcher again; the lock is re-entrant for
                    // the same thread, so this does not deadlock.
                    StopWatching();
                    if (!(exc is ArgumentException || exc is FileNotFoundException))
                    {
                        Trace.TraceInformation(exc.ToString());
                    }
                }
            }
        }

        private void StopWatching()
        {
            // The outer check avoids locking when there is no watcher. The inner check under the
            // lock handles a race with StartWatching or another StopWatching.
            if (fileSystemWatcher != null)
            {
                lock (lockFileSystemWatcher)
                {
                    if (fileSystemWatcher != null)
                    {
                        fileSystemWatcher.Dispose();
                        fileSystemWatcher = null;
                    }
                }
            }
        }

        /// <summary>
        /// Turns a name from a watcher event into a data object. The relative PIDL is combined with
        /// this folder's PIDL and then freed. A file child gets its URI, after which the combined
        /// PIDL is freed; a folder child owns it. A name that can't be parsed returns null.
        /// </summary>
        private IFile GetChild(string name)
        {
            bool isFolder;
            var childPtr = ObtainChildPidl(name, out isFolder);
            if (childPtr != IntPtr.Zero)
            {
                var childPidl = new ItemIdentifierCollection(ItemIdentifierCollection.ILCombine(pidl.Ptr, childPtr));
                Marshal.FreeCoTaskMem(childPtr);
                if (!isFolder)
                {
                    var uri = RetrieveUri(childPidl, false);
                    childPidl.Free();
                    return new FileSystemFileData(name, uri);
                }
                return new FileSystemFolderData(name, childPidl, stopper);
            }
            return null;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// FileSystemWatcher raises events on thread-pool threads, so DataChanged is raised there.
        /// The names are relative to this folder, which matches ParseDisplayName on this folder.
        /// </summary>
        private void fileSystemWatcher_Created(object sender, FileSystemEventArgs e)
        {
            DoRaiseDataChanged(new FileDataChangedEventArgs(FileDataChangedReason.Added, null, GetChild(e.Name)));
        }

        private void fileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            // No child is built for a deleted item, because its name can no longer be parsed;
            // subscribers get only the old name.
            DoRaiseDataChanged(new FileDataChangedEventArgs(FileDataChangedReason.Deleted, e.Name, null));
        }

        private void fileSystemWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            // Subscribers receive the old name and the new child. The child is null if the new
            // name can't be parsed.
            DoRaiseDataChanged(new FileDataChangedEventArgs(FileDataChangedReason.Renamed, e.OldName, GetChild(e.Name)));
        }

        private void fileSystemWatcher_Error(object sender, ErrorEventArgs e)
        {
            // Watcher errors are only reported through Trace; no event is raised to subscribers.
            Trace.Fail("FileSystemWatcher error", e.GetException().Message + "@" + TraceHelper.CurrentCallFrame);
        }

        #endregion

        #region Events

        public event EventHandler<FileDataChangedEventArgs> DataChanged;

        private void DoRaiseDataChanged(FileDataChangedEventArgs e)
        {
            // The null-conditional reads the delegate once, so removing the last handler on
            // another thread can't cause a null call.
            DataChanged?.Invoke(this, e);
        }

        #endregion

        #region Private Fields and Properties

        /// <summary>
        /// Объект, останавливающий сканирование
        /// </summary>
        private IPickerStopper stopper;

        /// <summary>
        /// Сетер объекта, останавливающего сканирование
        /// </summary>
        private IPickerStopper Stopper
        {
            set
            {
                // Detaches from the previous stopper before attaching the new one, so ForceStop is
                // never subscribed twice. Assigning null, as Dispose does, only detaches.
                if (stopper != null)
                    stopper.StopEvent -= ForceStop;
                stopper = value;
                if (value != null)
                    value.StopEvent += ForceStop;
            }
        }


        #endregion
    }
}
