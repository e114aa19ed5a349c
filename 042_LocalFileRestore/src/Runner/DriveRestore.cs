/*
 * Runs a restore of a drive image backup. It copies the RestoreData into a new RestoreJob,
 * registers the job with the UI job manager and forces it to start. Job status changes are mapped
 * onto the BaseRestore counters, and job start and end are re-raised with the RestoreData
 * attached. Unlike the other runners, it flags the job as a drive backup and passes on the
 * selected drive item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Utilities;
using BIUCore;
using BIUCore.Models;
using static BIUCore.DataManager;

namespace LocalFileRestore.Runner
{
    public class DriveRestore : BaseRestore
    {        
        /// <summary>
        /// StartRestore sets this; Stop and the status handler read it. It is null until Start
        /// runs.
        /// </summary>
        protected RestoreJob restoreJob = null;
        
        public DriveRestore(RestoreData resData) : base(resData) { }

        #region Start
        /// <summary>
        /// Each call builds and starts a new job and replaces restoreJob, so Stop only reaches the
        /// latest one.
        /// </summary>
        public override bool Start()
        {
            //Don't check job exist in manager,because we only need run it once...
            StartRestore();

            return true;
        }
        #endregion

        #region Stop
        /// <summary>
        /// Before Start, or if job creation failed, restoreJob may be null; Stop then does nothing
        /// but return true.
        /// </summary>
        public override bool Stop()
        {
            if(this.restoreJob != null)
            {
                UIJobManagerInstance.ForceStop(this.restoreJob);
            }

            return true;
        }
        #endregion

        private void StartRestore()
        {
            try
            {
                // The as-cast gives null if the created job is not a RestoreJob. The next
                // assignment then throws, the catch logs it, and no job is started.
                this.restoreJob = Job.CreateNewJob(JobType.Restore) as RestoreJob;
                this.restoreJob.CreatedTime = DateTime.Now;
                this.restoreJob.IsActived = true;
                this.restoreJob.JobName = _restoreData.JobName;
                // These two defaults are replaced below by IsOldVersion and OldVersionNumber from
                // the data, so the final values come from the parsed file.
                this.restoreJob.IsOldFormatVersion = true;
                this.restoreJob.OldVersionNumber = 0;
                this.restoreJob.IsDriveBackup = true;

                this.restoreJob.TargetPath = _restoreData.TargetPath;
                // SelectedDrive chooses which drive inside the image gets restored.
                this.restoreJob.SelectedDriveItem = _restoreData.SelectedDrive;

                // Options are created only when the new job has none, so existing options are kept
                // and then overwritten field by field.
                if (this.restoreJob.RestoreOption == null)
                {
                    this.restoreJob.RestoreOption = new RestoreOption();
                }

                this.restoreJob.JobTarget = _restoreData.IsCD ? JobTarget.Optical : JobTarget.Local;
                this.restoreJob.IsOldFormatVersion = _restoreData.IsOldVersion;
                this.restoreJob.OldVersionNumber = _restoreData.OldVersionNumber;

                //fixed restore issue for cd
                this.restoreJob.RestoreOption.ConflictOpt = ConflictOption.Overwrite;
                this.restoreJob.RestoreOption.IsArchive = true;
                this.restoreJob.RestoreOption.OnlineUserEmail = String.Empty;

                this.restoreJob.RestoreOption.CompressLevel = _restoreData.CompressLevel;
                this.restoreJob.RestoreOption.IsNeedPassword = _restoreData.IsNeedPassword;
                this.restoreJob.RestoreOption.Password = _restoreData.Password;

                this.restoreJob.BackupArchivePath = _restoreData.BackupArchivePath;

                // Archiving is turned back off for CompressLevel.None and CatalogOnly. Any other
                // level keeps the IsArchive value of true set above.
                if (this.restoreJob.RestoreOption.CompressLevel == CompressLevel.None ||
                    this.restoreJob.RestoreOption.CompressLevel == CompressLevel.CatalogOnly)
                {
                    this.restoreJob.RestoreOption.IsArchive = false;
                }

                if (this.restoreJob.SelectedFileList == null)
                {
                    this.restoreJob.SelectedFileList = new List<RestoreFile>();
                }
                // Each root folder becomes one selected RestoreFile appended to the job's list. A
                // null RootFolderList throws here and ends in the catch; an empty one selects
                // nothing.
                foreach (var rootFolder in _restoreData.RootFolderList)
                {
                    RestoreFile restoreFile = new RestoreFile() { FilePath = rootFolder };
                    this.restoreJob.SelectedFileList.Add(restoreFile);
                }

                this.restoreJob.NbiFilePath = _restoreData.NbiFilePath;
                this.restoreJob.NbixFilePath = _restoreData.NbixFilePath;
                this.restoreJob.BackupTarget = _restoreData.BackupTarget;

                // Handlers are attached before the job is registered and started, so notifications
                // raised once it runs reach this runner.
                this.restoreJob.JobStatus.PropertyChanged += new PropertyChangedEventHandler(JobStatus_PropertyChanged);
                this.restoreJob.JobStatus.JobStartEventHandler += new JobStatusChangedEventHandler(JobStatus_JobStartEventHandler);
                this.restoreJob.JobStatus.JobEndEventHandler += new JobStatusChangedEventHandler(JobStatus_JobEndEventHandler);

                UIJobManagerInstance.AddRestoreJob(this.restoreJob);
                UIJobManagerInstance.ForceStart(this.restoreJob);
            }
            catch (Exception e)
            {
                BackItUp.NLogger.LogHelper.DefaultLogger.Error("StartRestore", e);
            }
        }

        #region Event handler
        /// <summary>
        /// Takes each value from restoreJob.JobStatus, not from the sender, and ignores property
        /// names not listed. Progress is divided by 100, so 80 becomes 0.8.
        /// </summary>
        void JobStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "TotalCount":
                    this.TotalFileCount = this.restoreJob.JobStatus.TotalCount;
                    break;
                case "TotalSize":
                    this.TotalFileSize = this.restoreJob.JobStatus.TotalSize;
                    break;
                case "SucceededCount":
                    this.TransferredFileCount = this.restoreJob.JobStatus.SucceededCount;
                    break;
                case "SucceededSize":
                    this.TransferredFileSize = this.restoreJob.JobStatus.SucceededSize;
                    break;
                case "Progress":
                    this.Progress = this.restoreJob.JobStatus.Progress / 100.0f;
                    break;
                case "CurrentItem":
                    this.CurrentFile = this.restoreJob.JobStatus.CurrentItem;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Re-raises the job's start through BaseRestore, adding the RestoreData.
        /// </summary>
        void JobStatus_JobStartEventHandler(object sender, JobStatusChangedEventArgs e)
        {
            OnRestoreStartEventHandler(e);
        }

        /// <summary>
        /// Re-raises the job's end through BaseRestore, adding the RestoreData.
        /// </summary>
        void JobStatus_JobEndEventHandler(object sender, JobStatusChangedEventArgs e)
        {
            base.OnRestoreEndEventHandler(e);
        }
        #endregion


    }
}
