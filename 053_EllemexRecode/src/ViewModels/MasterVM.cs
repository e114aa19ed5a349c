/*
 * Top-level view model that decides which main screen is shown and keeps the screens' activation
 * flags consistent. Setting ViewMode resolves a view model through the Locator and assigns
 * CurrentViewModel. That change deactivates the old screen, activates the new one and requeries
 * the home button. The constructor loads options, seeds recent profiles and subscribes to Exit,
 * where the options are saved and everything is disposed. OnAppLoaded then starts the job stack
 * and creates the LiveGuide object, and OnAppClosing deactivates the guide and finalizes the jobs.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using NeGuide;
using Ellemex.Framework.Wpf.UI;
using Ellemex.License;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.GoogleAnalytics;
using Ellemex.Recode.Helper.JobProcessing;
using Ellemex.Recode.Helper.SubOptions;
using SubOptions = Ellemex.Recode.Helper.SubOptions;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.Resources;
using Ellemex.Recode.Utilities;

namespace Ellemex.Recode.ViewModels
{
	public sealed class MasterVM : ViewModelBase, IDisposable
	{
		public static readonly DependencyProperty EnableMainViewProperty = DependencyProperty.Register(
			"EnableMainView", typeof(bool), typeof(MasterVM), new UIPropertyMetadata(true, null));

		public static readonly DependencyProperty ShowWaitIndicatorProperty = DependencyProperty.Register(
			"ShowWaitIndicator", typeof(bool), typeof(MasterVM), new UIPropertyMetadata(false, null));

		/// <summary>
		/// The callback turns the new string into a view model and assigns CurrentViewModel.
		/// </summary>
		public static readonly DependencyProperty ViewModeProperty = DependencyProperty.Register(
			"ViewMode", typeof (string), typeof (MasterVM), new UIPropertyMetadata(new PropertyChangedCallback(ViewMode_Changed)));

		/// <summary>
		/// Old and new values are cast with as, so anything that is not a MainVMBase arrives as
		/// null.
		/// </summary>
		public static readonly DependencyProperty CurrentViewModelProperty = DependencyProperty.Register(
			"CurrentViewModel", typeof(MainVMBase), typeof(MasterVM),
			new UIPropertyMetadata(null, (d, e) => ((MasterVM) d).CurrentViewModel_Changed(
				e.OldValue as MainVMBase, e.NewValue as MainVMBase)));

		public static readonly DependencyProperty CurrentJobViewModelProperty = DependencyProperty.Register(
			"CurrentJobViewModel", typeof(JobVMBase), typeof(MasterVM),
			new UIPropertyMetadata(null, CurrentJobViewModel_Changed));

		private bool _disposed;

		private RelayCommand _homeButtonCommand;
		/// <summary>
		/// The command is created once on first access. It is enabled only on a job list or
		/// playback screen with no active overlay, and it calls Cancel on the current view model
		/// and ignores the result. EnableOrDisableHomeButton triggers the requery.
		/// </summary>
		public ICommand HomeButtonClickCommand
		{
			get
			{
				if (_homeButtonCommand == null)
				{
					_homeButtonCommand = new RelayCommand(
						delegate
						{
							if (CurrentViewModel != null)
							{
								CurrentViewModel.Cancel();
							}
						},
						(a) =>

							(CurrentViewModel is JobListVMBase
							|| CurrentViewModel is MasterPlaybackVM)
							&& !CurrentViewModel.OverlayIsActive);
				}
				return _homeButtonCommand;
			}
		}

		public bool EnableMainView
		{
			get { return (bool)GetValue(EnableMainViewProperty); }
			set { SetValue(EnableMainViewProperty, value); }
		}

		public bool CheckEllemexIAMAllowedLicenseLimitation
		{
			get
			{
				return LicenseHelper.CheckLimitation(LicenseLimitationId.ELLEMEX_REC_LT_APP_NEROIAM);
			}
		}

		public bool IsLiveGuideInstalled
		{
			get { return Utils.IsApplicationInstalled(EllemexApplicationId.LiveGuide); }

		}

		private bool m_isLiveGuideChecked = false;
		/// <summary>
		/// The setter acts only on a real change: true launches and enables the guide through
		/// StartLiveGuide, and false deactivates the existing liveGuide object.
		/// </summary>
		public bool IsLiveGuideChecked
		{
			get
			{
				return m_isLiveGuideChecked;
			}
			set
			{
				if (m_isLiveGuideChecked != value)
				{
					m_isLiveGuideChecked = value;
					ReportPropertyChanged("IsLiveGuideChecked");
					if (value)
					{
						StartLiveGuide();
					}
					else
					{
						liveGuide.InactiveEllemexGuide();
					}
				}
			}
		}

		/// <summary>
		/// Does nothing when no install path is found. Otherwise it starts the guide process with
		/// the -m LiveGuide arguments. It then enables the guide with the app name, version, UI
		/// language, main window handle and product name, and records an analytics event.
		/// </summary>
		private void StartLiveGuide()
		{
			// check if LiveGuide is installed
			string launchPath = Utils.GetEllemexApplicationPath(EllemexApplicationId.LiveGuide);
			if (!string.IsNullOrEmpty(launchPath))
			{
				//start LiveGuide
				ProcessStartInfo startProcessController = new ProcessStartInfo(launchPath);
				startProcessController.Arguments = " -m LiveGuide";
				startProcessController.WindowStyle = ProcessWindowStyle.Normal;
				Process.Start(startProcessController);

				uint hwndMainWindow = (uint)App.Current.MainWindowHandle;
				
				string language = Utils.GetCurrentLanguageName();

				string productName = Ellemex.Recode.Helper.LicenseHelper.GetProductName();

				// enable Guide
				liveGuide.EnableEllemexGuide("Ellemex Recode", App.Current.Version, language, hwndMainWindow, productName);

				GAnalyticsHelper.Instance.TrackEvent("Level 2", "Enable LiveGuide", "EllemexKnowHow", "Global Output Settings screen", "", "");
			}
		}



		public bool ShowWaitIndicator
		{
			get { return (bool)GetValue(ShowWaitIndicatorProperty); }
			set { SetValue(ShowWaitIndicatorProperty, value); }
		}

		public string ViewMode
		{
			get { return (string) GetValue(ViewModeProperty); }
			private set { SetValue(ViewModeProperty, value); }
		}

		public MainVMBase CurrentViewModel
		{
			get { return (MainVMBase)GetValue(CurrentViewModelProperty); }
			set { SetValue(CurrentViewModelProperty, value); }
		}

		public JobListVMBase PreviousJobListVMToCancel { get; private set; }

		public JobVMBase CurrentJobViewModel
		{
			get { return (JobVMBase)GetValue(CurrentJobViewModelProperty); }
			set { SetValue(CurrentJobViewModelProperty, value); }
		}

		public bool IsAppClosing { get; private set; }
		/// <summary>
		/// When the license allows it and LiveGuide is installed, the first press checks the box,
		/// which starts the guide through the setter, and later presses start it again. Otherwise
		/// the About dialog opens modally over the main window.
		/// </summary>
		public void HelpCommand()
		{
			if (CheckEllemexIAMAllowedLicenseLimitation && IsLiveGuideInstalled)
			{
				// launch LiveGuide
				if (!IsLiveGuideChecked)
				{
					IsLiveGuideChecked = true;
				}
				else
				{
					StartLiveGuide();
				}
			}
			else
			{
				ShowAboutDialog();
			}

		}

		private void ShowAboutDialog()
		{
			AboutBox dlgAboutBox = new AboutBox();
			if (dlgAboutBox != null)
			{
				Application app = Application.Current;
				if (app != null)
				{
					dlgAboutBox.Owner = app.MainWindow;
				}
				dlgAboutBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
				dlgAboutBox.ShowDialog();
			}
		}

		private HelpCommandBinding.DelegateHelpCommand mHelpCommand;

		/// <summary>
		/// At exit the handler first unregisters the help delegate. It then stores the device
		/// array, volume and mute in the options and saves them, and only after that disposes and
		/// releases the burn helper's static objects.
		/// </summary>
		public MasterVM()
		{
			Application.Current.Exit += delegate(object a, ExitEventArgs b)
										{
											HelpCommandBinding.SetDelegateHelpCommand(null);
											mHelpCommand = null;
											
											RecodeOptions options = Locator.Options;
											options.DeviceProfileManager.RememberArraySettings(Helper.DeviceHelper.SelectableDevices(JobStack.JobManager));
											options.Playback.Volume = GenericPlaybackController._volume;
											options.Playback.Mute = GenericPlaybackController._isMuted;
											Locator.Options.Save();
											Dispose(); // somehow this is too late unless in a WPF Exit-event.
											BurnHelper.ReleaseStaticObjects();
										};
			mHelpCommand = new HelpCommandBinding.DelegateHelpCommand(HelpCommand);
			HelpCommandBinding.SetDelegateHelpCommand(mHelpCommand);

			// When Load reports failure, the autoplay handler defaults are reset and the options
			// are saved straight away.
			if (!Locator.Options.Load())
			{
				AutoplayHandlersDefaults.Reset();
				Locator.Options.Save();
			}

			// Whether CPU settings may be changed is the result of applying the CPU performance
			// values.
			SubOptions.RecodeOptionsPerformance.CanChangeSettings = SubOptions.RecodeOptionsPerformance.ApplyCPUPerformanceValues();

			// initialize volume from RecodeOptions after they have been loaded.
			GenericPlaybackController._volume = Locator.Options.Playback.Volume;
			// These playback values are written back to the options in the Exit handler above.
			GenericPlaybackController._isMuted = Locator.Options.Playback.Mute;

			// The user is told to reinstall and shutdown is requested when the job stack is
			// missing or not initialized.
			if ((JobStack == null) || (JobStack.IsInitOk == false))
			{
				RecodeMessageBox.Show(StringLoader.Load("idsAbortAppAndReinstall"), "Ellemex Recode", null);
				Application.Current.Shutdown();
			}

			// A device with no recent profiles is seeded with its default profile. If the default
			// profile's GUID is not found, the device stays empty.
			foreach (RecodeDevice device in JobStack.JobManager.AllDevices)
			{
				if (
					!
					 Locator.Options.DevicesAndProfilesOptions.RecentProfiles.GetProfiles(device.Name)
						 .Any())
				{
					RecodeBaseProfile defaultProfile =
						JobStack.JobManager.GetProfileByGUID(
							device.DefaultProfileGUID);
					if (defaultProfile != null)
					{
						Locator.Options.DevicesAndProfilesOptions.RecentProfiles.AddRecent(
							device.Name, defaultProfile.ProfileName);
					}
				}
			}

			// The device array set up here is stored again through RememberArraySettings at exit.
			Locator.Options.DeviceProfileManager.InitializeDeviceArray(DeviceHelper.SelectableDevices(JobStack.JobManager));
		}

		/// <summary>
		/// Skipped while closing or before the home command has been created.
		/// </summary>
		public void EnableOrDisableHomeButton()
		{
			if (!IsAppClosing && _homeButtonCommand != null)
				_homeButtonCommand.RaiseCanExecuteChanged();
		}

		public void RefreshJobPresenter()
		{
			Locator.Instance.RefreshJobListViewModels();
		}


		/// <summary>
		/// An empty mode or the current mode returns true with no change. The current screen can
		/// veto the switch through CanLeave. Otherwise setting ViewMode fires ViewMode_Changed,
		/// which swaps the screen.
		/// </summary>
		public bool TrySelectView(string viewMode)
		{
			if (string.IsNullOrEmpty(viewMode) || ViewMode == viewMode) return true;
			if (CurrentViewModel != null && !CurrentViewModel.CanLeave()) return false;
			ViewMode = viewMode;
			return true;
		}

		/// <summary>
		/// Enables the guide once per new app version. For example, a stored "1.9" and a passed
		/// "2.0" check the box and store "2.0", so a second call with "2.0" does nothing. The
		/// comparison ignores case.
		/// </summary>
		public void CheckIfEnableLiveGuide(string appVersion)
		{
			if (IsLiveGuideChecked)
				return;

			string lastAppVersion = LiveGuideHelper.Instance.GetLastLiveGuideAppVersion();
			if (!string.IsNullOrEmpty(appVersion) && !appVersion.Equals(lastAppVersion, StringComparison.CurrentCultureIgnoreCase))
			{
				IsLiveGuideChecked = true;
				LiveGuideHelper.Instance.SetLastLiveGuideAppVersion(appVersion);
			}
		}

		/// <summary>
		/// The command-line request is a one-shot flag: it is cleared before the guide is enabled.
		/// </summary>
		public void CheckIfEnableLiveGuideFromCMD()
		{
			if (LiveGuideHelper.Instance.GetIsEnableLiveGuide())
			{
				LiveGuideHelper.Instance.SetIsEnableLiveGuide(false);
				IsLiveGuideChecked = true;
			}
		}
		/// <summary>
		/// The guide is reached through Locator.Instance.MasterVM rather than the masterVM
		/// parameter, and it is skipped while liveGuide is null. On the job screens Select runs
		/// only when level one differs from the given value and level three is 0. CurrentViewModel
		/// is assigned last, even when no guide exists.
		/// </summary>
		private static void ViewMode_Changed(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			MasterVM masterVM = (MasterVM) dependencyObject;

			string currentViewMode = e.NewValue.ToString();
			MainVMBase newCurrentViewModel = Locator.Instance.GetViewModel(currentViewMode);

			if (Locator.Instance.MasterVM.liveGuide != null)
			{
				int firstLevel = Locator.Instance.MasterVM.liveGuide.GetLevelValue(OperationLevel.Level1);
				int thirdLevel = Locator.Instance.MasterVM.liveGuide.GetLevelValue(OperationLevel.Level3);
				switch (currentViewMode)
				{
					case "MainViewMode.Home":
						Locator.Instance.MasterVM.liveGuide.Select(1, 0, 0, 0, 1, 0, "", "");
						break;
					case "MainViewMode.VideoTranscodingJobs":
					case "MainViewMode.AudioTranscodingJobs":
						if (firstLevel != 3 && thirdLevel == 0)
							Locator.Instance.MasterVM.liveGuide.Select(3, 0, 0, 0, 1, 0, "", "");
						break;
					case "MainViewMode.DiscRippingJobs":
						if (firstLevel != 2 && thirdLevel == 0)
							Locator.Instance.MasterVM.liveGuide.Select(2, 0, 0, 0, 2, 0, "", "");
						break;
				}
			}

			masterVM.CurrentViewModel = newCurrentViewModel;
		}

		/// <summary>
		/// PreviousJobListVMToCancel is kept only for a switch from a job list to playback, and any
		/// other switch clears it. The old screen is deactivated before the new one is activated.
		/// </summary>
		private void CurrentViewModel_Changed(MainVMBase oldValue, MainVMBase newValue)
		{
			PreviousJobListVMToCancel = oldValue is JobListVMBase && newValue is MasterPlaybackVM
										? oldValue as JobListVMBase
										: null;

			if (oldValue != null)
				oldValue.IsActive = false;
			if (newValue != null)
			{
				newValue.IsActive = true;
				EnableOrDisableHomeButton();
			}
		}

		private static void CurrentJobViewModel_Changed(DependencyObject dependencyObject,
			DependencyPropertyChangedEventArgs e)
		{
			((MasterVM)dependencyObject).CurrentJobViewModel_Changed(e.OldValue as JobVMBase, e.NewValue as JobVMBase);
		}

		/// <summary>
		/// Mirrors the screen switch: at most the new job view model ends up active.
		/// </summary>
		private void CurrentJobViewModel_Changed(JobVMBase oldValue, JobVMBase newValue)
		{
			if (oldValue != null)
				oldValue.IsActive = false;
			if (newValue != null)
				newValue.IsActive = true;
		}

		/// <summary>
		/// Null until OnAppLoaded and again after OnAppClosing, so callers check it before use.
		/// </summary>
		public LiveGuide liveGuide;

		// keep it in instance so GC cannot touch it.
		private LiveGuide.UiCallback mCallback = null;

		/// <summary>
		/// The job stack is loaded before the guide is created. The callback delegate is stored in
		/// mCallback before it is registered.
		/// </summary>
		public void OnAppLoaded()
		{
			// start job loop.
			JobStack.Load();

			// Create liveGuide object and set callback
			liveGuide = new LiveGuide();
			mCallback = new LiveGuide.UiCallback(uiInactivate);
			liveGuide.SetUICallback(mCallback);

			liveGuide.Select(1, 0, 0, 0, 1, 0, "", "");
		}


		/// <summary>
		/// WARNING: Is called from the guide as new thread.
		/// </summary>
		public void uiInactivate()
		{
			// Runs at SystemIdle on the UI thread. Clearing the flag goes through the setter,
			// which also deactivates the guide object.
			Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(
				delegate()
				{
					
					// uncheck checkbox in UI
					IsLiveGuideChecked = false;
				})
				);
		}


		/// <summary>
		/// IsAppClosing is set first so that EnableOrDisableHomeButton stops requerying.
		/// Dispatcher.Invoke blocks until the editable jobs are restored and the job stack is
		/// finalized on the UI thread, and only then does the current screen get its closing hook.
		/// </summary>
		public void OnAppClosing()
		{
			IsAppClosing = true;

			// close LiveGuide
			if (liveGuide != null)
			{
				liveGuide.InactiveEllemexGuide();
				liveGuide = null;
			}
			if (mCallback != null)
			{
				mCallback = null;
			}

			Dispatcher.Invoke(
				new Action(
					delegate()
					{
						// Cache all editable job contents to file and load them again.
						JobStack.ActiveJobs.RestoreFromCache(false);

						// abort what's running
						JobStack.DoFinalize();
					}));

			if (CurrentViewModel != null)
				CurrentViewModel.OnAppClosing();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the current screen and every job container in the shared static JobStack.
		/// _disposed is set on every call, so repeated calls do nothing.
		/// </summary>
		private void Dispose(bool releaseManagedResources)
		{
			if (!_disposed)
			{
				if (releaseManagedResources)
				{
					if (CurrentViewModel != null)
						CurrentViewModel.Dispose();
					CurrentViewModel = null;
					if (JobStack != null)
						foreach (IRunnableJobContainer job in JobStack.Items)
							job.Dispose();
				}
			}
			_disposed = true;
		}
	}
}	
