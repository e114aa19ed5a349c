/*
 * Drives the backup job wizard step that chooses where a file backup is written, keeping a target
 * kind (JobTarget) and a target path that the view binds to. When the view loads it subscribes to
 * device-selection events and shows optical or online choices by license and job kind. It then
 * proposes a default path by scanning local drives, or restores an earlier choice. User picks from
 * the event, the folder browser or the cloud-account list update the same kind and path. Back and
 * forward first write them into the shared BackupNaviInfo (via SaveData), and forward also
 * validates before navigating to the options step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Alphaleonis.Win32.Filesystem;

using BackItUp.Infrastructure;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Helper;
using BackItUp.Infrastructure.Interface;
using BackItUp.Infrastructure.Models;
using BackItUp.Infrastructure.Navigation;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using BackItUp.NLogger;
using BackItUp.Theme;
using BackItUp.Theme.CustomControl;

using BIUCore.Cloud;
using BIUCore.Migration;
using BIUCore.Models;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

using Utilities.Common;
using Utilities.Extensions;

using DriveInfo = Alphaleonis.Win32.Filesystem.DriveInfo;
using Path = Alphaleonis.Win32.Filesystem.Path;

namespace BackItUp.Modules.Backup
{
	/// <summary>
	/// MEF hands out a new instance per import (NonShared), but IsNavigationTarget returns true, so
	/// a region may reuse a live instance on later visits.
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class BackupTargetEXViewModel : ViewModelBase, IViewInfo, IEllemexGuideTracking, INavigationAware, INavigationExtension, ICleanup
	{
		/// <summary>
		/// Empty means no target yet; SetDefault only auto-picks a drive while this is empty, and
		/// SetCanGoForward disables forward while it is empty.
		/// </summary>
		private string targetPath = string.Empty;
		private JobTarget currentTarget = JobTarget.InternalStorage;
		private Visibility opticalTargetVisibility = Visibility.Collapsed;
		private Visibility onlineTargetVisibility = Visibility.Collapsed;
		private IRegionNavigationJournal navigationJournal;
		/// <summary>
		/// False until SetDefault finishes its first drive scan; afterwards SetDefault tries to
		/// keep or restore the saved target instead of rescanning.
		/// </summary>
		private bool isSetDefault = false;
		/// <summary>
		/// Set only for online storage targets; SaveData reads its Text and OnlineTarget when the
		/// job target is online storage.
		/// </summary>
		private BackupTargetOnlineDeviceInfo currentOnlineStorageInfo;
		private Visibility browserVisibility;

		private bool canGoBack;
		private bool canGoForward;

		[Import]
		public IRegionManager RegionManager { get; set; }

		public string TargetPath
		{
			get { return targetPath; }

			set
			{
				targetPath = value;
				RaisePropertyChanged("TargetPath");
			}
		}

		/// <summary>
		/// Besides notifying bindings, every assignment sends a guide tracking update, so setting
		/// it inside a sequence of steps reports each intermediate value.
		/// </summary>
		public JobTarget CurrentTarget
		{
			get { return currentTarget; }

			set
			{
				currentTarget = value;
				RaisePropertyChanged("CurrentTarget");

				EllemexGuideHelper.SendEllemexGuideTracking(this);
			}
		}

		/// <summary>
		/// The device behind the last picked target; SaveData copies its serial number into the
		/// job, and ResetTarget clears it.
		/// </summary>
		private BackupTargetDeviceInfo CurrentBackupTargetDeviceInfo { get; set; }

		public BackupTargetOnlineDeviceInfo CurrentOnlineStorageInfo
		{
			get { return currentOnlineStorageInfo; }

			set
			{
				currentOnlineStorageInfo = value;
				RaisePropertyChanged("CurrentOnlineStorageInfo");
			}
		}

		public Visibility BrowserVisibility
		{
			get { return browserVisibility; }

			set
			{
				browserVisibility = value;
				RaisePropertyChanged("BrowserVisibility");
			}
		}

		public Visibility OpticalTargetVisibility
		{
			get { return opticalTargetVisibility; }

			set
			{
				opticalTargetVisibility = value;
				RaisePropertyChanged("OpticalTargetVisibility");
			}
		}

		public Visibility OnlineTargetVisibility
		{
			get { return onlineTargetVisibility; }

			set
			{
				onlineTargetVisibility = value;
				RaisePropertyChanged("OnlineTargetVisibility");
			}
		}

		//enable the EventAggregator for publishing event.
		public IEventAggregator EventAggregator { get; set; }

		//UI Commands
		public ICommand LoadedCommand { get; private set; }

		public ICommand UnloadedCommand { get; private set; }

		public ICommand BrowserCommand { get; private set; }

		public ICommand GoBackCommand { get; private set; }

		public ICommand GoForwardCommand { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="eventAggregator"></param>
		[ImportingConstructor]
		public BackupTargetEXViewModel(IEventAggregator eventAggregator)
		{
			// The aggregator is needed by OnLoaded and OnUnloaded for subscribing to events, so a
			// null one is rejected at construction.
			if (eventAggregator == null)
			{
				throw new System.ArgumentNullException("eventAggregator");
			}

			EventAggregator = eventAggregator;

			InitCommands();

			// This subscription lasts until Cleanup() is called; only Cleanup(true) removes it.
			CloudManager.Instance.CloudListChanged += Instance_CloudListChanged;
		}

		private void InitCommands()
		{
			LoadedCommand = new DelegateCommand(OnLoaded);
			UnloadedCommand = new DelegateCommand(OnUnloaded);
			BrowserCommand = new DelegateCommand(OnBrowser);
			// Both navigation commands use CanExcute from the base class, so their enabled state
			// is not tied to CanGoForward here.
			GoBackCommand = new DelegateCommand<object>(OnGoBack, CanExcute);
			GoForwardCommand = new DelegateCommand<object>(OnGoForward, CanExcute);
		}

		/// <summary>
		/// The finalizer path passes false, which only marks the instance disposed and does not
		/// touch the cloud event.
		/// </summary>
		~BackupTargetEXViewModel()
		{
			Cleanup(false);
		}

		private void OnLoaded()
		{
			// Subscribes on every load and unsubscribes on unload, so selections are only handled
			// while the view is shown; handlers run on the UI thread because they open dialogs and
			// change bound properties.
			EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(this);
			EventAggregator.GetEvent<BackupTargetSelectedEvent>().Subscribe(OnBackupTargetSelected, ThreadOption.UIThread);

			// Visibility must be set before SetDefault, because IsSavedTargetAvailable checks
			// OpticalTargetVisibility to decide whether a saved optical target is still usable.
			SetTargetsVisibility();
			SetDefault();
		}

		private void OnUnloaded()
		{
			EventAggregator.GetEvent<BackupTargetSelectedEvent>().Unsubscribe(OnBackupTargetSelected);
		}

		/// <summary>
		/// Reacts to changes in the cloud account list, but only when the current target is online
		/// storage and the changed account is the selected one.
		/// </summary>
		private void Instance_CloudListChanged(object sender, CloudManagerListChangedEventArgs e)
		{
			if (this.CurrentTarget != JobTarget.OnlineStorage || this.CurrentOnlineStorageInfo == null
				|| this.CurrentOnlineStorageInfo.CloudEntity == null)
			{
				return;
			}

			// The account matches when the provider is equal and string.Compare returns 0 for the
			// emails, a case-sensitive comparison.
			if (e.Provider == this.CurrentOnlineStorageInfo.CloudEntity.CloudProvider &&
				string.Compare(e.Email, this.CurrentOnlineStorageInfo.CloudEntity.GetEmail()) == 0)
			{
				if (e.Type == CloudManagerListChangedEventArgs.ListChangedType.DELETE)
				{
					//reset target
					isSetDefault = false;
					// SetDefault only picks a new path when TargetPath is empty, so the target is
					// cleared first.
					this.ResetTarget();
					this.SetDefault();
				}
			}
		}

		/// <summary>
		/// Saves first so that going back to the sources step keeps the target already chosen here
		/// in the shared job.
		/// </summary>
		private void OnGoBack(object parameter)
		{

			SaveData();

			var backupNaviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
			if (backupNaviInfo == null)
			{
				LogHelper.UILogger.Debug("BackupNaviInfo is NULL, go to home page");
				ViewController.Instance.GotoHomeView(null);
				return;
			}

			// The sources view is registered before the request so the region can resolve it by
			// name; the same parameter object is passed on so the next view sees the updated job.
			ViewController.Instance.AddView(RegionNames.MainRegion, "BackupSourcesView", typeof(BackupSourcesView));
			RegionManager.Regions[RegionNames.MainRegion].RequestNavigate(new Uri("BackupSourcesView", UriKind.Relative), this.ComplexParamObject);
		}

		private void OnGoForward(object parameter)
		{
			// The journal is only set in OnNavigatedTo, so forward does nothing until the view has
			// been navigated to.
			if (navigationJournal == null)
			{
				LogHelper.UILogger.Debug("navigationJournal is NULL");
				return;
			}

			// SaveData must run before GetIsCanForward, which reads the target path and kind from
			// the job rather than from this view model.
			this.SaveData();
			if (!this.GetIsCanForward())
			{
				return;
			}

			var backupNaviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
			if (backupNaviInfo == null)
			{
				return;
			}

			// For an optical disc target, forward only continues when the license manager's
			// activation check returns true.
			if (backupNaviInfo.TempJob.JobTarget == JobTarget.OpticalDisk)
			{
				var limitationResult = EllemexLicenseManager.Instance.SimpleActivateLicenseLimitation(Ellemex.License.LicenseLimitationId.OnlineStorageBackup, 
                    Ellemex.License.GetLimitation_Flag.GetFullFeature);
				LogHelper.UILogger.DebugFormat("Activation result: {0}", limitationResult.ToString());
				if (!limitationResult)
				{
					return;
				}
			}

			// The label is URL-encoded text sent to the analytics helper; unmatched kinds fall
			// back to the internal drive label.
			var eventLabel = "Target%20selection%20screen%20internal%20HDD";
			switch (backupNaviInfo.TempJob.JobTarget)
			{
				case JobTarget.OpticalDisk:
					eventLabel = "Target%20selection%20screen%20ODD";
					break;
				case JobTarget.Network:
					eventLabel = "Target%20selection%20screen%20NAS";
					break;
				case JobTarget.RemovableDevice:
					eventLabel = "Target%20selection%20screen%20external%20HDD";
					break;
				case JobTarget.OnlineStorage:
					eventLabel = "Target%20selection%20screen%20Online%20Storage";
					break;
				default:
					eventLabel = "Target%20selection%20screen%20internal%20HDD";
					break;
			}

		    AnalyticsHelper.TrackEvent("FileBackupJob", eventLabel);

			ViewController.Instance.AddView(RegionNames.MainRegion, "BackupOptionView", typeof(BackupOptionView));
			RegionManager.Regions[RegionNames.MainRegion].RequestNavigate(new Uri("BackupOptionView", UriKind.Relative), this.ComplexParamObject);
		}

        /// <summary>
        /// Opens a folder picker starting at the current path and takes the picked folder as the
        /// new target.
        /// </summary>
        private void OnBrowser()
        {
            try
            {
                var targetPath = this.TargetPath.Trim(' ');
                // A network path is not used as the picker's starting folder, so the picker opens
                // at its own default.
                if (Utility.IsNetworkPath(targetPath))
                {
                    targetPath = string.Empty;
                }

                targetPath = Utility.TrimTargetPath(targetPath);
                var description = ResourceProvider.LoadString("IDS_EMPTY_FILENAME_MSG");

                var folderBrowserPath = string.Empty;

                // Online storage has no folder to browse, so the picker is skipped and the empty
                // result leaves the target unchanged.
                if (this.CurrentTarget != JobTarget.OnlineStorage)
                {
                    folderBrowserPath = PathHelper.BrowseFolder(description, targetPath);
                }

                // Picking an optical disc folder is ignored; any other pick sets the target kind
                // from the drive of the picked path, then the path itself.
                if (!string.IsNullOrWhiteSpace(folderBrowserPath) && !Utility.IsOpticalDisc(folderBrowserPath))
                {
                    this.CurrentTarget = InfrastructureUtility.GetTypeForDrive(folderBrowserPath);
                    this.TargetPath = folderBrowserPath;
                }
            }
            catch (COMException ex)
            {
                LogHelper.UILogger.Error("OnBrowser COMException", ex);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("OnBrowser Exception",  ex);
            }

            // Runs even after an exception, so the forward state always matches the path as it
            // stands.
            this.SetCanGoForward();
        }

        //helper
        private void SetTargetsVisibility()
        {
            var backupNaviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
            if (backupNaviInfo == null)
            {
                return;
            }

            if (!backupNaviInfo.TempJob.ExtendJobTarget.IsCopyBackup)
            {
                this.OnlineTargetVisibility = Visibility.Collapsed;
                this.OpticalTargetVisibility = EllemexLicenseManager.Instance.IsVisiableForODDFeature() ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                this.OpticalTargetVisibility = Visibility.Collapsed;
                this.OnlineTargetVisibility = EllemexLicenseManager.Instance.IsVisiableForOnlineStorageFeature() ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Turns an optical drive's root into a plain drive root; for example "E:/disc" gives "E:"
        /// from the first two characters, then "E:\"; a root shorter than two characters is
        /// returned as is, and a null or disabled device gives an empty path.
        /// </summary>
        private string ComposeTargetPathForOpticalDisk(BackupTargetDeviceInfo backupTargetDeviceInfo)
        {
            var path = string.Empty;

            if (backupTargetDeviceInfo == null)
            {
                return path;
            }

            if (!backupTargetDeviceInfo.IsEnabled)
            {
                return path;
            }

            try
            {
                var driverLetter = string.Empty;
                if (backupTargetDeviceInfo.RootDirectory.Length >= 2)
                {
                    driverLetter = backupTargetDeviceInfo.RootDirectory.Substring(0, 2);
                    driverLetter = driverLetter.TrimEnd('/', '\\');
                    driverLetter += "\\";
                }

                path = string.IsNullOrEmpty(driverLetter) ? backupTargetDeviceInfo.RootDirectory : driverLetter;
            }
            catch (Exception ex)
            {
                path = string.Empty;
                LogHelper.UILogger.Debug("ComposeTargetPathForOpticalDisk Exception", ex);
            }

            return path;
        }

        /// <summary>
        /// Applies a target chosen in the target list, setting path, browser visibility, kind and
        /// device in that order.
        /// </summary>
        private void OnBackupTargetSelected(BackupTargetSelectedEventArgs obj)
        {
            // Used for drive-like targets: shows the browser and, when the device has a root,
            // proposes the backup folder under it.
            void SetDeviceTarget()
            {
                this.BrowserVisibility = Visibility.Visible;
                var rootDirectory = obj.BackupTargetDeviceInfo != null ? obj.BackupTargetDeviceInfo.RootDirectory : string.Empty;
                if (!string.IsNullOrEmpty(rootDirectory))
                {
                    this.TargetPath = Path.Combine(rootDirectory, "Ellemex BackItUp");
                }
            }

            switch (obj.JobTarget)
            {
                case JobTarget.OnlineStorage:
                    // Without a device the user must first pick a cloud account, so this hands
                    // over to the online selection view and returns before the kind or device is
                    // changed.
                    if (obj.BackupTargetDeviceInfo == null)
                    {
                        ViewController.Instance.GotoBackupOnlineStorageSelectionViewViaParameters(this.ComplexParamObject);
                        return;
                    }

                    this.BrowserVisibility = Visibility.Collapsed;

                    this.CurrentOnlineStorageInfo = obj.BackupTargetDeviceInfo as BackupTargetOnlineDeviceInfo;
                    break;
                case JobTarget.OpticalDisk:
                    this.TargetPath = this.ComposeTargetPathForOpticalDisk(obj.BackupTargetDeviceInfo);

                    this.BrowserVisibility = Visibility.Collapsed;
                    break;
                case JobTarget.Network:
                    // A share already mapped as a drive is treated like a local drive; otherwise
                    // the path is cleared and a dialog asks the user to connect to the share, and
                    // the folder is placed under the share's UNC path only if one was chosen.
                    if (obj.BackupTargetDeviceInfo.IsMappedThroughWindows)
                    {
                        SetDeviceTarget();
                    }
                    else
                    {
                        this.BrowserVisibility = Visibility.Visible;
                        this.TargetPath = string.Empty;

                        var connectionWindow = new NetworkShareConnectionWindow(obj.BackupTargetDeviceInfo != null ? obj.BackupTargetDeviceInfo.RootDirectory : string.Empty,
                            Application.Current?.MainWindow);
                        connectionWindow.ShowDialog();

                        if (!connectionWindow.SelectedSharedEntity.IsNull() && !connectionWindow.SelectedSharedEntity.RemoteUNC.IsNullOrEmpty())
                        {
                            TargetPath = Path.Combine(connectionWindow.SelectedSharedEntity.RemoteUNC, "Ellemex BackItUp");
                        }
                    }

                    break;
                default:
                    SetDeviceTarget();
                    break;
            }

            // The kind is set after the path, so guide tracking sent by the setter sees the new
            // path.
            this.CurrentTarget = obj.JobTarget;
            this.CurrentBackupTargetDeviceInfo = obj.BackupTargetDeviceInfo;

            this.SetCanGoForward();
        }

		/// <summary>
		/// Writes the current choice into the shared job so later wizard steps and back navigation
		/// see it.
		/// </summary>
		private void SaveData()
		{
			var backupNaviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;

			//helper
			var targetPath = TargetPath;
			var cloudRootPath = CloudHelper.GetRootPath();
			// Removes every occurrence of the cloud root from the stored path; for example, with a
			// root of "C:\Cloud", "C:\Cloud\Docs" is stored as "\Docs".
			if (TargetPath.Contains(cloudRootPath))
			{
				targetPath = TargetPath.Replace(cloudRootPath, string.Empty);
			}

			backupNaviInfo.TempJob.TargetPath = targetPath;
			backupNaviInfo.TempJob.JobTarget = this.CurrentTarget;
			// A new job may still have no options object; one is created here before the online
			// storage fields below are written to it.
			if (backupNaviInfo.IsCreateNew && backupNaviInfo.TempJob.Option == null)
			{
				backupNaviInfo.TempJob.Option = new BackupOption();
			}

			if (JobTarget.OnlineStorage == backupNaviInfo.TempJob.JobTarget)
			{
				backupNaviInfo.TempJob.Option.OnlineUserEmail = CurrentOnlineStorageInfo.Text;
				backupNaviInfo.TempJob.ExtendJobTarget.OnlineTarget = this.CurrentOnlineStorageInfo.OnlineTarget;
			}

			//set the destination serial number
			if (!this.CurrentBackupTargetDeviceInfo.IsNull())
			{
				// The serial number lets the job tell which device it was pointed at; a target
				// info object is created when the job has none.
				if (backupNaviInfo.TempJob.TargetPathInfo.IsNull())
				{
					backupNaviInfo.TempJob.TargetPathInfo = new BackupSource();
				}

				backupNaviInfo.TempJob.TargetPathInfo.SerialNumber = this.CurrentBackupTargetDeviceInfo.SerialNumber;
			}
		}

		/// <summary>
		/// Falls back to internal storage with no path, which makes SetDefault look for a new
		/// drive.
		/// </summary>
		private void ResetTarget()
		{
			CurrentTarget = JobTarget.InternalStorage;
			TargetPath = String.Empty;
			CurrentBackupTargetDeviceInfo = null;
		}

		/// <summary>
		/// Picks a starting target: after the first run it keeps or restores the saved one when it
		/// is still allowed; otherwise it scans drives and fills an empty path.
		/// </summary>
		private void SetDefault()
		{
			var watch = new Stopwatch();
			watch.Start();

			if (isSetDefault)
			{
				if (IsSavedTargetAvailable())
				{
					SetSavedTarget();
					return;
				}
				else
				{
					ResetTarget();
				}
			}

			//phase 1
			IDictionary<DriveInfo, JobTarget> driveDictionary = new Dictionary<DriveInfo, JobTarget>();
			try
			{
				// Optical drives are excluded; a drive whose free space cannot be read is sorted
				// as if it had 0 bytes free.
				foreach (var drive in DriveInfo.GetDrives().Where((DriveInfo drive) => { return drive.DriveType != DriveType.CDRom; }).OrderByDescending((DriveInfo drive) =>
				{
					var availableFreeStorage = 0L;
					try
					{
						availableFreeStorage = drive.AvailableFreeSpace;
					}
					catch
					{
					}

					return availableFreeStorage;
				}))
				{
					if (!drive.IsReady)
					{
						continue;
					}

					var jobTarget = InfrastructureUtility.GetJobTargetFromDriveInfo(drive);
					if (JobTarget.Null == jobTarget)
					{
						continue;
					}

                    var rootDirectoryPath = drive.RootDirectory.ToString();
                    if (string.IsNullOrEmpty(rootDirectoryPath))
					{
						continue;
					}

                    // A drive counts as fixed only when both this query and the drive's own type
                    // say fixed; any disagreement makes it a removable target.
                    var realDriveType = ZenraRioInstance.Instance.GetDriverType(rootDirectoryPath);
					var currentDriveType = (DriveType.Fixed == realDriveType) && (DriveType.Fixed == drive.DriveType) ? DriveType.Fixed : DriveType.Removable;
					if (DriveType.Removable == currentDriveType)
					{
						jobTarget = JobTarget.RemovableDevice;
					}

					driveDictionary.Add(drive, jobTarget);
				}
			}
			catch (Exception ex)
			{
				// A failure while scanning ends the method before the flag below is set, so the
				// next load scans again.
				LogHelper.UILogger.Debug(ex);
				return;
			}

			// Integer division logs whole seconds; for example 2500 ms is logged as "2".
			LogHelper.UILogger.DebugFormat("Using phase1 Elapsed output runTime:{0}", ((watch.ElapsedMilliseconds) / 1000).ToString());

			// phase 2
			var availableTarget = string.Empty;
			if (string.IsNullOrEmpty(TargetPath))
			{
				availableTarget = GetMaxFreePartitionByTypeEX(driveDictionary, JobTarget.InternalStorage);
				if (!string.IsNullOrEmpty(availableTarget))
				{
					CurrentTarget = JobTarget.InternalStorage;
					// Drive names end in a separator (for example "D:\"), so appending the folder
					// gives "D:\Ellemex BackItUp".
					TargetPath = availableTarget + "Ellemex BackItUp";
				}
			}

			if (string.IsNullOrEmpty(TargetPath))
			{
				availableTarget = GetMaxFreePartitionByTypeEX(driveDictionary, JobTarget.RemovableDevice);
				if (!string.IsNullOrEmpty(availableTarget))
				{
					CurrentTarget = JobTarget.RemovableDevice;
					TargetPath = availableTarget + "Ellemex BackItUp";
				}
			}

			if (string.IsNullOrEmpty(TargetPath))
			{
				availableTarget = GetMaxFreePartitionByTypeEX(driveDictionary, JobTarget.Network);
				if (!string.IsNullOrEmpty(availableTarget))
				{
					CurrentTarget = JobTarget.Network;
					TargetPath = availableTarget + "Ellemex BackItUp";
				}
			}
			watch.Stop();
			LogHelper.UILogger.DebugFormat("Using phase2 Elapsed output runTime:{0}", ((watch.ElapsedMilliseconds) / 1000).ToString());

			// Set only after a full scan, so later loads go through the saved target branch above.
			isSetDefault = true;
		}

		/// <summary>
		/// A saved target is always usable unless it is an optical disc and the optical option is
		/// now hidden.
		/// </summary>
		private bool IsSavedTargetAvailable()
		{
			if (CurrentTarget == JobTarget.OpticalDisk)
			{
				if (OpticalTargetVisibility != Visibility.Visible)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Only online storage needs restoring here: the account is found again by the job's online
		/// target and email, and kind and account info change only when both lookups succeed.
		/// </summary>
		private void SetSavedTarget()
		{
			var backupNaviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
			if (backupNaviInfo == null)
			{
				return;
			}

			if (backupNaviInfo.TempJob == null || backupNaviInfo.TempJob.Option == null || backupNaviInfo.TempJob.ExtendJobTarget == null)
			{
				return;
			}

			if (JobTarget.OnlineStorage == backupNaviInfo.TempJob.JobTarget)
			{
				var email = backupNaviInfo.TempJob.Option.OnlineUserEmail;
				if (!string.IsNullOrEmpty(email))
				{
					var mycloud = CloudManager.Instance.FindCloudByEmail(backupNaviInfo.TempJob.ExtendJobTarget.OnlineTarget, email);
					if (mycloud != null)
					{
						var onlineStorageInfo = BackupTargetOnlineDeviceInfo.Create(mycloud);
						if (onlineStorageInfo != null)
						{
							CurrentOnlineStorageInfo = onlineStorageInfo;
							CurrentTarget = backupNaviInfo.TempJob.JobTarget;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the drive name of the first entry of the given kind, or an empty string; since
		/// phase 1 added drives by free space, largest first, that is meant to be the roomiest
		/// drive of that kind.
		/// </summary>
		private string GetMaxFreePartitionByTypeEX(IDictionary<DriveInfo, JobTarget> driveDictionary, JobTarget type)
		{
			try
			{
				var maxFreePartition = driveDictionary.Where(drive => drive.Value == type).FirstOrDefault();
				if (maxFreePartition.Key != null)
				{
					return maxFreePartition.Key.Name;
				}
			}
			catch (Exception ex)
			{
				LogHelper.UILogger.Debug(ex);
			}

			return string.Empty;
		}

		/// <summary>
		/// Filters ready drives of the given kind by their path and sorts by free space itself,
		/// returning the largest one's name or an empty string on none or on error.
		/// </summary>
		private string GetMaxFreePartitionByType(DriveInfo[] allDrives, JobTarget type)
		{
			try
			{
				var maxFreePartition = allDrives.Where((o) => { return o.IsReady && InfrastructureUtility.GetTypeForDrive(o.Name) == type; })
				                                .OrderByDescending((o) => { return o.AvailableFreeSpace; }).FirstOrDefault();
				if (maxFreePartition != null)
				{
					return maxFreePartition.Name;
				}
			}
			catch (Exception ex)
			{
				LogHelper.UILogger.Debug(ex);
			}

			return string.Empty;
		}

		/// <summary>
		/// Decides whether forward may proceed, showing a dialog or an upgrade screen when it may
		/// not; kinds with no case here, such as optical disc, pass.
		/// </summary>
		private bool GetIsCanForward()
		{
			bool isForward = true;
			var naviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
			if (null == naviInfo)
			{
				return false;
			}

			switch (naviInfo.TempJob.JobTarget)
			{
				case JobTarget.Network:
					isForward = IsValidTargetPathCompareWithSources(naviInfo.TempJob.SourceList, naviInfo.TempJob.TargetPath);
					if (!isForward)
					{
						ShowWrongTargetDialog(naviInfo);
						return isForward;
					}
					// Network targets also need the professional feature; without it forward is
					// refused and the upgrade view opens with the job's schedule and target.
					if (BIUCore.DataManager.MyCloudInstance.IsProFeatureEnable)
					{
						isForward = true;
					}
					else
					{
						isForward = false;
						var settingInfo = new UpgradeSettingInfo
						{
							EventName = "Upgrade%20via%20NAS",
							Creator = UpgradeSettingInfo.JobCreator.FileBackup,
							ScheduleType = naviInfo.TempJob.JobScheduleOption.ScheduleType,
							Target = naviInfo.TempJob.JobTarget
						};
						ViewController.Instance.GotoAccountUpgradeView(settingInfo, true);
					}

					break;

				case JobTarget.InternalStorage:
				case JobTarget.RemovableDevice:
					isForward = IsValidTargetPathCompareWithSources(naviInfo.TempJob.SourceList, naviInfo.TempJob.TargetPath);
					if (!isForward)
					{
						ShowWrongTargetDialog(naviInfo);
					}

					break;

				case JobTarget.OnlineStorage:
					break;
			}

			return isForward;
		}

		/// <summary>
		/// A target is refused when it equals a directory source or PathHelper.IsSubDir reports it
		/// for that source; file sources are not checked, and an empty source list is always valid.
		/// </summary>
		private bool IsValidTargetPathCompareWithSources(List<BackupSource> sources, string targetPath)
		{
			bool valid = true;

			foreach (var source in sources)
			{
				if (PathHelper.IsDirectoryPath(source.SourcePath))
				{
					if (PathHelper.IsDirEqual(source.SourcePath, targetPath))
					{
						valid = false;
						break;
					}
					else if (PathHelper.IsSubDir(source.SourcePath, targetPath))
					{
						valid = false;
						break;
					}
				}
			}

			return valid;
		}

		/// <summary>
		/// Uses the job name as the dialog title so the user can tell which job the warning is
		/// about.
		/// </summary>
		private void ShowWrongTargetDialog(BackupNaviInfo naviInfo)
		{
			var description = ResourceProvider.LoadString("IDS_TARGETASSUBFOLDER");
			var buttonText = ResourceProvider.LoadString("IDS_OK_PASCAL");
			TaskDialogHelper.ShowTaskDialog(naviInfo.TempJob.JobName, description, buttonText, null, null);
		}

		/// <summary>
		/// Forward becomes available once any path is set; the path itself is only validated when
		/// forward is pressed.
		/// </summary>
		private void SetCanGoForward()
		{
			CanGoForward = !TargetPath.IsNullOrEmpty();
		}

		#region INavigationAware implementation

		public bool CanGoBack
		{
			get
			{
				return canGoBack;
			}

			set
			{
				this.canGoBack = value;
				RaisePropertyChanged("CanGoBack");
			}
		}

		public bool CanGoForward
		{
			get
			{
				return canGoForward;
			}

			set
			{
				this.canGoForward = value;
				RaisePropertyChanged("CanGoForward");
			}
		}

		#endregion

		#region IViewInfo Members

		/// <summary>
		/// The header icon depends on the job being built, so it is null until navigation
		/// parameters carrying the job arrive.
		/// </summary>
		public ImageSource Icon
		{
			get
			{
				var backupNaviInfo = this.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
				if (backupNaviInfo == null)
				{
					return null;
				}

				return Infrastructure.CommonUtility.JobUtility.GetHeaderIconByBackupjob(backupNaviInfo.TempJob);
			}
		}

		public string ViewDescripton
		{
			get
			{
				return ResourceProvider.LoadString("IDS_BACKUP_STEP2_DESC");
			}
		}

		public string ViewName
		{
			get { return "BackupTargetEXView"; }
		}

		/// <summary>
		/// These context values place this screen in the guide's operation hierarchy; they are
		/// constants and do not depend on state.
		/// </summary>
		public int ContextOperationLevelOne
		{
			get
			{
				return (int)EllemexGuide_OperationLevelEnum.OperationLevel1_FileBackup;
			}
		}

		public int ContextOperationLevelTwo
		{
			get
			{
				return (int)EllemexGuide_OperationLevelEnum.OperationLevel2_FileBackupTargetSelection;
			}
		}

		public int ContextOperationLevelThree
		{
			get
			{
				return (int)EllemexGuide_OperationLevelEnum.OperationLevel3_BrowseDefaultValues;
			}
		}

		public int ContextOperationLevelFour
		{
			get
			{
				return (int)EllemexGuide_OperationLevelEnum.OperationLevel4_DefaultValues;
			}
		}

		public int ContextScreen
		{
			get
			{
				return (int)EllemexGuide_ScreenEnum.FileBackupTargetSelectionScreen;
			}
		}

		public int ContextError
		{
			get
			{
				return (int)EllemexGuide_ErrorCommandEnum.NoError;
			}
		}

		/// <summary>
		/// Reports the current target kind by its enum name, the only state-dependent value among
		/// these fields.
		/// </summary>
		public string ExtraMessage
		{
			get
			{
				return this.CurrentTarget.ToString();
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

		public bool IsNavigationTarget(NavigationContext navigationContext)
		{
			return true;
		}

		public void OnNavigatedFrom(NavigationContext navigationContext)
		{

		}

		/// <summary>
		/// Stores the navigation parameters that every other method reads the job from; must run
		/// before load handling so ComplexParamObject holds the job.
		/// </summary>
		public void OnNavigatedTo(NavigationContext navigationContext)
		{
			this.ComplexParamObject = navigationContext.GetNavigationParameters();

			// https://msdn.microsoft.com/en-us/library/gg405787(v=pandp.40).aspx
			navigationJournal = navigationContext.NavigationService.Journal;
			CanGoBack = navigationJournal != null && navigationJournal.CanGoBack;
			// Forward starts enabled on arrival and is recalculated by the next browse or target
			// pick.
			CanGoForward = true;
		}

		#endregion

		#region // ICleanup

		/// <summary>
		/// Makes cleanup run once; later calls return immediately.
		/// </summary>
		private bool _alreadyDisposed = false;

		/// <summary>
		/// Cleanup()
		/// </summary>
		public void Cleanup()
		{
			// Explicit cleanup unhooks the cloud event and then suppresses the finalizer, since
			// nothing is left for it to do.
			Cleanup(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Cleanup(bool isCleanup)
		{
			if (_alreadyDisposed)
			{
				return;
			}

			// Only an explicit cleanup touches the cloud manager singleton; the finalizer path
			// just sets the flag.
			if (isCleanup)
			{
                // Remove subscriber of CloudManager.
				CloudManager.Instance.CloudListChanged -= Instance_CloudListChanged;
			}

			_alreadyDisposed = true;
		}

		#endregion
	}
}
