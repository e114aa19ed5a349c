/*
 * Restores a media library backup from a drive: it reads the backup's settings and size, checks
 * whether the drives the backup came from are present, prepares target watch folders, copies media
 * files and user data back, and then repairs settings and drive records. One shared instance keeps
 * state between calls. The wizard must call GetBackupDataSize first, which sets the backup paths,
 * the content flag and the drive-id map. It then calls CheckWathFolders or
 * CheckRestoreFolderExist, which build RestoreWatchFolders, backedUpFolders and BackedUpFiles, and
 * finally StartRestore. StartRestore queues DoRestore on a worker thread, which runs
 * CopyMediaFiles, CopyUserData, UpdateUserConfig and a drive-name remap in that order and reports
 * through IsFinished, IsSucceeded and Error.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.IO;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;

namespace BRWizard.Helper
{
    using System.Diagnostics;
    using System.Security;
    using System.Windows.Threading;
    using System.Xml;
    using File = System.IO.File;
    using Ellemex.Framework.SmmContracts;

    /// <summary>
    /// Restore operator.
    /// </summary>
    public class RestoreOperator : BROperatorBase
    {
        /// <summary>
        /// Instance of restore.
        /// </summary>
        private static RestoreOperator restoreOperator;

        /// <summary>
        /// Rstore path.
        /// </summary>
        private string restorePath;

        /// <summary>
        /// All backed up folder paths.
        /// </summary>
        private List<FolderInfo> backedUpFolders;

        /// <summary>
        /// User config name
        /// </summary>
        private const string UserConfig = "user.config";

        /// <summary>
        /// Root name
        /// </summary>
        private const string RootName = "userSettings";

        /// <summary>
        /// Setting node name
        /// </summary>
        private const string SettingNodeName = "setting";

        /// <summary>
        /// Name node name
        /// </summary>
        private const string NameNodeName = "name";

        /// <summary>
        /// Value node name
        /// </summary>
        private const string ValueNodeName = "value";

        /// <summary>
        /// Maps an id read from a disk's marker file to the drive name the disk had when backed up.
        /// It is filled by GetBackupDataSize and read by HasOfflineDrive and the drive remap in
        /// DoRestore.
        /// </summary>
        private Dictionary<string, string> driveIds = new Dictionary<string, string>();

        /// <summary>
        /// Instance of restore operator.
        /// </summary>
        public static RestoreOperator Instance
        {
            get 
            {
                // The instance is created on first access and the same object is returned
                // afterwards, so all wizard pages share its restore state.
                if (restoreOperator == null)
                {
                    restoreOperator = new RestoreOperator();
                }

                return restoreOperator; 
            }
        }

        /// <summary>
        /// Gets or sets restore watch folders.
        /// </summary>
        public List<FolderConfigurationInfo> RestoreWatchFolders { get; set; }

        /// <summary>
        /// Gets or sets restore folders.
        /// </summary>
        public Dictionary<long, string> RestoreFolders { get; set; }

        /// <summary>
        /// Gets or sets backed up files.
        /// </summary>
        public Dictionary<long, string> BackedUpFiles { get; set; }

        /// <summary>
        /// time path replace old one
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> userSettingTemPaths = new Dictionary<string, Dictionary<string, string>>
            {
                { 
                    "Elnolin.Plugins.DLNA.Properties.Settings", new Dictionary<string, string>
                             {
                                 { "TempFolder", System.IO.Path.GetTempPath() }
                             }
                },   
                    { 
                        "Elnolin.Properties.Settings", new Dictionary<string, string>
                                 {
                                 
                                     { 
                                         "ImportImageFolder", Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + "\\" + Strings.IDS_PROGRESSINFO_IMPORT + "\\"
                                     }, 
                                     { 
                                         "ImportMusicFolder", Environment.GetFolderPath(Environment.SpecialFolder.MyMusic) + "\\" + Strings.IDS_PROGRESSINFO_IMPORT + "\\"
                                     }, 
                                     { 
                                         "ImportMyVideoFolder", Environment.GetFolderPath(Environment.SpecialFolder.MyVideos) + "\\" + Strings.IDS_PROGRESSINFO_IMPORT + "\\" + Strings.IDS_MY_VIDEOS + "\\"
                                     }, 
                                     { 
                                         "ImportMovieFolder", Environment.GetFolderPath(Environment.SpecialFolder.MyVideos) + "\\" + Strings.IDS_PROGRESSINFO_IMPORT + "\\" + Strings.IDS_MOVIES + "\\"
                                     }, 
                                     { 
                                         "ImportTVShowFolder", Environment.GetFolderPath(Environment.SpecialFolder.MyVideos) + "\\" + Strings.IDS_PROGRESSINFO_IMPORT + "\\" + Strings.IDS_TVSHOW + "\\"
                                     }, 
                                     { 
                                         "CDRippingSelectedOutputDirectory", Environment.GetFolderPath(Environment.SpecialFolder.MyMusic)
                                     }, 
                                     { 
                                         "TempFolder", System.IO.Path.GetTempPath()
                                     }, 
                                     { 
                                         "BIUDownloadImageFolder", Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) +"\\"+ Strings.IDS_ELLEMEX_BACKITUP
                                     }, 
                                     { 
                                         "BIUDownloadVideoFolder", Environment.GetFolderPath(Environment.SpecialFolder.MyVideos) +"\\" + Strings.IDS_ELLEMEX_BACKITUP
                                     }, 
                                     { 
                                         "BIUDownloadMusicFolder", Environment.GetFolderPath(Environment.SpecialFolder.MyMusic) +"\\"+Strings.IDS_ELLEMEX_BACKITUP
                                     }, 
                                     { 
                                         "BIUDownloadTemporaryFolder", Path.GetTempPath() + Strings.IDS_ELLEMEX_BACKITUP
                                     }
                                 }
                    }, 
                    { 
                        "NetworkFileTransferLibrary.Properties.Settings", new Dictionary<string, string>
                                 {
                                     { 
                                         "LocalDirectory", System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData)
                                     }
                                 }
                    }, 
                    { 
                        "Elnolin.Plugins.AppStore.Properties.Settings", new Dictionary<string, string>
                                 {
                                     { 
                                         "DownloadPath", System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData)
                                     }
                                 }
                    }
            };

        /// <summary>
        /// Gets old file path to new file path.
        /// </summary>
        private Dictionary<string, string> oldFileToRestoreFile = new Dictionary<string, string>();

        /// <summary>
        /// Full old file path mapped to full restored path, for files that were stored in the
        /// backup under a different name (see BackedUpFiles). It is filled during CopyMediaFiles.
        /// </summary>
        public Dictionary<string, string> OldFileToRestoreFile
        {
            get
            {
                return this.oldFileToRestoreFile;
            }
        }

        /// <summary>
        /// Reads the backup settings and calculates the backup data size.
        /// </summary>
        /// <param name="backupDrive">backup drive.</param>
        /// <returns>true if backup data exists on the drive.</returns>
        public bool GetBackupDataSize(string backupDrive)
        {
            // These fields are set before the folder check, so a drive without a backup still
            // leaves BackupDrive and backupPath pointing at it.
            this.BackupDrive = backupDrive;

            // The backup is expected in a fixed-name folder directly under the drive root; if it
            // is missing, nothing else is loaded and the method returns false.
            this.backupPath = backupDrive + "\\Ellemex MediaHome Library Copy";
            if (Directory.Exists(this.backupPath))
            {
                // The map is cleared so that ids from a previously selected backup drive do not
                // survive into this one.
                driveIds.Clear();
                BackupSettings backSetting = new BackupSettings(backupPath);
                this.backupUserDataPath = Path.Combine(this.backupPath, backSetting.UserDataFolder);
                this.isIncludeContents = backSetting.IsIncludeContents;
                // DriveIds is a comma-separated list of "id/driveName" pairs. For example,
                // "abc/E:,def/F:" gives {abc→E:, def→F:}. Pairs that do not split into exactly two
                // parts are skipped, and for a repeated id the first pair wins.
                string driveIdstr = backSetting.DriveIds;
                if (!driveIdstr.IsNullOrEmpty())
                {
                    string[] idaArr = driveIdstr.Split(',');
                    foreach (string ida in idaArr)
                    {
                        string[] id = ida.Split('/');
                        if (id.Length == 2 && !driveIds.ContainsKey(id[0]))
                        {
                            driveIds.Add(id[0], id[1]);
                        }
                    }
                }
                string keys = backSetting.BackupDriveKeys;
                if (!keys.IsNullOrEmpty())
                {
                    // BackupDriveKeys is kept only when the setting is non-empty; it is split on
                    // backslashes, so "k1\k2" gives two keys.
                    this.BackupDriveKeys = keys.Split('\\').ToList();
                }

                // The backup's own media database is opened from the backed-up user data folder
                // before sizing, because GetTotalSize reads from MediaLibraries.BackupLibrary.
                MediaLibraryOperator.Instance.InitializeBackupLibrary(Path.Combine(this.backupUserDataPath, EllemexFolder), false);
                this.GetTotalSize(MediaLibraries.BackupLibrary, Path.Combine(this.backupUserDataPath, EllemexFolder));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get meida files size.
        /// </summary>
        /// <returns>the size of total media files.</returns>
        public override long GetMediaFilesSize()
        {
            // If the backup was made without media contents, nothing is to be copied, so the size
            // is zero.
            if (!this.isIncludeContents)
            {
                return 0;
            }

            MediaLibraries.BackupLibrary.Invoke(
            dw =>
                { 
                }, 
                DispatcherPriority.Normal);
            // The total is the sum of FileSize over copyfiles; null entries are skipped and
            // contribute nothing.
            long totalSize = 0;
            foreach (CopyFileInfo file in copyfiles)
            {
                if (file != null)
                {
                    totalSize += file.FileSize;
                }
            }

            return totalSize;
        }

        /// <summary>
        /// check drive is not ready.
        /// </summary>
        /// <returns>true is has offline drive.</returns>
        public bool HasOfflineDrive()
        {
            // hasOffline is set inside the lambda run by Invoke and read after Invoke returns;
            // isFound is reset for each backup drive that is checked.
            var hasOffline = false;
            bool isFound = false;

            // Only local drives that are ready and of fixed type count as candidates. With none,
            // the method returns false without looking at the backup.
            List<DriveInfo> driveInfos = DriveInfo.GetDrives().Where((DriveInfo dr) =>
                  {
                      return dr.IsReady && dr.DriveType == DriveType.Fixed;
                  }).ToList();
            if (!driveInfos.IsNullOrEmpty())
            {
                // The backup library is reopened from backupUserDataPath if it has not been opened
                // yet, so GetBackupDataSize must have set that path.
                if (MediaLibraries.BackupLibrary == null)
                {
                    MediaLibraryOperator.Instance.InitializeBackupLibrary(Path.Combine(this.backupUserDataPath, EllemexFolder), false);
                }

                MediaLibraries.BackupLibrary.Invoke(
                medialibrary =>
            {
                List<Ellemex.Framework.MediaLibrary.Drive> backupDrives = medialibrary.Entities.Drive.ToList();
                var circlefolders = medialibrary.Entities.Folder;

                // Only backup drive records that own at least one folder are checked, so a drive
                // with no watched folders never counts as offline.
                foreach (Ellemex.Framework.MediaLibrary.Drive drive in backupDrives.Where(drive => circlefolders.Any(folder => folder.FKDrive == drive.PKDrive)).ToList())
                {
                    VolumeDescriptor volume = drive.Volume;
                    // Drives whose stored volume property does not mark them as fixed are not
                    // checked and cannot make the result true.
                    if (volume.GetPropertyValue("NMDS.Vid.DriveType") == "drv_fixed")
                    {
                        isFound = false;

                        #region check by Drivetype check
                        // The first match is by name: local "E:\" trimmed to "E:" matches a backup
                        // drive named "E:".
                        if (driveInfos.Any(item => item.Name.TrimEnd('\\') == drive.DriveName))
                        {
                            isFound = true;
                        }
                        else
                        {
                            foreach (DriveInfo driveInfo in driveInfos)
                            {
                                // Without a name match, each local drive is tried by comparing its
                                // VolumeDescriptor with the stored one. A CompareTo result above
                                // zero counts as found and stops the inner loop.
                                if (VolumeDescriptor.TryFromDriveName(driveInfo.Name.TrimEnd('\\')).CompareTo(volume) > 0)
                                {
                                    isFound = true;
                                    break;
                                }

                                // For USB disks the first line of a marker file at the drive root
                                // is read as an id, with NUL characters removed. A read error is
                                // traced, and the id stays empty.
                                if (IsUSBHardDisk(driveInfo.Name.TrimEnd('\\')))
                                {
                                    string id = string.Empty;
                                    try
                                    {
                                        if (File.Exists(driveInfo.Name + "\\nmdsdcid"))
                                        {
                                            StreamReader objReader = File.OpenText(driveInfo.Name + "\\nmdsdcid");
                                            id = objReader.ReadLine().Replace("\0", string.Empty);
                                            objReader.Close();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        MHStackTrace.Instance.Trace(ex);
                                        BackupTrace.Instance.TraceInformation(ex.Message);
                                    }

                                    // The disk counts as found when driveIds maps its marker id to
                                    // this backup drive's name. For example, with {abc→E:}, a USB
                                    // disk now at F: whose id is abc matches backup drive E:.
                                    foreach (var driveId in driveIds)
                                    {
                                        if (driveId.Value == drive.DriveName && id == driveId.Key)
                                        {
                                            isFound = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            // One backup drive with no match is enough: the result becomes true
                            // and the outer loop stops.
                            if (!isFound)
                            {
                                hasOffline = true;
                                break;
                            }
                        }
                        #endregion
                    }
                }

            }, System.Windows.Threading.DispatcherPriority.Normal);
            }

            return hasOffline;
        }

        /// <summary>
        /// Start restore.
        /// </summary>
        /// <param name="restoreDrive">restore drive.</param>
        /// <returns>true is started.</returns>
        public bool StartRestore(string restoreDrive)
        {
            // Fails fast without queuing work when no drive is given, when the local library is
            // not ready, or when the target drive is not ready.
            BackupTrace.Instance.TraceInformation("Restore started");
            if (restoreDrive.IsNullOrEmpty() || !this.IsLocalLibraryReady)
            {
                return false;
            }

            // Media is restored into a fixed-name folder under the target drive root, and
            // restorePath is overwritten here even if CheckRestoreFolderExist set it before.
            this.restorePath = Path.Combine(restoreDrive + "\\Ellemex MediaHome Library");
            DriveInfo drive = new DriveInfo(restoreDrive);
            if (!drive.IsReady)
            {
                return false;
            }
            // The FAT32 flag is recorded on the operator before the worker starts, so the copy
            // step can read it.
            if ((drive != null) && (drive.DriveFormat == "FAT32"))
            {
                isFAT32Drive = true;
            }
            else
            {
                isFAT32Drive = false;
            }

            // DoRestore runs on a pool thread. A return value of true only means the restore was
            // queued; the outcome arrives later through IsFinished, IsSucceeded and Error.
            SimpleTaskThreadPool.QueueUserWorkItem(() => { this.DoRestore(); });
            return true;
        }

        /// <summary>
        /// Do restore.
        /// </summary>
        private void DoRestore()
        {
            // Waits on CancelEvent before any work, then honours a cancel request made while it
            // was waiting.
            CancelEvent.WaitOne();
            if (IsCanceled)
            {
                DoCancel();
                return;
            }

            try
            {
                // The backup folder is checked again because the drive may have been removed since
                // GetBackupDataSize found it.
                if (!Directory.Exists(this.backupPath))
                {
                    //// Message: Backup data is missing, the chosen folder must include the backup data that was originally created by Ellemex Backup and Recovery.
                    Error.ErrorType = BackupError.SourceNotExist;
                    Failed();
                    return;
                }

                // Disk space, the restore folder and media copying apply only to backups made with
                // contents; otherwise only user data is restored.
                if (this.isIncludeContents)
                {
                    BackupTrace.Instance.TraceInformation("Total Size: " + TotalSize);
                    // The free-space check uses TotalSize, the size computed from the backup,
                    // against the restore folder's drive.
                    if (!CheckDiskSpace(restorePath, TotalSize))
                    {
                        //// Message: Not enought space to restore backup data.
                        BackupTrace.Instance.TraceInformation("No enough space.");
                        Error.ErrorType = BackupError.NotEnoughSpace;
                        Failed();
                        return;
                    }

                    // A newly created restore root is recorded in newFolderPaths together with the
                    // other folders created during the restore.
                    if (!Directory.Exists(this.restorePath))
                    {
                        Directory.CreateDirectory(this.restorePath);
                        this.newFolderPaths.Add(this.restorePath);
                        BackupTrace.Instance.TraceInformation("Create restore folder: " + this.restorePath);
                    }

                    if (Directory.Exists(this.restorePath))
                    {
                        // A failed copy ends the restore as cancelled if IsCanceled is set, and as
                        // failed otherwise.
                        if (!this.CopyMediaFiles())
                        {
                            if (this.IsCanceled)
                            {
                                DoCancel();
                            }
                            else
                            {
                                this.Failed();
                            }

                            return;
                        }
                    }
                }

                // From here on the restore can no longer be cancelled. Bindings are told through
                // the CanCancel property change before user data starts being overwritten.
                this.CanCancel = false;
                this.ReportPropertyChanged("CanCancel");

                string localAppPath = DefaultSettings.BaseDirectoryForAppData;
                // User data is restored to the parent of the app-data base directory.
                this.targetUserDataPath = Path.GetDirectoryName(localAppPath);

                // SmmComponents are shut down and the trace log is closed before user data is
                // copied over the app-data directory; later trace calls still go through
                // BackupTrace.
                SmmComponents.Shutdown();
                MHStackTrace.Close();
                // CopyUserData copies from the backed-up user data folder to the parent of the
                // app-data base directory; a false result is treated like a media copy failure.
                if (!this.CopyUserData(this.backupUserDataPath, this.targetUserDataPath))
                {
                    if (this.IsCanceled)
                    {
                        this.DoCancel();
                    }
                    else
                    {
                        BackupTrace.Instance.TraceInformation("copy User Data failed.");
                        this.Failed();
                    }

                    return;
                }

                // RestoreChanges is given restorePath and this operator, so it can read
                // RestoreFolders, OldFileToRestoreFile and the copied file list built by
                // CopyMediaFiles.
                if (this.isIncludeContents)
                {
                    MediaLibraryOperator.Instance.RestoreChanges(restorePath, this);
                }

                // The restored user.config files may name folders that do not exist or cannot be
                // written on this machine; UpdateUserConfig resets those values to local defaults.
                this.UpdateUserConfig();
           
                #region reset drive uuid
                // Collects old drive name → current drive name for USB disks whose marker id is
                // known but whose letter changed.
                Dictionary<string, string> olderDriveToNewDrive = new Dictionary<string, string>();
                var driveInfos = DriveInfo.GetDrives().Where(dr => dr.IsReady).ToList();
                if (!driveInfos.IsNullOrEmpty())
                {
                    foreach (DriveInfo driveInfo in driveInfos)
                    {
                        #region VolumeDescriptor check for usb
                        if (IsUSBHardDisk(driveInfo.Name))
                        {
                            try
                            {
                                // The marker id is looked up in driveIds. For example, with
                                // {abc→E:} and disk "F:\" holding id abc, the pair E:→F: is added;
                                // a disk still at E: adds nothing.
                                if (File.Exists(driveInfo.Name + "\\nmdsdcid"))
                                {
                                    StreamReader objReader = File.OpenText(driveInfo + "\\nmdsdcid");
                                    string id = objReader.ReadLine().Replace("\0", string.Empty);
                                    objReader.Close();
                                    string drName = string.Empty;
                                    if (driveIds.TryGetValue(id, out drName) && drName != driveInfo.Name.TrimEnd('\\'))
                                    {
                                        // If two disks map to the same old name, Add throws on the
                                        // second; the catch below only traces it, and that disk is
                                        // left out.
                                        olderDriveToNewDrive.Add(drName, driveInfo.Name.TrimEnd('\\'));
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MHStackTrace.Instance.Trace(ex);
                                BackupTrace.Instance.TraceInformation(ex.Message);
                            }
                        }
                        #endregion
                    }

                    // The local library is updated only when at least one drive letter changed.
                    if (!olderDriveToNewDrive.IsNullOrEmpty())
                    {
                        MediaLibraries.LocalLibrary.Invoke(
                                medialibrary =>
                                {
                                    // after restore , the driveinfo in local is old , so need refresh here
                                    medialibrary.Entities.Refresh(RefreshMode.StoreWins, medialibrary.Entities.Drive);
                                    // Each local Drive record whose name is an old name is
                                    // renamed, and its VolumeId is rebuilt from the descriptor of
                                    // the new drive.
                                    foreach (Ellemex.Framework.MediaLibrary.Drive drive in medialibrary.Entities.Drive.ToList())
                                    {
                                        string value;
                                        if (olderDriveToNewDrive.TryGetValue(drive.DriveName, out value))
                                        {
                                            drive.DriveName = value;
                                            var volumDes = VolumeDescriptor.TryFromDriveName(value);
                                            drive.VolumeId = volumDes.Serialize();
                                        }
                                    }
                                    // All renamed records are saved in one Save call inside the
                                    // same dispatched action.
                                    medialibrary.Save(true);
                                }, DispatcherPriority.Normal);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception in the restore steps is traced and ends the restore as failed.
                // Security and unauthorized-access errors are reported as AccessDenied, and all
                // others as General.
                MHStackTrace.Instance.Trace(ex);
                BackupTrace.Instance.TraceInformation(ex.Message);

                if (ex is SecurityException || ex is UnauthorizedAccessException)
                {
                    Error.ErrorType = BackupError.AccessDenied;
                }
                else
                {
                    Error.ErrorType = BackupError.General;
                }

                Error.Message = ex.Message;

                this.Failed();
                return;
            }

            // Success is set only when every step above returned normally; IsFinished is raised
            // last so listeners see IsSucceeded already set.
            this.IsSucceeded = true;
            this.IsFinished = true;
            this.ReportPropertyChanged("IsFinished");

            BackupTrace.Instance.TraceInformation("Restore Finished");
        }

        /// <summary>
        /// Failed action.
        /// </summary>
        protected override void Failed()
        {
            // Runs the base failure handling first, then writes the restore-specific trace line.
            base.Failed();
            BackupTrace.Instance.TraceInformation("Restore failed.");
        }

        /// <summary>
        /// Check restore folder exist.
        /// </summary>
        /// <param name="restoreDrive">restore drive.</param>
        /// <returns>true is exist.</returns>
        public bool CheckRestoreFolderExist(string restoreDrive)
        {
            // Resets operator state and newFolderPaths, then rebuilds RestoreWatchFolders from the
            // backup database, reached through the backup drive letter plus a colon.
            this.restorePath = Path.Combine(restoreDrive + "\\Ellemex MediaHome Library");
            this.Reset();
            this.newFolderPaths.Clear();
            this.RestoreWatchFolders = new List<FolderConfigurationInfo>();
            List<FolderConfigurationInfo> restoredWatchFolders;
            Dictionary<long, string> backedUpFiles;
            // Besides the watch folders, this fills backedUpFolders and BackedUpFiles, which
            // CopyMediaFiles needs; without this call CopyMediaFiles has no folder mapping.
            MediaLibraryOperator.Instance.GetBackedUpInformations(Path.Combine(this.backupUserDataPath, EllemexFolder), GetDriveLetter(this.backupPath) + ":", out restoredWatchFolders, out this.backedUpFolders, out backedUpFiles,false);
            BackedUpFiles = backedUpFiles;
            bool hasExistNew = false;
            foreach (FolderConfigurationInfo folder in restoredWatchFolders)
            {
                string watchFolderPath = string.Empty;
                // The restore target for a watch folder is its last path segment under
                // restorePath. For example, "E:\Media\Photos\" gives "<restorePath>\Photos\", and
                // a drive-root folder "E:\" gives "<restorePath>\E\".
                var bkFolders = folder.NewFullPath.TrimEnd('\\').Split('\\');
                if (bkFolders.Length != 0)
                {
                    string name = bkFolders[bkFolders.Length - 1].TrimEnd(':');
                    watchFolderPath = Path.Combine(restorePath, name) + "\\";
                    // An existing target sets the return value to true so the caller can warn the
                    // user. Targets that do not exist yet go into newFolderPaths.
                    if (Directory.Exists(watchFolderPath))
                    {
                        hasExistNew = true;
                    }
                    else
                    {
                        this.newFolderPaths.Add(watchFolderPath);
                    }

                    // FullPath keeps the backed-up watch folder path used for prefix matching in
                    // CopyMediaFiles, while NewFullPath is the local target.
                    this.RestoreWatchFolders.Add(new FolderConfigurationInfo()
                    {
                        PKFolderConfiguration = folder.PKFolderConfiguration,
                        FolderName = folder.NewFolderName,
                        FullPath = folder.NewFullPath,
                        NewFolderName = LibraryPathHelper.GetFolderNamePart(new Uri(watchFolderPath)),
                        NewFullPath = watchFolderPath
                    });
                }
            }

            // The result is true when at least one target folder already exists; creating the
            // folders is left to CopyMediaFiles.
            return hasExistNew;
        }

        /// <summary>
        /// Copy media files.
        /// </summary>
        public override bool CopyMediaFiles()
        {
            // A cancel request is checked before anything is created. Returning false here lets
            // DoRestore choose between DoCancel and Failed.
            CancelEvent.WaitOne();
            if (IsCanceled)
            {
                return false;
            }
            
            BackupTrace.Instance.TraceInformation("Start copy media files.");
            // RestoreFolders is rebuilt on every call and maps a backed-up folder key to its
            // restore path.
            this.RestoreFolders = new Dictionary<long, string>();

            // 1, Create new watch folders;
            try
            {
                // Missing watch folders are created, and existing ones are passed to CleanUp. Any
                // exception aborts the whole copy with the error type set the same way as in
                // DoRestore.
                foreach (FolderConfigurationInfo watchFolder in this.RestoreWatchFolders)
                {
                    if (!Directory.Exists(watchFolder.NewFullPath))
                    {
                        Directory.CreateDirectory(watchFolder.NewFullPath);
                        BackupTrace.Instance.TraceInformation("Create Watch Folder: " + watchFolder.NewFullPath);
                    }
                    else
                    {
                        CleanUp(new DirectoryInfo(watchFolder.NewFullPath));
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                BackupTrace.Instance.TraceInformation(ex.Message);
                if (ex is SecurityException || ex is UnauthorizedAccessException)
                {
                    Error.ErrorType = BackupError.AccessDenied;
                }
                else
                {
                    Error.ErrorType = BackupError.General;
                }

                Error.Message = ex.Message;

                return false;
            }

            // 2, Create backuped folders.
            foreach (FolderInfo folder in this.backedUpFolders)
            {
                // A backed-up folder belongs to the first watch folder whose old full path occurs
                // in "<backupDriveLetter>:" + the folder's name; folders without one are skipped
                // and get no RestoreFolders entry.
                FolderConfigurationInfo wf = this.RestoreWatchFolders.FirstOrDefault(watchFolder => (GetDriveLetter(backupPath) + ":" + folder.NewFolderName).Contains(watchFolder.FullPath));
                if (wf == null)
                {
                    BackupTrace.Instance.TraceInformation("No WatchFolder contains the folder: " + folder.NewFolderName);
                    continue;
                }

                if (!wf.NewFullPath.IsNullOrEmpty())
                {
                    // The old watch folder prefix is swapped for the new one. For example, with
                    // folder "\Photos\2010\", FullPath "G:\Photos\" and NewFullPath
                    // "D:\Lib\Photos\", "G:\Photos\2010\" becomes "D:\Lib\Photos\2010\".
                    string restore = Path.Combine(GetDriveLetter(backupPath) + ":\\", folder.NewFolderName.TrimStart('\\')).Replace(wf.FullPath, wf.NewFullPath);
                    this.RestoreFolders.Add(folder.PKFolder, LibraryPathHelper.GetFolderNamePart(new Uri(restore)));
                }
            }

            // Files are ordered by folder key so that folder lookup and creation run once per run
            // of files from the same folder.
            IOrderedEnumerable<CopyFileInfo> fileList = from file in copyfiles orderby file.FKFolder select file;
            // -1 forces the folder lookup for the first file.
            long fKfolder = -1;
            string backupFolder = string.Empty;
            string restoreFolder = string.Empty;
            FolderConfigurationInfo wFolder = null;
            foreach (CopyFileInfo file in fileList)
            {
                // Cancel is checked before each file, so a cancel stops the copy between files.
                CancelEvent.WaitOne();
                if (IsCanceled)
                {
                    return false;
                }
                
                // NewFilePath starts as the original path and is replaced by the restore folder
                // only when one is found.
                file.NewFilePath = file.OriginalFilePath;
                if (file.FKFolder != fKfolder)
                {
                    try
                    {
                        // A file whose folder is not among backedUpFolders is skipped. Because
                        // fKfolder is not updated, the lookup is retried for the next file.
                        FolderInfo fmilder = this.backedUpFolders.FirstOrDefault(folder => file.FKFolder == folder.PKFolder);
                        if (fmilder != null)
                        {
                            backupFolder = fmilder.NewFolderName;
                        }
                        else
                        {
                            continue;
                        }

                        wFolder = this.RestoreWatchFolders.FirstOrDefault(watchFolder => (GetDriveLetter(backupPath) + ":" + backupFolder).Contains(watchFolder.FullPath));

                        // Stored restore paths are placed on the restore drive: the leading
                        // backslashes are removed and the path is joined to
                        // "<restoreDriveLetter>:\".
                        if (this.RestoreFolders.TryGetValue(file.FKFolder, out restoreFolder))
                        {
                            restoreFolder = Path.Combine(GetDriveLetter(restorePath) + ":\\", restoreFolder.TrimStart('\\'));
                            file.NewFilePath = restoreFolder;
                        }

                        // Each folder created here is recorded in newFolderPaths like the watch
                        // folders.
                        if (!Directory.Exists(file.NewFilePath))
                        {
                            Directory.CreateDirectory(file.NewFilePath);
                            this.newFolderPaths.Add(file.NewFilePath);
                            BackupTrace.Instance.TraceInformation("Create New Folder: " + file.NewFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                        BackupTrace.Instance.TraceInformation(ex.Message);
                        if (ex is SecurityException || ex is UnauthorizedAccessException)
                        {
                            Error.ErrorType = BackupError.AccessDenied;
                        }
                        else
                        {
                            Error.ErrorType = BackupError.General;
                        }

                        Error.Message = ex.Message;

                        // A folder that cannot be prepared is recorded once in Error.FailedFiles
                        // as a non-file entry. Copying continues, and that folder's files are
                        // still attempted.
                        if (!Error.FailedFiles.Any((FailedFiles failedFile) =>
                            {
                                return failedFile.FilePath == file.NewFilePath;
                            }))
                        {
                            Error.FailedFiles.Add(new FailedFiles
                                                  {
                                                      IsFile = false,
                                                      FilePath = file.NewFilePath,
                                                      ErrorMessage = ex.Message
                                                  });
                        }
                    }

                    BackupTrace.Instance.TraceInformation("Copy from " + Path.Combine(GetDriveLetter(backupPath) + ":\\", backupFolder.TrimStart('\\')) + " to " + file.NewFilePath);
                    // CurrentCopyFolderName is the last segment of the watch folder's old path
                    // with any trailing colon removed; it is not updated when no watch folder
                    // matched.
                    var pathSegments = wFolder != null ? wFolder.FullPath.TrimEnd('\\').Split('\\') : new string[0];
                    if (pathSegments.Length != 0)
                    {
                        string name = pathSegments[pathSegments.Length - 1].TrimEnd(':');
                        CurrentCopyFolderName = name;
                    }
                }

                string filename = file.FileName;
                // BackedUpFiles holds, by file key, the name a file was stored under in the
                // backup. Without an entry, the default pair has a null value and the original
                // name is used.
                KeyValuePair<long, string> backedUpFile = this.BackedUpFiles.FirstOrDefault((KeyValuePair<long, string> item) => item.Key == file.PKFile);
                if (!backedUpFile.Value.IsNullOrEmpty())
                {
                    filename = backedUpFile.Value;
                    // The old-to-new mapping uses the same restore folder for both paths; only the
                    // file name differs.
                    this.OldFileToRestoreFile.Add(restoreFolder + file.FileName + file.FileExtension, restoreFolder + filename + file.FileExtension);
                }

                file.NewFileName = filename;

                // The source is the backup drive letter plus the folder's backed-up name, the
                // stored file name and the extension; the target uses the restore folder instead.
                string backupFile = GetDriveLetter(backupPath) + ":" + backupFolder + filename + file.FileExtension;
                string restoreFile = restoreFolder + filename + file.FileExtension;

                try
                {
                    // An existing target file has its attributes reset so that a read-only file
                    // can be deleted. A failed delete is only traced, and the copy is still
                    // attempted.
                    if (File.Exists(restoreFile))
                    {
                        FileInfo fileInfo = new FileInfo(restoreFile);
                        fileInfo.Attributes = FileAttributes.Normal;
                        fileInfo.Delete();
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                    BackupTrace.Instance.TraceInformation(ex.Message);
                }

                // Only files that CopyFile reports as copied go into SuccessfulFiles; per-file
                // failures are handled inside CopyFile.
                if (CopyFile(backupFile, restoreFile))
                {
                    this.SuccessfulFiles.Add(file);
                }

                // fKfolder is updated only here, after a file has been handled, which is what
                // skips the folder lookup for the following file of the same folder.
                fKfolder = file.FKFolder;
            }

            BackupTrace.Instance.TraceInformation("End copy media files.");

            // The copy fails only when there were files and none were copied; with no files, or at
            // least one copied, it succeeds.
            if (!fileList.IsNullOrEmpty())
            {
                if (this.SuccessfulFiles.IsNullOrEmpty())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// UpdateUserConfig.
        /// </summary>
        private void UpdateUserConfig()
        {
            try
            {
                // Looks under the restored user data path for folders whose path contains
                // MediaHome and checks each of their subfolders for a user.config file.
                DirectoryInfo folderDir = new DirectoryInfo(Path.Combine(this.targetUserDataPath, EllemexAGFolder));
                foreach (DirectoryInfo dInfo in folderDir.GetDirectories())
                {
                    if (dInfo.FullName.Contains(MediaHome))
                    {
                        foreach (DirectoryInfo didc in dInfo.GetDirectories())
                        {
                            foreach (FileInfo fInfo in didc.GetFiles())
                            {
                                if (fInfo.Name == UserConfig)
                                {
                                    string userconfig = fInfo.FullName;
                                    XmlDocument xmlDoc = new XmlDocument();
                                    // With no resolver set, the loaded XML cannot pull in external
                                    // resources.
                                    xmlDoc.XmlResolver = null;
                                    xmlDoc.Load(userconfig);
                                    // Settings are read from the userSettings child of the root
                                    // element; if it is missing, the file is not changed or saved.
                                    XmlNode rootNode = xmlDoc.DocumentElement.SelectSingleNode(RootName);
                                    if (rootNode != null)
                                    {
                                        // userSettingTemPaths maps a settings section name to
                                        // setting names and their local default paths, such as
                                        // import, download and temp folders under the user's
                                        // special folders.
                                        foreach (var pair in this.userSettingTemPaths)
                                        {
                                            // my movie-> eg: Elnolin.Properties.Settings
                                            var folderName = pair.Key;
                                            XmlNode myMovieNode = rootNode.SelectSingleNode(folderName);
                                            if (myMovieNode != null)
                                            {
                                                // Every setting element in the section is checked,
                                                // and only those whose name attribute has a
                                                // non-empty default in the map are changed.
                                                XmlNodeList childNodes = ((XmlElement)myMovieNode).GetElementsByTagName(SettingNodeName);
                                                
                                                if (childNodes != null)
                                                {
                                                  foreach (XmlNode childNode in childNodes)
                                                  {
                                                      string nameValue = ((XmlElement)childNode).GetAttribute(NameNodeName);
                                                      string correctValue = string.Empty;
                                                      if (pair.Value.TryGetValue(nameValue, out correctValue) && !correctValue.IsNullOrEmpty())
                                                      {
                                                          XmlNode valueNode = ((XmlElement)childNode).SelectSingleNode(ValueNodeName);
                                                          string val = valueNode.InnerText;
                                                          // A stored folder that does not exist on this
                                                          // machine is replaced by the default path.
                                                          if (!Directory.Exists(val))
                                                          {
                                                              valueNode.InnerText = correctValue;
                                                          }
                                                          else
                                                          {
                                                              try
                                                              {
                                                                  // An existing folder is tested by creating and
                                                                  // deleting a probe file whose name is appended
                                                                  // directly to the stored value; for example,
                                                                  // "C:\Music\" gives "C:\Music\NMHBR.Tmp".
                                                                  File.Create(Path.Combine(val + "NMHBR.Tmp")).Close();
                                                                  File.Delete(Path.Combine(val + "NMHBR.Tmp"));
                                                              }
                                                              catch (Exception ex)
                                                              {
                                                                  BackupTrace.Instance.TraceInformation(ex.Message);
                                                                  // If the probe cannot be created or deleted, the
                                                                  // folder is treated as unusable and the default path
                                                                  // is written.
                                                                  valueNode.InnerText = correctValue;
                                                              }
                                                          }
                                                      }
                                                  }
                                                }
                                            }
                                        }

                                        // The file is saved whenever the userSettings node exists,
                                        // even if no value changed.
                                        xmlDoc.Save(userconfig);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error here is traced and ignored, so a failure partway leaves the remaining
                // config files unchanged and does not fail the restore.
                MHStackTrace.Instance.Trace(ex);
                BackupTrace.Instance.TraceInformation(ex.Message);
            }
        }

        /// <summary>
        /// Backup folder have or not
        /// </summary>
        /// <param name="driverName">the name of the driver</param>
        /// <returns>have or not</returns>
        public bool CheckWathFolders(string driverName)
        {
            var hasWathFolders = false;
            try
            {
                MediaLibraries.LocalLibrary.Invoke(
                    mediaLibrary =>
                        {
                            // The join yields drives that have at least one folder in the local
                            // library.
                            var WatchFolders = from drive in mediaLibrary.Entities.Drive
                                               from folder in mediaLibrary.Entities.Folder
                                               where folder.FKDrive == drive.PKDrive
                                               select drive;
                            // True when the local library already has such drives.
                            hasWathFolders = WatchFolders.Count()>0;
                        },
                    DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                // On error the message is stored in Error and the result stays false.
                MHStackTrace.Instance.Trace(ex);
                this.Error.Message = ex.Message;
            }

            // For backups with contents, the restore folder check is run for the given drive so
            // that RestoreWatchFolders and the file mappings are ready; its result is not
            // returned.
            if (this.IsIncludeContents)
            {
                this.CheckRestoreFolderExist(driverName);
            }

            return hasWathFolders;
        }
    }
}
