/*
 * Moves a phone backup folder tree from OldPath to NewPath, showing a waiting page and then a
 * result page. On load the view model checks that the two paths differ. It then books a background
 * pipeline order that scans OldPath into a FileInformation tree, sums its file sizes and reads the
 * free space at the target, and the order's completion handler shows an error if the space is
 * short. MoveNow starts a dedicated thread that copies the tree in chunks and posts each progress
 * step to the owner window's dispatcher, where UpdateCopyProgress decides the outcome. At 100% the
 * recorded old first-level folders are deleted; on a cancel or a copy error the copied entries are
 * removed from NewPath again. The _isCancel and _error fields are shared by the UI thread and the
 * copy thread, and both threads are steered by them.
 */
using Alphaleonis.Win32.Filesystem;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.Threads;
using BackItUp.NLogger;
using BackItUp.SmartPhone.CommonWindow;
using BackItUp.Theme;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Utilities.Common;
using Utilities.WindowsAPI;

namespace BackItUp.Modules.Home.SmartPhone
{
    /// <summary>
    /// Serves as the view model for every page of the common window; DisplayMode picks the page,
    /// starting at the enum's default value, moving to DisplayWaiting while the copy runs and to
    /// DisplayResult at the end.
    /// </summary>
    internal class MoveBackupProcessViewModel : ViewModelBase, IMessagePageViewModel, IResultPageViewModel, ICommonWindowViewModel, IWaitingPageViewModel
    {
        /// <summary>
        /// _oldPath is the folder being moved and _newPath the destination; the constructor sets
        /// both, and the public setters can replace them.
        /// </summary>
        private string _oldPath;
        private string _newPath;
        private string _backupPathErrorMessage;
        private bool _isBusy = false;
        private ICommand _moveNowCommand;
        private ICommand _selectAgainCommand;
        private bool _isSuccessful;
        private bool _isSelectAgain = false;

        private string _warnSuccessfulMessage;
        private string _copyFileFailMessage;

        public string OldPath
        {
            get { return _oldPath; }
            set
            {
                _oldPath = value;
                this.RaisePropertyChanged("OldPath");
            }
        }

        public string NewPath
        {
            get { return _newPath; }
            set
            {
                _newPath = value;
                this.RaisePropertyChanged("NewPath");
            }
        }

        /// <summary>
        /// IsShowBackupPathError has no field of its own and is computed from this message, so its
        /// change is raised here as well to keep bindings in step.
        /// </summary>
        public string BackupPathErrorMessage
        {
            get { return _backupPathErrorMessage; }
            set
            {
                _backupPathErrorMessage = value;
                this.RaisePropertyChanged("BackupPathErrorMessage");
                this.RaisePropertyChanged("IsShowBackupPathError");
            }
        }

        /// <summary>
        /// Holds the scanned tree. Its top-level entries are only the kept first-level folders,
        /// each carrying its files and subfolders in ChildrenFileInfos. Each scan replaces it, and
        /// it serves both as the copy plan and as the filter for undoing a copy.
        /// </summary>
        private List<FileInformation> _fileInfoList = new List<FileInformation>();
        /// <summary>
        /// Full paths of the kept first-level folders of OldPath; after a successful copy these
        /// folders, and no others, are deleted.
        /// </summary>
        private List<string> _firstLevelFolderPathsList = new List<string>();
        /// <summary>
        /// Set when the scan could not list part of the tree; the old folders are then kept.
        /// </summary>
        private bool _isScanIncomplete;
        /// <summary>
        /// Only the length of this string is used: a first-level folder is kept when it holds a
        /// file whose name is empty before the extension and whose extension has this same length.
        /// </summary>
        private static readonly string MobileBackupGUIDExample = ".bdfc958e210ebba837ae85ed15a7b8a2";
        /// <summary>
        /// A first-level folder with this name, in any letter case, is kept without the marker-file
        /// test.
        /// </summary>
        private static readonly string CacheFolderName = ".cache";

