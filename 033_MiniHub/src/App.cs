/*
 * Runs a WPF desktop app's whole lifetime, from the process entry point to exit. Main chooses one
 * of four paths: it asks a running copy to stop, starts a hosted instance when arguments are
 * given, starts a single standalone instance guarded by a combined mutex, or brings an already
 * running instance forward. OnStartup builds the license policy, settings, OneDrive delegates and
 * UI culture, then creates the main window, tray icon and composition container, and sets
 * startupPassed before each of its returns. OnExit waits on that signal before tearing things
 * down. Advertising sessions live on a separate lazily created STA thread and are reached only
 * through AdvertisingThread.Invoke.
 */
using System;
using Elnolin.Sdk.Helper;
using System.Collections.Generic;
using System.Windows;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;
using Ellemex.Foundation;
using FileScanner = Ellemex.FileScannerLib;

using Ellemex.Medialib;
using System.Windows.Threading;
using System.ComponentModel.Composition.Hosting;
using MiniHub.Helper;
using Ellemex.Framework.Policy;
using Ellemex.License;
using Ellemex.Framework.SmmBasics;
using ElnolinSdk = Elnolin.Sdk.Properties;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.UXLibrary.Dialogs;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.Wpf;
using System.Threading;
using System.Linq;
using System.IO;
using System.Globalization;

