/*
 * Reads BackupCatalog-format files for restore. LoadJob hands the path to
 * RestorePointMigration.ParseOldJob. Parse turns the resulting BackupJob into a RestoreData
 * flagged as an old version and caches the job in _bkJob for GetRootFolderList. Password checking
 * does not use that cache: it reopens the archive through BaseMigration and asks the job data
 * whether the supplied password is valid.
 */
using BIUCore.Migration;
using BIUCore.Models;
using Alphaleonis.Win32.Filesystem;
using System.Collections.Generic;
using BackItUp.NLogger;

namespace LocalFileRestore.Model
{
    class BackupCatalogNbiFileParser : BaseNbiFileParser
    {
        /// <summary>
        /// Parse sets this field. It stays null until Parse runs, and is still null afterwards if
        /// the loaded job is not a BackupJob.
        /// </summary>
        private BackupJob _bkJob;
        public BackupCatalogNbiFileParser(string filePath, string dataFolder, bool isDataFile)
            : base(filePath, dataFolder, isDataFile)
        {
        }

        public override Job LoadJob()
        {
            Job loadJob = RestorePointMigration.ParseOldJob(_filePath);
            return loadJob;
        }

        public override RestoreData Parse()
        {
            // The as-cast yields null for a null result or for any other Job type, and Parse then
            // returns null instead of a RestoreData.
            _bkJob = LoadJob() as BackupJob;

            if (_bkJob == null)
                return null;

            RestoreData data = new RestoreData();
            data.FilePath = this._filePath;
            data.IsNeedPassword = _bkJob.Option.IsNeedPassword;
            data.JobName = _bkJob.JobName;
            data.BackupDate = _bkJob.LastRunTime;
            data.BackupTarget = _bkJob.TargetPath;
            if (_bkJob.JobTarget == JobTarget.CD)
                data.IsCD = true;
            else
                data.IsCD = false;

            data.IsOldVersion = true;
            data.OldVersionNumber = _bkJob.OldVersionNumber;
            data.BackupArchivePath = _dataFolder;
            data.OldDescription = _bkJob.OldDescription;

            // The job's recorded TargetPath is replaced by the data folder in two cases: when the
            // given path is itself a data file, or when a file sharing its first 15 name
            // characters sits in the same folder.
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
            data.CompressLevel = this._bkJob.Option.CompressLevel;
            data.RootFolderList = this.GetRootFolderList();
            data.Version = this.DataVer;
            return data;
        }

        public override bool ValidePassword(string pwd)
        {
            return IsCorrectPassword(pwd);
        }

        /// <summary>
        /// Returns false when the archive has no JobData or when any step throws; exceptions are
        /// logged and not rethrown. The validity property is read only after the password has been
        /// set on the same JobData object.
        /// </summary>
        public bool IsCorrectPassword(string password)
        {
            bool result = false;
            try
            {
                var migratedJob = BaseMigration.ParseOldJob(RenviDor.READ_DATA_TYPES.READ_DATA_ARCHIVE, this._filePath,
                    true);
                if (migratedJob.JobData != null)
                {
                    migratedJob.JobData.SetProperty(
                        RenviDor.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PASSWORD, password);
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
        /// Collects the distinct drive roots of the job's sources in first-seen order, keeping the
        /// first spelling; a case-insensitive scan skips repeats. For sources C:\A, c:\B and D:\X
        /// the result is ["C:\", "D:\"]. The list is empty before Parse or when the job has no
        /// source list.
        /// </summary>
        protected List<string> GetRootFolderList()
        {
            List<string> rootFolders = new List<string>();

            if (_bkJob == null || _bkJob.SourceList == null)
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
