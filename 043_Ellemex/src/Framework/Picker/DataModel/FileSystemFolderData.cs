/*
 * Wraps a shell folder, identified by an item-identifier list (pidl), so its contents can be
 * listed through the Windows shell COM interfaces and watched for changes. Populate holds a
 * per-instance lock while it binds the pidl to an IShellFolder through the desktop folder. It then
 * starts a file-system watcher on a background thread and hands the enumerator to ScanFolder,
 * which builds a file or nested folder object per item and feeds them to a FileCache wrapping the
 * callback. Watcher events become DataChanged notifications, with new names resolved to child
 * objects through ParseDisplayName. A stopper attached through Stopper sets the shared stop flag
 * and tears down the watcher; Dispose does the same, then frees the pidl under the lock Populate
 * holds.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using Ellemex.Duplicate;
using Ellemex.Framework.Picker.DataLibrary;
using Ellemex.Framework.Picker.Services;
using Ellemex.FSH.Common.DataContracts;
using Ellemex.FSH.Elements;
using EllemexFIV.Common;
using Ellemex.Framework.Picker.ViewModels;

namespace Ellemex.Framework.Picker.DataModel
{
  /// <summary>
  /// Represents a folder located on local drive.
  /// </summary>
  [SecurityPermission(SecurityAction.LinkDemand)]
  [SecurityPermission(SecurityAction.InheritanceDemand)]
  internal class FileSystemFolderData : FileSystemFileData, INotifyFileDataChanged
  {
    #region Properties

    /// <summary>
    /// Gets the pidl of the folder.
    /// </summary>
    public ItemIdentifierCollection PIDL
    {
      get { return pidl; }
  }

    /// <summary>
    /// Gets a boolean value indicating whether this file corresponds to a local folder.
    /// </summary>
    /// <value><see langword="true"/> if this file corresponds to a local folder; <see langword="false"/> otherwise.</value>
  public override bool IsFolder
    {
      get { return true; }
  }

    /// <summary>
    /// Gets or sets a boolean value indicating whether the execution of the folder enumeration is to be cancelled.
    /// </summary>
    /// <value><see langword="true"/> if the execution of the folder enumeration is to be cancelled; <see langword="false"/> otherwise.</value>
    private bool ShallScanningStop
    {
      // ForceStop writes this flag from the stopper's thread or from Dispose, while ScanFolder
      // reads it on the scanning thread, so both accessors take lockStopScanning.
      get {
        lock (lockStopScanning) {
          return bShallScanningStop;
        }
      }
      set {
        lock (lockStopScanning) {
          bShallScanningStop = value;
        }
      }
  }

    #endregion

    #region Private Methods

    /// <summary>
    /// Walks the enumerator one item at a time. For each item it queries attributes, builds an
    /// absolute pidl, fetches the name and icons, and adds a file or folder object to a FileCache
    /// built around the callback; the cache is disposed when the using block ends, including on an
    /// early return.
    /// </summary>
    private void ScanFolder(PopulateCallback callback, IntPtr itemsEnumPtr, IShellFolder shellFolder) {
        using (var cache = new FileCache(callback))
        {
            // The wrapper holds its own reference to the COM object, so the raw pointer returned
            // by EnumObjects is released right after wrapping.
            var ppenumIDList =
                (IEnumIDList)Marshal.GetTypedObjectForIUnknown(itemsEnumPtr, typeof(IEnumIDList));

            Marshal.Release(itemsEnumPtr);
            // One STRRET buffer is allocated once and reused for every GetDisplayNameOf call; the
            // outer finally frees it.
            var lptrStrRet = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(NativeMethods.STRRET)));
            try
            {
                if (ppenumIDList != null)
                {
                    int celtFetched;
                    IntPtr rgelt;
                    const int sFalse = 1;
                    // Next returns 0 when it fetched what was asked; the loop also requires
                    // celtFetched to equal 1 (the constant sFalse), so it ends at the end of the
                    // list or on any failure.
                    while (ppenumIDList.Next(1, out rgelt, out celtFetched) == 0 && celtFetched == sFalse)
                    {
                        // Checked before each item, so a stop request ends the scan between items;
                        // the return still runs the finally blocks that free rgelt, the STRRET
                        // buffer and the enumerator.
                        if (ShallScanningStop)
                            return;

                        try
                        {
                            // Resets the STRRET type field before each reuse of the shared buffer.
                            Marshal.WriteInt32(lptrStrRet, 0, 0);
                            // attrs is in/out: on input it names the attributes asked for, and
                            // GetAttributesOf overwrites it with those that apply to the item.
                            NativeMethods.SFGAO attrs =
                                    NativeMethods.SFGAO.CANMONIKER |
                                    NativeMethods.SFGAO.FILESYSANCESTOR |
                                    NativeMethods.SFGAO.FILESYSTEM |
                                    NativeMethods.SFGAO.FOLDER;


                            var hr = shellFolder.GetAttributesOf(1, new[] { rgelt }, ref attrs);

                            if (hr == 0)
                            {
                                // An item with CANMONIKER is treated as a file below, even when it
                                // also has FOLDER.
                                bool isComputed = (attrs & NativeMethods.SFGAO.CANMONIKER) != 0;
                                bool isFileSys = (attrs & NativeMethods.SFGAO.FILESYSTEM) != 0;
                                bool isFolderFlag = (attrs & NativeMethods.SFGAO.FOLDER) != 0;

                                // ILCombine joins this folder's absolute pidl with the child's
                                // relative one. The result is needed by SHGetFileInfo with
                                // SHGFI.PIDL and by SHGetPathFromIDList.
                                var names = new ItemIdentifierCollection(ItemIdentifierCollection.ILCombine(pidl.Ptr, rgelt));

                                var fileInfo = new NativeMethods.SHFILEINFO();

                                // With SysIconIndex the call returns the system image list handle,
                                // which IconCache pairs with fileInfo.iIcon.
                                var imageList = NativeMethods.SHGetFileInfo(names.Ptr, NativeMethods.FILE_ATTRIBUTE.NORMAL,
                                                                            ref fileInfo,
                                                                            Marshal.SizeOf(fileInfo),
                                                                            NativeMethods.SHGFI.DisplayName | NativeMethods.SHGFI.SysIconIndex | NativeMethods.SHGFI.SmallIcon | NativeMethods.SHGFI.PIDL);

                                FileSystemFileData item = null;
                                // Non-folders and CANMONIKER items become files. Folders become
                                // FileSystemFolderData only when FILESYSANCESTOR is set; any other
                                // folder yields no item and is skipped.
                                if (!isFolderFlag || isComputed)
                                {
                                    string itemName = null;

                                    // For file-system items FORPARSING asks for the parsing name
                                    // within the folder, otherwise the plain in-folder name. If
                                    // either call fails, itemName stays null and the SHGetFileInfo
                                    // display name is used.
                                    if (shellFolder.GetDisplayNameOf(rgelt, (NativeMethods.SHGNO)(NativeMethods.SHGNO.INFOLDER | (isFileSys ? NativeMethods.SHGNO.FORPARSING : 0)), lptrStrRet) == 0)
                                    {
                                        var shStrBuf = new StringBuilder(NativeMethods.MAX_PATH);

                                        if (NativeMethods.StrRetToBuf(lptrStrRet, rgelt, shStrBuf, NativeMethods.MAX_PATH) == 0)
                                        {
                                            itemName = shStrBuf.ToString();
                                        }
                                    }

                                    // Files get a Uri without a trailing separator; it is null
                                    // when the item has no file-system path.
                                    item = new FileSystemFileData(itemName ?? fileInfo.szDisplayName, RetrieveUri(names, false));
                                }
                                else if ((attrs & NativeMethods.SFGAO.FILESYSANCESTOR) == NativeMethods.SFGAO.FILESYSANCESTOR)
                                {
                                    // The child folder takes over names as its pidl and shares
                                    // this folder's stopper.
                                    item = new FileSystemFolderData(fileInfo.szDisplayName, names, stopper);
                                }

                                if (item != null)
                                {
                                    item.SmallIcon = IconCache.GetIcon(imageList, fileInfo.iIcon);
                                    // The second call, with OpenIcon, overwrites fileInfo with the
                                    // open-state icon index, so the closed icon has to be read
                                    // first.
                                    imageList = NativeMethods.SHGetFileInfo(names.Ptr, NativeMethods.FILE_ATTRIBUTE.NORMAL,
                                                                            ref fileInfo, Marshal.SizeOf(fileInfo),
                                                                            NativeMethods.SHGFI.SysIconIndex |
                                                                            NativeMethods.SHGFI.SmallIcon |
                                                                            NativeMethods.SHGFI.OpenIcon |
                                                                            NativeMethods.SHGFI.PIDL);

                                    item.SmallIconOpen = IconCache.GetIcon(imageList, fileInfo.iIcon);
                                    cache.Add(item);
                                }

                                // Only a folder entry keeps the combined pidl; otherwise it is freed here.
                                if (!(item is FileSystemFolderData))
                                    names.Free();
                            }
                        }
                        finally
                        {
                            // Every relative pidl returned by Next is freed here, also on the
                            // early return. The combined pidl is a separate allocation.
                            Marshal.FreeCoTaskMem(rgelt);
                        }
                    }
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(lptrStrRet);
                if (ppenumIDList!=null) Marshal.ReleaseComObject(ppenumIDList);
            }
        }
    }

    /// <summary>
    /// Subscribed to the stopper's StopEvent and also called from Dispose. It makes ScanFolder
    /// leave its loop and disposes the watcher.
    /// </summary>
    private void ForceStop()
    {
      ShallScanningStop = true;
      StopWatching();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Releases all associated resources.
    /// </summary>
    /// <param name="disposing">A value indicating whether unmanaged and managed resources are to be disposed or only unmanaged resources are to be released.</param>
    protected override void Dispose(bool disposing)
    {
      // The stop flag is set first, so a running ScanFolder leaves its loop and Populate releases
      // syncObject; only then can the lock below be taken.
      ForceStop();

      // Waits for a running scan to end before the pidl is freed.
      lock (syncObject)
      {
        if (pidl != null)
          pidl.Free();
      }

      // Setting Stopper to null unsubscribes ForceStop from the current stopper's StopEvent.
      Stopper = null;
      base.Dispose(disposing);
    }

    public override string ToString()
    {
      return DisplayName + " <" + GetType().Name + ">";
    }

    /// <summary>
    /// Performs a scan of a folder.
    /// </summary>
    /// <param name="callback">A callback to be called for each item in the directory. Necessary as an expression of the scope of the directory.</param>
    public override void Populate(PopulateCallback callback)
    {
      // syncObject serialises Populate calls against each other and against Dispose, so the pidl
      // is not freed mid-enumeration.
      lock (syncObject)
      {
        // Null when the pidl cannot be bound to a shell folder.
        var shellFolder = CreateShellFolder();

        if (shellFolder == null)
        {
          Trace.Fail("Error creating shell folder", TraceHelper.CurrentCallFrame);
          return;
        }

        IntPtr itemsEnumPtr;

        // Asks for folders, non-folders and hidden items in one enumeration.
        var hr =
          shellFolder.EnumObjects(IntPtr.Zero,
                                  NativeMethods.SHCONTF.FOLDERS | NativeMethods.SHCONTF.NONFOLDERS | NativeMethods.SHCONTF.INCLUDEHIDDEN,
                                  out itemsEnumPtr);

        // The watcher starts only once enumeration has begun, and on its own thread so the scan
        // does not wait for it.
        if (hr == 0 && itemsEnumPtr != IntPtr.Zero)
        {
          StartWatchingAsync();
          ScanFolder(callback, itemsEnumPtr, shellFolder);
        }
          
        // Released whether or not enumeration started.
        Marshal.ReleaseComObject(shellFolder);
      }
  }

    private static Uri RetrieveUri(ItemIdentifierCollection pidl, bool isFolder)
    {
      var pathBuilder = new StringBuilder(NativeMethods.MAX_PATH);

      if (NativeMethods.SHGetPathFromIDList(pidl.Ptr, pathBuilder))
      {
        try
        {
          var path = pathBuilder.ToString();

          if (isFolder && !path.EndsWith(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal))
          {
            pathBuilder.Append(Path.DirectorySeparatorChar);
            path = pathBuilder.ToString();
          }

          return new Uri(path);
        }
        catch (UriFormatException e)
        {
          e.Assert();
        }
      }

      return null;
  }

    /// <summary>
    /// Parses a name relative to this folder into a relative pidl and reports whether it has the
    /// FOLDER attribute. It returns IntPtr.Zero when the folder cannot be bound or parsing fails,
    /// for instance when the file is already gone.
    /// </summary>
    internal IntPtr ObtainChildPidl(string name, out bool isFolder)
    {
      var shellFolder = CreateShellFolder();
      isFolder = false;

      if (shellFolder == null)
        return IntPtr.Zero;

      uint retChar = 0;
      IntPtr childPidl;
      NativeMethods.SFGAO attributes =
              NativeMethods.SFGAO.CANMONIKER |
              NativeMethods.SFGAO.FILESYSANCESTOR |
              NativeMethods.SFGAO.FILESYSTEM |
              NativeMethods.SFGAO.FOLDER;

      var hr = shellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, name, ref retChar, out childPidl, ref attributes);

      if (hr == 0)
      {
        isFolder = (attributes & NativeMethods.SFGAO.FOLDER) != 0;
        return childPidl;
      }

      Marshal.ReleaseComObject(shellFolder);
      return IntPtr.Zero;
  }

    /// <summary>
    /// Wraps the desktop's IShellFolder; a failing HRESULT is traced with its hex value.
    /// </summary>
    internal IShellFolder GetDesktopFolder()
    {
      IntPtr ppshf;
      var hr = NativeMethods.SHGetDesktopFolder(out ppshf);

      if (hr != 0)
      {
        Trace.Fail(string.Format(CultureInfo.InvariantCulture, "SHGetDesktopFolder failed! hr = {0:X}", hr));
      }

      var shellFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(ppshf, typeof(IShellFolder));
      Marshal.AddRef(ppshf);
      return shellFolder;
  }

    /// <summary>
    /// An empty pidl stands for the desktop itself, which is returned directly. Any other pidl is
    /// bound through the desktop folder, and a BindToObject failure is traced and yields null.
    /// </summary>
    internal IShellFolder CreateShellFolder()
    {
      IShellFolder shellFolder = null;
      var desktopFolder = GetDesktopFolder();

      if (ItemIdentifierCollection.IsEmpty(pidl.Ptr))
      {
        shellFolder = desktopFolder;
      }
      else
      {
        IntPtr ppvOut;
        var hr = desktopFolder.BindToObject(pidl.Ptr, IntPtr.Zero, ref NativeMethods.IID_IShellFolder, out ppvOut);

        if (hr != 0)
        {
          Trace.Fail(string.Format(CultureInfo.InvariantCulture, "BindToObject failed! hr = {0:X}", hr));
        }
        else
        {
          shellFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(ppvOut, typeof(IShellFolder));
        }
      }

      return shellFolder;
  }
    /// <summary>
    /// Only folders with a file Uri get a watcher, so virtual shell folders are not watched. The
    /// null check is repeated under the lock in StartWatching, because two threads can both pass
    /// this one.
    /// </summary>
    private void StartWatchingAsync()
    {
      if (fileSystemWatcher == null && Uri != null && Uri.IsFile)
      {
        var watcherThread = new Thread(StartWatching)
                              {
                                Priority = ThreadPriority.BelowNormal
                              };
        watcherThread.Start();
      }
  }

    /// <summary>
    /// Watches only file and directory name changes directly in this folder, matching the one-level
    /// enumeration. On any failure the partial watcher is disposed. ArgumentException, which the
    /// watcher throws for a path that does not exist or is invalid, and FileNotFoundException are
    /// not logged.
    /// </summary>
    private void StartWatching()
    {
      lock (lockFileSystemWatcher)
      {
        try
        {
          if (fileSystemWatcher == null && Uri != null)
          {
            fileSystemWatcher = new FileSystemWatcher(Uri.LocalPath);
            fileSystemWatcher.Created += fileSystemWatcher_Created;
            fileSystemWatcher.Deleted += fileSystemWatcher_Deleted;
            fileSystemWatcher.Renamed += fileSystemWatcher_Renamed;
            fileSystemWatcher.Error += fileSystemWatcher_Error;
            fileSystemWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName;
            fileSystemWatcher.IncludeSubdirectories = false;
            fileSystemWatcher.EnableRaisingEvents = true;
          }
        }
        catch (Exception e)
        {
          StopWatching();

          if (!(e is ArgumentException || e is FileNotFoundException))
          {
            Trace.TraceInformation(e.ToString());
          } 
        }
      }
    }

    /// <summary>
    /// The outer check skips the lock in the common case with no watcher; the inner check handles a
    /// concurrent stop.
    /// </summary>
    private void StopWatching()
    {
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
    /// Builds a child object for a name reported by the watcher, with the same folder/file split as
    /// a scan but without icons. It returns null when the name cannot be parsed.
    /// </summary>
    private IFile GetChild(string name)
    {
      bool isFolder;
      var childPidl = ObtainChildPidl(name, out isFolder);

      if (childPidl != IntPtr.Zero)
      {
        var childItem = new ItemIdentifierCollection(ItemIdentifierCollection.ILCombine(pidl.Ptr, childPidl));

        if (isFolder)
        {
          return new FileSystemFolderData(name, childItem, stopper);
        }
        else
        {
          return new FileSystemFileData(name, RetrieveUri(childItem, false));
        }
      }

      return null;
  }

    private void fileSystemWatcher_Created(object sender, FileSystemEventArgs e)
    {
      // FileSystemWatcher raises its events on thread-pool threads, so DataChanged subscribers are
      // called there, not on the UI thread.
      DoRaiseDataChanged(new FileDataChangedEventArgs(FileDataChangedReason.Added, null, GetChild(e.Name)));
  }

    private void fileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
    {
      // A deletion carries only the old name, which subscribers match against child keys.
      DoRaiseDataChanged(new FileDataChangedEventArgs(FileDataChangedReason.Deleted, e.Name, null));
  }

    private void fileSystemWatcher_Renamed(object sender, RenamedEventArgs e)
    {
      // A rename carries the old name as the key and a freshly parsed object for the new name.
      DoRaiseDataChanged(new FileDataChangedEventArgs(FileDataChangedReason.Renamed, e.OldName, GetChild(e.Name)));
  }

    private void fileSystemWatcher_Error(object sender, ErrorEventArgs e)
    {
      Trace.Fail("FileSystemWatcher error", e.GetException().Message + "@" + TraceHelper.CurrentCallFrame);
      }

    public event EventHandler<FileDataChangedEventArgs> DataChanged;

    private void DoRaiseDataChanged(FileDataChangedEventArgs e)
    {
      if (DataChanged != null)
        DataChanged(this, e);
    }
  #endregion

  #region Properties

    /// <summary>
    /// Moves the ForceStop subscription from the old stopper to the new one, so stopping affects
    /// only folders attached to the current stopper.
    /// </summary>
    private IPickerStopper Stopper
    {
      set {
        if (stopper != null)
          stopper.StopEvent -= ForceStop;

        stopper = value;

        if (value != null)
          value.StopEvent += ForceStop;
      }
    }
  #endregion

  #region Internal Members

    /// <summary>
    /// Absolute pidl of this folder. The pidl-less constructor keeps this default instance, which
    /// CreateShellFolder treats as the desktop when it is empty.
    /// </summary>
    private readonly ItemIdentifierCollection pidl = new ItemIdentifierCollection();

  #endregion

  #region Private Members

    private bool bShallScanningStop;
    private readonly object lockStopScanning = new object();
    private readonly object syncObject = new object();
    private readonly object lockFileSystemWatcher = new object();

    /// <summary>
    /// Created and disposed only under lockFileSystemWatcher.
    /// </summary>
    private FileSystemWatcher fileSystemWatcher;
    private IPickerStopper stopper;

  #endregion

  #region Constructors and Destructors

    /// <summary>
    /// No pidl is given, so Uri stays null and StartWatchingAsync never starts a watcher.
    /// </summary>
    internal FileSystemFolderData(string displayName, IPickerStopper stopper)
        : base(displayName)
    {
        Stopper = stopper;
  }

    internal FileSystemFolderData(string displayName, ItemIdentifierCollection pidl, IPickerStopper stopper)
        : base(displayName, RetrieveUri(pidl, true))
    {
        Stopper = stopper;
        this.pidl = pidl;

      if (Uri == null)
        return;

      var lastSegment = Uri.Segments.Last();
      // slash might be different from asked by Path.AltDirectorySeparatorChar char 
      var uriDisplayName = Uri.UnescapeDataString(lastSegment.TrimEnd(Path.AltDirectorySeparatorChar.ToString(CultureInfo.InvariantCulture).ToCharArray()));

      if (uriDisplayName != displayName)
        Key = uriDisplayName;
  }
  #endregion

  }
}
