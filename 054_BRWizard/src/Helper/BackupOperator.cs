/*
 * Backs up a local media library to a chosen drive, first measuring it and then copying it on a
 * worker thread. The size methods sort the bytes of the base class's copyfiles into five media
 * kinds. HasOfflineDrive checks for disconnected fixed drives and tags USB disks with id files.
 * CheckBackupFolderExist maps each indexed watch folder to a target folder under the backup
 * folder, and for incremental backups it first loads the previous backup's settings. StartBackup
 * queues DoBackup, which checks disk space, runs CopyMediaFiles and CopyUserData, and then Save
 * marks the copied files in the library and writes a BackupSettings record. Library queries run
 * inside MediaLibraries.LocalLibrary.Invoke, and their results are copied into locals that are
 * processed after the call returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Ellemex.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.DataAccess;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Elnolin.Sdk.Helper;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SecurityHelper;

namespace BRWizard.Helper
{
    /// <summary>
    /// Backup side of the wizard, built on BROperatorBase, which supplies copyfiles, CancelEvent,
    /// Error, SuccessfulFiles, newFolderPaths, backupPath, backupUserDataPath and the copy helpers
    /// used below.
    /// </summary>
    public class BackupOperator : BROperatorBase
    {
        /// <summary>
        /// Backing field for Instance, created the first time Instance is read; because the
        /// constructor is public, separate instances can still be made with new.
        /// </summary>
        private static BackupOperator backupOperator;
        public static BackupOperator Instance
        {
            get
            {
                if (backupOperator == null)
                {
                    backupOperator = new BackupOperator();
                }
                return backupOperator;
            }
        }

        const int FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS = 0x00400000;
        /// <summary>
        /// Comma-separated "id/driveName" pairs for USB disks, built by HasOfflineDrive and written
        /// to settings.DriveIds in Save.
        /// </summary>
        private string driveIds = string.Empty;

        /// <summary>
        /// Watch folders planned for this backup, each pairing an original FullPath with its
        /// NewFullPath on the backup drive. CheckBackupFolderExist rebuilds this list, and
        /// CopyMediaFiles, CreateWatchFolders and both renaming helpers read it.
        /// </summary>
        private List<FolderConfigurationInfo> backupWatchFolders = new List<FolderConfigurationInfo>();
        /// <summary>
        /// Folders by PKFolder together with their folder name inside the backup; seeded from the
        /// previous backup during incremental runs and extended while copying.
        /// </summary>
        private List<FolderInfo> backupFolders = new List<FolderInfo>();
        /// <summary>
        /// PKFile mapped to a backup file name, kept for files whose name in the backup differs
        /// from FileName; seeded from the previous backup in GetLastBackupInformation.
        /// </summary>
        private Dictionary<long, string> backupFiles = new Dictionary<long, string>();

        /// <summary>
        /// Watch folder mappings returned for the previous backup; CheckBackupFolderExist reuses a
        /// mapping when its NewFullPath still exists.
        /// </summary>
        private List<FolderConfigurationInfo> backedUpWatchFolders = new List<FolderConfigurationInfo>();

        public BackupOperator()
        {

        }

        /// <summary>
        /// True selects a full backup; false makes CheckBackupFolderExist, DoBackup and Save reuse
        /// and extend the previous backup instead.
        /// </summary>
        public bool IsFullBackup { get; set; }

        /// <summary>
        /// Byte totals per media kind, written by GetMediaFilesSize and added up by DoBackup when
        /// contents are included.
        /// </summary>
        public long ImageSize { get; set; }
        public long VideoSize { get; set; }
        public long MusicSize { get; set; }
        public long MovieSize { get; set; }
        public long TVShowSize { get; set; }

        /// <summary>
        /// Count of entries in the base copyfiles list, the candidates for copying.
        /// </summary>
        public long CopyFileCount
        {
            get
            {
                return copyfiles.Count;
            }
        }
        /// <summary>
        /// Returns the live list, so callers see the entries CheckBackupFolderExist adds later.
        /// </summary>
        public IEnumerable<FolderConfigurationInfo> BackupWatchFolders
        {
            get
            {
                return backupWatchFolders;
            }
        }
        public IEnumerable<FolderInfo> BackupFolders
        {
            get
            {
                return backupFolders;
            }
        }
        /// <summary>
        /// Returns the same dictionary instance that CopyMediaFiles and GetLastBackupInformation
        /// modify.
        /// </summary>
        public Dictionary<long, string> BackupFiles
        {
            get
            {
                return backupFiles;
            }
        }


        /// <summary>
        /// Get media backup data size.
        /// </summary>
        public bool GetBackupDataSize(bool isFullBackup)
        {
            // The mode is stored before anything else so that later steps (CheckBackupFolderExist,
            // DoBackup, Save) see the chosen mode; the method returns true whenever GetTotalSize
            // does not throw.
            IsFullBackup = isFullBackup;
            GetTotalSize(MediaLibraries.LocalLibrary, DefaultSettings.BaseDirectoryForAppData);
            return true;
        }

        /// <summary>
        /// Splits the bytes of copyfiles into five kinds and returns their sum. Movie and TV show
        /// membership is decided by folder, not by FileType, and every other file is classified by
        /// its upper-cased FileType.
        /// </summary>
        public override long GetMediaFilesSize()
        {
            List<CopyFileInfo> movieFiles = new List<CopyFileInfo>();
            List<CopyFileInfo> tvShowFiles = new List<CopyFileInfo>();
            // The queries run on the library's dispatcher and only lists are carried out, so the
            // summing below works without the library.
            MediaLibraries.LocalLibrary.Invoke(medialibrary =>
            {
                // Watch folders are picked by their scanned media kinds, so a folder scanned for
                // both "video/movie" and "video/tvshow" ends up in both lists.
                var movieWatchFolders = medialibrary.IndexedFolders.Where(folder => folder.ScannedMediaKindsStrings.Contains("video/movie")).Select(folder => folder.FolderPath);
                var tvShowWatchFolders = medialibrary.IndexedFolders.Where(folder => folder.ScannedMediaKindsStrings.Contains("video/tvshow")).Select(folder => folder.FolderPath);
                // Each Folder row is matched by concatenating its drive name and folder name and
                // testing a case-insensitive prefix. For example, "D:" + "\Films\2020\" starts
                // with watch folder "D:\Films", so that folder counts as a movie folder. First
                // throws if no Drive row has the folder's FKDrive.
                var movieFolders = medialibrary.Entities.Folder.Select(folder => new { folder = folder, DriveName = medialibrary.Entities.Drive.First(d => d.PKDrive == folder.FKDrive).DriveName }).Where(folder => movieWatchFolders.Any(watchFolder => (folder.DriveName + folder.folder.FolderName).StartsWith(watchFolder, StringComparison.OrdinalIgnoreCase))).ToList();
                var tvShowFolders = medialibrary.Entities.Folder.Select(folder => new { folder = folder, DriveName = medialibrary.Entities.Drive.First(d => d.PKDrive == folder.FKDrive).DriveName }).Where(folder => tvShowWatchFolders.Any(watchFolder => (folder.DriveName + folder.folder.FolderName).StartsWith(watchFolder, StringComparison.OrdinalIgnoreCase))).ToList();

                // Files are assigned by FKFolder, so a file in a folder matched by both a movie
                // and a TV watch folder is counted in both totals.
                movieFiles = copyfiles.Where(item => movieFolders.Any(folder => folder.folder.PKFolder == item.FKFolder)).ToList();
                tvShowFiles = copyfiles.Where(item => tvShowFolders.Any(folder => folder.folder.PKFolder == item.FKFolder)).ToList();

            }, System.Windows.Threading.DispatcherPriority.Normal);

            // First calculate movie and tv show file size.
            MovieSize = TVShowSize = MusicSize = VideoSize = ImageSize = 0;
            // Movie and TV bytes are summed from the folder-based lists, whatever the files'
            // FileType.
            foreach (CopyFileInfo file in movieFiles)
            {
                MovieSize += file.FileSize;
            }
            foreach (CopyFileInfo file in tvShowFiles)
            {
                TVShowSize += file.FileSize;
            }

            // Null entries are skipped here, and FileType values other than the three tested add
            // nothing in this loop.
            foreach (CopyFileInfo file in copyfiles)
            {
                if (file != null)
                {
                    string fileType = file.FileType.ToUpperInvariant();
                    if (fileType == "PICTURE")
                    {
                        ImageSize += file.FileSize;
                    }
                    else if (fileType == "VIDEO")
                    {
                        // VIDEO files already counted as movie or TV show are excluded, so that
                        // each of their bytes lands in just one of the video totals.
                        if (!movieFiles.Contains(file) && !tvShowFiles.Contains(file))
                        {
                            VideoSize += file.FileSize;
                        }
                    }
                    else if (fileType == "MUSIC")
                    {
                        MusicSize += file.FileSize;
                    }
                }
            }
            // The same sum DoBackup rebuilds from the properties when contents are included.
            return ImageSize + VideoSize + MusicSize + MovieSize + TVShowSize;
        }

        /// <summary>
        /// Check has offline drive or not.
        /// </summary>
        public bool HasOfflineDrive()
        {
            // Returns true when a disconnected drive that still has folders in the library reports
            // "drv_fixed" as its drive type. Only when it returns false does the method go on to
            // tag each USB disk and rebuild driveIds.
            bool hasOfflineDrive = false;
            var drives = new List<string>();
            MediaLibraries.LocalLibrary.Invoke(medialibrary =>
            {
                // Names are deduplicated so each drive is tagged once; they are copied out for the
                // file work done after Invoke returns.
                drives = medialibrary.Entities.Drive.Select(drive => drive.DriveName).Distinct().ToList();
                var offlineDrives = medialibrary.Entities.Drive.Where(drive => !drive.IsConnected).ToList();
                var folders = medialibrary.Entities.Folder;
                // Offline drives with no folders in the library are ignored, as they hold nothing
                // to back up.
                offlineDrives = offlineDrives.Where(drive => folders.Any(folder => folder.FKDrive == drive.PKDrive)).ToList();
                if (offlineDrives.IsNullOrEmpty())
                {
                    hasOfflineDrive = false;
                }
                else
                {
                    foreach (Drive drive in offlineDrives)
                    {
                        if (drive.Volume.GetPropertyValue("NMDS.Vid.DriveType") == "drv_fixed")
                        {
                            hasOfflineDrive = true;
                            break;
                        }
                    }
                }
            }, System.Windows.Threading.DispatcherPriority.Normal);

            if (!hasOfflineDrive)
            {
                try
                {
                    // Cleared before the loop so repeated calls do not append duplicates; when an
                    // offline fixed drive is found, driveIds keeps its earlier value.
                    driveIds = string.Empty;
                    foreach (string drive in drives)
                    {
                        string uniqueId = string.Empty;
                        // Each USB disk gets an id file named "nmdsdcid" at its root, so it can be
                        // recognised again in later runs.
                        if (IsUSBHardDisk(drive))
                        {
                            if (System.IO.File.Exists(drive + "\\nmdsdcid"))
                            {
                                StreamReader sr = System.IO.File.OpenText(drive + "\\nmdsdcid");
                                // Only the first line is read, with NUL characters removed.
                                uniqueId = sr.ReadLine().Replace("\0", "");
                                sr.Close();
                            }
                            else
                            {
                                // With no id file present, a new GUID is written so later runs
                                // read the same id back.
                                StreamWriter sw = new StreamWriter(new FileStream(drive + "\\nmdsdcid", FileMode.Create, FileAccess.Write));
                                uniqueId = Guid.NewGuid().ToString();
                                sw.WriteLine(uniqueId);
                                sw.Close();
                            }

                            // Builds the list as, for example, "<idE>/<nameE>,<idF>/<nameF>" for
                            // two USB disks, with no leading comma.
                            if (driveIds == string.Empty)
                            {
                                driveIds = uniqueId + "/" + drive;
                            }
                            else
                            {
                                driveIds += "," + uniqueId + "/" + drive;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any I/O error ends the loop with driveIds only partly built; it is traced,
                    // and the return value is not affected.
                    MHStackTrace.Instance.Trace(e);
                    BackupTrace.Instance.TraceInformation(e.Message);
                }
            }

            return hasOfflineDrive;
        }

        /// <summary>
        /// Start backup.
        /// </summary>
        public bool StartBackup(string driver, bool isIncludeContents)
        {
            // Returns false without queuing work when the drive name is empty, the drive is not
            // ready, or the library is not ready. Otherwise the work is queued and the method
            // returns true right away, and the outcome comes later through IsFinished, IsSucceeded
            // or Failed.
            if (driver.IsNullOrEmpty())
                return false;
            // BackupDrive is set before the readiness checks, so it keeps the new value even when
            // the method returns false.
            BackupDrive = driver;
            DriveInfo driveinfo = new DriveInfo(BackupDrive);
            if (!driveinfo.IsReady)
                return false;
            // The FAT32 flag is set from the drive format once the drive is known to be ready.
            if (driveinfo != null && driveinfo.DriveFormat == "FAT32")
            {
                isFAT32Drive = true;
            }
            else
            {
                isFAT32Drive = false;
            }

            BackupTrace.Instance.TraceInformation("Backup started");
            if (!IsLocalLibraryReady)
                return false;

            // Base state is reset, then the content choice is stored; DoBackup reads it on the
            // worker thread.
            this.Reset();
            this.isIncludeContents = isIncludeContents;

            // All copying runs off the caller's thread; DoBackup reports its progress through
            // properties and Failed.
            SimpleTaskThreadPool.QueueUserWorkItem(DoBackup);
            return true;
        }

        /// <summary>
        /// Worker body: checks space, creates the backup folder, copies media when requested,
        /// copies user data, then saves. Each failure path calls DoCancel or Failed and returns
        /// before IsSucceeded is set.
        /// </summary>
        private void DoBackup()
        {
            // WaitOne blocks until CancelEvent is signalled; every such wait in this class is
            // followed by an IsCanceled check, so a cancel requested while waiting ends the run.
            CancelEvent.WaitOne();
            if (IsCanceled)
            {
                DoCancel();
                return;
            }

            try
            {
                if (isIncludeContents)
                {
                    // UserDataSize is counted in both modes, and media sizes only when contents
                    // are included. These properties must already be filled, for example by
                    // GetMediaFilesSize.
                    TotalSize = this.ImageSize + this.MusicSize + this.VideoSize + this.MovieSize + this.TVShowSize + this.UserDataSize;
                }
                else
                {
                    TotalSize = this.UserDataSize;
                }

                BackupTrace.Instance.TraceInformation("Total Size: " + TotalSize);

                string drive = this.BackupDrive;
                // Space is checked before any folder is created, so a run that lacks space leaves
                // nothing on the drive.
                if (!CheckDiskSpace(drive, this.TotalSize))
                {
                    BackupTrace.Instance.TraceInformation("No enough space.");
                    Error.ErrorType = BackupError.NotEnoughSpace;
                    Failed();
                    return;
                }
                // Without the trailing separator, Path.Combine("E:", name) gives the
                // drive-relative "E:name" instead of "E:\name".
                if (!drive.EndsWith(@"\", StringComparison.OrdinalIgnoreCase))
                {
                    drive += @"\";
                }

                backupPath = Path.Combine(drive, this.BackupFolder);
                if (!Directory.Exists(backupPath))
                {
                    Directory.CreateDirectory(backupPath);
                    // Folders created by this run are recorded in newFolderPaths.
                    this.newFolderPaths.Add(backupPath);
                    BackupTrace.Instance.TraceInformation("Create Backup folder: " + backupPath);
                }
                if (Directory.Exists(backupPath))
                {
                    if (isIncludeContents)
                    {
                        // Media copying needs backupWatchFolders, which CheckBackupFolderExist
                        // must have filled beforehand. With an empty list, CopyMediaFiles succeeds
                        // without copying anything.
                        if (!CopyMediaFiles())
                        {
                            if (IsCanceled)
                            {
                                DoCancel();
                            }
                            else
                            {
                                Failed();
                            }
                            return;
                        }
                    }
                    // Cancel is turned off before the user data copy, and the change is raised so
                    // bound views update.
                    this.CanCancel = false;
                    this.ReportPropertyChanged("CanCancel");

                    string appDataFolder = DefaultSettings.BaseDirectoryForAppData;
                    // The parent folder of the app data base directory is copied.
                    appDataFolder = Path.GetDirectoryName(appDataFolder);
                    // A full backup picks a user data folder name that no planned watch folder
                    // uses. An incremental backup reuses backupUserDataPath from
                    // GetLastBackupInformation, then the name stored in the previous settings,
                    // then the default UserDataFolder.
                    if (IsFullBackup)
                    {
                        string userDataTargetFolder = GetUserDataTargetFolderName(Path.Combine(backupPath, this.UserDataFolder), 0);
                        backupUserDataPath = userDataTargetFolder;
                    }
                    else if (backupUserDataPath.IsNullOrEmpty())
                    {
                        BackupSettings oldBackupSettings = new BackupSettings(backupPath);
                        if (oldBackupSettings.UserDataFolder.IsNullOrEmpty())
                        {
                            backupUserDataPath = Path.Combine(backupPath, this.UserDataFolder);
                        }
                        else
                        {
                            backupUserDataPath = Path.Combine(backupPath, oldBackupSettings.UserDataFolder);
                        }
                    }
                    this.targetUserDataPath = backupUserDataPath;
                    // Copies the parent of the app data directory into the chosen target; a false
                    // result is treated as a cancel or a failure, depending on IsCanceled.
                    if (!CopyUserData(appDataFolder, targetUserDataPath))
                    {
                        if (IsCanceled)
                        {
                            DoCancel();
                        }
                        else
                        {
                            BackupTrace.Instance.TraceInformation("copy User Data failed.");
                            Failed();
                        }
                        return;
                    }
                }

                // Save runs only after all copies have succeeded, so the library flags and the
                // settings file describe a finished backup.
                Save();
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
                BackupTrace.Instance.TraceInformation(e.Message);
                // Security and unauthorized access errors become AccessDenied, and everything else
                // becomes General; the message is kept for display.
                if (e is System.Security.SecurityException || e is System.UnauthorizedAccessException)
                {
                    Error.ErrorType = BackupError.AccessDenied;
                }
                else
                {
                    Error.ErrorType = BackupError.General;
                }
                Error.Message = e.Message;
                Failed();
                return;
            }
            // Reached only when no step returned early, so these flags mark a complete run.
            IsSucceeded = true;
            IsFinished = true;
            this.ReportPropertyChanged("IsFinished");
            BackupTrace.Instance.TraceInformation("Backup Finished");
        }

        /// <summary>
        /// Records the finished backup in the library and in BackupSettings under one new backup
        /// id, which is also passed to BackupChanges, so the library, the change backup and the
        /// settings file share that id.
        /// </summary>
        private void Save()
        {
            var drives = new List<Drive>();
            var backupId = Guid.NewGuid();
            MediaLibraries.LocalLibrary.Invoke(medialibrary =>
            {
                // Deferred query over SuccessfulFiles, run again by each Where below against the
                // same keys.
                var fileKeys = SuccessfulFiles.Select(file => file.PKFile);
                foreach (Ellemex.Framework.MediaLibrary.File file in medialibrary.Entities.File.Where(file => fileKeys.Contains(file.PKFile)))
                {
                    file.IsFileBackedUp = true;
                }
                // A full backup clears the flag on every file not copied this time; an incremental
                // backup leaves earlier flags in place.
                if (this.IsFullBackup)
                {
                    foreach (Ellemex.Framework.MediaLibrary.File file in medialibrary.Entities.File.Where(file => !fileKeys.Contains(file.PKFile)))
                    {
                        file.IsFileBackedUp = false;
                    }
                }

                // The backup id setting is updated when the key exists and added otherwise, so at
                // most one entry is created here.
                Configuration preferenceBackupIdConfig = medialibrary.Entities.Configuration.Where(item => item.Key == BackupIdConfigKey).FirstOrDefault();
                if (preferenceBackupIdConfig != null)
                {
                    preferenceBackupIdConfig.Value = backupId.ToString();
                }
                else
                {
                    preferenceBackupIdConfig = Configuration.CreateConfiguration(BackupIdConfigKey, backupId.ToString());
                    medialibrary.Entities.AddToConfiguration(preferenceBackupIdConfig);
                }

                medialibrary.Save(true);

                // Drive rows are copied out for the key list built after Invoke returns.
                drives = medialibrary.Entities.Drive.Select(drive => drive).ToList();
            }, System.Windows.Threading.DispatcherPriority.Normal);

            MediaLibraryOperator.Instance.BackupChanges(Path.Combine(backupUserDataPath, this.EllemexFolder), backupId.ToString(), this, isIncludeContents);

            // Keeps previously recorded drive keys whose drives still exist, then adds each
            // connected drive not yet listed. For example, previous "3\7" with drive 7 gone and
            // drives 3 and 5 connected gives "3\5". The backslash separator matches the Split in
            // GetLastBackupInformation.
            List<string> backupDriveKeys = new List<string>();
            if (!BackupDriveKeys.IsNullOrEmpty())
            {
                foreach (string driveKey in BackupDriveKeys)
                {
                    if (drives.Any(item => item.PKDrive.ToString() == driveKey))
                    {
                        backupDriveKeys.Add(driveKey);
                    }
                }
            }
            foreach (Drive drive in drives)
            {
                if (drive.IsConnected)
                {
                    if (!backupDriveKeys.Contains(drive.PKDrive.ToString()))
                    {
                        backupDriveKeys.Add(drive.PKDrive.ToString());
                    }
                }
            }
            string backupDrives = string.Empty;

            foreach (string driveKey in backupDriveKeys)
            {
                if (!backupDrives.IsNullOrEmpty())
                {
                    backupDrives += @"\";
                }
                backupDrives += driveKey;
            }

            BackupSettings settings = new BackupSettings(backupPath);
            settings.BackupId = backupId.ToString();
            try
            {
                // Builds a display name such as "Label (E:)", "Local Disk (E:)" or "Removable Disc
                // (E:)", or the bare "E:" when the drive is not ready or is of another type.
                // Errors are only traced, so the settings are still saved without a name.
                DriveInfo driveInfo = new DriveInfo(this.BackupDrive);
                if (driveInfo != null)
                {
                    string driveName = driveInfo.Name.TrimEnd('\\');
                    if (driveInfo.IsReady)
                    {
                        string volumnLabel = driveInfo.VolumeLabel;
                        if (!volumnLabel.IsNullOrEmpty())
                        {
                            driveName = volumnLabel + " (" + driveName + ")";
                        }
                        else
                        {
                            if (driveInfo.DriveType == System.IO.DriveType.Fixed)
                            {
                                driveName = "Local Disk (" + driveName + ")";
                            }
                            else if (driveInfo.DriveType == System.IO.DriveType.Removable)
                            {
                                driveName = "Removable Disc (" + driveName + ")";
                            }
                        }
                    }
                    settings.BackupDriveName = driveName;
                }
            }
            catch (Exception e)
            {
                BackupTrace.Instance.TraceInformation(e.Message);
            }
            // Only the last path segment is stored; for example, "X:\root\data_1" gives "data_1".
            // DoBackup and GetLastBackupInformation combine it with backupPath again.
            string[] folders = this.backupUserDataPath.Split('\\');
            settings.UserDataFolder = folders.ElementAt(folders.Count() - 1);
            settings.BackupDateTime = DateTime.Now;
            settings.IsIncludeContents = isIncludeContents;
            settings.BackupDriveKeys = backupDrives;
            settings.DriveIds = this.driveIds;
            settings.Save();
        }

        /// <summary>
        /// Returns path, or else path_1, path_2 and so on, taking the first whose trimmed form
        /// matches no planned watch folder's NewFullPath. For example, with watch folder
        /// "E:\b\Data\" planned, "E:\b\Data" becomes "E:\b\Data_1". The comparison is
        /// case-sensitive, and an empty path gives an empty string.
        /// </summary>
        public string GetUserDataTargetFolderName(string path, int index)
        {
            if (path.IsNullOrEmpty())
            {
                return string.Empty;
            }
            string folderPath = path;
            if (index > 0)
            {
                folderPath = path + "_" + index;
            }
            if (backupWatchFolders.Exists(watchFolder => watchFolder.NewFullPath.TrimEnd('\\') == folderPath.TrimEnd('\\')))
            {
                // Each recursive call starts again from the original path, so suffixes replace
                // each other and never stack up.
                folderPath = GetUserDataTargetFolderName(path, index = index + 1);
            }
            return folderPath;
        }

        /// <summary>
        /// Rebuilds backupWatchFolders for the drive and reports whether any target folder or the
        /// user data folder already exists there. For each indexed folder, the previous backup's
        /// mapping is reused when its folder still exists. Otherwise, for a connected folder, the
        /// target is named after the folder's last path segment, and disconnected folders without a
        /// surviving mapping are left out.
        /// </summary>
        public bool CheckBackupFolderExist(string backupDrive, bool isIncludeContents)
        {
            this.isIncludeContents = isIncludeContents;
            backupWatchFolders.Clear();
            backupPath = Path.Combine(backupDrive, this.BackupFolder);
            // Previous settings are loaded first so that backupUserDataPath and
            // backedUpWatchFolders are known before targets are named and collisions checked.
            if (!IsFullBackup)
            {
                GetLastBackupInformation();
            }

            IndexedFolderCollection indexedFolders = null;

            MediaLibraries.LocalLibrary.Invoke(medialibrary =>
            {
                // The collection is taken out of Invoke and enumerated after it returns.
                indexedFolders = medialibrary.IndexedFolders;

            }, System.Windows.Threading.DispatcherPriority.Normal);

            bool folderExist = false;
            foreach (IndexedFolder folder in indexedFolders)
            {
                string path = folder.FolderPath;
                bool folderExist1 = false;
                string newPath = string.Empty;
                if (!path.IsNullOrEmpty())
                {
                    if (!backedUpWatchFolders.IsNullOrEmpty())
                    {
                        FolderConfigurationInfo configFolder = backedUpWatchFolders.FirstOrDefault(item => item.FullPath == path);
                        if (configFolder != null)
                        {
                            newPath = configFolder.NewFullPath;
                            if (Directory.Exists(newPath))
                            {
                                folderExist1 = true;
                                folderExist = true;
                            }
                        }
                    }
                    if (!folderExist1)
                    {
                        if (folder.IsConnected)
                        {
                            // The last segment becomes the target name, with a trailing colon
                            // removed; for example, "D:\" gives "D" and "C:\Media\Photos" gives
                            // "Photos".
                            string[] folders = path.TrimEnd('\\').Split('\\');
                            if (folders.Length != 0)
                            {
                                string name = folders[folders.Length - 1].TrimEnd(':');
                                // newPath is empty here, or it is a previous mapping whose folder
                                // is gone; such a mapping ending in a backslash is kept as the
                                // target instead of being renamed.
                                if (!newPath.EndsWith("\\"))
                                {
                                    newPath = Path.Combine(backupPath, name) + "\\";
                                    newPath = ReNameWatchFolder(newPath, 0);
                                }
                                if (Directory.Exists(newPath))
                                {
                                    folderExist = true;
                                }
                            }
                        }
                    }

                    // A reused mapping is kept even for a disconnected folder; otherwise only
                    // connected folders are planned.
                    if (folderExist1 || folder.IsConnected)
                    {
                        // NewFolderName comes from a Uri built on newPath, so newPath must be an
                        // absolute path at this point.
                        FolderConfigurationInfo newFolder = new FolderConfigurationInfo()
                        {
                            PKFolderConfiguration = folder.PKFolderConfiguration,
                            FolderName = folder.FolderName,
                            FullPath = path,
                            NewFullPath = newPath,
                            NewFolderName = LibraryPathHelper.GetFolderNamePart(new Uri(newPath))
                        };
                        backupWatchFolders.Add(newFolder);
                    }
                }
            }

            // With no watch folder target present, an existing user data folder alone still counts
            // as an existing backup.
            if (!folderExist)
            {
                if (Directory.Exists(Path.Combine(backupPath, this.UserDataFolder)))
                {
                    folderExist = true;
                }
            }

            return folderExist;
        }

        /// <summary>
        /// Returns the path, or inserts _1, _2 and so on before the trailing backslash, until it
        /// matches no planned NewFullPath and not the user data path. Both comparisons ignore case;
        /// for example, a taken "E:\b\Photos\" becomes "E:\b\Photos_1\".
        /// </summary>
        private string ReNameWatchFolder(string watchFolderPath, int index)
        {
            if (watchFolderPath.IsNullOrEmpty())
            {
                return string.Empty;
            }
            string folderPath = watchFolderPath;
            if (index > 0)
            {
                folderPath = watchFolderPath.TrimEnd('\\') + "_" + index + @"\";
            }
            if (backupWatchFolders.Exists(watchFolder => string.Compare(watchFolder.NewFullPath, folderPath, StringComparison.OrdinalIgnoreCase) == 0)
                || (!backupUserDataPath.IsNullOrEmpty() && string.Compare(backupUserDataPath.TrimEnd('\\'), folderPath.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase) == 0))
            {
                folderPath = ReNameWatchFolder(watchFolderPath, index = index + 1);
            }
            return folderPath;
        }

        /// <summary>
        /// Runs the base failure handling first, then records the failure in the backup trace.
        /// </summary>
        protected override void Failed()
        {
            base.Failed();
            BackupTrace.Instance.TraceInformation("Backup failed.");
        }

        /// <summary>
        /// Copy all media files.
        /// </summary>
        public override bool CopyMediaFiles()
        {
            // Cancel is checked on entry, per file, before deleting an old copy, before copying
            // and at the end; each check returns false. An empty backupWatchFolders list counts as
            // success with nothing copied.
            CancelEvent.WaitOne();
            if (IsCanceled)
            {
                BackupTrace.Instance.TraceInformation("CopyMediaFiles=> cancel copy 1.");
                return false;
            }

            BackupTrace.Instance.TraceInformation("Start copy media files.");

            if (backupWatchFolders.IsNullOrEmpty())
            {
                BackupTrace.Instance.TraceInformation("End copy media files: No files");
                return true;
            }

            // Creates every planned target folder before any file is copied.
            if (!CreateWatchFolders())
            {
                return false;
            }

            // Files are sorted by folder so the per-folder work below runs once each time FKFolder
            // changes, with folderKey holding the previous value.
            var sortedFiles = copyfiles.OrderBy(file => file.FKFolder);

            long folderKey = -1;
            foreach (CopyFileInfo file in sortedFiles)
            {
                CancelEvent.WaitOne();
                if (IsCanceled)
                {
                    BackupTrace.Instance.TraceInformation("CopyMediaFiles=> cancel copy 2.");
                    return false;
                }

                file.NewFilePath = file.OriginalFilePath;
                // Finds the watch folder by a case-sensitive substring test and rewrites the
                // folder path by string replacement. For example, "D:\Music\Rock\" with FullPath
                // "D:\Music\" and NewFullPath "E:\b\Music\" becomes "E:\b\Music\Rock\". Files
                // under no planned watch folder are skipped entirely.
                var configurationFolder = backupWatchFolders.FirstOrDefault(watchFolder => file.OriginalFilePath.Contains(watchFolder.FullPath));
                if (configurationFolder != null)
                {
                    file.NewFilePath = file.OriginalFilePath.Replace(configurationFolder.FullPath, configurationFolder.NewFullPath);
                    if (file.FKFolder != folderKey)
                    {
                        try
                        {
                            // OriginalFilePath is a folder path here, since the name and extension
                            // are appended to it later.
                            if (!Directory.Exists(file.NewFilePath))
                            {
                                Directory.CreateDirectory(file.NewFilePath);
                                this.newFolderPaths.Add(file.NewFilePath);
                                BackupTrace.Instance.TraceInformation("Create New Folder: " + file.NewFilePath);
                            }
                        }
                        catch (Exception e)
                        {
                            MHStackTrace.Instance.Trace(e);
                            BackupTrace.Instance.TraceInformation(e.Message);
                            if (e is System.Security.SecurityException || e is System.UnauthorizedAccessException)
                            {
                                Error.ErrorType = BackupError.AccessDenied;
                            }
                            else
                            {
                                Error.ErrorType = BackupError.General;
                            }
                            Error.Message = e.Message;
                            // A folder that cannot be created is listed once in FailedFiles, and
                            // copying of its files is still tried.
                            if (!Error.FailedFiles.Any(failedFile => failedFile.FilePath == file.NewFilePath))
                            {
                                Error.FailedFiles.Add(new FailedFiles() { IsFile = false, FilePath = file.NewFilePath, ErrorMessage = e.Message });
                            }
                        }

                        BackupTrace.Instance.TraceInformation("Copy from " + file.OriginalFilePath + "to " + file.NewFilePath);

                        string[] folderParts = configurationFolder.FullPath.TrimEnd('\\').Split('\\');
                        if (folderParts.Length != 0)
                        {
                            string folderName = folderParts[folderParts.Length - 1].TrimEnd(':');
                            CurrentCopyFolderName = folderName;
                        }

                        // Records or refreshes the folder's name inside the backup for every
                        // folder that has copied files.
                        var folderInfo = backupFolders.FirstOrDefault(item => item.PKFolder == file.FKFolder);
                        if (folderInfo == null)
                        {
                            var newFolderInfo = new FolderInfo()
                            {
                                PKFolder = file.FKFolder,
                                DriveName = file.DriveName,
                                FolderName = file.FolderName,
                                NewFolderName = LibraryPathHelper.GetFolderNamePart(new Uri(file.NewFilePath))
                            };
                            backupFolders.Add(newFolderInfo);
                        }
                        else
                        {
                            if (folderInfo.NewFolderName != LibraryPathHelper.GetFolderNamePart(new Uri(file.NewFilePath)))
                            {
                                folderInfo.NewFolderName = LibraryPathHelper.GetFolderNamePart(new Uri(file.NewFilePath));
                            }
                        }
                    }

                    CancelEvent.WaitOne();
                    if (IsCanceled)
                    {
                        BackupTrace.Instance.TraceInformation("CopyMediaFiles=> cancel copy 3.");
                        return false;
                    }
                    // The backup keeps the original file name.
                    file.NewFileName = file.FileName;
                    try
                    {
                        // An existing target has its attributes reset before deletion; failures
                        // are only traced, and the copy is still tried.
                        if (System.IO.File.Exists(file.NewFilePath + file.NewFileName + file.FileExtension))
                        {
                            System.IO.File.SetAttributes(file.NewFilePath + file.NewFileName + file.FileExtension, FileAttributes.Normal);
                            System.IO.File.Delete(file.NewFilePath + file.NewFileName + file.FileExtension);
                        }
                    }
                    catch (Exception e)
                    {
                        MHStackTrace.Instance.Trace(e);
                        BackupTrace.Instance.TraceInformation(e.Message);
                    }

                    CancelEvent.WaitOne();
                    if (IsCanceled)
                    {
                        BackupTrace.Instance.TraceInformation("CopyMediaFiles=> cancel copy 4.");
                        return false;
                    }
                    // Only files that CopyFile reports as copied go into SuccessfulFiles, which
                    // Save later marks as backed up.
                    if (CopyFile(file.OriginalFilePath + file.FileName + file.FileExtension, file.NewFilePath + file.NewFileName + file.FileExtension))
                    {
                        SuccessfulFiles.Add(file);
                        // Any earlier name mapping for this file is dropped; a new one is added
                        // only when its backup name differs from FileName.
                        if (backupFiles.ContainsKey(file.PKFile))
                        {
                            backupFiles.Remove(file.PKFile);
                        }
                        if (file.FileName != file.NewFileName)
                        {
                            backupFiles.Add(file.PKFile, file.NewFileName);
                        }
                    }
                    folderKey = file.FKFolder;
                }
            }

            BackupTrace.Instance.TraceInformation("End copy media files.");

            CancelEvent.WaitOne();
            if (IsCanceled)
            {
                BackupTrace.Instance.TraceInformation("CopyMediaFiles=> cancel copy 5.");
                return false;
            }

            // When there were files to copy and none succeeded, the media step fails.
            if (!sortedFiles.IsNullOrEmpty() && SuccessfulFiles.IsNullOrEmpty())
            {
                return false;
            }

            // Adds a FolderInfo for each library folder with no entry yet whose drive and folder
            // name contain a planned watch folder's FullPath, so folders without copied files also
            // get their backup name. That name comes from replacing the watch folder's FolderName
            // with its NewFolderName.
            List<Folder> folders = new List<Folder>();
            MediaLibraries.LocalLibrary.Invoke(medialibrary =>
            {
                folders = medialibrary.Entities.Folder.Select(folder => folder).ToList();
                if (!folders.IsNullOrEmpty())
                {
                    foreach (Folder folder in folders)
                    {
                        if (!this.backupFolders.Exists(item => item.PKFolder == folder.PKFolder))
                        {
                            FolderConfigurationInfo watchFolder = backupWatchFolders.FirstOrDefault(w => (folder.Drive.DriveName + folder.FolderName).Contains(w.FullPath));
                            if (watchFolder != null)
                            {
                                string newFolderName = folder.FolderName.Replace(watchFolder.FolderName, watchFolder.NewFolderName);
                                FolderInfo backupFolder = new FolderInfo()
                                {
                                    PKFolder = folder.PKFolder,
                                    DriveName = folder.Drive.DriveName,
                                    FolderName = folder.FolderName,
                                    NewFolderName = newFolderName
                                };
                                this.backupFolders.Add(backupFolder);
                            }
                        }
                    }
                }

            }, System.Windows.Threading.DispatcherPriority.Normal);

            return true;
        }

        /// <summary>
        /// Reads the BackupSettings stored at backupPath to set backupUserDataPath and
        /// BackupDriveKeys. When contents are included, it also loads the previous watch folders,
        /// folders and file name mappings, keeping folders and files whose keys still exist in the
        /// library.
        /// </summary>
        private void GetLastBackupInformation()
        {
            var allFolders = new List<FolderInfo>();
            var allFileIds = new List<long>();

            if (!IsFullBackup)
            {
                BackupSettings settings = new BackupSettings(this.backupPath);

                if (settings.UserDataFolder.IsNullOrEmpty())
                {
                    backupUserDataPath = Path.Combine(this.backupPath, this.UserDataFolder);
                }
                else
                {
                    backupUserDataPath = Path.Combine(this.backupPath, settings.UserDataFolder);
                }

                // The key for the previous backup is the drive letter of backupPath plus a colon,
                // for example "E:".
                string backupDriveKey = GetDriveLetter(this.backupPath) + ":";
                string driveKeys = settings.BackupDriveKeys;
                if (!driveKeys.IsNullOrEmpty())
                {
                    this.BackupDriveKeys = driveKeys.Split('\\').ToList();
                }

                if (IsIncludeContents)
                {
                    List<FolderInfo> folders;
                    Dictionary<long, string> backedUpFiles;

                    MediaLibraryOperator.Instance.GetBackedUpInformations(Path.Combine(backupUserDataPath, this.EllemexFolder), backupDriveKey, out backedUpWatchFolders, out folders, out backedUpFiles, true);

                    MediaLibraries.LocalLibrary.Invoke(medialibrary =>
                    {
                        // Folders are joined to their drives so each FolderInfo carries the drive
                        // name beside the folder name.
                        allFolders = medialibrary.Entities.Folder
                            .Join(medialibrary.Entities.Drive, folder => folder.FKDrive, drive => drive.PKDrive, (folder, drive) => new { folder, drive })
                            .Select(m => new FolderInfo { PKFolder = m.folder.PKFolder, FolderName = m.folder.FolderName, DriveName = m.drive.DriveName }).ToList();
                        allFileIds = medialibrary.Entities.File.Select(file => file.PKFile).ToList();

                    }, System.Windows.Threading.DispatcherPriority.Normal);

                    foreach (FolderInfo folder in allFolders)
                    {
                        FolderInfo backedupFolder = folders.FirstOrDefault(item => item.PKFolder == folder.PKFolder);
                        // Skips folders already in backupFolders, so repeated calls add no
                        // duplicates.
                        if (backedupFolder != null && !backupFolders.Exists(item => item.PKFolder == folder.PKFolder))
                        {
                            folder.NewFolderName = backedupFolder.NewFolderName;
                            backupFolders.Add(folder);
                        }
                    }
                    foreach (KeyValuePair<long, string> backedUpFile in backedUpFiles)
                    {
                        if (allFileIds.Exists(id => id == backedUpFile.Key))
                        {
                            // The indexer overwrites any existing entry for the same file instead
                            // of throwing as Add would.
                            backupFiles[backedUpFile.Key] = backedUpFile.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates each planned NewFullPath that is missing and records it in newFolderPaths.
        /// Failures are recorded in Error while the loop goes on to the remaining folders, and the
        /// method returns true in every case.
        /// </summary>
        private bool CreateWatchFolders()
        {
            foreach (FolderConfigurationInfo watchFolder in backupWatchFolders)
            {
                try
                {
                    if (!Directory.Exists(watchFolder.NewFullPath))
                    {
                        Directory.CreateDirectory(watchFolder.NewFullPath);
                        this.newFolderPaths.Add(watchFolder.NewFullPath);
                        BackupTrace.Instance.TraceInformation("Create Watch Folder: " + watchFolder.NewFullPath);
                    }
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                    BackupTrace.Instance.TraceInformation("Create Watch Folder failed: " + e.Message);
                    if (e is System.Security.SecurityException || e is System.UnauthorizedAccessException)
                    {
                        Error.ErrorType = BackupError.AccessDenied;
                    }
                    else
                    {
                        Error.ErrorType = BackupError.General;
                    }
                    Error.Message = e.Message;
                }
            }
            return true;
        }
    }
}
