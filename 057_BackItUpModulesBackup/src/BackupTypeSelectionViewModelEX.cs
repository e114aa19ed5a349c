/*
 * Drives the first screen of the backup wizard, where the user picks one of four job kinds: local
 * copy, local snapshot, folder sync or online backup. The constructor builds a fixed read-only
 * list of task cards and selects the copy card. Loaded then decides whether the online card is
 * shown, subscribes to target, type and cloud-list events, and publishes events for any job type
 * or online account found in the navigation parameters. The event handlers replace CurrentTask,
 * and for an online account they rewrite that card's introduction and descriptions with storage
 * details. Going forward writes a BackupNaviInfo into the shared parameter object and then opens
 * the sources view, or opens the folder picker for sync. OnNavigatedTo supplies the parameter
 * object and journal that Loaded and the forward path read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Interface;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using BackItUp.Infrastructure.Navigation;
using BackItUp.Modules.Backup.Event;
using BackItUp.Modules.Backup.Model;
using BIUCore.Cloud;
using BIUCore.Extension;
using BIUCore.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Utilities.Common;
using Utilities.Extensions;
using System.Collections.ObjectModel;
using BackItUp.Infrastructure.Models;
using Microsoft.CSharp;
using BackItUp.Infrastructure.CommonUtility;

namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// Backup部分第一个界面的VM
    /// 1)包含4个选项：本地备份(Copy)、本地快照(Snapshot)、文件夹同步(Sync)、在线备份(Online)
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class BackupTypeSelectionViewModelEX : ViewModelBase, IViewInfo, IEllemexGuideTracking, INavigationAware, ICleanup, INavigationExtension
    {
        /// <summary>
        /// Captured in OnNavigatedTo and used here only as a gate: while it is null,
        /// UpdateBackupJobNavigationParameters writes nothing and returns false.
        /// </summary>
        private IRegionNavigationJournal navigationJournal;

        /// <summary>
        /// The online account chosen for the online card, or null when the target is local. It is
        /// cleared on each load and on each plain type change, and set from
        /// BackupTargetSelectedEvent. Whether it is null decides if the forward path builds an
        /// online job or a local one.
        /// </summary>
        private BackupTargetOnlineDeviceInfo onlineTargetInfo = null;

        /// <summary>
        /// The four cards, built once in the constructor. Every CurrentTask assignment picks from
        /// this list by type, so changes made to a card object, such as the online introduction and
        /// descriptions, stay on it for the life of this view model.
        /// </summary>
        private ReadOnlyCollection<JobTask> tasks;

        private JobTask currentTask;

        /// <summary>
        /// Starts collapsed and is set in Loaded from the license check.
        /// </summary>
        private Visibility onlineTargetVisibility;

        /// <summary>
        /// Set to 2 here, then reset in Loaded to 1 when the online card is hidden and to 2 when it
        /// is shown.
        /// </summary>
        private int itemsCount;

        #region Properties

        [Import]
        public IRegionManager RegionManager { get; set; }

        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// The selected card. Forward navigation, the details window and the second context level
        /// all read it, and it may become null if a lookup by type finds no card.
        /// </summary>
        public JobTask CurrentTask
        {
            get { return this.currentTask; }
            set
            {
                this.currentTask = value;
                this.RaisePropertyChanged("CurrentTask");
                // CanGoForward is computed from CurrentTask, so bindings to it are refreshed here
                // on every selection change.
                this.RaisePropertyChanged("CanGoForward");
                // Passes this view model to the guide-tracking helper after each selection change,
                // including the default selection made in the constructor.
                EllemexGuideHelper.SendEllemexGuideTracking(this);
            }
        }

        public Visibility OnlineTargetVisibility
        {
            get { return this.onlineTargetVisibility; }
            set
            {
                this.onlineTargetVisibility = value;
                this.RaisePropertyChanged("OnlineTargetVisibility");
            }
        }

        public int ItemsCount
        {
            get { return this.itemsCount; }
            set
            {
                this.itemsCount = value;
                this.RaisePropertyChanged("ItemsCount");
            }
        }

        public ICommand GoBackCommand { get; private set; }

        public ICommand GoForwardCommand { get; private set; }

        public ICommand OpenDetailsCommand { get; private set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Each card starts unchecked, with a localized name, images and descriptions. The copy and
        /// snapshot cards join several description strings into one space-separated entry, while
        /// sync and online carry a single string. The online card's default description is replaced
        /// later, once an account is selected.
        /// </summary>
        [ImportingConstructor]
        public BackupTypeSelectionViewModelEX(IEventAggregator eventAggregator)
        {
            //create task items
            this.tasks = new ReadOnlyCollection<JobTask>(new List<JobTask>() {
                new JobTask()
                {
                    Type = JobTask.JobTaskType.Copy,
                    IsChecked = false,
                    Name = ResourceProvider.LoadString(@"IDS_BACKUP_LOCAL_COPY"),
                    ImageChecked = ResourceProvider.LoadImageSource(@"IMG_BACKUP_ADDCOPY_SELECTED"),
                    Image = ResourceProvider.LoadImageSource(@"IMG_BACKUP_ADDCOPY_NORMAL"),
                    ImageHover = ResourceProvider.LoadImageSource(@"IMG_BACKUP_ADDCOPY_SELECTED"),
                    Introduction = ResourceProvider.LoadString(@"IDS_BACKUP_LOCAL_COPY"),
                    Descriptions = new List<string>() { String.Join(" ", new List<string>()
                                                                        {
                                                                            ResourceProvider.LoadString(@"IDS_BACKUP_LOCAL_COPY_DESCRIPTION1"),
                                                                            ResourceProvider.LoadString(@"IDS_BACKUP_LOCAL_COPY_DESCRIPTION2"),
                                                                            ResourceProvider.LoadString(@"IDS_BACKUP_LOCAL_COPY_DESCRIPTION3"),
                                                                            ResourceProvider.LoadString(@"IDS_BACKUP_LOCAL_COPY_DESCRIPTION4")
                                                                        })}
                },
                new JobTask()
                {
                    Type = JobTask.JobTaskType.Snapshot,
                    IsChecked = false,
                    Name = ResourceProvider.LoadString(@"IDS_BACKUP_LOCAL_SNAPSHOT"),
                    ImageChecked = ResourceProvider.LoadImageSource(@"IMG_BACKUP_ADDSNAPSHOT_SELECTED"),
                    Image = ResourceProvider.LoadImageSource(@"IMG_BACKUP_ADDSNAPSHOT_NORMAL"),
                    ImageHover = ResourceProvider.LoadImageSource(@"IMG_BACKUP_ADDSNAPSHOT_SELECTED"),
                    Introduction = ResourceProvider.LoadString(@"IDS_BACKUP_LOCAL_SNAPSHOT"),
                    Descriptions = new List<string>() { String.Join(" ",new List<string>()
                                                                        {
                                                                            ResourceProvider.LoadString(@"IDS_BACKUP_LOCAL_SNAPSHOT_DESCRIPTION1"),
                                                                            ResourceProvider.LoadString(@"IDS_BACKUP_LOCAL_SNAPSHOT_DESCRIPTION2"),
                                                                            ResourceProvider.LoadString(@"IDS_BACKUP_LOCAL_SNAPSHOT_DESCRIPTION3")
                                                                   })}
                },
                 new JobTask()
                {
                    Type = JobTask.JobTaskType.Sync,
                    IsChecked = false,
                    Name = ResourceProvider.LoadString(@"IDS_BACKUP_SYNC_SUBJECT"),
                    ImageChecked = ResourceProvider.LoadImageSource(@"IMG_BACKUP_ADDSYNC_SELECTED"),
                    Image = ResourceProvider.LoadImageSource(@"IMG_BACKUP_ADDSYNC_NORMAL"),
                    ImageHover = ResourceProvider.LoadImageSource(@"IMG_BACKUP_ADDSYNC_SELECTED"),
                    Introduction = ResourceProvider.LoadString(@"IDS_BACKUP_SYNC_INTRODUCTION"),
                    Descriptions = new List<string>() { ResourceProvider.LoadString(@"IDS_BACKUP_SYNC_DESCRIPTION1") }
                },
                 new JobTask()
                {
                    Type = JobTask.JobTaskType.Online,
                    IsChecked = false,
                    Name = ResourceProvider.LoadString(@"IDS_BACKUP_ONLINE_COPY"),
                    ImageChecked = ResourceProvider.LoadImageSource(@"IMG_BACKUP_ADDCLOUD_SELECTED"),
                    Image = ResourceProvider.LoadImageSource(@"IMG_BACKUP_ADDCLOUD_NORMAL"),
                    ImageHover = ResourceProvider.LoadImageSource(@"IMG_BACKUP_ADDCLOUD_SELECTED"),
                    Introduction = ResourceProvider.LoadString(@"IDS_BACKUP_ONLINE_COPY"),
                    Descriptions=new List<string>() { ResourceProvider.LoadString(@"IDS_BACKUP_ONLINE_DESCRIPTION_DEFAULT")}
                }
            });

            // The online card stays hidden until Loaded has checked the license.
            this.onlineTargetVisibility = Visibility.Collapsed;
            this.itemsCount = 2;

            // This check runs after the cards are built, so a null aggregator still loads all the
            // card resources before the exception is thrown.
            if (eventAggregator == null)
            {
                throw new ArgumentNullException("eventAggregator");
            }

            // All three commands share the CanExcute predicate.
            this.GoBackCommand = new DelegateCommand<object>(OnGoBack, CanExcute);
            this.GoForwardCommand = new DelegateCommand<object>(OnGoForward, CanExcute);
            this.OpenDetailsCommand = new DelegateCommand<object>(OnOpenDetails, this.CanExcute);
            this.EventAggregator = eventAggregator;
            // Copy is the default selection. It is assigned through the property rather than the
            // field, so the change notifications and guide tracking also run for it.
            this.CurrentTask = this.tasks.FirstOrDefault(task => task.Type == JobTask.JobTaskType.Copy);
        }

        /// <summary>
        /// Runs each time the view is shown. It resets the online account, applies license
        /// visibility, announces this view, subscribes the handlers that Unloaded removes, and
        /// restores a selection from the parameters.
        /// </summary>
        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);

            // An account chosen on an earlier visit is dropped, so the forward path builds a local
            // job unless a new account is selected.
            this.onlineTargetInfo = null;

            var showOnlineTask = EllemexLicenseManager.Instance.IsVisiableForOnlineStorageFeature();

            this.OnlineTargetVisibility = showOnlineTask ? Visibility.Visible : Visibility.Collapsed;

            // Example: when the license allows online storage, visibility is Visible and
            // ItemsCount becomes 2; when it does not, Collapsed gives 1.
            this.ItemsCount = this.OnlineTargetVisibility == Visibility.Collapsed ? 1 : 2;

            // Publishes this instance, which also acts as the IViewInfo whose view name and
            // context levels are defined further down.
            this.EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(this);

            // Both handlers are dispatched on the UI thread because they change bound properties.
            this.EventAggregator.GetEvent<BackupTargetSelectedEvent>().Subscribe(this.OnBackupTargetSelected, ThreadOption.UIThread);
            this.EventAggregator.GetEvent<BackupTypeSelectedEvent>().Subscribe(this.OnBackupTypeSelected, ThreadOption.UIThread);

            // Lets the view drop an online account that is deleted in the cloud manager while it
            // is selected.
            CloudManager.Instance.CloudListChanged += this.Instance_CloudListChanged;

            // The parameter object stays null until OnNavigatedTo has run. A stored value that is
            // not a BackupNaviInfo reaches SelectDefaultType as null, which makes it fall back to
            // the task-type key.
            if (base.ComplexParamObject != null)
            {
                var naviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;

                this.SelectDefaultType(naviInfo);
            }
        }

        /// <summary>
        /// Turns the navigation parameters into events. With no job to restore, it publishes the
        /// requested task type, if one is given. With a job, it publishes either the online account
        /// that job uses or the card type derived from the job.
        /// </summary>
        private void SelectDefaultType(BackupNaviInfo naviInfo)
        {
            if (naviInfo.IsNull() || naviInfo.TempJob.IsNull())
            {
                // The task-type key is read only here, when there is no temporary job, and the
                // cast requires the stored value to be a JobTaskType.
                if (!base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_TASK_TYPE].IsNull())
                {
                    var taskType = (JobTask.JobTaskType)base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_TASK_TYPE];

                    switch (taskType)
                    {
                        // Online is not sent as a TypeSelectedEvent. The UI action for the online
                        // storage target click is raised instead, and the other three types are
                        // published directly.
                        case JobTask.JobTaskType.Online:
                            this.EventAggregator.GetEvent<UIActionEvent<Object>>().Publish(new UIActionEventArgs<Object>() { ActionType = UIActionTypes.TriggerOnlineStorageTargetClickEvent });
                            break;
                        case JobTask.JobTaskType.Snapshot:
                        case JobTask.JobTaskType.Sync:
                        case JobTask.JobTaskType.Copy:
                            this.EventAggregator.GetEvent<TypeSelectedEvent>().Publish(new TypeSelectedEventArgs() { JobTaskType = taskType });
                            break;
                    }
                }

                return;
            }

            // An online job is restored as online only when its account details can be rebuilt;
            // otherwise the copy card is published.
            if (naviInfo.TempJob.JobTarget == JobTarget.OnlineStorage)
            {
                var isOnlineTarget = false;

                // Null-conditional access means that a missing TempJob or ExtendJobTarget yields
                // null. Null matches no case, so isOnlineTarget stays false and the copy fallback
                // is used.
                switch (naviInfo.TempJob?.ExtendJobTarget?.ServiceProtocol)
                {
                    // This protocol identifies the account by the stored email, and an empty email
                    // leaves the job unrestored as online.
                    case ServiceProtocol.Ellemex:
                        if (!string.IsNullOrEmpty(naviInfo.TempJob.Option.OnlineUserEmail))
                        {
                            isOnlineTarget = true;
                            this.EventAggregator.GetEvent<OnlineAccountSelectedEvent>().Publish(
                                new OnlineAccountSelectedEventArgs()
                                {
                                    OnlineTarget = naviInfo.TempJob.ExtendJobTarget.OnlineTarget,
                                    Email = naviInfo.TempJob.Option.OnlineUserEmail
                                });
                        }
                        break;
                    // WebDav accounts carry no email. The host and user name come from the
                    // target's service info instead, and the event is sent only when
                    // GetOnlineServiceInfo returns a value.
                    case ServiceProtocol.WebDav:
                        var info = naviInfo.TempJob.GetOnlineServiceInfo();
                        if (!info.IsNull())
                        {
                            isOnlineTarget = true;
                            this.EventAggregator.GetEvent<OnlineAccountSelectedEvent>().Publish(
                                new OnlineAccountSelectedEventArgs()
                                {
                                    OnlineTarget = naviInfo.TempJob.ExtendJobTarget.OnlineTarget,
                                    Email = null,
                                    Host=naviInfo.TempJob.ExtendJobTarget?.OnlineServiceInfo?.Host,
                                    UserName=naviInfo.TempJob.ExtendJobTarget?.OnlineServiceInfo?.UserName
                                });
                        }
                        break;
                }

                // Example: an online job using WebDav but with no service info reaches this point
                // with isOnlineTarget false, so a TypeSelectedEvent for Copy is published.
                if (!isOnlineTarget)
                {
                    this.EventAggregator.GetEvent<TypeSelectedEvent>().Publish(new TypeSelectedEventArgs() { JobTaskType = JobTask.JobTaskType.Copy });
                    return;
                }
            }
            else
            {
                // A local job maps back to a card from its job type plus the copy flag. This is
                // the flag that UpdateBackupJobNavigationParameters sets to true for copy and
                // online and to false for snapshot.
                var jobTaskType = JobTask.JobTypeToJobTaskType(naviInfo.TempJob.Type, naviInfo.TempJob.ExtendJobTarget.IsCopyBackup);
                this.EventAggregator.GetEvent<TypeSelectedEvent>().Publish(new TypeSelectedEventArgs() { JobTaskType = jobTaskType });
            }
        }

        /// <summary>
        /// Removes each subscription made in Loaded, so repeated show and hide cycles do not pile
        /// up handlers on the shared aggregator or on the cloud manager instance.
        /// </summary>
        public override void Unloaded(object sender, RoutedEventArgs e)
        {
            this.EventAggregator.GetEvent<BackupTargetSelectedEvent>().Unsubscribe(this.OnBackupTargetSelected);
            this.EventAggregator.GetEvent<BackupTypeSelectedEvent>().Unsubscribe(this.OnBackupTypeSelected);
            CloudManager.Instance.CloudListChanged -= this.Instance_CloudListChanged;

            base.Unloaded(sender, e);
        }

        private void Instance_CloudListChanged(object sender, CloudManagerListChangedEventArgs e)
        {
            // Only an online selection with a known cloud entity can be affected by a change to
            // the cloud list.
            if (this.CurrentTask.Type != JobTask.JobTaskType.Online || this.onlineTargetInfo == null || this.onlineTargetInfo.CloudEntity == null)
            {
                return;
            }

            // The change must be for the same provider, and its email must equal the selected
            // entity's email under a case-sensitive comparison.
            if (e.Provider == this.onlineTargetInfo.CloudEntity.CloudProvider
                && String.Compare(e.Email, this.onlineTargetInfo.CloudEntity.GetEmail()) == 0)
            {
                switch (e.Type)
                {
                    // Adding an account changes nothing here. Deleting the selected one clears the
                    // account and moves the selection back to the copy card.
                    case CloudManagerListChangedEventArgs.ListChangedType.Added:
                        break;
                    case CloudManagerListChangedEventArgs.ListChangedType.Deleted:
                        this.onlineTargetInfo = null;
                        this.CurrentTask = this.tasks.FirstOrDefault(task => task.Type == JobTask.JobTaskType.Copy);
                        break;
                }
            }
        }

        /// <summary>
        /// A plain type choice always discards any online account, so a later forward step builds a
        /// local job even if the online card is picked this way. A type with no matching card
        /// leaves CurrentTask null.
        /// </summary>
        private void OnBackupTypeSelected(BackupTypeSelectedEventArgs obj)
        {
            this.onlineTargetInfo = null;
            this.CurrentTask = this.tasks.FirstOrDefault(task => task.Type == obj.BackupTypeInfo.Type);
        }

        private void OnBackupTargetSelected(BackupTargetSelectedEventArgs obj)
        {
            // The cast yields null both when the target info is for a local device and when no
            // account came with the event.
            this.onlineTargetInfo = obj.BackupTargetDeviceInfo as BackupTargetOnlineDeviceInfo;

            if (obj.JobTarget == JobTarget.OnlineStorage)
            {
                // The online target was chosen but no account came with it, so the user is sent to
                // pick one. The last online target is reused only if online is already the current
                // task; otherwise the default is Ellemex.
                if (this.onlineTargetInfo == null)
                {
                    var target = OnlineTarget.Ellemex;
                    if (this.CurrentTask != null && this.CurrentTask.Type == JobTask.JobTaskType.Online)
                        target = this.CurrentTask.OnlineTarget;

                    // Passes the current card's service info along with the chosen online target
                    // to the online storage selection view.
                    ViewController.Instance.GotoBackupOnlineStorageSelectionView(null, target, this.CurrentTask.OnlineServiceInfo);
                }
                else
                {
                    // With an account, the online card becomes current, and its target and service
                    // info are taken from the account before the text is rebuilt.
                    this.CurrentTask = this.tasks.FirstOrDefault(task => task.Type == JobTask.JobTaskType.Online);
                    this.CurrentTask.OnlineTarget = this.onlineTargetInfo.OnlineTarget;
                    this.CurrentTask.OnlineServiceInfo = this.onlineTargetInfo.ToOnlineServiceInfo();

                    var descriptions = new List<string>();

                    var description = ResourceProvider.LoadString(@"IDS_BACKUP_ONLINE_DESCRIPTION_TODRIVE");

                    // The byte counts are formatted as readable sizes and placed into the space
                    // template at [USED_SPACE] and [TOTAL_SPACE]. That text then fills
                    // [STORAGE_INFO] after the account's Text.
                    var usedSpace = ((double)this.onlineTargetInfo.UsedSpace).ToFileSizeWithValidNumber();
                    var totalSize = ((double)this.onlineTargetInfo.TotalSize).ToFileSizeWithValidNumber();
                    var space = ResourceProvider.LoadString(@"IDS_BACKUP_ONLINE_SPACE").Replace("[USED_SPACE]", usedSpace).Replace("[TOTAL_SPACE]", totalSize);
                    switch (this.onlineTargetInfo.OnlineTarget)
                    {
                        // Google and OneDrive targets get a fixed display name and a second
                        // description line from IDS_BACKUP_ONLINE_DESCRIPTION_CHECKDETAILS. Any
                        // other target uses its own CloudName and a single line.
                        case OnlineTarget.Google:
                            description = description.Replace("[STORAGE_NAME]", "Google Drive");
                            this.CurrentTask.Introduction = ResourceProvider.LoadString(@"IDS_BACKUP_ONLINE_COPY_INTRODUCTION").Replace("[STORAGE_NAME]", "Google Drive");
                            descriptions.Add(description.Replace("[STORAGE_INFO]", $"{this.onlineTargetInfo.Text} {space}"));
                            descriptions.Add(ResourceProvider.LoadString(@"IDS_BACKUP_ONLINE_DESCRIPTION_CHECKDETAILS"));
                            break;
                        case OnlineTarget.OneDrive:
                            description = description.Replace("[STORAGE_NAME]", "Microsoft OneDrive");
                            this.CurrentTask.Introduction = ResourceProvider.LoadString(@"IDS_BACKUP_ONLINE_COPY_INTRODUCTION").Replace("[STORAGE_NAME]", "Microsoft OneDrive");
                            descriptions.Add(description.Replace("[STORAGE_INFO]", $"{this.onlineTargetInfo.Text} {space}"));
                            descriptions.Add(ResourceProvider.LoadString(@"IDS_BACKUP_ONLINE_DESCRIPTION_CHECKDETAILS"));
                            break;
                        default:
                            description = description.Replace("[STORAGE_NAME]", this.onlineTargetInfo.CloudName);
                            this.CurrentTask.Introduction = ResourceProvider.LoadString(@"IDS_BACKUP_ONLINE_COPY_INTRODUCTION").Replace("[STORAGE_NAME]", this.onlineTargetInfo.CloudName);
                            // With a total size of zero or less, only the account text fills
                            // [STORAGE_INFO] and the used and total figures are left out.
                            if (onlineTargetInfo.TotalSize <= 0)
                            {
                                description = description.Replace("[STORAGE_INFO]", $"{this.onlineTargetInfo.Text}");
                            }
                            else
                            {
                                description = description.Replace("[STORAGE_INFO]", $"{this.onlineTargetInfo.Text} {space}");
                            }

                            descriptions.Add(description);
                            break;
                    }
                    // Replaces the card's whole description list, including the default online
                    // description set in the constructor.
                    this.CurrentTask.Descriptions = descriptions;
                }
            }
        }

        /// <summary>
        /// Writes a BackupNaviInfo into the given parameters for the copy, online or snapshot
        /// cards. It returns false and leaves the parameters untouched when no journal was captured
        /// or when the card is sync. OriginalJob is created on first use, and TempJob is always a
        /// fresh deep copy of it.
        /// </summary>
        private bool UpdateBackupJobNavigationParameters(NavigationParameters navigationParameters)
        {
            if (navigationJournal == null)
            {
                return false;
            }

            if (CurrentTask.Type != JobTask.JobTaskType.Copy
                && CurrentTask.Type != JobTask.JobTaskType.Online
                && CurrentTask.Type != JobTask.JobTaskType.Snapshot)
            {
                return false;
            }

            var isSnapshot = this.CurrentTask.Type == JobTask.JobTaskType.Snapshot;

            var BackupNaviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;

            // A missing info starts a new job. Only new jobs get account details copied into them
            // further down.
            if (BackupNaviInfo == null)
            {
                BackupNaviInfo = new BackupNaviInfo();
                BackupNaviInfo.IsCreateNew = true;
            }

            if (BackupNaviInfo.OriginalJob == null)
            {
                BackupNaviInfo.OriginalJob = Job.CreateNewJob(JobType.FileBackup) as BackupJob;
            }

            // Copy and online both mark the original job as a copy backup, and snapshot clears
            // that flag. The flag is set before the deep copy, so TempJob inherits it.
            if (!isSnapshot)
            {
                BackupNaviInfo.OriginalJob.ExtendJobTarget.IsCopyBackup = true;
            }
            else
            {
                BackupNaviInfo.OriginalJob.ExtendJobTarget.IsCopyBackup = false;
            }

            // The copy is remade on every forward step, so TempJob changes left from an earlier
            // pass are replaced by the state of OriginalJob.
            BackupNaviInfo.TempJob = Utility.DeepCopy<BackupJob>(BackupNaviInfo.OriginalJob);

            // Online path: the target path becomes the cloud root and the target becomes online
            // storage. An existing job keeps the email and service info copied from OriginalJob.
            if (null != onlineTargetInfo)
            {
                var root = CloudHelper.GetRootPath();

                BackupNaviInfo.TempJob.TargetPath = root;
                BackupNaviInfo.TempJob.JobTarget = JobTarget.OnlineStorage;
                if (BackupNaviInfo.IsCreateNew)
                {
                    if (BackupNaviInfo.TempJob.Option == null)
                    {
                        BackupNaviInfo.TempJob.Option = new BackupOption();
                    }

                    // Reads the email from the account's cloud entity, so for a new online job
                    // that entity must be set.
                    BackupNaviInfo.TempJob.Option.OnlineUserEmail = this.onlineTargetInfo.CloudEntity.GetEmail();
                    BackupNaviInfo.TempJob.ExtendJobTarget.OnlineTarget = onlineTargetInfo.OnlineTarget;

                    if (BackupNaviInfo.TempJob.ExtendJobTarget.OnlineServiceInfo.IsNull())
                    {
                        BackupNaviInfo.TempJob.ExtendJobTarget.OnlineServiceInfo = new OnlineServiceInfo();
                    }

                    BackupNaviInfo.TempJob.ExtendJobTarget.OnlineServiceInfo = onlineTargetInfo.ToOnlineServiceInfo();
                }
            }
            else
            {
                // Local path: the target path, email and service info are cleared, so the
                // following screens see no online settings left on TempJob.
                BackupNaviInfo.TempJob.TargetPath = String.Empty;
                BackupNaviInfo.TempJob.JobTarget = JobTarget.LocalStorage;
                if (BackupNaviInfo.TempJob.Option != null)
                {
                    BackupNaviInfo.TempJob.Option.OnlineUserEmail = String.Empty;
                }
                BackupNaviInfo.TempJob.ExtendJobTarget.OnlineServiceInfo?.Clear();
            }

            // Writes into the same parameter object that OnGoForward then passes to the sources
            // view.
            navigationParameters.Update(StringConstant.PARAM_KEY_BACKUP_JOBUTILITY, BackupNaviInfo);

            return true;
        }

        /// <summary>
        /// Needs a selection, and Helper.CheckLimitation must pass. Copy, online and snapshot go to
        /// the sources view with updated parameters, while sync goes to the sync folder selection
        /// view with no parameters.
        /// </summary>
        private void OnGoForward(object obj)
        {
            if (currentTask == null)
                return;

            var canGo = Helper.CheckLimitation(currentTask);

            if (!canGo)
                return;

            switch (this.CurrentTask.Type)
            {
                case JobTask.JobTaskType.Copy:
                case JobTask.JobTaskType.Online:
                case JobTask.JobTaskType.Snapshot:
                    // The boolean result is ignored. When it is false, the sources view receives
                    // the parameters exactly as they arrived.
                    UpdateBackupJobNavigationParameters(base.ComplexParamObject);
                    ViewController.Instance.GotoBackupSourcesViewViaParameters(base.ComplexParamObject);

                    // Reads back the info written above so that an analytics event can be sent for
                    // online jobs, named from the job's online target.
                    var naviInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
                    if (naviInfo != null)
                    {
                        var job = naviInfo.TempJob;
                        if (job != null && job.JobTarget == JobTarget.OnlineStorage)
                        {
                            AnalyticsHelper.TrackEvent("FileBackupJob",
                                AnalyticsHelper.Events.GetSelectOnlineStorageCopyJob(OnlineStorageUtility.OnlineTargetToGAEventName(job.ExtendJobTarget.OnlineTarget)));
                        }
                    }
                    break;

                case JobTask.JobTaskType.Sync:
                    ViewController.Instance.GotoSyncFolderSelectView(null);
                    break;
            }
        }

        private void OnGoBack(object obj)
        {
            // Back always leads to the home view, whatever card is selected.
            ViewController.Instance.GotoHomeView(null);
        }

        private void OnOpenDetails(object obj)
        {
            // Only the online card has a details window.
            if (this.CurrentTask == null || this.CurrentTask.Type != JobTask.JobTaskType.Online)
            {
                return;
            }

            var window = new OnlineGuideWindow(CurrentTask.OnlineTarget);
            // Show opens the window without blocking this screen, and a new window is created on
            // every call.
            window.Show();
        }

        #endregion Constructor

        #region Override

        public string ViewName
        {
            get { return "BackupTypeSelectionViewEX"; }
        }

        public string ViewDescripton
        {
            get { return ResourceProvider.LoadString(@"IDS_BACKUP_PICKTASK"); }
        }

        public System.Windows.Media.ImageSource Icon
        {
            get { return null; }
        }

        /// <summary>
        /// These are fixed context values for this screen; only level two changes with the
        /// selection.
        /// </summary>
        public int ContextOperationLevelOne
        {
            get { return 2; }
        }

        /// <summary>
        /// Encodes the selected card: copy 2, snapshot 1, sync 10, online 3, and 0 when there is no
        /// card. For example, picking snapshot gives 1.
        /// </summary>
        public int ContextOperationLevelTwo
        {
            get
            {
                int level = 0;
                if (CurrentTask != null)
                {
                    switch (CurrentTask.Type)
                    {
                        case JobTask.JobTaskType.Copy:
                            level = 2;
                            break;
                        case JobTask.JobTaskType.Snapshot:
                            level = 1;
                            break;
                        case JobTask.JobTaskType.Sync:
                            level = 10;
                            break;
                        case JobTask.JobTaskType.Online:
                            level = 3;
                            break;
                    }
                }

                return level;
            }
        }

        public int ContextOperationLevelThree
        {
            get { return 0; }
        }

        public int ContextOperationLevelFour
        {
            get { return 0; }
        }

        public int ContextScreen
        {
            get { return 2; }
        }

        public int ContextError
        {
            get { return 0; }
        }

        public string ExtraMessage
        {
            get { return string.Empty; }
        }

        public string ErrorMessage
        {
            get { return string.Empty; }
        }

        #endregion Override

        #region INavigationAware

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation request to this view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Stores the parameters and journal that Loaded, SelectDefaultType and the forward path
        /// read, so this must run before those to have any effect.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.ComplexParamObject = navigationContext.GetNavigationParameters();
            this.navigationJournal = navigationContext.NavigationService.Journal;
        }

        #endregion INavigationAware

        #region ICleanup

        /// <summary>
        /// Guards Cleanup so that explicit calls and the finalizer set the flag only once.
        /// </summary>
        private bool _alreadyDisposed = false;

        public void Cleanup()
        {
            Cleanup(true);
            // Once Cleanup has run explicitly, suppressing finalization keeps the finalizer from
            // calling Cleanup(false) afterwards.
            GC.SuppressFinalize(this);
        }

        protected virtual void Cleanup(bool isCleanup)
        {
            if (_alreadyDisposed) return;
            _alreadyDisposed = true;
        }

        ~BackupTypeSelectionViewModelEX()
        {
            Cleanup(false);
        }

        #endregion ICleanup

        #region INavigationExtension

        public bool CanGoBack
        {
            // Going back is always allowed, and the setter ignores assigned values.
            get { return true; }
            set { }
        }

        public bool CanGoForward
        {
            get
            {
                // Going forward is allowed whenever a card is selected. The setter ignores
                // assigned values, and changes are announced from the CurrentTask setter.
                if (CurrentTask == null)
                    return false;               

                return true;
            }
            set { }
        }

        #endregion INavigationExtension
    }
}