        public bool IsShowBackupPathError
        {
            get { return !string.IsNullOrEmpty(BackupPathErrorMessage); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }

        public ICommand MoveNowCommand
        {
            get { return _moveNowCommand ?? (_moveNowCommand = new DelegateCommand(OnMoveNow)); }
        }

        public ICommand SelectAgainCommand
        {
            get { return _selectAgainCommand ?? (_selectAgainCommand = new DelegateCommand(OnSelectAgain)); }
        }

        public bool IsSuccessful
        {
            get { return _isSuccessful; }
            private set
            {
                _isSuccessful = value;
                this.RaisePropertyChanged("IsSuccessful");
            }
        }

        /// <summary>
        /// Becomes true only in OnSelectAgain, just before the owner window closes, so it is
        /// already set once Close returns.
        /// </summary>
        public bool IsSelectAgain
        {
            get { return _isSelectAgain; }
            private set
            {
                _isSelectAgain = value;
                this.RaisePropertyChanged("IsSelectAgain");
            }
        }

        public string WarnSuccessfulMessage
        {
            get { return _warnSuccessfulMessage; }
            set
            {
                _warnSuccessfulMessage = value;
                this.RaisePropertyChanged("WarnSuccessfulMessage");
                this.RaisePropertyChanged("IsShowWarnSuccessful");
            }
        }

        public string CopyFileFailMessage
        {
            get { return _copyFileFailMessage; }
            set
            {
                _copyFileFailMessage = value;
                this.RaisePropertyChanged("CopyFileFailMessage");
            }
        }

        public bool IsShowWarnSuccessful
        {
            get { return !string.IsNullOrEmpty(WarnSuccessfulMessage); }
        }

        private CommonWindow.DisplayMode _displayMode;
        public CommonWindow.DisplayMode DisplayMode
        {
            get { return _displayMode; }
            private set
            {
                _displayMode = value;
                this.RaisePropertyChanged("DisplayMode");
            }
        }

        private Window _owner;
        /// <summary>
        /// Closing is never blocked, even while the copy thread is running.
        /// </summary>
        public bool CanClose()
        {
            return true;
        }

        /// <summary>
        /// Runs CopyFile(object) on a plain thread rather than as a pipeline order; one thread is
        /// started per MoveNow.
        /// </summary>
        private System.Threading.Thread _copyThread;
        private double _progressPercent;
        private bool _isRemoveOldBackupData;
        private ICommand _stopCommand;
        /// <summary>
        /// _isCancel is written by OnStop on the UI thread and read by the copy loop and by
        /// UpdateCopyProgress. _error is written on the copy thread and read in UpdateCopyProgress.
        /// Any _error other than None makes CopyAllFile stop before its next entry.
        /// </summary>
        private bool _isCancel;
        private ErrorType _error;
        /// <summary>
        /// _totalFileSize is the byte sum from the scan and the denominator of ProgressPercent;
        /// _targetFreeSpace is the free space reported for NewPath during the same scan.
        /// </summary>
        private long _totalFileSize;
        private long _targetFreeSpace;
        /// <summary>
        /// Created and started on first use in BookAnOrder, then reused for later orders.
        /// </summary>
        private IOrderProcessingFactory _orderFactory;

        public double ProgressPercent
        {
            get { return _progressPercent; }
            private set
            {
                _progressPercent = value;
                this.RaisePropertyChanged("ProgressPercent");
            }
        }

        public bool IsRemoveOldBackupData
        {
            get { return _isRemoveOldBackupData; }
            private set
            {
                _isRemoveOldBackupData = value;
                this.RaisePropertyChanged("IsRemoveOldBackupData");
                // ProgessDescription is derived from this flag, so its change is raised here under
                // that spelling.
                this.RaisePropertyChanged("ProgessDescription");
            }
        }

        public string ProgessDescription
        {
            get { return IsRemoveOldBackupData ? ResourceProvider.LoadString("IDS_MOBILE_MOVEBACKUP_REMOVEING") : ResourceProvider.LoadString("IDS_MOBILE_MOVEBACKUP_COPYING"); }
        }

        public ICommand StopCommand
        {
            get { return _stopCommand ?? (_stopCommand = new DelegateCommand(OnStop)); }
        }

        /// <summary>
        /// Only stores the arguments; no scan starts until LoadCommand runs.
        /// </summary>
        public MoveBackupProcessViewModel(Window owner, string curBackupDataPath, string newPath)
        {
            _owner = owner;
            _oldPath = curBackupDataPath;
            _newPath = newPath;
        }

        ~MoveBackupProcessViewModel()
        {
            _owner = null;
        }

        private ICommand _cancelCommand;
        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(OnCancel)); }
        }

        private ICommand _loadCommand;
        public ICommand LoadCommand
        {
            get { return _loadCommand ?? (_loadCommand = new DelegateCommand(OnLoad)); }
        }

        /// <summary>
        /// Runs from LoadCommand. It clears any earlier error, refuses equal paths, then marks the
        /// view busy and books the scan. IsBusy is cleared only by the order's Completed handler,
        /// so it stays true while the scan runs.
        /// </summary>
        private void OnLoad()
        {
            try
            {
                // The field is set directly, so no change notice is raised for IsSelectAgain here.
                _isSelectAgain = false;
                BackupPathErrorMessage = null;
                // Both paths are made full, trimmed of trailing separators and compared without
                // case, so the same folder written differently is caught here.
                if (string.Equals(Path.GetFullPath(OldPath).TrimEnd('\\', '/'), Path.GetFullPath(NewPath).TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase))
                {
                    BackupPathErrorMessage = ResourceProvider.LoadString("IDS_MOBILE_MOVEBACKUP_SAMEPATH");
                    return;
                }
                IsBusy = true;
                StartCalculateSrcAndTargetSize();
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
            }
        }

        /// <summary>
        /// Sets the flag only after a Yes answer. The copy thread notices it at its next chunk, and
        /// UpdateCopyProgress then rolls back and shows the cancel result.
        /// </summary>
        private void OnStop()
        {
            bool? result = TaskDialogHelper.ShowTaskDialog("", ResourceProvider.LoadString("IDS_MOBILE_MOVEBACKUP_REALLYTOCANCEL"), ResourceProvider.LoadString("IDS_YES"), ResourceProvider.LoadString("IDS_NO"), null);
            if (result == true)
            {
                _isCancel = true;
            }
        }

        private void OnCancel()
        {
            _owner.Close();
        }

        /// <summary>
        /// Resets the cancel and error state so a second run starts clean, makes sure NewPath
        /// exists, then starts the copy thread unless there is nothing to copy. A missing OldPath,
        /// or a scan with no entries and no bytes, goes straight to a successful result. An
        /// exception here, such as failing to create NewPath, ends in a failed result and no thread
        /// is started.
        /// </summary>
        private void OnMoveNow()
        {
            try
            {
                _isCancel = false;
                _error = ErrorType.None;
                if (!Directory.Exists(NewPath))
                {
                    Directory.CreateDirectory(NewPath);
                }
                if (Directory.Exists(OldPath))
                {
                    // The size is summed again when the list has entries but the total is 0. For a
                    // tree of empty folders it stays 0, and the copy still runs so that those
                    // folders get created.
                    if (_fileInfoList.Count > 0 && _totalFileSize == 0)
                    {
                        _totalFileSize = GetTotalFileSize(_fileInfoList, 0);
                    }
                    if (_fileInfoList.Count == 0 && _totalFileSize == 0)
                    {
                        this.IsSuccessful = true;
                        this.DisplayMode = CommonWindow.DisplayMode.DisplayResult;
                        return;
                    }
                    this.DisplayMode = CommonWindow.DisplayMode.DisplayWaiting;
                    // The list is passed as the thread argument, and CopyFile(object) casts it
                    // back.
                    _copyThread = new System.Threading.Thread(CopyFile);
                    _copyThread.Start(_fileInfoList);
                }
                else
                {
                    this.IsSuccessful = true;
                    this.DisplayMode = CommonWindow.DisplayMode.DisplayResult;
                }
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
                this.IsSuccessful = false;
                this.DisplayMode = CommonWindow.DisplayMode.DisplayResult;
            }
        }

        private void OnSelectAgain()
        {
            IsSelectAgain = true;
            _owner.Close();
        }

        /// <summary>
        /// Deletes each recorded first-level folder together with its contents and returns false if
        /// any of them still exists afterwards. An exception stops the loop, so the folders after
        /// the failing one are not tried, and the result is false.
        /// </summary>
        private bool RemoveOldFolderFiles()
        {
            bool result = true;
            try
            {
                foreach (string folderPath in _firstLevelFolderPathsList)
                {
                    Directory.Delete(folderPath, true);
                    if (Directory.Exists(folderPath))
                    {
                        result = false;
                    }
                }
            }
            catch (Exception e)
            {
                result = false;
                LogHelper.UILogger.Error("Failed", e);
            }
            return result;
        }

        /// <summary>
        /// Undoes a partial copy by deleting only target entries whose names match the copied
        /// direct children of OldPath; anything else already in NewPath is kept.
        /// </summary>
        private void RemoveNewFolderFiles()
        {
            if (Directory.Exists(NewPath))
            {
                // The candidate names come from OldPath, not from NewPath, so only entries that
                // could have been copied are considered.
                DirectoryInfo directoryInfo = new DirectoryInfo(OldPath);
                FileInfo[] filesInDir = directoryInfo.GetFiles();
                foreach (FileInfo curFileInCurDir in filesInDir)
                {
                    string filename = Path.GetFileName(curFileInCurDir.FullName);
                    string newPath = Path.Combine(new string[] { NewPath, filename });
                    // A target file is removed only if the scan recorded the same source path as a
                    // file entry, compared without case.
                    if (File.Exists(newPath) && _fileInfoList.Exists(f => f.FileType == FileType.File && string.Equals(f.FullName, curFileInCurDir.FullName, StringComparison.OrdinalIgnoreCase)))
                    {
                        try
                        {
                            File.Delete(newPath);
                        }
                        catch (Exception) { }
                    }
                }

                DirectoryInfo[] subDirInfos = directoryInfo.GetDirectories();
                if (subDirInfos.Length > 0)
                {
                    for (int i = 0; i < subDirInfos.Length; i++)
                    {
                        string folderName = Path.GetFileName(subDirInfos[i].FullName);
                        string newPath = Path.Combine(new string[] { NewPath, folderName });
                        // A target folder is removed when the scan recorded its source path as any
                        // kind of entry.
                        if (Directory.Exists(newPath) && _fileInfoList.Exists(f => string.Equals(f.FullName, subDirInfos[i].FullName, StringComparison.OrdinalIgnoreCase)))
                        {
                            try
                            {
                                ShellAPI.SHFILEOPSTRUCT fos = new ShellAPI.SHFILEOPSTRUCT();
                                fos.wFunc = ShellAPI.FO_Func.FO_DELETE;
                                // pFrom is a list of null-terminated paths closed by an extra
                                // null, so one terminator is appended here and the marshalled
                                // string supplies the other.
                                fos.pFrom = newPath + "\0";
                                fos.fFlags = 1620;
                                // The owner window's handle is passed as the parent for anything
                                // the shell shows during the delete.
                                fos.hwnd = new WindowInteropHelper(this._owner).Handle;
                                fos.lpszProgressTitle = "";
                                bool res = ShellAPI.SHFileOperation(fos);
                                // A failed delete is only logged with the last Win32 error, and
                                // the rollback goes on with the next folder.
                                if (!res)
                                {
                                    uint er = Kernel32API.GetLastError();
                                    LogHelper.UILogger.InfoFormat("GetLastError={0}", er);
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans sourceFolder as the first level; the root itself is not added, only its kept
        /// subfolders. The recursion fills and returns the same list it is given, so if it throws,
        /// the entries added before the failure are still returned.
        /// </summary>
        private List<FileInformation> GetFileDirectoryStructure(string sourceFolder)
        {
            List<FileInformation> fileStructureInfo = new List<FileInformation>();
            try
            {
                fileStructureInfo = GetFileDirectoryStructure(new FileInformation()
                {
                    ChildrenFileInfos = new List<FileInformation>(),
                    FullName = sourceFolder,
                    Directory = null,
                    FileType = FileType.Directory
                }, fileStructureInfo, true);
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
            }
            return fileStructureInfo;
        }

        /// <summary>
        /// Appends the children of parentFileInfo to fileInfoList and returns that same list. At
        /// the first level, files are skipped and a subfolder is kept only if it is the cache
        /// folder or holds the marker file; below that level every file and folder is taken. Each
        /// kept folder gets its own child list, filled by recursion.
        /// </summary>
        private List<FileInformation> GetFileDirectoryStructure(FileInformation parentFileInfo, List<FileInformation> fileInfoList, bool isFirstLevel)
        {
            // A folder that has vanished yields no entries rather than an error.
            if (!Directory.Exists(parentFileInfo.FullName))
            {
                return fileInfoList;
            }
            DirectoryInfo dir = new DirectoryInfo(parentFileInfo.FullName);
            if (!isFirstLevel)
            {
                try
                {
                    FileInfo[] filesInDir = dir.GetFiles();
                    foreach (FileInfo curFileInCurDir in filesInDir)
                    {
                        fileInfoList.Add(new FileInformation()
                        {
                            ChildrenFileInfos = new List<FileInformation>(),
                            FullName = curFileInCurDir.FullName,
                            Directory = parentFileInfo,
                            FileType = FileType.File
                        });
                    }
                }
                catch (Exception e)
                {
                    LogHelper.UILogger.Error("Failed", e);
                    _isScanIncomplete = true;
                }
            }
            // An access error here is logged and marks the scan as incomplete; the rest of the
            // walk goes on.
            DirectoryInfo[] subDirInfos;
            try
            {
                subDirInfos = dir.GetDirectories();
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
                _isScanIncomplete = true;
                subDirInfos = new DirectoryInfo[0];
            }
            if (subDirInfos.Length > 0)
            {
                for (int i = 0; i < subDirInfos.Length; i++)
                {
                    FileInformation addFileInformationOnLocal = new FileInformation()
                    {
                        ChildrenFileInfos = new List<FileInformation>(),
                        FullName = subDirInfos[i].FullName,
                        Directory = parentFileInfo,
                        FileType = FileType.Directory
                    };
                    bool isOk = true;
                    string folderName = System.IO.Path.GetFileName(subDirInfos[i].FullName);
                    // Example at the first level: a folder named .Cache is kept at once, while a
                    // folder named photos is kept only if one of its direct files has an empty
                    // base name and an extension as long as MobileBackupGUIDExample.
                    if (isFirstLevel && !folderName.Equals(CacheFolderName, StringComparison.OrdinalIgnoreCase))
                    {
                        isOk = false;
                        DirectoryInfo innerDir = new DirectoryInfo(addFileInformationOnLocal.FullName);
                        try
                        {
                            FileInfo[] innerFiles = innerDir.GetFiles();
                            foreach (FileInfo file in innerFiles)
                            {
                                string extension = System.IO.Path.GetExtension(file.FullName);
                                if (string.IsNullOrEmpty(System.IO.Path.GetFileNameWithoutExtension(file.FullName)) && (extension.Length == MobileBackupGUIDExample.Length))
                                {
                                    isOk = true;
                                    break;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A folder whose files can't be listed stays rejected, and this catch
                            // does not set _isScanIncomplete.
                            LogHelper.UILogger.Error("Failed", e);
                        }
                    }
                    if (isOk)
                    {
                        if (isFirstLevel)
                        {
                            // Only kept first-level folders are recorded here for removal after a
                            // successful copy.
                            _firstLevelFolderPathsList.Add(addFileInformationOnLocal.FullName);
                        }
                        fileInfoList.Add(addFileInformationOnLocal);
                        // The recursion fills the folder's own child list and returns it, so this
                        // assignment keeps the same list object.
                        addFileInformationOnLocal.ChildrenFileInfos = GetFileDirectoryStructure(addFileInformationOnLocal, addFileInformationOnLocal.ChildrenFileInfos, false);
                    }
                }
            }
            return fileInfoList;
        }

        /// <summary>
        /// Sums file lengths depth-first, passing the running total through the recursion. Example:
        /// a folder holding files of 3 and 5 bytes plus a subfolder with a 2-byte file gives 10.
        /// Lengths are read from disk at call time, not at scan time.
        /// </summary>
        private long GetTotalFileSize(List<FileInformation> fileInfoList, long totalFileSize)
        {
            foreach (FileInformation curFileInfo in fileInfoList)
            {
                if (curFileInfo.FileType == FileType.File)
                {
                    FileInfo fileInfo = new FileInfo(curFileInfo.FullName);
                    totalFileSize += fileInfo.Length;
                }
                else
                {
                    totalFileSize = GetTotalFileSize(curFileInfo.ChildrenFileInfos, totalFileSize);
                }
            }
            return totalFileSize;
        }

        /// <summary>
        /// Copies the entries of fileInfoList into directoryPath, keeping the tree shape. It
        /// returns the byte position reached, which is the sum of the sizes of all files copied so
        /// far across the whole move. It stops before the next entry once a cancel or an error is
        /// set.
        /// </summary>
        private long CopyAllFile(string directoryPath, List<FileInformation> fileInfoList, long filePosition)
        {
            foreach (FileInformation curFileInfo in fileInfoList)
            {
                if (_isCancel || _error != ErrorType.None)
                {
                    break;
                }
                string fileName = System.IO.Path.GetFileName(curFileInfo.FullName);
                string curFilePosition = System.IO.Path.Combine(new string[] { directoryPath, fileName });
                switch (curFileInfo.FileType)
                {
                    case FileType.File:
                        // An existing target file is deleted first. If it is still there, the move
                        // stops with ExistError, and a progress update is posted so that the UI
                        // thread shows the result.
                        if (File.Exists(curFilePosition))
                        {
                            try
                            {
                                File.Delete(curFilePosition);
                            }
                            catch (Exception e)
                            {
                                LogHelper.UILogger.Error("Failed", e);
                            }
                            if (File.Exists(curFilePosition))
                            {
                                _error = ErrorType.ExistError;
                                _owner.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action<FileProcessArgs>(UpdateCopyProgress), new FileProcessArgs { TotalFileSize = this._totalFileSize, FilePosition = filePosition });
                                return filePosition;
                            }
                        }
                        long copyFileSize = CopyFile(curFileInfo.FullName, curFilePosition, filePosition);
                        // The position advances by the full size that CopyFile returns; the
                        // increments inside that method only change its own copy of the value.
                        filePosition += copyFileSize;
                        break;
                    case FileType.Directory:
                        // Folders are created even when they are empty, so the empty folders of
                        // the old tree also appear in NewPath.
                        if (!Directory.Exists(curFilePosition))
                        {
                            Directory.CreateDirectory(curFilePosition);
                        }
                        if (curFileInfo.ChildrenFileInfos.Count > 0)
                        {
                            filePosition = CopyAllFile(curFilePosition, curFileInfo.ChildrenFileInfos, filePosition);
                        }
                        break;
                }
            }
            return filePosition;
        }

        /// <summary>
        /// Entry point of the copy thread. An exception outside the per-file copy becomes
        /// UnknownError, and a final update with the position equal to the total is posted so that
        /// the UI thread shows the failure.
        /// </summary>
        private void CopyFile(object obj)
        {
            try
            {
                CopyAllFile(this.NewPath, obj as List<FileInformation>, 0);
                // Without this update, a tree of only empty folders would never reach 100%,
                // because no chunk updates are posted; 1 * 100 / 1 gives 100, which
                // UpdateCopyProgress treats as done.
                if (this._totalFileSize == 0)
                {
                    // With no bytes to measure, one finished update is sent when the walk is done.
                    this._owner.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action<FileProcessArgs>(UpdateCopyProgress), new FileProcessArgs { TotalFileSize = 1, FilePosition = 1 });
                }
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
                _error = ErrorType.UnknownError;
                this._owner.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action<FileProcessArgs>(UpdateCopyProgress), new FileProcessArgs { TotalFileSize = this._totalFileSize, FilePosition = _totalFileSize });
                this.IsSuccessful = false;
            }
        }

        /// <summary>
        /// 2048 * 1024 = 2,097,152 bytes are read per chunk.
        /// </summary>
        readonly int ReadBytesOnce = 2048 * 1024;
        /// <summary>
        /// Copies one file in chunks and posts a progress update before each read. Example with a 3
        /// MiB file starting at position p: updates go out at p, p + 2 MiB and p + 3 MiB, the last
        /// one before the read that returns 0. It returns the source length even when a cancel ends
        /// the loop early, and 0 after an exception, which also sets CopyError.
        /// </summary>
        long CopyFile(string sourcePath, string destPath, long filePosition)
        {
            try
            {
                FileInfo sourceFileInfo = new FileInfo(sourcePath);
                System.IO.FileStream sourceFileStream = sourceFileInfo.OpenRead();
                System.IO.FileStream destFileStream = File.Create(destPath);
                long size = sourceFileInfo.Length;
                byte[] middler = new byte[ReadBytesOnce];
                int readSize = 0;
                while (true)
                {
                    filePosition += readSize;
                    this._owner.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action<FileProcessArgs>(UpdateCopyProgress), new FileProcessArgs { TotalFileSize = this._totalFileSize, FilePosition = filePosition });
                    readSize = sourceFileStream.Read(middler, 0, ReadBytesOnce);
                    if (readSize == 0)
                    {
                        break;
                    }
                    // On cancel the chunk just read is not written, and the partial target file is
                    // left for the rollback in UpdateCopyProgress.
                    if (_isCancel)
                    {
                        destFileStream.Flush();
                        break;
                    }
                    destFileStream.Write(middler, 0, readSize);
                    destFileStream.Flush();
                    System.Threading.Thread.Sleep(1);
                }
                sourceFileStream.Close();
                destFileStream.Close();
                return size;
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("CopyFile Failed", ex);
                _error = ErrorType.CopyError;
                this._owner.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action<FileProcessArgs>(UpdateCopyProgress), new FileProcessArgs { TotalFileSize = this._totalFileSize, FilePosition = filePosition });
            }
            return 0;
        }

        /// <summary>
        /// Runs on the UI thread through the dispatcher and is the only place that decides the
        /// outcome. With no error, it either handles a cancel (rollback and cancel message) or
        /// turns the position into a percent and finishes at 100. With an error, it sets the
        /// failure message, rolls back only for CopyError, and shows the result.
        /// </summary>
        private void UpdateCopyProgress(FileProcessArgs e)
        {
            try
            {
                if (_error == ErrorType.None)
                {
                    if (_isCancel)
                    {
                        this.IsSuccessful = false;
                        RemoveNewFolderFiles();
                        CopyFileFailMessage = ResourceProvider.LoadString("IDS_MOBILE_MOVEBACKUP_COPYCANCEL");
                        this.DisplayMode = CommonWindow.DisplayMode.DisplayResult;
                    }
                    else if (e.TotalFileSize != 0)
                    {
                        // The division is done in long arithmetic before the value becomes a
                        // double, so it truncates: 999 of 1000 bytes gives 99, and 100 is reached
                        // only when the position equals the total.
                        this.ProgressPercent = e.FilePosition * 100 / e.TotalFileSize;
                        if (this.ProgressPercent == 100)
                        {
                            this.IsSuccessful = true;
                            // The copy counts as successful even if the old folders can't be
                            // removed, or are kept after an incomplete scan; only a warning is
                            // shown then.
                            if (_isScanIncomplete || !RemoveOldFolderFiles())
                            {
                                WarnSuccessfulMessage = ResourceProvider.LoadString("IDS_MOBILE_MOVEBACKUP_OLDFOLDERREMOVE");
                            }
                            this.DisplayMode = CommonWindow.DisplayMode.DisplayResult;
                        }
                    }
                }
                else
                {
                    this.IsSuccessful = false;
                    switch (_error)
                    {
                        case ErrorType.CopyError:
                            RemoveNewFolderFiles();
                            CopyFileFailMessage = ResourceProvider.LoadString("IDS_COPY_SUCCEED_PARTIAL");
                            break;
                        case ErrorType.DestError:
                        case ErrorType.UnknownError:
                            CopyFileFailMessage = ResourceProvider.LoadString("IDS_COPY_SUCCEED_PARTIAL");
                            break;
                        case ErrorType.ExistError:
                            CopyFileFailMessage = ResourceProvider.LoadString("IDS_COPY_SUCCEED_PARTIAL");
                            break;
                    }
                    this.DisplayMode = CommonWindow.DisplayMode.DisplayResult;
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("Failed", ex);
                this.IsSuccessful = false;
                CopyFileFailMessage = ResourceProvider.LoadString("IDS_COPY_SUCCEED_PARTIAL");
                this.DisplayMode = CommonWindow.DisplayMode.DisplayResult;
            }
        }

        /// <summary>
        /// Wraps the scan in a one-item pipeline order; because it is booked with cancelAllOrders
        /// set, CancelAllOrders runs before the new order is queued.
        /// </summary>
        private void StartCalculateSrcAndTargetSize()
        {
            PipelineOrder calculateOrder = new PipelineOrder("CalculateSrcAndTargetSize", null);
            calculateOrder.OrderItems = new System.Collections.ObjectModel.Collection<IOrderItem>();
            calculateOrder.OrderItems.Add(new OrderItem(new Action(CalculateSrcAndTargetSize)));
            calculateOrder.Completed += OnOrderCompleted_CalculateSrcAndTargetSize;
            BookAnOrder(calculateOrder, true);
        }

        /// <summary>
        /// Runs as the order's only item. It resets the incomplete flag and rebuilds the tree, the
        /// byte total and the free space. An exception is logged, and whichever of these were
        /// already updated keep their new values.
        /// </summary>
        private void CalculateSrcAndTargetSize()
        {
            LogHelper.UILogger.InfoFormat("CalculateSrcAndTargetSize Old:{0}, New:{1} ", this.OldPath, _newPath);
            _fileInfoList.Clear();
            _isScanIncomplete = false;
            try
            {
                _fileInfoList = GetFileDirectoryStructure(this.OldPath);
                if (_fileInfoList.Count == 0)
                {
                    _totalFileSize = 0;
                }
                else
                {
                    _totalFileSize = GetTotalFileSize(_fileInfoList, 0);
                }
                _targetFreeSpace = GetFreeSpace(_newPath);
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
            }
        }

        /// <summary>
        /// Clears the busy state, then compares the scan's results: with less free space than bytes
        /// to copy, the not-enough-space message is shown; otherwise the error is cleared. Example:
        /// 0 free bytes, when the target could not be created, against a 0-byte tree passes the
        /// check.
        /// </summary>
        void OnOrderCompleted_CalculateSrcAndTargetSize(object sender, OderCompletedEventArgs e)
        {
            IsBusy = false;
            LogHelper.UILogger.InfoFormat("OnOrderCompleted_CalculateSrcAndTargetSizem _targetFreeSpacem:{0}, _totalFileSize:{1} ", _targetFreeSpace, _totalFileSize);
            if (_targetFreeSpace < _totalFileSize)
            {
                BackupPathErrorMessage = ResourceProvider.LoadString("IDS_MOBILE_MOVEBACKUP_NOT_ENOUGH_SPACE");
                return;
            }
            BackupPathErrorMessage = null;
        }

        private void BookAnOrder(IPipelineOrder order, bool cancelAllOrders)
        {
            if (_orderFactory == null)
            {
                _orderFactory = new OrderProcessingFactory(2, 1);
                _orderFactory.StartOrderProcessing();
            }
            // With cancelAllOrders set, orders already booked are cancelled before the new one is
            // added.
            if (cancelAllOrders)
            {
                _orderFactory.CancelAllOrders(null);
            }
            _orderFactory.BookAnOrder(order);
        }

        /// <summary>
        /// Creates targetPath when it is missing so that its free space can be read. Note that
        /// NewPath is therefore created during the scan, before the user starts the move. Returns 0
        /// if the folder can't be created or the query throws, which makes any non-empty tree fail
        /// the space check.
        /// </summary>
        private long GetFreeSpace(string targetPath)
        {
            long availFreeSpace = 0;
            if (!Directory.Exists(targetPath))
            {
                try
                {
                    Directory.CreateDirectory(targetPath);
                }
                catch (Exception ex)
                {
                    LogHelper.UILogger.Error("Failed", ex);
                }
                if (!Directory.Exists(targetPath))
                {
                    return availFreeSpace;
                }
            }
            try
            {
                availFreeSpace = Utility.GetAvailableFreeSpace(targetPath);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("Failed", ex);
            }
            LogHelper.UILogger.InfoFormat("GetFreeSpace:{0}, Space:{1}", targetPath, availFreeSpace);
            return availFreeSpace;
        }

    }
}
