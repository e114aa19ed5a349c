/*
 * Reads .nji job files, which the factory labels Current, for restore. LoadJob uses JobLoader.
 * Parse accepts only backup-type jobs and turns them into a RestoreData flagged as neither old nor
 * CD, locating the last backup's nbix file when it can. ValidePassword compares against the
 * password in the job that Parse cached, so Parse must run first.
 */
using BIUCore.Models;
using Alphaleonis.Win32.Filesystem;
using System.Collections.Generic;
using BIUCore.Core;

namespace LocalFileRestore.Model
{
    class JobFormatNjiFileParser : BaseNbiFileParser
    {
        /// <summary>
        /// Parse sets this field, and only for backup-type jobs; it is null before Parse or after a
        /// rejected job.
        /// </summary>
        private BackupJob _bkJob;
        public JobFormatNjiFileParser(string filePath, string dataFolder, bool isDataFile)
            : base(filePath, dataFolder, isDataFile)
        {
        }

        public override Job LoadJob()
        {
            Job loadJob = new JobLoader().Load(_filePath);
            return loadJob;
        }

        public override RestoreData Parse()
        {
            Job myJob = LoadJob();

            // Jobs of any other JobType are rejected here before the cast, so Parse returns null
            // for them.
            if (myJob.Type != JobType.BackupJob)
                return null;

            _bkJob = myJob as BackupJob;

            if (_bkJob == null)
                return null;

            RestoreData data = new RestoreData();
            data.FilePath = this._filePath;
            data.IsNeedPassword = _bkJob.Option.IsNeedPassword;
            data.JobName = _bkJob.JobName;
            data.BackupDate = _bkJob.LastRunTime;
            data.BackupTarget = _bkJob.TargetPath;
            data.IsCD = false;

            data.IsOldVersion = false;
            data.OldVersionNumber = _bkJob.OldVersionNumber;
            data.BackupArchivePath = _dataFolder;
            data.OldDescription = _bkJob.OldDescription;

            // The data folder overrides the job's TargetPath when the path is a data file, or when
            // a file sharing its 15-character prefix sits in the same folder.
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

            data.CompressLevel = this._bkJob.Option.CompressLevel;

            // The recorded nbix path is used if it exists; otherwise the same file name is tried
            // under the data folder, so "E:\Bak\x.nbix" becomes "F:\Copy\x.nbix" for data folder
            // F:\Copy. If neither exists, NbixFilePath stays unset.
            if (_bkJob.LastBackupFile != null)
            {
                if (File.Exists(_bkJob.LastBackupFile.NbixFilePath))
                {
                    data.NbixFilePath = _bkJob.LastBackupFile.NbixFilePath;
                }
                else
                {
                    string fileName = Path.GetFileName(_bkJob.LastBackupFile.NbixFilePath);
                    string fullFileName = Path.Combine(_dataFolder, fileName);
                    if (File.Exists(fullFileName))
                    {
                        data.NbixFilePath = fullFileName;
                    }
                }
            }

            data.RootFolderList = this.GetRootFolderList();
            data.Version = this.DataVer;

            return data;
        }

        /// <summary>
        /// Returns false before Parse, for a null or empty password, or when the job needs no
        /// password. Otherwise it returns true only on an exact, case-sensitive match with the
        /// stored password.
        /// </summary>
        public override bool ValidePassword(string pwd)
        {
            if (this._bkJob == null || string.IsNullOrEmpty(pwd))
                return false;

            if (_bkJob.Option.IsNeedPassword
                && string.Compare(_bkJob.Option.Password, pwd) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the distinct drive roots of the sources, compared ignoring case, with the first
        /// spelling kept; the list is empty before Parse or without a source list.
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
