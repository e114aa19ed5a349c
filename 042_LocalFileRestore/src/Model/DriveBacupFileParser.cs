/*
 * Reads drive-backup files, which the factory recognises by the .nda extension, for restore.
 * LoadJob goes through RestorePointMigration.ParseDriveBackupJob. Parse turns the DriveBackupJob
 * into a RestoreData flagged as an old version and adds its drive list with the first drive
 * preselected. The job is cached in _driveJob for GetRootFolderList, while ValidePassword reopens
 * the archive through BaseMigration independently of Parse.
 */
using BIUCore.Migration;
using BIUCore.Models;
using Alphaleonis.Win32.Filesystem;
using System.Collections.Generic;
using BackItUp.NLogger;

namespace LocalFileRestore.Model
{
    class DriveBacupFileParser : BaseNbiFileParser
    {
        /// <summary>
        /// Parse sets this field. It stays null until then, or when the loaded job is not a
        /// DriveBackupJob.
        /// </summary>
        private DriveBackupJob _driveJob;

        public DriveBacupFileParser(string filePath, string dataFolder, bool isDataFile)
            : base(filePath, dataFolder, isDataFile)
        {
        }

        public override Job LoadJob()
        {
            Job loadJob = RestorePointMigration.ParseDriveBackupJob(_filePath);
            return loadJob;
        }

        public override RestoreData Parse()
        {
            // A null result or any other Job type fails the cast, and Parse returns null.
            _driveJob = LoadJob() as DriveBackupJob;

            if (_driveJob == null)
                return null;

            RestoreData data = new RestoreData();
            data.FilePath = this._filePath;
            data.IsNeedPassword = _driveJob.Option.IsNeedPassword;
            data.JobName = _driveJob.JobName;
            data.BackupDate = _driveJob.LastRunTime;
            data.BackupTarget = _driveJob.TargetPath;

            data.DriveItemList = _driveJob.DriveList;

            // With one or more drives, the first is marked IsSelected and becomes SelectedDrive;
            // an empty list leaves no drive selected.
            if (data.DriveItemList.Count >= 1)
            {
                data.DriveItemList[0].IsSelected = true;
                data.SelectedDrive = data.DriveItemList[0];
            }

            data.IsOldVersion = true;
            data.OldVersionNumber = _driveJob.OldVersionNumber;
            data.BackupArchivePath = _dataFolder;
            data.OldDescription = _driveJob.OldDescription;

            // The data folder replaces the recorded target when the path is a data file, or when a
            // file sharing its 15-character name prefix lies beside it.
            if (_isDataFile)
            {
                data.BackupTarget = _dataFolder;
            }
            else
            {
                if (this.IsDataFileExistedInSameFolder(_filePath))
                {
                    data.BackupTarget = _dataFolder;
                }
            }

            data.NbiFilePath = this._filePath;
            data.CompressLevel = this._driveJob.Option.CompressLevel;
            data.RootFolderList = this.GetRootFolderList();
            data.Version = this.DataVer;
            return data;
        }

        /// <summary>
        /// Returns false when the archive has no JobData or when anything throws; errors are logged
        /// and not rethrown. The validity flag is read only after the password has been set on the
        /// same JobData.
        /// </summary>
        public override bool ValidePassword(string pwd)
        {
            bool result = false;
            try
            {
                var migratedJob = BaseMigration.ParseDriveBackupJob(RenviDor.READ_DATA_TYPES.READ_DATA_ARCHIVE, this._filePath, true);
                if (migratedJob.JobData != null)
                {
                    migratedJob.JobData.SetProperty(
                        RenviDor.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PASSWORD, pwd);
                    result = migratedJob.JobData.GetProperty(RenviDor.NB_JOBDATA_PROPERTY_TYPE.
                        NB_JOBDATA_PROPERTY_IS_PASSWORD_VALID);
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.DefaultLogger.Error("ValidePassword", ex);
            }
            return result;
        }


        /// <summary>
        /// Returns the distinct drive roots of the sources, compared ignoring case, with the first
        /// spelling kept. For example, C:\A, c:\B and D:\X give ["C:\", "D:\"]. The list is empty
        /// before Parse or when there is no source list.
        /// </summary>
        protected List<string> GetRootFolderList()
        {
            List<string> rootFolders = new List<string>();

            if (_driveJob == null || _driveJob.SourceList == null)
                return rootFolders;

            foreach (BackupSource src in _driveJob.SourceList)
            {
                string rootPath = Path.GetPathRoot(src.SourcePath);
                bool isRootPathAdded = false;

                foreach (string path in rootFolders)
                {
                    if (string.Compare(rootPath, path, true) == 0)
                    {
                        isRootPathAdded = true;
                        break;
                    }
                }

                if (!isRootPathAdded)
                {
                    rootFolders.Add(rootPath);
                }
            }

            return rootFolders;
        }
    }
}
