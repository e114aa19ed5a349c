/*
 * Drives the schedule step of a sync-job wizard. It reads the job being edited from the navigation
 * parameters, offers the schedule kinds the user can choose, and writes the choice back into the
 * temporary job. The kinds are manual, monthly, weekly, daily and continuous, plus USB-connected
 * when one of the job's paths is on a removable disk. OnNavigatedTo must run before Loaded,
 * because Loaded fills the screen from ComplexParamObject through UpdateFromSyncJobData. Going
 * back saves the choices and returns through the navigation journal. Going forward saves, copies
 * the temporary job onto the original one, adds or updates it, and then starts it or queues it
 * behind a running job. Pro-only schedule kinds are gated in the SelectedScheduleType setter and
 * by IsLicenseLimited, and the setter re-raises every flag that depends on the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;

using Utilities.Common;

namespace BackItUp.Modules.Sync
{
    using DeviceManage.Helper;
    using DeviceManage.IntegratedModel;

    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;

    using BackItUp.Infrastructure;
    using BackItUp.Infrastructure.CommonUtility;
    using BackItUp.Infrastructure.Events;
    using BackItUp.Infrastructure.Interface;
    using BackItUp.Infrastructure.Limitation;
    using BackItUp.Infrastructure.Models;
    using BackItUp.Infrastructure.Navigation;
    using BackItUp.Infrastructure.EllemexAPIWrapper;
    using BackItUp.NLogger;

    using BIUCore;
    using BIUCore.Cloud;
    using BIUCore.Error;
    using BIUCore.Models;

    using DeviceManage.Helper;
    using DeviceManage.IntegratedModel;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Modularity;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.ViewModel;

    using Utilities.Common;
    using Utilities.Extensions;
    using Utility = Utilities.Common.Utility;

    /// <summary>
    /// The sync option view model.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SyncOptionViewModel : ViewModelBase, IViewInfo, IEllemexGuideTracking, INavigationAware, INavigationExtension, ICleanup
    {
        #region Fields

        /// <summary>
        /// Backing value for IsShowUpgrade; it starts true and changes only through that property's
        /// setter, which skips notification when the value is unchanged.
        /// </summary>
        private bool _isShowUpgrade = true;

        /// <summary>
        /// Current schedule kind. CheckItem writes it directly, so the guarded setter of
        /// SelectedScheduleType is the only place where license rules are applied before it
        /// changes.
        /// </summary>
        private JobScheduleType _selectedScheduleType = JobScheduleType.Manually;

        /// <summary>
        /// Journal captured in OnNavigatedTo. OnGoBack falls back to the home view when this is
        /// null or the journal has no earlier entry.
        /// </summary>
        private IRegionNavigationJournal navigationJournal;

        /// <summary>
        /// Sync settings of the temporary job, set in UpdateFromSyncJobData. CheckItem and
        /// HasVirtualTargetSelection read its monitored target and sync type, and both skip their
        /// USB logic while it is null.
        /// </summary>
        private SyncOption syncOption;

        /// <summary>
        /// Initial week for the monthly week-of-month mode; LoadData replaces it with the current
        /// week of today's date.
        /// </summary>
        private WeekOfMonth _selectedMonthlyType = WeekOfMonth.First;

        /// <summary>
        /// Initial weekday; LoadData replaces it with today's weekday, and a saved weekly or
        /// monthly job overrides that.
        /// </summary>
        private DayOfWeek _selectedWeeklyType = DayOfWeek.Monday;

        /// <summary>
        /// Day of month for the monthly day mode: 1 to 31 from DayItems, or -1 for the "last day"
        /// entry.
        /// </summary>
        private int _selectDay = 1;

        /// <summary>
        /// Starts empty. IsLicenseLimited reads this field directly, so an empty name keeps
        /// CanGoForward false.
        /// </summary>
        private string _syncJobName = string.Empty;

        private bool _isNewJob;

        private bool _runNowPlease;

        /// <summary>
        /// Selects the monthly day-of-month mode. SaveData checks it before the weekday mode, so if
        /// both flags were true the day of month would win.
        /// </summary>
        private bool _isUseDayInMonthly;

        /// <summary>
        /// Defaults to the week-of-month mode, which matches the week and weekday that LoadData
        /// preselects from today's date.
        /// </summary>
        private bool _isUseWeekDayInMonthly = true;

        /// <summary>
        /// Backing value for IsNameReadOnly, not for an edit permission; Reset sets it to false on
        /// every load.
        /// </summary>
        private bool _canEditName;

        private bool _IsJobNameFocused;

        /// <summary>
        /// Removable disks found among the job's paths. UpdateFromSyncJobData rebuilds the list, so
        /// it holds zero, one or two disks.
        /// </summary>
        private ObservableCollection<LogicalDiskDevice> removableDisks = new ObservableCollection<LogicalDiskDevice>();

        /// <summary>
        /// Time of day for daily, weekly and monthly schedules; SaveData keeps only its hours and
        /// minutes.
        /// </summary>
        public TimeSpan _dailyTime;

        /// <summary>
        /// Set to true by every cloud notification; nothing in this class sets it back to false.
        /// </summary>
        private bool isCloudAccountChanged;

        /// <summary>
        /// True while OnGoForward is working and cleared on each of its exit paths, including the
        /// exception path.
        /// </summary>
        private bool isStartSync;

        private bool isMonitoredDeviceSelectionEnabled = true;

        /// <summary>
        /// Disk chosen for USB monitoring. SaveData matches its device ID against the start of each
        /// job path to decide which side is monitored.
        /// </summary>
        private LogicalDiskDevice currentRemovableDisk;

        private string navigationBarMainContent = string.Empty;

        private bool isLoadingStatusBarData;

        /// <summary>
        /// The temporary job's own schedule object, not a copy, so changes made through this field,
        /// such as forcing Manually, land in the job.
        /// </summary>
        private JobScheduleOption jobScheduleOption;

        /// <summary>
        /// Reported as ContextOperationLevelThree; it starts at 0 and becomes 3 once a schedule
        /// selection has been applied.
        /// </summary>
        private int contextOperationLevelThree;

        /// <summary>
        /// Starts false and becomes true in OnNavigatedTo.
        /// </summary>
        private bool canGoBack;

        /// <summary>
        /// Starts true. The IsLicenseLimited getter overwrites it whenever that property is read.
        /// </summary>
        private bool canGoForward = true;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncOptionViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">
        /// The event aggregator.
        /// </param>
        [ImportingConstructor]
        public SyncOptionViewModel(IEventAggregator eventAggregator)
        {
            // Loaded publishes through this aggregator, so a null one is rejected during
            // construction rather than failing later.
            if (eventAggregator == null)
            {
                throw new ArgumentNullException("eventAggregator");
            }

            this.EventAggregator = eventAggregator;
            // Commands exist before LoadData runs and before any view binding.
            this.InitCommands();
            // Fills only the fixed option lists and default picks. Job-specific values wait for
            // navigation parameters, which arrive in OnNavigatedTo.
            this.LoadData();
        }

        /// <summary>
        /// Filled by MEF property injection after the importing constructor has returned, so it
        /// cannot be used inside the constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager
        {
            get;
            set;
        }

        public IEventAggregator EventAggregator
        {
            get;
            set;
        }

        public ICommand GoBackCommand
        {
            get;
            private set;
        }

        public ICommand GoForwardCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Also raises RunNowPlease, because a new job always makes that value true.
        /// </summary>
        public bool IsNewJob
        {
            get
            {
                return _isNewJob;
            }

            set
            {
                _isNewJob = value;
                RaisePropertyChanged("IsNewJob");
                RaisePropertyChanged("RunNowPlease");
            }
        }

        /// <summary>
        /// True when it was set explicitly, when the job is new, or when the schedule is Manually
        /// or Continuous. For example, an existing weekly job reads false unless it was set;
        /// setting false has no effect in the other cases.
        /// </summary>
        public bool RunNowPlease
        {
            get
            {
                return _runNowPlease || this.IsNewJob || (this.SelectedScheduleType == JobScheduleType.Manually || this.SelectedScheduleType == JobScheduleType.Continuous);
            }

            set
            {
                _runNowPlease = value;
                RaisePropertyChanged("RunNowPlease");
            }
        }

        /// <summary>
        /// The loaded.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        public override void Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Subscribed here and removed in Unloaded, so license changes refresh this view only
            // while it is shown.
            DataManager.MyCloudInstance.Notify += this.ViewModelBase_Notify;
            base.Loaded(sender, e);
            this.EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(this);
            // Reset runs before the job data is loaded on every visit, so the name becomes
            // editable again when the user returns to this step.
            this.Reset();

            // Depends on OnNavigatedTo having already stored the navigation parameters in
            // ComplexParamObject.
            this.UpdateFromSyncJobData();
        }

        /// <summary>
        /// The unloaded.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        public override void Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            DataManager.MyCloudInstance.Notify -= this.ViewModelBase_Notify;
            base.Unloaded(sender, e);
        }

        private void Reset()
        {
            this.IsNameReadOnly = false;
        }

        /// <summary>
        /// Cloud notifications can arrive on worker threads. The handler re-posts itself to the UI
        /// dispatcher with the same arguments and only then refreshes the license-dependent flags.
        /// </summary>
        private void ViewModelBase_Notify(object sender, CloudNotifyEventArgs e)
        {
            // Without an application there is no dispatcher to post to, so the notification is
            // dropped.
            if (System.Windows.Application.Current == null)
            {
                return;
            }

            // when invoked from worker threads, we'll add UI operations into dispatcher queue.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                    new Action<object, CloudNotifyEventArgs>(this.ViewModelBase_Notify),
                    new[] { sender, e });
                return;
            }

            // Re-raising IsLicenseLimited makes the view read it again, and its getter also
            // recomputes CanGoForward.
            this.RaisePropertyChanged("IsLicenseLimited");
            this.RaisePropertyChanged("IsShowUpgradeForSchedule");
            this.IsCloudAccountChanged = true;
        }

        /// <summary>
        /// All three commands use the same CanExcute predicate from the base class.
        /// </summary>
        private void InitCommands()
        {
            this.GoBackCommand = new DelegateCommand<object>(this.OnGoBack, this.CanExcute);
            this.GoForwardCommand = new DelegateCommand<object>(this.OnGoForward, this.CanExcute);
            this.CheckedChangedCommand = new DelegateCommand<object>(this.OnCheckedChangedCommand, this.CanExcute);
        }

        /// <summary>
        /// Saves the choices first so they survive a return to this step. It then goes back through
        /// the journal, or to the home view when there is no journal or no earlier entry.
        /// </summary>
        private void OnGoBack(object obj)
        {
            // save the data when go back
            this.SaveData();

            if (this.navigationJournal != null)
            {
                if (this.navigationJournal.CanGoBack)
                {
                    this.navigationJournal.GoBack();
                    return;
                }
            }
            else
            {
                LogHelper.UILogger.Debug("navigationJournal is NULL");
            }

            // Reached when the journal is null or cannot go back.
            ViewController.Instance.GotoHomeView(null);
        }

        /// <summary>
        /// async void because it serves a command. Exceptions are caught here and only logged, and
        /// IsStartSync is cleared so the view leaves its busy state.
        /// </summary>
        private async void OnGoForward(object obj)
        {
            this.IsStartSync = true;
            try
            {
                // save the data before starting the job
                this.SaveData();

                // Read after SaveData, so TempJob already holds the name and schedule chosen on
                // this screen.
                var naviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as SyncNaviInfo;
                // Reading this property also updates CanGoForward. A limited license means a
                // non-manual schedule without the pro feature; the user is then sent to the
                // upgrade view with the chosen schedule type and no job is created.
                if (this.IsLicenseLimited)
                {
                    var parameter = new UpgradeSettingInfo
                    {
                        EventName = "Upgrade%20via%20schedule",
                        Creator = UpgradeSettingInfo.JobCreator.Schedule,
                        ScheduleType = SelectedScheduleType
                    };
                    this.IsStartSync = false;
                    ViewController.Instance.GotoAccountUpgradeView(parameter, true);
                }
                else
                {
                    // Only a USB-triggered schedule sends this extra creation event; the
                    // null-conditional covers a job without a schedule object.
                    if (naviInfo.TempJob.JobScheduleOption?.ScheduleType == JobScheduleType.USB)
                    {
                        var item = "Create USB schedule sync job";
                        AnalyticsHelper.TrackEvent("SyncJob", item, "Create job", 1);
                    }

                    // Waits until the job has been saved and started or queued, then returns to
                    // the home view with the original job.
                    await this.StartSync();
                    this.IsStartSync = false;
                    ViewController.Instance.GotoHomeView(naviInfo.OriginalJob);

                    // clear navigation parameters.
                    naviInfo = null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.DebugFormat("OnGoForward failed: {0}", ex);
                this.IsStartSync = false;
            }
        }

        /// <summary>
        /// Ignores null and any parameter that is not a JobScheduleType.
        /// </summary>
        private void OnCheckedChangedCommand(object parameter)
        {
            if (parameter == null || !(parameter is JobScheduleType))
            {
                return;
            }

            JobScheduleType value = (JobScheduleType)parameter;
            // Goes through the guarded setter, which may fall back to Manually when the chosen
            // type needs a license.
            this.SelectedScheduleType = value;
        }

        /// <summary>
        /// Marks the item checked and stores the type without running the setter again. For USB it
        /// also picks which removable disk is monitored.
        /// </summary>
        private void CheckItem(PresentationSourceItem checkedItem, JobScheduleType selectedScheduleType)
        {
            checkedItem.IsChecked = true;
            this._selectedScheduleType = selectedScheduleType;

            // there always be monitored device while USB connected option is selected when displaying the UI.
            if (this.syncOption != null && this._selectedScheduleType == JobScheduleType.USB)
            {
                var syncNaviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as SyncNaviInfo;
                // The monitored side comes from the saved MonitoredTarget. Its serial number may
                // be null when that side has no path info.
                var monitoredSerialNumber = this.syncOption.MonitoredTarget == MonitoredTarget.LeftPath
                                                ? syncNaviInfo.TempJob.LeftPathInfo?.VolumeSerialNumber
                                                : syncNaviInfo.TempJob.RightPathInfo?.VolumeSerialNumber;
                // Matches serial numbers ignoring case. If nothing matches, for example because
                // the serial is null, the first removable disk is used, or null when the list is
                // empty.
                this.CurrentRemovableDisk = this.RemovableDisks.FirstOrDefault(device => string.Compare(device.VolumeSerialNumber, monitoredSerialNumber, StringComparison.OrdinalIgnoreCase) == 0) ?? this.RemovableDisks.FirstOrDefault();
                // Disk selection is enabled only with two or more disks; with a single disk there
                // is nothing to choose.
                this.IsMonitoredDeviceSelectionEnabled = this.RemovableDisks.Count > 1;
            }
        }

        /// <summary>
        /// The is license limited.
        /// </summary>
        public bool IsLicenseLimited
        {
            // Besides returning the license result, this getter sets CanGoForward: false when the
            // name has an error or is empty, true otherwise. For example, a name of three spaces
            // produces an error message, so forward is disabled even when the license is not
            // limited.
            get
            {
                var isLicenseLimited = this.GetIsLicenseLimited();

                if (this.SyncJobNameErrorMessage != null)
                {
                    this.CanGoForward = false;
                    return isLicenseLimited;
                }

                // Checks the raw field. Because the error message is null at this point, the name
                // is already known to be non-empty after trimming.
                if (string.IsNullOrEmpty(this._syncJobName))
                {
                    this.CanGoForward = false;
                    return isLicenseLimited;
                }

                this.CanGoForward = true;

                return isLicenseLimited;
            }
        }

        private bool GetIsLicenseLimited()
        {
            // Limited only for non-manual schedules when the pro feature is off; Manually is never
            // limited.
            return this.IsShowUpgradeForSchedule && !DataManager.MyCloudInstance.IsProFeatureEnable;
        }

        /// <summary>
        /// True for every type except Manually, including Continuous and USB.
        /// </summary>
        public bool IsShowUpgradeForSchedule
        {
            get
            {
                return this.SelectedScheduleType != JobScheduleType.Manually;
            }
        }

        public string NavigationBarMainContent
        {
            get
            {
                return this.navigationBarMainContent;
            }

            set
            {
                this.navigationBarMainContent = value;
                this.RaisePropertyChanged("NavigationBarMainContent");
            }
        }

        public bool IsLoadingStatusBarData
        {
            get
            {
                return this.isLoadingStatusBarData;
            }

            set
            {
                this.isLoadingStatusBarData = value;
                this.RaisePropertyChanged("IsLoadingStatusBarData");
            }
        }

        /// <summary>
        /// The load data.
        /// </summary>
        private void LoadData()
        {
            // Five fixed schedule items. All except Manually are marked as pro features, and
            // RefreshPresentationSourceItems adds or removes the USB item later.
            this.ScheduleItems = new ObservableCollection<PresentationSourceItem>();
            this.ScheduleItems.Add(new PresentationSourceItem(JobScheduleType.Manually)
                {
                    Title = ResourceProvider.LoadString("IDS_MANUALLY"),
                    Image = ResourceProvider.LoadResource("IMG_Manually_Normal") as ImageSource,
                    ImagePressed = ResourceProvider.LoadResource("IMG_Manually_Checked") as ImageSource,
                    IsEnable = true,
                    IsProFeature = false,
                });
            this.ScheduleItems.Add(new PresentationSourceItem(JobScheduleType.Monthly)
                {
                    Title = ResourceProvider.LoadString("IDS_JOB_TYPE_MONTHLY"),
                    Image = ResourceProvider.LoadResource("IMG_Monthly_Normal") as ImageSource,
                    ImagePressed = ResourceProvider.LoadResource("IMG_Monthly_Checked") as ImageSource,
                    IsEnable = true,
                    IsProFeature = true,
                });
            this.ScheduleItems.Add(new PresentationSourceItem(JobScheduleType.Weekly)
                {
                    Title = ResourceProvider.LoadString("IDS_JOB_TYPE_WEEKLY"),
                    Image = ResourceProvider.LoadResource("IMG_Weekly_Normal") as ImageSource,
                    ImagePressed = ResourceProvider.LoadResource("IMG_Weekly_Checked") as ImageSource,
                    IsEnable = true,
                    IsProFeature = true
                });
            this.ScheduleItems.Add(new PresentationSourceItem(JobScheduleType.Daily)
                {
                    Title = ResourceProvider.LoadString("IDS_JOB_TYPE_DAILY"),
                    Image = ResourceProvider.LoadResource("IMG_Daily_Normal") as ImageSource,
                    ImagePressed = ResourceProvider.LoadResource("IMG_Daily_Checked") as ImageSource,
                    IsEnable = true,
                    IsProFeature = true
                });
            this.ScheduleItems.Add(new PresentationSourceItem(JobScheduleType.Continuous)
                {
                    Title = ResourceProvider.LoadString("IDS_CONTINOUS"),
                    Image = ResourceProvider.LoadResource("IMG_Continous_Normal") as ImageSource,
                    ImagePressed = ResourceProvider.LoadResource("IMG_Continous_Checked") as ImageSource,
                    IsEnable = true,
                    IsProFeature = true
                });

            // Week-of-month choices; each item's ID is the WeekOfMonth value that SaveData stores.
            this.MonthlyTypeItems = new ObservableCollection<PresentationSourceItem>();
            this.MonthlyTypeItems.Add(new PresentationSourceItem(WeekOfMonth.First)
                {
                    Title = ResourceProvider.LoadString("IDS_MONTHLY_FIRST")
                });
            this.MonthlyTypeItems.Add(new PresentationSourceItem(WeekOfMonth.Second)
                {
                    Title = ResourceProvider.LoadString("IDS_MONTHLY_SECOND")
                });
            this.MonthlyTypeItems.Add(new PresentationSourceItem(WeekOfMonth.Third)
                {
                    Title = ResourceProvider.LoadString("IDS_MONTHLY_THIRD")
                });
            this.MonthlyTypeItems.Add(new PresentationSourceItem(WeekOfMonth.Fourth)
                {
                    Title = ResourceProvider.LoadString("IDS_MONTHLY_FORTH")
                });
            this.MonthlyTypeItems.Add(new PresentationSourceItem(WeekOfMonth.Last)
                {
                    Title = ResourceProvider.LoadString("IDS_MONTHLY_LAST")
                });

            this.WeeklyTypeItems = new ObservableCollection<PresentationSourceItem>();
            // Listed from Monday, but items are matched by their DayOfWeek ID, so the order does
            // not affect selection.
            this.WeeklyTypeItems.Add(new PresentationSourceItem(DayOfWeek.Monday, ResourceProvider.LoadString("IDS_MONDAY")));
            this.WeeklyTypeItems.Add(new PresentationSourceItem(DayOfWeek.Tuesday, ResourceProvider.LoadString("IDS_TUESDAY")));
            this.WeeklyTypeItems.Add(new PresentationSourceItem(DayOfWeek.Wednesday, ResourceProvider.LoadString("IDS_WEDNESDAY")));
            this.WeeklyTypeItems.Add(new PresentationSourceItem(DayOfWeek.Thursday, ResourceProvider.LoadString("IDS_THURSDAY")));
            this.WeeklyTypeItems.Add(new PresentationSourceItem(DayOfWeek.Friday, ResourceProvider.LoadString("IDS_FRIDAY")));
            this.WeeklyTypeItems.Add(new PresentationSourceItem(DayOfWeek.Saturday, ResourceProvider.LoadString("IDS_SATURDAY")));
            this.WeeklyTypeItems.Add(new PresentationSourceItem(DayOfWeek.Sunday, ResourceProvider.LoadString("IDS_SUNDAY")));
            // Defaults taken from today's date. UpdateFromSyncJobData overrides them for a saved
            // weekly or monthly job.
            this.SelectedWeeklyType = DateTime.Now.DayOfWeek;
            // The helper's week number is shifted by one before the cast to WeekOfMonth.
            this.SelectedMonthlyType = (WeekOfMonth)(Utility.GetWeekOfMonth(DateTime.Now) + 1);

            this.DayItems = new ObservableCollection<PresentationSourceItem>();
            // Days 1 through 31; SaveData stores the chosen value directly as NthDayOfMonth.
            for (int i = 1; i < 32; i++)
            {
                this.DayItems.Add(new PresentationSourceItem(i, i.ToString()));
            }

            // The extra "last day" entry, with ID -1, is offered only when the operating-system
            // check passes.
            if (Utility.IsWindowsVistaLater())
            {
                this.DayItems.Add(new PresentationSourceItem(-1, ResourceProvider.LoadString("IDS_LAST")));
            }

            // With the name still empty, this makes the view read IsLicenseLimited, which sets
            // CanGoForward to false.
            this.RaisePropertyChanged("IsLicenseLimited");
        }

        /// <summary>
        /// Shows the USB item only when a path the sync type reads from is on a removable device.
        /// RightToLeft checks only the right path; TwoWay and MirrorRight check both; any other
        /// type keeps the default of true.
        /// </summary>
        private void RefreshPresentationSourceItems()
        {
            /*
                Since the source currently could be local backup source or c cloud backup source.Disable the "USB Connected" option if the right path is't a removable disk.
            */
            var syncNaviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as SyncNaviInfo;
            var hasRemovableDiskInSource = true;
            switch (syncNaviInfo.TempJob.SyncOption.SyncType)
            {
                case SyncType.RightToLeft:
                    hasRemovableDiskInSource = CoreUtility.IsRemovableDevice(syncNaviInfo.TempJob.RightPath);
                    break;
                case SyncType.TwoWay:
                case SyncType.MirrorRight:
                    hasRemovableDiskInSource = CoreUtility.IsRemovableDevice(syncNaviInfo.TempJob.LeftPath)
                                               || CoreUtility.IsRemovableDevice(syncNaviInfo.TempJob.RightPath);
                    break;
            }

            // Null when the USB item is not in the list.
            var item = ScheduleItems.FirstOrDefault(o => (JobScheduleType)o.ID == JobScheduleType.USB);
            if (hasRemovableDiskInSource)
            {
                if (item.IsNull())
                {
                    ScheduleItems.Add(new PresentationSourceItem(JobScheduleType.USB)
                    {
                        Title = ResourceProvider.LoadString("IDS_USB_PLUGIN"),
                        Image = ResourceProvider.LoadResource("IMG_USB_Normal") as ImageSource,
                        ImagePressed = ResourceProvider.LoadResource("IMG_USB_Checked") as ImageSource,
                        IsEnable = true,
                        IsProFeature = true
                    });
                }
            }
            else
            {
                // Removing the item and resetting the stored type keeps a USB schedule from being
                // restored when no removable disk is involved. UpdateFromSyncJobData applies the
                // selection afterwards.
                if (!item.IsNull())
                {
                    ScheduleItems.Remove(item);
                }

                // check a schedule item to manual if no USB device in right path.
                if (this.jobScheduleOption.ScheduleType == JobScheduleType.USB)
                {
                    // Writes into the temporary job's schedule, because jobScheduleOption refers
                    // to that object.
                    this.jobScheduleOption.ScheduleType = JobScheduleType.Manually;
                }
            }
        }

        /// <summary>
        /// Copies the temporary job onto the screen: schedule type, removable disks, weekly or
        /// monthly details, time and name. It must run after OnNavigatedTo has stored the
        /// parameters.
        /// </summary>
        private void UpdateFromSyncJobData()
        {
            var naviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as SyncNaviInfo;
            this.IsNewJob = naviInfo.IsCreateNew;
            // MaxValue means no stored time. Types without a start time keep it and end up using
            // the current time below.
            DateTime time = DateTime.MaxValue;

            this.jobScheduleOption = naviInfo.TempJob.JobScheduleOption;
            this.syncOption = naviInfo.TempJob.SyncOption;

            // sometimes the task may not exist, so need to recreate this info.
            if (this.jobScheduleOption == null || this.jobScheduleOption.ScheduleType == JobScheduleType.None)
            {
                // The new schedule object is attached to TempJob, so later edits and SaveData
                // write into the job itself.
                naviInfo.TempJob.JobScheduleOption = new JobScheduleOption();
                this.jobScheduleOption = naviInfo.TempJob.JobScheduleOption;
                this.jobScheduleOption.ScheduleType = JobScheduleType.Manually;
            }

            // Runs after the schedule is known to be non-null, because it may reset the type to
            // Manually.
            this.RefreshPresentationSourceItems();

            // Rebuilt on every load so that returning to this step does not list a disk twice.
            this.RemovableDisks.Clear();
            LogicalDiskDevice logicalDiskDevice = LogicalDiskHelper.GetLogicalDiskDevice(naviInfo.TempJob.RightPath);
            // RightPathInfo is recreated on each load and filled from the disk under the right
            // path.
            naviInfo.TempJob.RightPathInfo = new SyncSource();
            SyncJob.FillLogicalDiskInfo(naviInfo.TempJob.RightPathInfo, logicalDiskDevice);
            if (CoreUtility.IsRemovableDevice(naviInfo.TempJob.RightPath))
            {
                this.RemovableDisks.Add(logicalDiskDevice);
            }

            if (naviInfo.TempJob.SyncOption.SyncType == SyncType.TwoWay || naviInfo.TempJob.SyncOption.SyncType == SyncType.MirrorRight)
            {
                var rightPathDir = Alphaleonis.Win32.Filesystem.Directory.GetDirectoryRoot(naviInfo.TempJob.RightPath);
                var leftPathDir = Alphaleonis.Win32.Filesystem.Directory.GetDirectoryRoot(naviInfo.TempJob.LeftPath);
                // The left disk is added only when its root differs from the right one, ignoring
                // case, so a device holding both paths is listed once.
                if (string.Compare(leftPathDir, rightPathDir, true) != 0 && CoreUtility.IsRemovableDevice(naviInfo.TempJob.LeftPath))
                {
                    var leftPathDevice = LogicalDiskHelper.GetLogicalDiskDevice(naviInfo.TempJob.LeftPath);
                    naviInfo.TempJob.LeftPathInfo = new SyncSource();
                    SyncJob.FillLogicalDiskInfo(naviInfo.TempJob.LeftPathInfo, leftPathDevice);
                    this.RemovableDisks.Add(leftPathDevice);
                }
            }

            // Checks exactly the item whose ID equals the stored schedule type and unchecks all
            // the others.
            foreach (var item in this.ScheduleItems)
            {
                item.IsChecked = (JobScheduleType)item.ID == this.jobScheduleOption.ScheduleType;
            }

            switch (this.jobScheduleOption.ScheduleType)
            {
                case JobScheduleType.Daily:
                    {
                        time = this.jobScheduleOption.Daily.StartTime;
                        break;
                    }
                case JobScheduleType.Weekly:
                    {
                        time = this.jobScheduleOption.Weekly.StartTime;
                        this.SelectedWeeklyType = this.jobScheduleOption.Weekly.DayOfWeek;
                        foreach (var item in this.WeeklyTypeItems)
                        {
                            DayOfWeek value = (DayOfWeek)item.ID;
                            item.IsChecked = value == this.SelectedWeeklyType;
                        }

                        break;
                    }
                case JobScheduleType.Monthly:
                    {
                        time = this.jobScheduleOption.Monthly.StartTime;
                        // NthDayOfMonth mode shows the day picker; any other mode is treated as
                        // the week-of-month mode with a weekday.
                        if (this.jobScheduleOption.Monthly.MonthlyMode == MonthlyMode.NthDayOfMonth)
                        {
                            this.IsUseDayInMonthly = true;
                            this.IsUseWeekDayInMonthly = false;
                            foreach (var item in this.DayItems)
                            {
                                item.IsChecked = (int)item.ID == this.jobScheduleOption.Monthly.NthDayOfMonth;
                            }

                            this.SelectDay = this.jobScheduleOption.Monthly.NthDayOfMonth;
                            if (this.jobScheduleOption.Monthly.NthDayOfMonth == -1)
                            {
                                this.SelectDay = -1;
                            }
                        }
                        else
                        {
                            this.IsUseDayInMonthly = false;
                            this.IsUseWeekDayInMonthly = true;
                            foreach (var item in this.MonthlyTypeItems)
                            {
                                item.IsChecked =
                                    (WeekOfMonth)item.ID == this.jobScheduleOption.Monthly.NthWeekOfMonth;
                            }

                            foreach (var item in this.WeeklyTypeItems)
                            {
                                item.IsChecked = (DayOfWeek)item.ID == this.jobScheduleOption.Monthly.DayOfWeek;
                            }

                            this.SelectedMonthlyType = this.jobScheduleOption.Monthly.NthWeekOfMonth;
                            this.SelectedWeeklyType = this.jobScheduleOption.Monthly.DayOfWeek;
                        }

                        break;
                    }
                case JobScheduleType.Manually:
                case JobScheduleType.Continuous:
                default:
                    break;
            }

            // Assigned after the details so the setter's license check and notifications see the
            // restored values. If the type is not allowed, the screen falls back to Manually.
            this.SelectedScheduleType = this.jobScheduleOption.ScheduleType;

            // A missing start time, at either end of the DateTime range, is replaced by the
            // current time.
            if (time <= DateTime.MinValue || time >= DateTime.MaxValue)
            {
                time = DateTime.Now;
            }

            // Keeps only the time of day; for example, 09:30:15 on any date becomes a TimeSpan of
            // 09:30:15.
            this.DailyTime = new TimeSpan(time.Hour, time.Minute, time.Second);

            // An empty name is replaced by a unique name from the job manager. Setting the name
            // raises IsLicenseLimited, which recomputes CanGoForward.
            if (naviInfo.TempJob.JobName.IsNullOrEmpty())
            {
                this.SyncJobName = DataManager.UIJobManagerInstance.GetUniqueJobName(naviInfo.TempJob);
            }
            else
            {
                this.SyncJobName = naviInfo.TempJob.JobName;
            }
        }

        /// <summary>
        /// Writes the screen back into TempJob only; OriginalJob stays untouched until StartSync.
        /// </summary>
        private void SaveData()
        {
            var naviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as SyncNaviInfo;
            naviInfo.TempJob.JobName = this.SyncJobName;

            if (naviInfo.TempJob.JobScheduleOption == null)
            {
                naviInfo.TempJob.JobScheduleOption = new JobScheduleOption();
            }

            // Reports only whether the chosen schedule is manual or not.
            AnalyticsHelper.TrackEvent(
                "SyncJob",
                this.SelectedScheduleType == JobScheduleType.Manually ? "Manual" : "NonManual");

            naviInfo.TempJob.JobScheduleOption.ScheduleType = this.SelectedScheduleType;
            DateTime now = DateTime.Now;
            // For daily, weekly and monthly schedules, the start is today's date at the chosen
            // hour and minute with seconds set to zero. For example, DailyTime 21:45:30 on 7 March
            // gives 7 March 21:45:00. Other types keep the current moment.
            if (this.HasTimePicker)
            {
                now = new DateTime(now.Year, now.Month, now.Day, this.DailyTime.Hours, this.DailyTime.Minutes, 0);
            }

            // All three detail objects are cleared first, so only the one for the selected type
            // remains afterwards.
            naviInfo.TempJob.JobScheduleOption.Daily = null;
            naviInfo.TempJob.JobScheduleOption.Weekly = null;
            naviInfo.TempJob.JobScheduleOption.Monthly = null;

            switch (this.SelectedScheduleType)
            {
                case JobScheduleType.Daily:
                    {
                        naviInfo.TempJob.JobScheduleOption.Daily = new ScheduleDaily();
                        naviInfo.TempJob.JobScheduleOption.Daily.StartTime = now;
                        break;
                    }
                case JobScheduleType.Weekly:
                    {
                        naviInfo.TempJob.JobScheduleOption.Weekly = new ScheduleWeekly();
                        naviInfo.TempJob.JobScheduleOption.Weekly.StartTime = now;
                        naviInfo.TempJob.JobScheduleOption.Weekly.DayOfWeek = this.SelectedWeeklyType;
                        break;
                    }
                case JobScheduleType.Monthly:
                    {
                        naviInfo.TempJob.JobScheduleOption.Monthly = new ScheduleMonthly();
                        naviInfo.TempJob.JobScheduleOption.Monthly.StartTime = now;
                        // If neither monthly flag is set, the Monthly object keeps only its start
                        // time.
                        if (this.IsUseDayInMonthly)
                        {
                            naviInfo.TempJob.JobScheduleOption.Monthly.MonthlyMode = MonthlyMode.NthDayOfMonth;
                            naviInfo.TempJob.JobScheduleOption.Monthly.NthDayOfMonth = this.SelectDay;
                        }
                        else if (this.IsUseWeekDayInMonthly)
                        {
                            naviInfo.TempJob.JobScheduleOption.Monthly.MonthlyMode = MonthlyMode.NthWeekOfMonth;
                            naviInfo.TempJob.JobScheduleOption.Monthly.NthWeekOfMonth = this.SelectedMonthlyType;
                            naviInfo.TempJob.JobScheduleOption.Monthly.DayOfWeek = this.SelectedWeeklyType;
                        }

                        break;
                    }
                case JobScheduleType.USB:
                    {
                        // USB stores no detail object. It only records which side holds the chosen
                        // disk, by matching the disk's device ID as a path prefix ignoring case.
                        // If neither path matches, MonitoredTarget keeps its earlier value.
                        if (!this.CurrentRemovableDisk.IsNull())
                        {
                            if (naviInfo.TempJob.LeftPath.StartsWith(this.CurrentRemovableDisk.DeviceID, StringComparison.OrdinalIgnoreCase))
                            {
                                naviInfo.TempJob.SyncOption.MonitoredTarget = MonitoredTarget.LeftPath;
                            }
                            else if (naviInfo.TempJob.RightPath.StartsWith(this.CurrentRemovableDisk.DeviceID, StringComparison.OrdinalIgnoreCase))
                            {
                                naviInfo.TempJob.SyncOption.MonitoredTarget = MonitoredTarget.RightPath;
                            }
                        }

                        break;
                    }
                case JobScheduleType.Continuous:
                case JobScheduleType.Manually:
                default:
                    break;
            }

        }

        /// <summary>
        /// Copies the edited fields from TempJob onto OriginalJob and fills disk info. It then adds
        /// or updates the job and, on success, activates it and either starts it or hands it to
        /// SetTempAbortJob when another job is running.
        /// </summary>
        private async Task StartSync()
        {
            var naviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as SyncNaviInfo;

            // Assigns the same schedule and sync option objects that TempJob holds, so both jobs
            // refer to them afterwards.
            naviInfo.OriginalJob.JobScheduleOption = naviInfo.TempJob.JobScheduleOption;
            naviInfo.OriginalJob.LeftPath = naviInfo.TempJob.LeftPath;
            naviInfo.OriginalJob.RightPath = naviInfo.TempJob.RightPath;
            naviInfo.OriginalJob.SyncOption = naviInfo.TempJob.SyncOption;
            naviInfo.OriginalJob.JobName = naviInfo.TempJob.JobName;

            // Disk details for all logical disks are read once and used by both fill calls.
            var driveInfoDict = await LogicalDiskHelper.GetAllLogicalDiskAsync();

            SyncJob.FillLogicalDiskInfo(naviInfo.OriginalJob, driveInfoDict, true);
            SyncJob.FillLogicalDiskInfo(naviInfo.OriginalJob, driveInfoDict);

            bool result = false;

            // A new job counts as saved only when AddSyncJob returns ErrorCode.OK; an existing job
            // relies on UpdateJob's boolean result.
            if (naviInfo.IsCreateNew)
            {
                LogHelper.UILogger.DebugFormat("Add Sync Job:{0}", naviInfo.OriginalJob);
                if (DataManager.UIJobManagerInstance.AddSyncJob(naviInfo.OriginalJob) == ErrorCode.OK)
                {
                    result = true;
                }
            }
            else
            {
                result = DataManager.UIJobManagerInstance.UpdateJob(naviInfo.OriginalJob);
            }

            if (result)
            {
                // An inactive job is activated before it is started or queued.
                if (!naviInfo.OriginalJob.IsActived)
                {
                    DataManager.UIJobManagerInstance.ActiveJob(naviInfo.OriginalJob);
                }
                
                // While another job is running, this job is passed to SetTempAbortJob instead of
                // being started.
                if (DataManager.UIJobManagerInstance.RunningJob != null)
                {
                    DataManager.UIJobManagerInstance.SetTempAbortJob(naviInfo.OriginalJob);
                    LogHelper.UILogger.DebugFormat("StartSync, has Running job, set this job as SetTempAbortJob, Job:{0}", naviInfo.OriginalJob);
                }
                else
                {
                    // The callback passed to ForceStart sends a guide-tracking event built from
                    // the job type's four values.
                    DataManager.UIJobManagerInstance.ForceStart(
                        naviInfo.OriginalJob,
                        () =>
                            {
                                var tuple = JobUtility.JobTypeToEllemexGuideRunOperation(naviInfo.OriginalJob.Type);
                                EllemexGuideHelper.SendEllemexGuideTracking(
                                    new EllemexGuideTracking(tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, 0, 0, string.Empty, string.Empty));
                            });
                }
            }
        }

        /// <summary>
        /// This flag and the ones after it derive from SelectedScheduleType and refresh through the
        /// notifications raised by its setter.
        /// </summary>
        public bool IsShowContiousDetails
        {
            get
            {
                return JobScheduleType.Continuous == SelectedScheduleType;
            }
        }

        public bool IsShowManuallyDetails
        {
            get
            {
                return JobScheduleType.Manually == SelectedScheduleType;
            }
        }

        public bool IsShowUpgrade
        {
            get
            {
                return _isShowUpgrade;
            }

            set
            {
                if (_isShowUpgrade != value)
                {
                    _isShowUpgrade = value;
                    RaisePropertyChanged("IsShowUpgrade");
                }
            }
        }

        public ICommand CheckedChangedCommand
        {
            get;
            private set;
        }

        public ObservableCollection<PresentationSourceItem> ScheduleItems
        {
            get;
            private set;
        }

        public ObservableCollection<PresentationSourceItem> MonthlyTypeItems
        {
            get;
            private set;
        }

        public ObservableCollection<PresentationSourceItem> WeeklyTypeItems
        {
            get;
            private set;
        }

        public ObservableCollection<PresentationSourceItem> DayItems
        {
            get;
            private set;
        }

        /// <summary>
        /// Private setter: changes come from the checked command or from UpdateFromSyncJobData. A
        /// type with no item in the list, such as USB after its item was removed, is ignored and no
        /// notifications are raised.
        /// </summary>
        public JobScheduleType SelectedScheduleType
        {
            get
            {
                return _selectedScheduleType;
            }

            private set
            {
                var item = this.ScheduleItems.FirstOrDefault(o => (JobScheduleType)o.ID == value);
                if (item == null)
                {
                    return;
                }

                var syncNaviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as SyncNaviInfo;

                // Accepted when scheduling is allowed, when the item is not a pro feature, or when
                // the view has loaded and the limitation activation returns true. Otherwise the
                // screen and the temporary job fall back to Manually.
                if (LimitationController.Instance.IsScheduleBackupAllowed || !item.IsProFeature
                    || (this.isLoaded && LimitationController.Instance.ActivateLicenseLimitation(BIULimitationID.SCHEDULE_BACKUP)))
                {
                    // update display only when schedule backup is available
                    CheckItem(item, value);
                }
                else
                {
                    var manualItem = this.ScheduleItems.FirstOrDefault(o => (JobScheduleType)o.ID == JobScheduleType.Manually);
                    if (!manualItem.IsNull())
                    {
                        CheckItem(manualItem, JobScheduleType.Manually);

                        // also update the data
                        if (!syncNaviInfo.IsNull() && !syncNaviInfo.TempJob.IsNull() && !syncNaviInfo.TempJob.JobScheduleOption.IsNull())
                        {
                            syncNaviInfo.TempJob.JobScheduleOption.ScheduleType = JobScheduleType.Manually;
                        }
                    }
                }

                // Every flag that depends on the schedule type is re-raised, including
                // IsLicenseLimited, whose getter recomputes CanGoForward.
                this.RaisePropertyChanged("IsShowContiousDetails");
                this.RaisePropertyChanged("IsShowManuallyDetails");
                this.RaisePropertyChanged("IsChecked");
                this.RaisePropertyChanged("HasWeekNumber");
                this.RaisePropertyChanged("HasDayOfMonth");
                this.RaisePropertyChanged("HasDayOfWeek");
                this.RaisePropertyChanged("HasTimePicker");
                this.RaisePropertyChanged("IsShowUpgradeForSchedule");
                this.RaisePropertyChanged("IsLicenseLimited");
                this.RaisePropertyChanged("RunNowPlease");

                this.RaisePropertyChanged("HasUsbConnectedScheduleSelected");
                this.RaisePropertyChanged("HasVirtualTargetSelection");

                // Level three is set before the tracking call, which reads this object's tracking
                // properties.
                this.contextOperationLevelThree = 3;
                EllemexGuideHelper.SendEllemexGuideTracking(this);
            }
        }

        public WeekOfMonth SelectedMonthlyType
        {
            get
            {
                return _selectedMonthlyType;
            }

            set
            {
                _selectedMonthlyType = value;
                RaisePropertyChanged("SelectedMonthlyType");
            }
        }

        public DayOfWeek SelectedWeeklyType
        {
            get
            {
                return _selectedWeeklyType;
            }

            set
            {
                _selectedWeeklyType = value;
                RaisePropertyChanged("SelectedWeeklyType");
            }
        }

        /// <summary>
        /// Holds 1 to 31, or -1 for the "last day" entry.
        /// </summary>
        public int SelectDay
        {
            get
            {
                return _selectDay;
            }

            set
            {
                _selectDay = value;
                RaisePropertyChanged("SelectDay");
            }
        }

        public bool IsUseDayInMonthly
        {
            get
            {
                return _isUseDayInMonthly;
            }

            set
            {
                if (_isUseDayInMonthly != value)
                {
                    _isUseDayInMonthly = value;
                    RaisePropertyChanged("IsUseDayInMonthly");
                }
            }
        }

        /// <summary>
        /// The my job name.
        /// </summary>
        public string SyncJobName
        {
            // Returns the raw value; trimming happens only in SyncJobNameErrorMessage.
            get
            {
                return _syncJobName;
            }

            set
            {
                if (_syncJobName != value)
                {
                    _syncJobName = value;
                    RaisePropertyChanged("SyncJobName");
                    RaisePropertyChanged("SyncJobNameErrorMessage");
                }

                // Raised even when the value is unchanged, so CanGoForward is recomputed on every
                // assignment.
                RaisePropertyChanged("IsLicenseLimited");
            }
        }

        /// <summary>
        /// The is name read only.
        /// </summary>
        public bool IsNameReadOnly
        {
            // Reads and writes _canEditName; Reset sets it to false.
            get
            {
                return _canEditName;
            }

            set
            {
                if (_canEditName != value)
                {
                    _canEditName = value;
                    this.RaisePropertyChanged("IsNameReadOnly");
                }
            }
        }

        public bool IsJobNameFocused
        {
            get
            {
                return _IsJobNameFocused;
            }

            set
            {
                if (this._IsJobNameFocused != value)
                {
                    this._IsJobNameFocused = value;
                    this.RaisePropertyChanged("IsJobNameFocused");
                }
            }
        }

        public bool IsUseWeekDayInMonthly
        {
            get
            {
                return _isUseWeekDayInMonthly;
            }
            set
            {
                if (_isUseWeekDayInMonthly != value)
                {
                    _isUseWeekDayInMonthly = value;
                    RaisePropertyChanged("IsUseWeekDayInMonthly");
                }
            }
        }

        /// <summary>
        /// The sync job name error message.
        /// </summary>
        public string SyncJobNameErrorMessage
        {
            // Null means the name is valid. The trimmed name is checked: an empty or
            // whitespace-only name gives the empty-name message, and invalid characters give a
            // message listing the forbidden characters.
            get
            {
                string value = this.SyncJobName != null ? this.SyncJobName.Trim() : null;
                if (string.IsNullOrEmpty(value))
                {
                    return ResourceProvider.LoadString("IDS_JOB_NAME_EMPTY");
                }

                if (Utility.ContainsInvalidCharacters(value))
                {
                    return string.Format(ResourceProvider.LoadString("IDS_BACKUP_NAME_INVALID_CHARACTER"), "\\, /, :, *, ?, \", <, >, |, $, .");
                }

                return null;
            }
        }

        /// <summary>
        /// Shown only for Monthly, like the week-number picker below.
        /// </summary>
        public bool HasDayOfMonth
        {
            get
            {
                return this.SelectedScheduleType == JobScheduleType.Monthly;
            }
        }

        public bool HasWeekNumber
        {
            get
            {
                return this.SelectedScheduleType == JobScheduleType.Monthly;
            }
        }

        /// <summary>
        /// The weekday picker is shown for Monthly and Weekly.
        /// </summary>
        public bool HasDayOfWeek
        {
            get
            {
                return this.HasWeekNumber || this.SelectedScheduleType == JobScheduleType.Weekly;
            }
        }

        /// <summary>
        /// The time picker is shown for Monthly, Weekly and Daily; SaveData uses the same flag to
        /// decide whether the chosen time is applied.
        /// </summary>
        public bool HasTimePicker
        {
            get
            {
                return this.HasDayOfWeek || this.SelectedScheduleType == JobScheduleType.Daily;
            }
        }

        public bool HasUsbConnectedScheduleSelected
        {
            get
            {
                return this.SelectedScheduleType == JobScheduleType.USB;
            }
        }

        /// <summary>
        /// The monitored-side choice appears only for USB with TwoWay or MirrorRight, the sync
        /// types in which both paths can hold a removable disk.
        /// </summary>
        public bool HasVirtualTargetSelection
        {
            get
            {
                return this.SelectedScheduleType == JobScheduleType.USB
                       && this.syncOption != null
                       && (this.syncOption.SyncType == SyncType.TwoWay || this.syncOption.SyncType == SyncType.MirrorRight);
            }
        }

        /// <summary>
        /// Always raises a change notification, even when the value is unchanged.
        /// </summary>
        public TimeSpan DailyTime
        {
            get
            {
                return _dailyTime;
            }
            set
            {
                _dailyTime = value;
                RaisePropertyChanged("DailyTime");
            }
        }

        public bool IsCloudAccountChanged
        {
            get
            {
                return isCloudAccountChanged;
            }

            set
            {
                isCloudAccountChanged = value;
                RaisePropertyChanged("IsCloudAccountChanged");
            }
        }

        public bool IsStartSync
        {
            get
            {
                return isStartSync;
            }

            set
            {
                this.isStartSync = value;
                RaisePropertyChanged("IsStartSync");
            }
        }

        public ObservableCollection<LogicalDiskDevice> RemovableDisks
        {
            get
            {
                return removableDisks;
            }

            set
            {
                this.removableDisks = value;
                this.RaisePropertyChanged("RemovableDisks");
            }
        }

        public LogicalDiskDevice CurrentRemovableDisk
        {
            get
            {
                return this.currentRemovableDisk;
            }

            set
            {
                currentRemovableDisk = value;
                this.RaisePropertyChanged("CurrentRemovableDisk");
            }
        }

        public bool IsMonitoredDeviceSelectionEnabled
        {
            get
            {
                return this.isMonitoredDeviceSelectionEnabled;
            }

            set
            {
                this.isMonitoredDeviceSelectionEnabled = value;
                this.RaisePropertyChanged("IsMonitoredDeviceSelectionEnabled");
            }
        }

        #region IEllemexGuideTracking Members

        /// <summary>
        /// Fixed values reported to the guide-tracking helper; only level three and ExtraMessage
        /// depend on the screen state.
        /// </summary>
        public string ViewName
        {
            get
            {
                return "BackupSourcesView";
            }
        }

        public string ViewDescripton
        {
            get
            {
                return ResourceProvider.LoadString("IDS_SELECT_SYNC_OPTIONS");
            }
        }

        public ImageSource Icon
        {
            get
            {
                return ResourceProvider.LoadImageSource("IMG_BACKUP_STEPSYNC");
            }
        }

        public int ContextOperationLevelOne
        {
            get
            {
                return 4;
            }
        }

        public int ContextOperationLevelTwo
        {
            get
            {
                return 1;
            }
        }

        public int ContextOperationLevelThree
        {
            get
            {
                return this.contextOperationLevelThree;
            }
        }

        public int ContextOperationLevelFour
        {
            get
            {
                return 0;
            }
        }

        public int ContextScreen
        {
            get
            {
                return 2;
            }
        }

        public int ContextError
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The name of the selected schedule type.
        /// </summary>
        public string ExtraMessage
        {
            get
            {
                return this.SelectedScheduleType.ToString();
            }
        }

        public string ErrorMessage
        {
            get
            {
                return string.Empty;
            }
        }

        #endregion

        #region INavigationAware Members

        /// <summary>
        /// Always true, so Prism reuses this instance when the view is navigated to again.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Stores the parameters that the other methods read through ComplexParamObject, and the
        /// journal used by OnGoBack.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.ComplexParamObject = navigationContext.GetNavigationParameters();
            this.navigationJournal = navigationContext.NavigationService.Journal;

            // check the back button and next button if need since when we come back from other views, the button is also need to be checked.
            this.CanGoBack = true;
            this.CanGoForward = true;
        }

        public bool CanGoBack
        {
            get
            {
                return this.canGoBack;
            }

            set
            {
                this.canGoBack = value;
                this.RaisePropertyChanged("CanGoBack");
            }
        }

        public bool CanGoForward
        {
            get
            {
                return this.canGoForward;
            }

            set
            {
                this.canGoForward = value;
                this.RaisePropertyChanged("CanGoForward");
            }
        }

        #endregion

        #region ICleanup Members

        #region Fields

        private bool _alreadyDisposed = false;

        #endregion

        #region Dispose

        /// <summary>
        /// Only marks the instance as cleaned up; later calls return at once.
        /// </summary>
        public void Cleanup()
        {
            this.Cleanup(true);
            // Cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        protected virtual void Cleanup(bool isCleanup)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            _alreadyDisposed = true;
        }

        /// <summary>
        /// Reaches the same flag through Cleanup(false) if Cleanup was never called.
        /// </summary>
        ~SyncOptionViewModel()
        {
            Cleanup(false);
        }

        #endregion

        #endregion

    }
}
