/*
 * Bindable model for one selectable job type: its JobTaskType, name, introduction, description
 * lines, extra text, four images and a checked flag, plus OnlineTarget and OnlineServiceInfo
 * auto-properties that do not notify. Like OnlineStorage it implements IToggledCategory. The
 * static JobTypeToJobTaskType maps a core JobType and a copy flag onto a JobTaskType.
 */
using BIUCore.Models;
using JobTaskType = BackItUp.Modules.Backup.Model.JobTask.JobTaskType;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.Generic;
using System.Windows.Media;
using Utilities.Common;


namespace BackItUp.Modules.Backup.Model
{
    public class JobTask : NotificationObject, Theme.Interface.IToggledCategory
    {
        public enum JobTaskType
        {
            Online,
            Snapshot,
            Copy,
            Sync,
            Mobile
        }

        private JobTaskType type;
        private ImageSource image;
        private ImageSource imageChecked;
        private ImageSource imageHover;
        private ImageSource icon;
        private string introduction = string.Empty;
        /// <summary>
        /// Starts as a List&lt;string&gt;; the list constructor depends on that concrete type.
        /// </summary>
        private IList<string> descriptions = new List<string>();
        private string name = string.Empty;
        private string extraInfo = string.Empty;
        /// <summary>
        /// New tasks start checked.
        /// </summary>
        private bool isChecked = true;

        public JobTask()
        {
        }
        /// <summary>
        /// Copies the given lines into the initial list instead of keeping the caller's list; the
        /// cast holds because the field still has the List made at declaration. A null argument
        /// makes AddRange throw.
        /// </summary>
        public JobTask(IList<string> descriptions)
        {
            ((List<string>)this.Descriptions).AddRange(descriptions);
        }

        public JobTaskType Type
        {
            get { return type; }
            set
            {
                type = value;
                RaisePropertyChanged(() => Type);
            }
        }

        public string Introduction
        {
            get { return introduction; }
            set
            {
                introduction = value;
                RaisePropertyChanged(() => Introduction);
            }
        }

        public IList<string> Descriptions
        {
            get { return descriptions; }
            // Replacing the whole list raises a change; adding items to the current list does not.
            set
            {
                descriptions = value;
                RaisePropertyChanged(() => Descriptions);
            }
        }

        /// <summary>
        /// Plain auto-property: changing it raises no PropertyChanged.
        /// </summary>
        public OnlineTarget OnlineTarget { get; set; }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string ExtraInfo
        {
            get { return extraInfo; }
            set
            {
                extraInfo = value;
                RaisePropertyChanged(() => ExtraInfo);
            }
        }

        public ImageSource Image
        {
            get { return image; }
            set
            {
                image = value;
                RaisePropertyChanged(() => Image);
            }
        }

        public ImageSource ImageChecked
        {
            get { return imageChecked; }
            set
            {
                imageChecked = value;
                RaisePropertyChanged(() => ImageChecked);
            }
        }

        public ImageSource ImageHover
        {
            get { return imageHover; }
            set
            {
                imageHover = value;
                RaisePropertyChanged(() => ImageHover);
            }
        }

        public ImageSource Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                RaisePropertyChanged(() => Icon);
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification.
        /// </summary>
        public OnlineServiceInfo OnlineServiceInfo { get; set; }
        #region functions
        /// <summary>
        /// BackupJob and ODDBackupJob give Copy when isCopyBackup is true, else Snapshot; SyncJob
        /// gives Sync and MobileBackupJob gives Mobile. Any other JobType falls back to Copy, and
        /// Online is never returned.
        /// </summary>
        public static JobTaskType JobTypeToJobTaskType(JobType jobType, bool isCopyBackup)
        {
            // Default result for job types the switch does not list.
            JobTaskType retType = JobTaskType.Copy;

            switch (jobType)
            {
                case JobType.BackupJob:
                case JobType.ODDBackupJob:
                    if (isCopyBackup)
                    {
                        retType = JobTaskType.Copy;
                    }
                    else
                    {
                        retType = JobTaskType.Snapshot;
                    }

                    break;

                case JobType.SyncJob:
                    retType = JobTaskType.Sync;
                    break;

                case JobType.MobileBackupJob:
                    retType = JobTaskType.Mobile;
                    break;
            }

            return retType;
        }
        #endregion
    }
}
