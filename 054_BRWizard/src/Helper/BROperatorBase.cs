/*
 * Shared base for the backup and restore operators. GetTotalSize fills the copy list by joining
 * the library's File, Folder and Drive tables, and it sums the media and user-data sizes. Derived
 * operators copy through CopyFile and CopyUserData, which add to one running total that drives
 * Progress. Pause, Resume and Cancel all act on one ManualResetEvent that the copy loop waits on
 * before each file. Reset must run before a new run starts, and Failed or DoCancel end a run by
 * deleting the folders recorded in newFolderPaths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

namespace BRWizard.Helper
{
    /// <summary>
    /// What backup and restore share: the list of library files to copy and their sizes, copying
    /// files and the user data with progress, pause and cancel, and the error state of a run.
    /// </summary>
    public abstract class BROperatorBase : NotifyPropertyChangedImplementation
    {
        /// <summary>
        /// The library configuration key of the id of the last backup.
        /// </summary>
        protected const string BackupIdConfigKey = "BackupAndRestore.BackupId";

        /// <summary>
        /// The per-user folder of the company (holds the media library) below the user data root.
        /// </summary>
        protected string EllemexFolder
        {
            get { return "Ellemex"; }
        }

        /// <summary>
        /// The per-user folder of the applications' settings (user.config) below the user data root.
        /// </summary>
        protected const string EllemexAGFolder = "Ellemex_AG";

        /// <summary>
        /// The part of the name of the MediaHome settings folders.
        /// </summary>
        protected const string MediaHome = "MediaHome";

        /// <summary>
        /// 4 GiB minus one byte, which is 4294967295 bytes, is the largest file FAT32 can hold.
        /// CopyFile refuses anything bigger while isFAT32Drive is set.
        /// </summary>
        private const long Fat32MaxFileSize = 4L * 1024 * 1024 * 1024 - 1;

        /// <summary>
        /// GetTotalSize replaces this list rather than clearing it, so a reference taken earlier
        /// keeps the old entries.
        /// </summary>
        protected List<CopyFileInfo> copyfiles = new List<CopyFileInfo>();
        /// <summary>
        /// Folders created during a run. RemoveNewFolders deletes them on failure or cancel, then
        /// empties the list.
        /// </summary>
        protected List<string> newFolderPaths = new List<string>();
        protected string backupPath = string.Empty;
        protected string backupUserDataPath = string.Empty;
        protected string targetUserDataPath = string.Empty;
        protected bool isIncludeContents;
        protected bool isFAT32Drive;

        /// <summary>
        /// Changed only through Interlocked, so concurrent additions and the reset to zero are
        /// never lost or torn.
        /// </summary>
        private long copiedSize;
        private string currentCopyFolderName;

        protected BROperatorBase()
        {
            // Created in the signalled state so that copying does not block before anyone calls
            // Pause.
            CancelEvent = new ManualResetEvent(true);
            Error = new BackupErrorInfo();
            SuccessfulFiles = new List<CopyFileInfo>();
            BackupDriveKeys = new List<string>();
            CanCancel = true;
        }

        /// <summary>
        /// The folder on the backup drive that holds the backup.
        /// </summary>
        public string BackupFolder
        {
            get { return "Ellemex MediaHome Library Copy"; }
        }

        /// <summary>
        /// The folder in the backup that holds the user data.
        /// </summary>
        public string UserDataFolder
        {
            get { return "User Data"; }
        }

        public string BackupDrive { get; set; }

        public List<string> BackupDriveKeys { get; set; }

        public bool IsIncludeContents
        {
            get { return isIncludeContents; }
        }

        public bool IsLocalLibraryReady
        {
            get { return MediaLibraries.LocalLibrary != null && MediaLibraries.LocalLibrary.IsLibraryAvailable; }
        }

        /// <summary>
        /// Set while the run may go on; reset while it is paused.
        /// </summary>
        public ManualResetEvent CancelEvent { get; private set; }

        public bool IsCanceled { get; private set; }

        public bool CanCancel { get; set; }

        public bool IsSucceeded { get; set; }

        public bool IsFinished { get; set; }

        public BackupErrorInfo Error { get; private set; }

        public List<CopyFileInfo> SuccessfulFiles { get; private set; }

        public long TotalSize { get; protected set; }

        public long UserDataSize { get; protected set; }

        public long CopiedSize
        {
            get { return copiedSize; }
        }

        /// <summary>
        /// The share of TotalSize copied so far, 0 to 100.
        /// </summary>
        public int Progress
        {
            // Integer division truncates, so 250 of 1000 bytes gives 25. A zero or negative total
            // gives 0 instead of dividing by zero, and any overshoot is capped at 100.
            get { return TotalSize <= 0 ? 0 : (int)Math.Min(100, CopiedSize * 100 / TotalSize); }
        }

        public string CurrentCopyFolderName
        {
            get
            {
                return currentCopyFolderName;
            }
            set
            {
                currentCopyFolderName = value;
                ReportPropertyChanged("CurrentCopyFolderName");
            }
        }

        public abstract long GetMediaFilesSize();

        public abstract bool CopyMediaFiles();

        /// <summary>
        /// The drive letter of a path, e.g. "E" for E:\Backup.
        /// </summary>
        public static string GetDriveLetter(string path)
        {
            // Returns the first character as it stands, without checking that it is a letter. A
            // null or empty path gives an empty string.
            return string.IsNullOrEmpty(path) ? string.Empty : path.Substring(0, 1);
        }

        public void Pause()
        {
            // Unsignalling the event makes the WaitOne in CopyDirectory block until Resume or
            // Cancel sets it again.
            CancelEvent.Reset();
        }

        public void Resume()
        {
            CancelEvent.Set();
        }

        public void Cancel()
        {
            // The flag is set before the event is signalled. A loop woken from a pause therefore
            // sees IsCanceled and stops instead of copying one more file.
            IsCanceled = true;
            CancelEvent.Set();
        }

        /// <summary>
        /// Reads the files of the library into the copy list and works out the sizes of the media
        /// and of the user data folder.
        /// </summary>
        protected void GetTotalSize(LibraryAdapter library, string userDataPath)
        {
            copyfiles = new List<CopyFileInfo>();
            if (library != null)
            {
                library.Invoke(medialibrary =>
                {
                    // The first ToList runs both inner joins as one query, and the mapping to
                    // CopyFileInfo then happens on the loaded rows, where GetFileType is called.
                    // Files whose folder or drive row is missing are dropped by the inner joins.
                    // OriginalFilePath is DriveName and FolderName concatenated with no separator
                    // inserted.
                    copyfiles = medialibrary.Entities.File
                        .Join(medialibrary.Entities.Folder, file => file.FKFolder, folder => folder.PKFolder, (file, folder) => new { file, folder })
                        .Join(medialibrary.Entities.Drive, m => m.folder.FKDrive, drive => drive.PKDrive, (m, drive) => new { m.file, m.folder, drive })
                        .ToList()
                        .Select(m => new CopyFileInfo
                        {
                            PKFile = m.file.PKFile,
                            FKFolder = m.folder.PKFolder,
                            DriveName = m.drive.DriveName,
                            FolderName = m.folder.FolderName,
                            FileName = m.file.FileName,
                            FileExtension = m.file.Extension,
                            FileSize = m.file.FileSize,
                            FileType = GetFileType(m.file.MediaKind),
                            OriginalFilePath = m.drive.DriveName + m.folder.FolderName,
                        })
                        .ToList();
                }, DispatcherPriority.Normal);
            }

            UserDataSize = GetDirectorySize(userDataPath);
            // The derived operator supplies the media part of the total, while the user data
            // folder is counted in full. Both sizes are then announced together.
            TotalSize = GetMediaFilesSize() + UserDataSize;
            ReportPropertyChanged("TotalSize", "UserDataSize");
        }

        /// <summary>
        /// Clears the state of the last run; the copy list and the sizes stay.
        /// </summary>
        protected void Reset()
        {
            // Clears the flags, errors and successful files of the previous run and zeroes
            // copiedSize atomically. Setting CancelEvent ensures a run that was left paused does
            // not block the next one. Progress is reported so bound views drop back to 0.
            IsCanceled = false;
            IsFinished = false;
            IsSucceeded = false;
            CanCancel = true;
            Error = new BackupErrorInfo();
            SuccessfulFiles.Clear();
            Interlocked.Exchange(ref copiedSize, 0);
            CancelEvent.Set();
            ReportPropertyChanged("IsFinished", "CanCancel", "Progress");
        }

        /// <summary>
        /// Virtual, so a derived operator can add its own cleanup. IsFinished is reported last, so
        /// a listener such as MainViewModel already sees IsSucceeded as false when it reacts.
        /// </summary>
        protected virtual void Failed()
        {
            RemoveNewFolders();
            IsSucceeded = false;
            IsFinished = true;
            ReportPropertyChanged("IsFinished");
        }

        /// <summary>
        /// Ends the run exactly as Failed does, but is not overridable and also writes a line to
        /// the log.
        /// </summary>
        protected void DoCancel()
        {
            BackupTrace.Instance.TraceInformation("Canceled.");
            RemoveNewFolders();
            IsSucceeded = false;
            IsFinished = true;
            ReportPropertyChanged("IsFinished");
        }

        /// <summary>
        /// Free space must be strictly greater than size. A relative path is first resolved against
        /// the current directory; for a drive that is not ready, DriveInfo throws.
        /// </summary>
        protected static bool CheckDiskSpace(string path, long size)
        {
            var root = Path.GetPathRoot(Path.GetFullPath(path));
            return new DriveInfo(root).AvailableFreeSpace > size;
        }

        /// <summary>
        /// Copies one file; a failure is recorded in Error.FailedFiles.
        /// </summary>
        protected bool CopyFile(string source, string target)
        {
            try
            {
                // The size is read before copying so the FAT32 limit can be checked and the same
                // figure added to the progress total. Errors from a missing or unreadable source
                // land in the catch and count as a failed file.
                var size = new FileInfo(source).Length;
                if (isFAT32Drive && size > Fat32MaxFileSize)
                {
                    throw new IOException("The file is too large for the FAT32 file system: " + source);
                }

                // Passing true overwrites an existing target. CopyDirectory clears a read-only
                // attribute on the target first, because File.Copy cannot overwrite a read-only
                // file.
                System.IO.File.Copy(source, target, true);
                // Only successful copies add to CopiedSize, so any failed file leaves Progress
                // below 100.
                AddCopiedSize(size);
                return true;
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
                BackupTrace.Instance.TraceInformation("Copy " + source + " failed: " + e.Message);
                Error.FailedFiles.Add(new FailedFiles { IsFile = true, FilePath = source, ErrorMessage = e.Message });
                return false;
            }
        }

        /// <summary>
        /// Copies the user data (the company folder with the media library and the settings folder)
        /// from one user data root to another.
        /// </summary>
        protected bool CopyUserData(string sourceFolder, string targetFolder)
        {
            BackupTrace.Instance.TraceInformation("Copy user data from " + sourceFolder + " to " + targetFolder);
            CurrentCopyFolderName = UserDataFolder;
            try
            {
                // A folder missing from the source is skipped rather than treated as an error. The
                // first folder that fails or is canceled stops the whole copy.
                foreach (var name in new[] { EllemexFolder, EllemexAGFolder })
                {
                    var source = Path.Combine(sourceFolder, name);
                    if (Directory.Exists(source) && !CopyDirectory(new DirectoryInfo(source), Path.Combine(targetFolder, name)))
                    {
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
                BackupTrace.Instance.TraceInformation(e.Message);
                // Security and access exceptions are reported as AccessDenied, and everything else
                // as General. File failures inside CopyDirectory set General themselves and return
                // false without reaching this catch.
                Error.ErrorType = e is System.Security.SecurityException || e is UnauthorizedAccessException ? BackupError.AccessDenied : BackupError.General;
                Error.Message = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes everything inside a folder.
        /// </summary>
        protected static void CleanUp(DirectoryInfo directory)
        {
            // Attributes are reset to Normal so read-only files can be deleted. Only the contents
            // go; the folder passed in stays.
            foreach (var file in directory.GetFiles())
            {
                file.Attributes = FileAttributes.Normal;
                file.Delete();
            }

            // Recursing first empties each subfolder, because DirectoryInfo.Delete without
            // recursion fails on a folder that is not empty.
            foreach (var subDirectory in directory.GetDirectories())
            {
                CleanUp(subDirectory);
                subDirectory.Delete();
            }
        }

        /// <summary>
        /// Whether a drive is a disk on the USB bus.
        /// </summary>
        protected static bool IsUSBHardDisk(string drive)
        {
            // For example, "E:\Backup" becomes "E:", the form that Win32_LogicalDisk reports in
            // DeviceID.
            var driveName = GetDriveLetter(drive) + ":";
            try
            {
                // WMI walks each USB disk to its partitions and each partition to its logical
                // disks. Any WMI failure is logged and the drive is treated as not USB.
                using (var disks = new ManagementObjectSearcher("SELECT DeviceID FROM Win32_DiskDrive WHERE InterfaceType='USB'"))
                {
                    foreach (ManagementObject disk in disks.Get())
                    {
                        foreach (ManagementObject partition in disk.GetRelated("Win32_DiskPartition"))
                        {
                            foreach (ManagementObject logicalDisk in partition.GetRelated("Win32_LogicalDisk"))
                            {
                                if (string.Equals((string)logicalDisk["DeviceID"], driveName, StringComparison.OrdinalIgnoreCase))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                BackupTrace.Instance.TraceInformation(e.Message);
            }

            return false;
        }

        private bool CopyDirectory(DirectoryInfo source, string target)
        {
            if (!Directory.Exists(target))
            {
                Directory.CreateDirectory(target);
            }

            foreach (var file in source.GetFiles())
            {
                // Blocks while the run is paused. After Cancel the event is set, so the wait
                // returns and IsCanceled ends the walk before the next file.
                CancelEvent.WaitOne();
                if (IsCanceled)
                {
                    return false;
                }

                var targetFile = Path.Combine(target, file.Name);
                // An existing read-only target would make the overwriting File.Copy fail, so its
                // attributes are cleared first.
                if (System.IO.File.Exists(targetFile))
                {
                    System.IO.File.SetAttributes(targetFile, FileAttributes.Normal);
                }

                if (!CopyFile(file.FullName, targetFile))
                {
                    Error.ErrorType = BackupError.General;
                    // CopyFile has just appended this file's failure, so Last() is that entry.
                    Error.Message = Error.FailedFiles.Last().ErrorMessage;
                    return false;
                }
            }

            // Subfolders are handled after the files of the current folder, depth first. A cancel
            // or failure anywhere below returns false up the whole chain.
            foreach (var directory in source.GetDirectories())
            {
                if (!CopyDirectory(directory, Path.Combine(target, directory.Name)))
                {
                    return false;
                }
            }

            return true;
        }

        private void AddCopiedSize(long size)
        {
            Interlocked.Add(ref copiedSize, size);
            // Every copied file raises both notifications. MainViewModel relays them to its own
            // Progress and CurrentCopyFolderName.
            ReportPropertyChanged("CopiedSize", "Progress");
        }

        private void RemoveNewFolders()
        {
            // Longest paths go first so nested folders are handled before their parents. Exists
            // skips a folder already removed with its parent. A delete error is logged and the
            // remaining folders are still attempted.
            foreach (var folder in newFolderPaths.OrderByDescending(path => path.Length))
            {
                try
                {
                    if (Directory.Exists(folder))
                    {
                        Directory.Delete(folder, true);
                    }
                }
                catch (Exception e)
                {
                    BackupTrace.Instance.TraceInformation(e.Message);
                }
            }

            newFolderPaths.Clear();
        }

        private static long GetDirectorySize(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return 0;
            }

            // Counts every file at every depth, including hidden ones. A null, empty or missing
            // path counts as zero.
            return new DirectoryInfo(path).EnumerateFiles("*", SearchOption.AllDirectories).Sum(file => file.Length);
        }

        private static string GetFileType(MediaKind mediaKind)
        {
            // The checks run in order, so a kind carrying both the Image and Audio bits counts as
            // PICTURE. A kind with none of the checked bits gives an empty string.
            if ((mediaKind & MediaKind.Image) != 0)
            {
                return "PICTURE";
            }

            if ((mediaKind & MediaKind.Audio) != 0)
            {
                return "MUSIC";
            }

            if ((mediaKind & (MediaKind.Video | MediaKind.Movie | MediaKind.TVShow)) != 0)
            {
                return "VIDEO";
            }

            return string.Empty;
        }
    }
}
