/*
 * Reads the format the factory falls back to: any readable file without the .nji or .nda extension
 * whose second line is neither a BackupCatalog nor a Job element. LoadJob goes through
 * RestorePointMigration.ParseOldDataJob. Parse builds a RestoreData flagged as old and caches the
 * job for GetRootFolderList. ValidePassword reopens the archive through BaseMigration,
 * independently of Parse.
 */
using BIUCore.Migration;
using BIUCore.Models;
using Alphaleonis.Win32.Filesystem;
using System.Collections.Generic;
using BackItUp.NLogger;

namespace LocalFileRestore.Model
{
    class OldStructNbiFileParser : BaseNbiFileParser
    {
        /// <summary>
        /// Parse sets this field. It stays null until then, or when the loaded job is not a
        /// BackupJob.
        /// </summary>
        private BackupJob _bkJob;
        public OldStructNbiFileParser(string filePath, string dataFolder, bool isDataFile)
            : base(filePath, dataFolder,isDataFile)
        {
        }

        public override Job LoadJob()
        {
            Job loadJob = RestorePointMigration.ParseOldDataJob(_filePath);
            return loadJob;
        }

        public override RestoreData Parse()
        {
            // A null result or any other Job type fails the cast, and Parse returns null.
            _bkJob = LoadJob() as BackupJob;

            if (_bkJob == null)
                return null;
            
            RestoreData dateTime = new RestoreData();
            dateTime.FilePath = this._filePath;
            dateTime.IsNeedPassword = this._bkJob.Option.IsNeedPassword;
            dateTime.JobName = this._bkJob.JobName;
            dateTime.BackupDate = this._bkJob.LastRunTime;
            dateTime.BackupTarget = this._bkJob.TargetPath;
            // IsCD is true only when the job's target is a CD.
            if (this._bkJob.JobTarget == JobTarget.CD)
                dateTime.IsCD = true;
            else
                dateTime.IsCD = false;
            dateTime.IsOldVersion = true;
            dateTime.OldVersionNumber = this._bkJob.OldVersionNumber;
            dateTime.BackupArchivePath = this._dataFolder;
            dateTime.OldDescription = this._bkJob.OldDescription;

            // The data folder replaces the recorded target when the path is a data file, or when a
            // file with the same 15-character name prefix lies beside it.
            if (_isDataFile)
            {
                dateTime.BackupTarget = _dataFolder;
            }
            else
            {
                if (this.IsDataFileExistedInSameFolder(this._filePath))
                {
                    dateTime.BackupTarget = _dataFolder;
                }
            }
            dateTime.NbiFilePath = this._filePath;
            dateTime.CompressLevel = this._bkJob.Option.CompressLevel;
            dateTime.RootFolderList = this.GetRootFolderList();
            dateTime.Version = this.DataVer;
            return dateTime;
        }

        /// <summary>
        /// Returns false when the archive has no JobData or when any step throws; errors are logged
        /// and not rethrown. The validity flag is read only after the password has been set on the
        /// same JobData.
        /// </summary>
        public override bool ValidePassword(string pwd)
        {
            bool result = false;
            try
            {
                var migratedJob = BaseMigration.ParseOldDataJob(RenviDor.READ_DATA_TYPES.READ_DATA_ARCHIVE, this._filePath, true);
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
        /// before Parse or without a source list.
        /// </summary>
        protected List<string> GetRootFolderList()
        {
            List<string> rootFolders = new List<string>();

            if(_bkJob == null || _bkJob.SourceList == null)
                return rootFolders;

            foreach (BackupSource src in _bkJob.SourceList)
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