namespace MiniHub
{
	/// <summary>
	/// Interaction logic for App
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "The startupPassed is a singleton, it will be destroyed by the sytem")]
	public partial class App : IAdvertisingSessionProvider, ILicensedApplication
	{
		/// <summary>
		/// Copy of the command-line arguments made in the constructor; OnStartup passes it to
		/// ArgumentProcessor before the main window is created.
		/// </summary>
		private readonly IList<string> arguments;
		/// <summary>
		/// Static, so it is shared by every App instance; AdvertisingThread creates it on first
		/// read, and OnExit closes and clears it.
		/// </summary>
		private static ThreadWithDispatcher advertisingThread;
		private const string Essentials = "Essentials";
		private const string Trial = "Trial";
		/// <summary>
		/// Shown by OnStartup when license setup throws and RegistryHelper reports no license
		/// installed; GeneralErrorMessage covers the other setup failures.
		/// </summary>
		private const string LicenseErrorMessage = "This program requires the file AdvrCntr6.dll, which was not found on this system.";
		private const string GeneralErrorMessage = "Initialization failed";
		/// <summary>
		/// Receives the UI culture name in SetUICulture; stays null if that method never ran, which
		/// is why OnExit disposes it with a null check.
		/// </summary>
		private LanguageSharedMemory shmem;
		/// <summary>
		/// Created at the start of OnStartup; left null if its constructor throws, and the later
		/// startup steps test for that before relying on it.
		/// </summary>
		private Ellemex11Policy _smmPolicy;
		private System.Windows.Forms.NotifyIcon notifyIcon;
		/// <summary>
		/// Only handed out through SessionLock; nothing in this class locks on it itself.
		/// </summary>
		private readonly object sessionLock = new object();
		/// <summary>
		/// Manual-reset, so once set it stays set; OnExit blocks on it so teardown cannot begin
		/// before OnStartup has reached one of its return points.
		/// </summary>
		private readonly EventWaitHandle startupPassed = new ManualResetEvent(false);

	    #region License

		public static EllemexApplicationId AppId { get { return EllemexApplicationId.kEllemexApp_MediaHome; } }
        /// <summary>
        /// Runs before Main's body, so the app id and the name strings are already in place when
        /// Main looks up window titles.
        /// </summary>
        static App()
        {
			SolutionExplorerHelper.CurrentAppId = AppId;
			Elnolin.Sdk.Resources.StringLoader.ApplicationName = Elnolin.Sdk.Resources.StringLoader.MediaBrowserName;
			Elnolin.Sdk.Resources.StringLoader.ApplicationNameShort = "MediaBrowser";
        }

		EllemexApplicationId ILicensedApplication.AppId
		{
			get { return AppId; }
		}

		public static string ApplicationName
		{
			get { return Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE; }
		}

		/// <summary>
		/// Name of the culture picked in SetUICulture; the same name is copied to TMDbHelper and
		/// written to shared memory.
		/// </summary>
		public static string UICulture { get; private set; }
		#endregion

		[STAThread]
        public static void Main(string[] args)
        {
            bool createdNew;

            // lock all the installation if our product not complete upgrade its files
            using (new System.Threading.Mutex(true, "UpgradeDatabase", out createdNew))
            {
                if (createdNew == false)
                    return;
            }

			//a "stop" argument asks the running instance to stop
			if ((args != null)
				&& (args.Any(ar => ar.IndexOf("stop", StringComparison.Ordinal) >= 0)))
			{
				var curProc = Process.GetCurrentProcess();
                var procs = Process.GetProcessesByName(curProc.ProcessName);
				// At least two processes of this name, this one included, must exist before any
				// message is sent.
				if (procs.Count() >= 2)
				{					
					foreach (var proc in procs)
					{
						if (proc.Id != curProc.Id)
						{
							var handle = proc.MainWindowHandle;
							// MainWindowHandle is zero when the process has no visible main
							// window, so the window is looked up by title: the plain name first,
							// then with " Essentials", then with " Trial", the same suffixes that
							// ApplicationType returns.
							if (handle == IntPtr.Zero) {
                                handle = NativeMethods.FindWindow(null, Elnolin.Sdk.Resources.StringLoader.MediaBrowserName);
	                            if (handle == IntPtr.Zero)
	                            {
		                            handle = NativeMethods.FindWindow(null, Elnolin.Sdk.Resources.StringLoader.MediaBrowserName + " Essentials");
	                            }

	                            if (handle == IntPtr.Zero)
	                            {
									handle = NativeMethods.FindWindow(null, Elnolin.Sdk.Resources.StringLoader.MediaBrowserName + " Trial");
	                            }
							}
							if (handle != IntPtr.Zero)
							{
								// PostMessage only queues the message, so this process does not
								// wait for the other instance to act on it.
								NativeMethods.PostMessage(handle, 1025u, IntPtr.Zero, IntPtr.Zero);
							}
						}
					}
				}
				return;
			}

			// Hosted mode: no single-instance mutex, no license-flag check, and IsStandaloneApp is
			// false, which also turns off the tray icon and ShallHaveContextMenu.
			if ((args != null) && (args.Count() != 0))
			{
				Trace.Refresh();
				Trace.Listeners.Remove("Default");
				Trace.TraceInformation("Main Entry Point");
				var app = new App(args) { };
				app.InitializeComponent();
				app.IsStandaloneApp = false;
				app.Run();
			}
			else
			{
				// CreateNew is false when another instance already holds the mutex; in that case
				// this process only activates that instance and then exits.
				var combinedMutex = new CombinedMutex("MediaBrowser", new[] { "", "2017", "2018", "2019", "2020", "2021", "2022", "2023", "2024", "2025", "2026", "2027", "2028" });
				using (combinedMutex)
				{
					if (combinedMutex.CreateNew)
					{
						Trace.Refresh();
						Trace.Listeners.Remove("Default");
						Trace.TraceInformation("Main Entry Point");
						var app = new App(args);
						// Returns before the UI is built when either flag is already set at this
						// point.
						if (app.IsLicenseLoadFailed == true || app.IsMouCheckFailed == true)
						{
							return;
						}
						app.InitializeComponent();
						app.IsStandaloneApp = true;
						app.Run();
					}
					else
					{
						var curProc = Process.GetCurrentProcess();
						var procs = Process.GetProcessesByName(curProc.ProcessName);
						// Acts only when exactly two processes share this name, the old instance
						// and this one; with three or more, nothing is activated.
						if (procs.Count() == 2)
						{
							foreach (var proc in procs)
							{
								if (proc.Id != curProc.Id)
								{
									{
										/*
										 * "MediaBrowser" has lanuch by it own
										 */
                                        if (proc.MainWindowHandle == IntPtr.Zero)
                                        {
                                            var handle = NativeMethods.FindWindow(null, Elnolin.Sdk.Resources.StringLoader.MediaBrowserName);
                                            if (handle == IntPtr.Zero)
                                            {
                                                handle = NativeMethods.FindWindow(null, Elnolin.Sdk.Resources.StringLoader.MediaBrowserName + " Essentials");
                                            }

                                            if (handle == IntPtr.Zero)
                                            {
                                                handle = NativeMethods.FindWindow(null, Elnolin.Sdk.Resources.StringLoader.MediaBrowserName + " Trial");
                                            }
											if (handle != IntPtr.Zero)
											{
												NativeMethods.PostMessage(handle, NativeMethods.WM_SYSCOMMAND, (IntPtr)NativeMethods.SW_SHOWNORMAL, IntPtr.Zero);
											}
										}
										else
										{
											NativeMethods.SetForegroundWindow(proc.MainWindowHandle);
										}
									}
									// Stops after the first other process, so only one instance is
									// activated.
									break;
								}
							}
						}
					}
				}
			}
        }

		#region Constructor
        /// <summary>
        /// Sets the default UI culture for every thread that does not set its own; a null result
        /// from GetDefaultEllemexLanguage leaves that default as the system culture.
        /// </summary>
        public App(IEnumerable<string> args)
        {
			arguments = new List<string>(args);
			CultureInfo.DefaultThreadCurrentUICulture = GetDefaultEllemexLanguage();
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private CultureInfo GetDefaultEllemexLanguage()
        {
            try
            {
                CultureInfo curLanguage = GetLanguageByGeneration(2028);
                if (curLanguage == null)
                {
                    curLanguage = GetLanguageByGeneration(0);
                    if (curLanguage == null)
                        curLanguage = CultureInfo.CurrentUICulture;
                }

                return curLanguage;
            }
            catch (Exception e)
            {
                Trace.TraceInformation(e.ToString());
            }

            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private CultureInfo GetLanguageByGeneration(int generationID)
        {
            // A generationID of 0 or below selects the generation-less path
            // Software\Ellemex\Shared.
            string registryPath = "";
            if (generationID > 0)
            {
                // For example, generation 2028 gives Software\Ellemex\Ellemex
                // 2028\Ellemex2028Suite\Shared.
                registryPath = "Software\\Ellemex\\Ellemex " + generationID + "\\Ellemex" + generationID + "Suite\\Shared";
            }
            else
            {
                registryPath = "Software\\Ellemex\\Shared";
            }
            try
            {
                using (var ellemex11PolicyRegistry = Registry.CurrentUser.OpenSubKey(registryPath))
                {
                    if (ellemex11PolicyRegistry != null)
                    {
                        // GetValue returns null for a missing value, so ToString throws; the catch
                        // below logs that and returns null, and the caller moves on to the next
                        // key.
                        string isDisableMUI = ellemex11PolicyRegistry.GetValue("DisableMUI").ToString();
                        string familyLanguage = ellemex11PolicyRegistry.GetValue("FamilyLanguage").ToString();
                        CultureInfo curLanguage;
                        // A DisableMUI of "0" keeps the system UI culture; any other value builds
                        // a culture from FamilyLanguage, and an unknown culture name throws and is
                        // caught below.
                        if (isDisableMUI == "0")
                        {
                            curLanguage = CultureInfo.CurrentUICulture;
                        }
                        else
                        {
                            curLanguage = new CultureInfo(familyLanguage);
                        }
                        return curLanguage;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.TraceInformation(e.ToString());
            }
            return null;
        }

		/// <summary>
		/// Logs the exception, or a placeholder when the thrown object is not an Exception. It then
		/// queues an error box on the UI dispatcher if an Application exists, and kills the process
		/// so nothing else runs after it.
		/// </summary>
		private static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
		{
			var exception = (e.ExceptionObject as Exception);
			if (exception != null)
			{
				MHStackTrace.Instance.Trace(exception);
			}
			else
			{
				MHStackTrace.Instance.TraceInformation(string.Empty, "MediaBrowser UnhandledExceptionHandler");
			}
			if (Current != null)
			{
				//show exception dialog
				Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					System.Windows.MessageBox.Show(Application.Current.FindActiveWindow(), Elnolin.Sdk.Resources.Strings.IDS_UNHANDLED_EXCEPTION, Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE);
				}));
			}
			Process.GetCurrentProcess().Kill();
		}
		#endregion Constructor

		#region Properties
		public bool IsStandaloneApp { get; set; }
		public bool IsLicenseLoadFailed { get; set; }
		public bool IsMouCheckFailed { get; set; }

		/// <summary>
		/// Reads the flavour from _smmPolicy, so it requires OnStartup to have created the policy;
		/// flavours other than Essentials and Trial give an empty string.
		/// </summary>
		public string ApplicationType
		{
			get
			{
				switch (_smmPolicy.GetFlavour())
				{
					case ApplicationFlavour.kEssentials:
						return Essentials;

					case ApplicationFlavour.kTrial:
						return Trial;

					default:
						return System.String.Empty;                        
				}
			}
		}

		/// <summary>
		/// Only the standalone instance gets the tray icon and its menu.
		/// </summary>
		public bool ShallHaveContextMenu
		{
			get
			{
				return this.IsStandaloneApp;
			}
		}

		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Systray")]
		public bool ExistBySystray { get; set; }
		public IntPtr MainWindowHandle { get;  set; }
		#endregion Properties

		public void SetUICulture()
		{
			// Requires _smmPolicy, which is why OnStartup calls this only after the policy has
			// been initialized.
			var culture = _smmPolicy.GetStartupCulture();
			Thread.CurrentThread.CurrentUICulture = culture;
			UICulture = culture.Name;
			FileScanner.MovieAndTVShow.TMDbHelper.UICulture = culture.Name;
			shmem = new LanguageSharedMemory(20);
			if (shmem != null)
			{
				shmem.Write(UICulture);
			}
		}

		private void SetApplicationName()
		{
			// Lets resources that look up this key pick up the localized app title.
			Resources["Ellemex.Global.ApplicationName"] = Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private static void SaveSettings()
		{
			try
			{
				MiniHub.Properties.Settings.Default.Save();
			}
			catch (System.Configuration.ConfigurationErrorsException)
			{
				Trace.TraceError("configuration was damaged, cannot save (config will be reset on restart)");
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		internal static void InitializeMef()
		{
			var assemblies = new[]
			{
				System.Reflection.Assembly.GetExecutingAssembly(),
				typeof(MiniHub.ViewModels.MainViewModel).Assembly,
				typeof(Elnolin.Sdk.Helper.PhotoVideoInfoInspector).Assembly
			};
			// Distinct drops an assembly listed twice, for example when two of the types live in
			// the same assembly, so no catalog is built twice.
			var catalogs = assemblies.Distinct().Select(assembly => Elnolin.Sdk.Helper.CatalogHelper.GetAssemblyCatalog(assembly));
			var aggregateCatalog = new AggregateCatalog(catalogs);
			// A composition failure is only logged, so callers of InitializeMef get no exception.
			try
			{
				Elnolin.Sdk.CompositionHelper.Default.CreateContainer(aggregateCatalog);
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
			}
		}

		#region Event Processing
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		protected override void  OnStartup(StartupEventArgs e)
		{
			try
			{
				Trace.TraceInformation("App Constructor");
				// The policy receives this app as its ILicensedApplication, then LicenseHelper is
				// initialized from it; both must happen before any GetLimitation call.
				_smmPolicy = new Ellemex11Policy(this, new Ellemex11Policy.Parameters { EnableOldGenerationProducts = true });
			    _smmPolicy.Initialize();

			    LicenseHelper.Initialize(_smmPolicy);

                // When this limitation check is false, the app data folder is rebased on the
                // current generation's subfolder, and auto-watch folders and external playlists
                // are turned off.
                if (LicenseHelper.GetLimitation(LicenseLimitationId.kEllemexLimitation_ForSystemSettingInspectorOnly, GetLimitation_Flag.kNoAdvertising) == false)
                {
	                var curExeMGen = SolutionExplorerHelper.GetCurrentGeneration;
	                var subFolder = "Ellemex\\Ellemex " + curExeMGen + "\\Ellemex MediaHome";
                    DefaultSettings.ClearAppFolderBaseName();
                    DefaultSettings.SetAppFolderBaseName(subFolder);

                    
                    //Set some configurations.
                    ElnolinSdk.CommonSettings.Instance.IsAutoWatchFolder = false;
                    ElnolinSdk.CommonSettings.Instance.IsShowExternalPlaylists = false;
                }

				MHStackTrace.Instance.TraceInformation("App Runing", "MediaBrowser");

				MiniHub.Properties.Settings.Default.Initialize();

				// The scanner reads and writes these settings through delegates instead of
				// touching CommonSettings directly; each setter saves right away.
				FileScanner.OneDriveHelper.ScanOneDriveOfflineFileGetter = () => ElnolinSdk.CommonSettings.Instance.ScanOneDriveOfflineFile;
				FileScanner.OneDriveHelper.ScanOneDriveOfflineFileSetter = value =>
				{
					ElnolinSdk.CommonSettings.Instance.ScanOneDriveOfflineFile = value;
					ElnolinSdk.CommonSettings.Instance.Save();
				};
				FileScanner.OneDriveHelper.OneDriveOnlineScanTaskUnfinishedFoldersGetter = () => ElnolinSdk.CommonSettings.Instance.OneDriveOnlineScanTaskUnfinishedFolders;
				FileScanner.OneDriveHelper.OneDriveOnlineScanTaskUnfinishedFoldersSetter = value =>
				{
					ElnolinSdk.CommonSettings.Instance.OneDriveOnlineScanTaskUnfinishedFolders = value;
					ElnolinSdk.CommonSettings.Instance.Save();
				};

				// Runs after policy initialization because the startup culture comes from the
				// policy; if an earlier step threw, the catch below skips it.
				SetUICulture();

				// Registered only when every step above succeeded.
				AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
				// Double-click on an exe with 'wrong config' causes hang up.
				this.IsLicenseLoadFailed = true;
				if (false == Elnolin.Sdk.Helper.RegistryHelper.CheckLicenseIsInstalled())
				{
					Elnolin.Sdk.Dialogs.SimpleMessageBox.Show(LicenseErrorMessage);
				}
				else
				{
					Elnolin.Sdk.Dialogs.SimpleMessageBox.Show(GeneralErrorMessage);
					//PROD_ISSUE_Bug36696 : Error while opening MediaHome 
				}
			}

			Trace.TraceInformation("At OnStartup");
			try
			{
				// Raises the Startup event, including handlers added through
				// ILicensedApplication.Startup; after a FrameworkException, shutdown is only
				// requested and the code below still runs.
				base.OnStartup(e);
			}
			catch (FrameworkException)
			{
				// The MediaBrowser will caught the exception if it's not singleton. In this case, just exit the standalone mode.
				Application.Current.Shutdown();
			}

			#region Onedrive
			// OneDrive is enabled only when the system supports it and the license allows
			// scanning. The sync folder is read from the SkyDrive registry key first, then from
			// the OneDrive key if the first gave nothing.
			if (Elnolin.Sdk.Helper.RegistryHelper.IsOneDriveSupported && LicenseHelper.GetLimitation(LicenseLimitationId.kEllemexLimitation_OneDriveIntergratedService_AllowUsersToScanAndCollectMediaFilesOnOneDriveCloudStorage, GetLimitation_Flag.kNoAdvertising) == true)
			{
				FileScanner.OneDriveHelper.OneDriveTitle = Elnolin.Sdk.Resources.StringLoader.OneDrive;

				FileScanner.OneDriveHelper.RefreshTokenGetter = () => ElnolinSdk.CommonSettings.Instance.OneDriveRefreshToken;
				FileScanner.OneDriveHelper.RefreshTokenSetter = value =>
				{
					ElnolinSdk.CommonSettings.Instance.OneDriveRefreshToken = value;
					ElnolinSdk.CommonSettings.Instance.Save();
				};

				// 获取系统 Onedrive 同步目录路径
				RegistryKey regKeyUSK = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\SkyDrive", false);
				if (regKeyUSK != null)
				{
					FileScanner.OneDriveHelper.OneDriveFolder = regKeyUSK.GetValue("UserFolder") as string;
				}
				if (string.IsNullOrEmpty(FileScanner.OneDriveHelper.OneDriveFolder))
				{
					RegistryKey regKeyOD = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\OneDrive", false);
					if (regKeyOD != null)
					{
						FileScanner.OneDriveHelper.OneDriveFolder = regKeyOD.GetValue("UserFolder") as string;
					}
				}

				// Set the OneDriveHelper.ConfirmScanningOneDriveOfflineFile delegate
				FileScanner.OneDriveHelper.ConfirmScanningOneDriveOfflineFile = () =>
				{
					MessageBoxResult msgConfirmResult = MessageBoxResult.OK;
					Current.Dispatcher.Invoke(() =>
					{
						msgConfirmResult = Elnolin.Sdk.Dialogs.UXMessageBox.Show(Elnolin.Sdk.Resources.Strings.IDS_ONE_DRIVE_LIST_OFFLINE_ONLY, Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE, MessageBoxButton.YesNo);
					});
					return msgConfirmResult == MessageBoxResult.Yes;
				};
			}
			else
			{
				FileScanner.OneDriveHelper.OneDriveFolder = string.Empty;
			}
			#endregion

            // Handles a policy that is missing or failed to initialize. Shutdown is only
            // requested, so with a policy that exists but failed, the rest of startup still runs.
            if (_smmPolicy == null || _smmPolicy.InitializedFail)//in case the UI can't be loaded
            {
                MessageBoxDlg msdlg = new MessageBoxDlg(_smmPolicy != null ? _smmPolicy.GetApplicationName() : ApplicationName, GeneralErrorMessage);
                msdlg.MinWidth = 300;
                msdlg.Topmost = true;

                msdlg.ShowDialog();

                // Shutdown does not return from OnStartup; unless the policy was never created, the
                // rest of startup still runs, and the app ends when the dispatcher handles the request.
                System.Windows.Application.Current.Shutdown();
                if (_smmPolicy == null)
                {
                    startupPassed.Set();
                    return;
                }
            }

			// Applies the same condition as the OneDrive block above, clearing the folder whenever
			// integration is off.
			if (!Elnolin.Sdk.Helper.RegistryHelper.IsOneDriveSupported || !LicenseHelper.GetLimitation(LicenseLimitationId.kEllemexLimitation_OneDriveIntergratedService_AllowUsersToScanAndCollectMediaFilesOnOneDriveCloudStorage, GetLimitation_Flag.kNoAdvertising))
			{
				// If OneDrive Integrated service is disabled by license or Windows version check,
				// OneDriveHelper.OneDriveFolder will be set to the empty.
				FileScanner.OneDriveHelper.OneDriveFolder = string.Empty;
			}

			// If a window titled with the wizard's name exists, a warning is shown and startup
			// stops before the main window is created; startupPassed is set so OnExit does not
			// block.
			var wnd = NativeMethods.FindWindow(null, Elnolin.Sdk.Resources.StringLoader.BRWizardName);
			if (wnd != IntPtr.Zero)
			{
				//show dialog, add wrapper
				var message = Elnolin.Sdk.Resources.Strings.IDS_BRWIZARD_RUNNING.Replace("[BRWIZAR_NAME]", Elnolin.Sdk.Resources.StringLoader.BRWizardName);
				var bSource = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_warning_24.png"),
																			   System.Windows.Media.Imaging.BitmapCreateOptions.None,
																			   System.Windows.Media.Imaging.BitmapCacheOption.Default);
				Elnolin.Sdk.Dialogs.UXMessageBox.Show(message, Elnolin.Sdk.Resources.StringLoader.MediaBrowserName, MessageBoxButton.OK, bSource, true);
				startupPassed.Set();
				return;
			}
			var version = _smmPolicy != null
					? _smmPolicy.GetApplicationVersion()
					: System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

			// Generated once and saved, so later runs reuse the same client id and the tracking
			// call below always has one.
			if (string.IsNullOrEmpty(MiniHub.Properties.Settings.Default.GAClientId))
			{
				MiniHub.Properties.Settings.Default.GAClientId = Guid.NewGuid().ToString();
				MiniHub.Properties.Settings.Default.Save();
			}

			GAnalyticsHelper.StartGATrack(ApplicationName, version, MiniHub.Properties.Settings.Default.GAClientId, MiniHub.Properties.Settings.Default.GASessionCount, "UA-00000000-0");
			
			ArgumentProcessor.Instance.Process(arguments);

			InitializeMef();
			// Registers a factory for the local library; OnExit closes that library if it exists.
			MediaLibraries.SetLocalLibrary(() => Elnolin.Sdk.MediaLibraryAdapter.Instance);
			this.MainWindow = new MainWindow();
			// Each handler removes itself on first run. ContentRendered starts the license check,
			// Closing stops data collection and tracking, and Closed raises LastWindowClose.
			this.MainWindow.ContentRendered += MainWindow_ContentRendered;
			this.MainWindow.Closed += this.MainWindow_Closed;
			this.MainWindow.Closing += MainWindow_Closing;

			// Show is queued on the dispatcher, so it runs after OnStartup returns, once the tray
			// icon and the title resource are in place.
			this.Dispatcher.BeginInvoke(new Action(() =>
												   {
                                                       this.MainWindow.Show();
													   return;
												   }));


			if (this.IsStandaloneApp)
				CreateNotifyIcon();

			// Initialize the application name before all resources (nxustudio need this).
			SetApplicationName();

			startupPassed.Set();
		}

		/// <summary>
		/// Does not cancel the close; it only stops user data collection and tracking once.
		/// </summary>
		private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			var window = (MainWindow)sender;
			window.Closing -= MainWindow_Closing;
			MiniHub.Helper.UserDataHelper.Instance.StopCollection();
			//stop ga client when mediabrowser exits
			GAnalyticsHelper.StopGATrack();
		}

		protected override void OnExit(ExitEventArgs e)
		{
			// Teardown order: wait for startup, close the library, save settings and shut down
			// components, raise Exit, then release the policy, the advertising thread, the
			// user-config thread and shared memory.
			startupPassed.WaitOne();

			if (MediaLibraries.LocalLibrary != null)
			{
				MediaLibraries.LocalLibrary.Close();
			}

			MiniHubSettings.Save();
			Ellemex.MediaLibrary.SmmComponents.Shutdown();
			SaveSettings();

			base.OnExit(e);

			MiniHub.Properties.Settings.Default.OnExit();
			// The policy is missing when its creation failed in the first startup block.
			_smmPolicy?.Uninitialize();
			_smmPolicy = null;
			if (advertisingThread != null)
			{
				advertisingThread.Close();
				advertisingThread = null;
			}
			UserConfigThreadWithDispatcher.Instance.Dispose();
            // shmem is still null when SetUICulture never ran.
            shmem?.Dispose();
            shmem = null;
		}
		#endregion

		#region

		public System.Windows.Forms.NotifyIcon NotifyIcon
		{
			get { return notifyIcon; }
		}

		private void CreateNotifyIcon()
		{
			var icon = GetResourceStream(new Uri("pack://application:,,,/MediaBrowser;Component/Resources/Images/Minihub.ico"));
			// Without the icon resource, no tray icon is created and notifyIcon stays null.
			if (icon == null)
			{
				return;
			}
            var iconstream = new System.Drawing.Icon(icon.Stream);
			notifyIcon = new System.Windows.Forms.NotifyIcon { Text = Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE, Icon = iconstream };
			var systrayContextMenu = new System.Windows.Forms.ContextMenuStrip();
			// Default open when double click the icon.
			var openMenuItem = systrayContextMenu.Items.Add(MiniHub.Resources.Strings.IDS_MINIHUB_SYSTRAY_OPEN);
			var mediaImage = Application.GetResourceStream(new Uri("pack://application:,,,/MediaBrowser;Component/Resources/Images/media_browser.png"));
			openMenuItem.Image = System.Drawing.Image.FromStream(mediaImage.Stream);
			openMenuItem.Click += openMenuItem_Click;
			// "-" adds a separator between Open and Exit in the tray menu.
			systrayContextMenu.Items.Add("-");
			var quitMenuItem = systrayContextMenu.Items.Add(MiniHub.Resources.Strings.IDS_MINIHUB_SYSTRAY_EXIT);
			quitMenuItem.Click += quitMenuItem_Click;
			notifyIcon.ContextMenuStrip = systrayContextMenu;

			notifyIcon.MouseDoubleClick += notifyIcon_MouseDoubleClick;
			notifyIcon.MouseClick += notifyIcon_MouseClick;

			notifyIcon.Visible = true;
		}

		/// <summary>
		/// Open, a double-click and a left click all restore the window to Normal and bring it to
		/// the foreground; a right click is left to the context menu.
		/// </summary>
		private void openMenuItem_Click(object sender, EventArgs e)
		{
			if (this.MainWindow != null)
			{
				MainWindow.Show();
				MainWindow.WindowState = WindowState.Normal;

				NativeMethods.SetForegroundWindow(MainWindow.GetHandle());
			}
		}

		private void quitMenuItem_Click(object sender, EventArgs e)
		{
			// Records that exit came from the tray before shutdown is requested.
			ExistBySystray = true;
			Current.Shutdown();
			notifyIcon.Visible = false;
		}

		private void notifyIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.MainWindow != null)
			{
				MainWindow.Show();
				MainWindow.WindowState = WindowState.Normal;

				NativeMethods.SetForegroundWindow(MainWindow.GetHandle());
			}
		}

		private void notifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e != null && e.Button == System.Windows.Forms.MouseButtons.Left && this.MainWindow != null)
            {
				MainWindow.Show();
				MainWindow.WindowState = WindowState.Normal;

				NativeMethods.SetForegroundWindow(MainWindow.GetHandle());
            }
		}

		/// <summary>
		/// Both events start with an empty handler, so they can be raised without a null check.
		/// </summary>
		public event EventHandler<FirstWindowShowEventArgs> FirstWindowShow = delegate { };
		public event EventHandler<LastWindowCloseEventArgs> LastWindowClose = delegate { };

		private void MainWindow_Closed(object sender, EventArgs e)
		{
			var window = (Window)sender;
			window.Closed -= MainWindow_Closed;
			LastWindowClose(this, new LastWindowCloseEventArgs { LastWindow = window });
		}

		/// <summary>
		/// Runs once. It raises FirstWindowShow, then queues the license check at Normal priority.
		/// remaniningDays starts at -1, so a result of 30 keeps the app running, while 0 or an
		/// unchanged -1 (for example after a timeout) shuts it down.
		/// </summary>
		private void MainWindow_ContentRendered(object sender, EventArgs args)
		{
			var window = (Window)sender;
			window.ContentRendered -= MainWindow_ContentRendered;
			try
			{
				FirstWindowShow(this, new FirstWindowShowEventArgs { FirstWindow = window });
				Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
				{
					int remaniningDays = -1;
                    IntPtr windowHandle = MainWindowHandle;
                    try
                    {
                        using (var adSession = AdvertisingSessionWrapper.Create())
                        {
                            adSession.PrepareOnRetry(null)
                                     .Monitor(() =>
                                              {
                                                  int start = Environment.TickCount;
                                                  var retCode = LicenseHelper.GetEllemex365State(windowHandle, ref remaniningDays);
                                                  int ticks = Environment.TickCount - start;
                                                  MHStackTrace.Instance.TraceMessage("GetEllemex365State, remainingDays: {0}, it costs {1} milliseconds, return value :{2}", remaniningDays,
                                                                                     ticks, retCode);
                                              });
                        }
                    }
                    catch (TimeoutException ex)
                    {
                        Trace.TraceWarning("Timeout in AdvertisingSessionWrapper: {0}", ex.ToString());
                    }

                    // If license is invalid, close software.
                    if (remaniningDays <= 0)
                    {
						Application.Current.Shutdown();
					}
				}));
			}
			catch (ImmediateExitException ex)
			{
				Trace.TraceError(ex.ToString());
				if (this.IsStandaloneApp)
					notifyIcon.Visible = false;
				Application.Current.Shutdown();
			}
		}

		#endregion

		#region Advertising management
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Exception will be re-thrown in calling thread.")]
		public void StartAdvertisingSession()
		{
			AdvertisingSessionException ex = null;
			AdvertisingThread.Invoke(() =>
															 {
																 try
																 {
																	 if (AdvertisingSession == null)
																	 {
																		 // The session starts with the current
																		 // MainWindowHandle. The UI thread then finds the
																		 // active window and passes its handle back to the
																		 // advertising thread as the parent, unless the
																		 // handle is zero or the session has ended.
																		 AdvertisingSession = new CAdvertisingSessionAdapter(this.MainWindowHandle, Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE,
																															 AdvertisingSessionMode);
																		 Application.Current.Dispatcher.BeginInvoke(new Action(() =>
																																{
																																	Window activeWnd = Application.Current.FindActiveWindow();
																																	IntPtr hActiveWindow = activeWnd.GetHandle();
																																	AdvertisingThread.Invoke(() =>
																																													 {
																																														 if ((IntPtr.Zero != hActiveWindow) &&
																																															 (AdvertisingSession != null))
																																														 {
																																															 AdvertisingSession.ParentWindow = hActiveWindow;
																																														 }
																																													 });
																																}));
																		 LicenseLimitationId[] subsetLimitations = { LicenseLimitationId.kEllemexLimitation_ForSystemSettingInspectorOnly };
																		 // The text is a blank line, message 1, a blank line,
																		 // then message 2, for example "\nM1\n\nM2".
																		 string text = "\n" + Elnolin.Sdk.Resources.Strings.IDS_UPGRADE_MESSAGE1 + "\n" +
																					   "\n" +
																					   Elnolin.Sdk.Resources.Strings.IDS_UPGRADE_MESSAGE2;
																		 AdvertisingSession.SetCustomAdvertisingText(AdvertisingType.kAdvertisingType_NonNagscreen, subsetLimitations, null,
																													 Elnolin.Sdk.Resources.Strings.IDS_UPGRADE_TITLE, text);
																	 }
																	 else
																	 {
																		 Trace.TraceWarning("StartAdvertisingSession() was called although there is already an active session!");
																	 }
																	 // The session is reset whether it was just created
																	 // or already existed.
																	 AdvertisingSession.ResetSession();
																 }
																 catch (Exception e)
																 {
																	 Trace.Fail(e + "Start of advertising session failed.");
																	 ex = new AdvertisingSessionException("Start of advertising session failed", e);
																 }
															 });
			if (ex != null)
			{
				throw ex;
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void EndAdvertisingSession()
		{
			AdvertisingThread.Invoke(() =>
															 {
																 try
																 {
																	 if (AdvertisingSession != null)
																	 {
																		 AdvertisingSession.Dispose();
																		 AdvertisingSession = null;
																	 }
																 }
																 catch (Exception e)
																 {
																	 MHStackTrace.Instance.Trace(e);
																 }
															 });
		}

		public object SessionLock
		{
			get { return this.sessionLock; }
		}

		/// <summary>
		/// Always returns an empty list, whatever products are passed.
		/// </summary>
		public IEnumerable<LicenseLimitationId> GetLimitations(IEnumerable<EllemexProductId> products)
		{
			//so far, MediaBrowser not use advertSession but SoftNagSession
			List<LicenseLimitationId> limitations = new List<LicenseLimitationId>();
			return limitations;
		}

		/// <summary>
		/// Both callbacks are required by the interface and do nothing here.
		/// </summary>
		public void OnCustomAdvertising(IEnumerable<LimitationEvent> limitations, bool isExpired)
		{
		}

		public void OnLimitationActivated(LicenseLimitationId limitationId)
		{
		}

		public IAdvertisingSession AdvertisingSession { get; private set; }

		public EllemexAdverSessionMode AdvertisingSessionMode { get { return EllemexAdverSessionMode.kEllemexAdverSessionModeModal; } }

		/// <summary>
		/// Created on first read as a named STA background thread, and reused until OnExit closes
		/// it.
		/// </summary>
		public static ThreadWithDispatcher AdvertisingThread
		{
			get { return advertisingThread ?? (advertisingThread = new BackgroundThreadWithDispatcher("AdvertisingSession.STA_thread", ApartmentState.STA)); }
		}
		#endregion Advertising management

		#region ILicensedApplication Members

		/// <summary>
		/// Writes straight into the application's resource dictionary, so resource lookups by that
		/// key see the value.
		/// </summary>
		void ILicensedApplication.SetResource(object key, object value)
		{
			Resources[key] = value;
		}

		/// <summary>
		/// Both interface events forward to the Application's own Startup and Exit events.
		/// </summary>
		event StartupEventHandler ILicensedApplication.Startup
		{
			add { Startup += value; }
			remove { Startup -= value; }
		}

		event ExitEventHandler ILicensedApplication.Exit
		{
			add { Exit += value; }
			remove { Exit -= value; }
		}
		#endregion
	}
}
