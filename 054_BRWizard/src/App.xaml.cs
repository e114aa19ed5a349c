/*
 * Starts the BRWizard WPF application and manages its lifetime. Main builds the App and applies a
 * UI culture read from the registry. OnStartup then sets up policy and licensing, writes the
 * culture name into per-process shared memory, and shows the main window only if CheckProgresses
 * finds no conflicting program. Once the window first renders, a queued license check shuts the
 * app down when no days remain. OnExit waits on startupPassed before tearing down, and the
 * advertising session methods do all their work on one lazily created STA thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.Policy;
using Ellemex.Framework.Policy.Extensions;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.UXLibrary.Dialogs;
using Ellemex.Framework.Wpf;
using Ellemex.License;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;

namespace BRWizard
{
	/// <summary>
	/// Interaction logic for App.xaml.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "The startupPassed is a singleton, it will be destroyed by the sytem")]
	public partial class App : IAdvertisingSessionProvider, ILicensedApplication
	{
		/// <summary>
		/// CheckProgresses shuts down once nWaitCount passes this value. With a 5000 ms sleep per
		/// pass, counts 0 through 36 each sleep, so about 37 × 5 s = 185 s of waiting happen before
		/// the count of 37 triggers shutdown.
		/// </summary>
		private const int kExitIntervalThreshold = 36;
		/// <summary>
		/// In milliseconds; CheckProgresses uses half of it, 5000 ms, per retry.
		/// </summary>
		private const int kTenSecs = 10000;

		/// <summary>
		/// Shared by every instance and created on first access through AdvertisingThread.
		/// </summary>
		private static ThreadWithDispatcher advertisingThread;
		private readonly object sessionLock = new object();
		/// <summary>
		/// Created in SetUICulture and disposed in OnExit.
		/// </summary>
		private LanguageSharedMemory shmem;
		private Ellemex11Policy policy;
		private IList<String> arguments;
		/// <summary>
		/// Counts the polling passes CheckProgresses has made. It is never reset, so it holds
		/// across the recursive calls.
		/// </summary>
		private ushort nWaitCount;

		public event EventHandler<FirstWindowShowEventArgs> FirstWindowShow = delegate { };

		public event EventHandler<LastWindowCloseEventArgs> LastWindowClose = delegate { };

		/// <summary>
		/// Manual-reset, so once set it stays set. OnStartup sets it on each path that returns, and
		/// OnExit blocks on it.
		/// </summary>
		private readonly EventWaitHandle startupPassed = new ManualResetEvent(false);

		static App()
		{
			// Runs before any instance exists, so the app id is in place before the constructor or
			// OnStartup needs it.
			SolutionExplorerHelper.CurrentAppId = AppId;
		}

		/// <summary>
		/// The application Constructor
		/// </summary>
		public App(String[] args)
		{
			arguments = new List<String>(args);

			// Applies to threads started afterwards that set no culture of their own. It runs
			// before OnStartup, which later sets the current thread's culture from the policy.
			CultureInfo.DefaultThreadCurrentUICulture = GetDefaultEllemexLanguage();
		}

		[STAThread]
		public static int Main(string[] args)
		{
			var app = new App(args);
			// A true flag ends the process with exit code -1, before XAML resources load or the
			// message loop starts.
			if (app.IsMouCheckFailed)
			{
				return -1;
			}

			app.InitializeComponent();
			// Blocks until the application shuts down and returns its exit code.
			return app.Run();
		}

		public bool IsMouCheckFailed
		{
			get;
			set;
		}

		void ILicensedApplication.SetResource(Object key, Object value)
		{
			Resources[key] = value;
		}

		EllemexApplicationId ILicensedApplication.AppId
		{
			get => AppId;
		}

		/// <summary>
		/// The explicit interface events forward to the Application Startup and Exit events, so
		/// policy code can subscribe without a direct App reference.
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

		public static EllemexApplicationId AppId => EllemexApplicationId.MEDIABROWSER_2025;


		public static String AppSerial => "<PRODUCT_SERIAL>";


		public void SetUICulture()
		{
			// Needs policy, so this must run after policy.Initialize in OnStartup.
			CultureInfo cultureInfo = policy.GetStartupCulture();

			Thread.CurrentThread.CurrentUICulture = cultureInfo;


			// Holds 20 UTF-16 characters (40 bytes); a longer culture name is cut to its first 20
			// characters.
			shmem = new LanguageSharedMemory(20);
			shmem?.Write(cultureInfo.Name);
		}

		private CultureInfo GetDefaultEllemexLanguage()
		{
			// Tries the generation-2028 registry key, then the generic shared key, and then the
			// current UI culture. It returns null only if an exception escapes.
			try
			{
				const int generation = 2028;
				var culture = GetLanguageByGeneration(generation);
				if (culture == null)
				{
					culture = GetLanguageByGeneration(0);
					if (culture == null)
					{
						culture = CultureInfo.CurrentUICulture;
					}
				}

				return culture;
			}
			catch (Exception ex)
			{
				Trace.TraceInformation(ex.ToString());
			}

			return null;
		}

		[SuppressMessage(
			"Microsoft.Design",
			"CA1031:DoNotCatchGeneralExceptionTypes")]
		private CultureInfo GetLanguageByGeneration(Int32 generationID)
		{
			var path = "";

			// A generation of zero or less selects the generic Software\Ellemex\Shared key.
			if (generationID > 0)
			{
				// For example, 2028 gives Software\Ellemex\Ellemex 2028\Ellemex2028Suite\Shared.
				path = @"Software\Ellemex\Ellemex " + generationID + @"\Ellemex" + generationID + @"Suite\Shared";
			}
			else
			{
				path = @"Software\Ellemex\Shared";
			}

			try
			{
				using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path))
				{
					if (key != null)
					{
						// If either value is missing, GetValue yields null and ToString throws; an
						// unknown culture name also throws. Both are caught below and give null.
						// Example: DisableMUI "1" with FamilyLanguage "de-DE" returns de-DE, while
						// DisableMUI "0" keeps the current UI culture.
						var muiValue = key.GetValue("DisableMUI").ToString();
						var language = key.GetValue("FamilyLanguage").ToString();
						return muiValue == "0" ? CultureInfo.CurrentUICulture : new CultureInfo(language);
					}

					return null;
				}
			}
			catch (Exception e2)
			{
				Trace.TraceInformation(e2.ToString());
			}

			return null;
		}

		/// <summary>
		/// Logs the exception, queues a message box on the UI dispatcher without waiting, then
		/// kills the process, so OnExit and settings saving do not run.
		/// </summary>
		private static void UnhandledExceptionHandler(Object sender, UnhandledExceptionEventArgs e)
		{
			var exception = e.ExceptionObject as Exception;
			if (exception != null)
			{
				MHStackTrace.Instance.Trace(exception);
			}
			else
			{
				MHStackTrace.Instance.TraceInformation(string.Empty, "BRWizard UnhandledExceptionHandler");
			}

			var currentApp = Application.Current;
			currentApp?.Dispatcher.BeginInvoke(new Action(() =>
			{
				MessageBox.Show(currentApp.FindActiveWindow(), Strings.IDS_UNHANDLED_EXCEPTION, Strings.IDS_APP_TITLE);
			}));
			Process.GetCurrentProcess().Kill();
		}

		protected override void OnStartup(StartupEventArgs e)
		{
			Trace.TraceInformation("App Constructor");

			// Passes this App as the ILicensedApplication, so the policy can reach Resources,
			// AppId and the Startup and Exit events.
			policy = new Ellemex11Policy(this, new Ellemex11Policy.Parameters { EnableOldGenerationProducts = true });
			policy.Initialize();

			LicenseHelper.Initialize(policy);
			policy.GetStartupCulture();

			// Without the local-library limitation, data folders move to a shared per-generation
			// location, for example "Ellemex\Ellemex 2028\Ellemex MediaHome" for generation 2028.
			if (!LicenseHelper.GetLimitation(LicenseLimitationId.ENABLE_LOCAL_LIBRARY))
			{
				int generation = SolutionExplorerHelper.GetCurrentGeneration;
				var sharedFolderBaseName = $"Ellemex\\Ellemex {generation}\\Ellemex MediaHome";
				DefaultSettings.ClearAppFolderBaseName();
				DefaultSettings.SetAppFolderBaseName(sharedFolderBaseName);
			}

			MHStackTrace.Instance.TraceInformation("App Runing", "BRWizard");

			SetUICulture();

			MediaLibraries.SetLocalLibrary(() => Elnolin.Sdk.MediaLibraryAdapter.Instance);

			// Registered only after policy, license and culture setup, so exceptions thrown
			// earlier do not reach this handler.
			AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;

			Trace.TraceInformation("At OnStartup");
			// If base startup throws FrameworkException, a shutdown is requested but execution
			// still continues with the checks below.
			try
			{
				base.OnStartup(e);
			}
			catch (FrameworkException)
			{
				Application.Current.Shutdown();
			}

			// Setting startupPassed before returning keeps OnExit from blocking forever after an
			// initialization failure.
			if (policy.InitializedFail)
			{
				new MessageBoxDlg(policy.GetApplicationName(), "Initialization failed") { MinWidth = 300, Topmost = true }.ShowDialog();
				Application.Current.Shutdown();
				startupPassed.Set();
				return;
			}

			// The window is always created, but it is shown only when CheckProgresses allows it.
			// Show is queued on the dispatcher, so it happens once the message loop runs.
			this.MainWindow = new MainWindow();
			this.MainWindow.ContentRendered += MainWindow_ContentRendered;
			this.MainWindow.Closed += MainWindow_Closed;

			if (CheckProgresses())
			{

				Dispatcher.BeginInvoke(new Action(() =>
				{
					this.MainWindow.Show();
				}));


				SetApplicationName();
			}

			startupPassed.Set();
		}

		protected override void OnExit(ExitEventArgs e)
		{
			// Resetting to 0 makes the next launch take the IDS_APP_RUN branch of CheckProgresses,
			// which blocks on a process match alone.
			RegistryHelper.BRWizardStartTab = 0;

			// Keeps teardown from starting while OnStartup is still running.
			startupPassed.WaitOne();
			LibraryAdapter.CloseAll();
			SmmComponents.Shutdown();

			SaveSettings();

			if (CompositionHelper.Default.Container != null)
			{
				CompositionHelper.Default.Container.GetExportedValue<ViewModels.MainViewModel>().StartApplication();
			}

			base.OnExit(e);

			// Runs after base.OnExit, so Exit handlers still see an initialized policy.
			policy.Uninitialize();
			policy = null;

			shmem.Dispose();
			shmem = null;
		}

		private void MainWindow_Closed(Object sender, EventArgs e)
		{
			var lastWindow = (MainWindow)sender;
			// Unsubscribing makes LastWindowClose fire only once for this window.
			lastWindow.Closed -= MainWindow_Closed;

			LastWindowClose(this, new LastWindowCloseEventArgs { LastWindow = lastWindow });
		}

		private void MainWindow_ContentRendered(Object sender, EventArgs args)
		{
			var firstWindow = (Window)sender;
			firstWindow.ContentRendered -= MainWindow_ContentRendered;
			// Only exceptions from FirstWindowShow subscribers are caught here. The queued license
			// check runs later, outside this try.
			try
			{
				FirstWindowShow(this, new FirstWindowShowEventArgs { FirstWindow = firstWindow });
				Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
				{
					// Stays -1 if the check times out or leaves it unchanged, which leads to
					// shutdown below. A result of 30 days lets the app keep running.
					var remaniningDays = -1;
					var owner = MainWindowHandle;
					try
					{
						using (var adSession = AdvertisingSessionWrapper.Create())
						{
							adSession.PrepareOnRetry(null)
								.Monitor(() =>
								{
									int tick = Environment.TickCount;
									var result = LicenseHelper.GetEllemex365State(owner, ref remaniningDays);
									// Elapsed milliseconds, taken as the difference between two
									// TickCount readings.
									tick = Environment.TickCount - tick;
									MHStackTrace.Instance.TraceMessage("GetEllemex365State, remainingDays: {0}, it costs {1} milliseconds, return value :{2}", remaniningDays, tick, result);
								});
						}
					}
					catch (TimeoutException tex)
					{
						Trace.TraceWarning("Timeout in AdvertisingSessionWrapper: {0}", tex.ToString());
					}

					// Zero or negative remaining days, including the -1 left after a timeout, end
					// the application.
					if (remaniningDays <= 0)
					{
						Application.Current.Shutdown();
					}
				}));
			}
			catch (ImmediateExitException ex)
			{
				Trace.TraceError(ex.ToString());
				Application.Current.Shutdown();
			}
		}
		/// <summary>
		/// Returns true when startup may go on. A BRWizard window that already exists ends the app
		/// at once. Otherwise it looks for MediaHome or MediaBrowser: with a start tab above 0 both
		/// a window and a process must match, and otherwise the process alone is enough. On a
		/// conflict it warns once and then polls.
		/// </summary>
		private Boolean CheckProgresses()
		{
			// already run BRWizard
			if (NativeMethods.FindWindow(null, StringLoader.BRWizardName) != IntPtr.Zero)
			{
				Application.Current.Shutdown();
				return false;
			}

			// An empty message at the end means no conflict was found.
			var messageToShow = String.Empty;
			if (RegistryHelper.BRWizardStartTab > 0)
			{
				// block only when the libraries are opened
				var appRunningMessage = BRWizard.Resources.Strings.IDS_APP_RUN1;

				// workaround to block wizard run if MediaBrowser is running as a standalone.
				// To check if MediaBrowser runs as standalone, check the processname.
				if ((NativeMethods.FindWindow(null, StringLoader.EllemexMediaHomeName) != IntPtr.Zero) && Process.GetProcessesByName("MediaHome").Any())
				{
					messageToShow = appRunningMessage.Replace("[APP_NAME]", StringLoader.EllemexMediaHomeName);
				}
				else if ((NativeMethods.FindWindow(null, StringLoader.MediaBrowserName) != IntPtr.Zero) && Process.GetProcessesByName("MediaBrowser").Any())
				{
					messageToShow = appRunningMessage.Replace("[APP_NAME]", StringLoader.MediaBrowserName);
				}
			}
			else
			{
				// block startup when one of the apps is running
				var appRunningMessage = BRWizard.Resources.Strings.IDS_APP_RUN;

				if (Process.GetProcessesByName("MediaHome").Any())
				{
					messageToShow = appRunningMessage.Replace("[APP_NAME]", StringLoader.EllemexMediaHomeName)
							.Replace("[BRWIZARD_NAME]", StringLoader.BRWizardName);
				}
				else if (Process.GetProcessesByName("MediaBrowser").Any())
				{
					messageToShow = appRunningMessage.Replace("[APP_NAME]", StringLoader.MediaBrowserName)
							.Replace("[BRWIZARD_NAME]", StringLoader.BRWizardName);
				}
			}

			if (!String.IsNullOrEmpty(messageToShow))
			{
				// The warning appears only on the first pass; any result other than OK exits.
				// Later passes poll silently until the threshold.
				if (nWaitCount == 0)
				{
					var iconBitMapFrame = BitmapFrame.Create(new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_warning_24.png"), BitmapCreateOptions.None, BitmapCacheOption.Default);

					var result = UXMessageBox.Show(messageToShow, StringLoader.BRWizardName, MessageBoxButton.OK, iconBitMapFrame, true);

					if (result != MessageBoxResult.OK)
					{
						Application.Current.Shutdown();
						return false;
					}
				}
				else if (nWaitCount > kExitIntervalThreshold)
				{
					Application.Current.Shutdown();
					return false;
				}

				// Sleeps the calling thread, which is the UI thread when called from OnStartup,
				// for 5000 ms per pass.
				Thread.Sleep(kTenSecs / 2);
				nWaitCount++;
				// The recursion repeats every check, including the existing-window check, so the
				// wait ends as soon as the other program closes.
				return CheckProgresses();
			}

			return true;
		}

		private void SetApplicationName()
		{
			this.Resources["Ellemex.Global.ApplicationName"] = Strings.IDS_APP_TITLE;
		}

		private static void SaveSettings()
		{
			try
			{
				// Configuration errors and any other exception are only logged, so a failed save
				// never stops exit.
				BRWizard.Properties.Settings.Default.Save();
			}
			catch (System.Configuration.ConfigurationErrorsException)
			{
				Trace.TraceError("configuration was damaged, cannot save (config will be reset on restart)");
			}
			catch (Exception e)
			{
				MHStackTrace.Instance.Trace(e);
			}
		}
		internal static void InitializeMef()
		{
			var assemblies = new[]
			                 {
					Assembly.GetExecutingAssembly(),
				};

			// Builds one assembly catalog per distinct assembly and aggregates them. Composition
			// failures are logged rather than rethrown.
			var catalogs = assemblies.Distinct()
					.Select(assembly => CatalogHelper.GetAssemblyCatalog(assembly));

			var catalog = new AggregateCatalog(catalogs);

			try
			{
				CompositionHelper.Default.CreateContainer(catalog);
			}
			catch (Exception e)
			{
				MHStackTrace.Instance.Trace(e);
			}
		}

		public IntPtr MainWindowHandle
		{
			get;
			set;
		}

		public IAdvertisingSession AdvertisingSession
		{
			get;
			private set;
		}

		public EllemexAdverSessionMode AdvertisingSessionMode => EllemexAdverSessionMode.NAD_SESSION_ARCADE;

		public Object SessionLock => sessionLock;


		public IEnumerable<LicenseLimitationId> GetLimitations(IEnumerable<EllemexProductId> products)
		{
			// Reports no limitations for any product.
			return new List<LicenseLimitationId>();
		}

		public void OnCustomAdvertising(IEnumerable<LimitationEvent> limitations, Boolean isExpired)
		{
		}

		public void OnLimitationActivated(LicenseLimitationId limitationId)
		{
		}

		public static ThreadWithDispatcher AdvertisingThread
		{
			// A named STA background thread, so the advertising session is created, used and
			// disposed on one thread.
			get => advertisingThread ?? (advertisingThread = new BackgroundThreadWithDispatcher("AdvertisingSession.STA_thread", ApartmentState.STA));
		}

		[SuppressMessage(
			"Microsoft.Design",
			"CA1031:DoNotCatchGeneralExceptionTypes",
			Justification = "Exception will be re-thrown in calling thread.")]
		public void StartAdvertisingSession()
		{
			// Exceptions are captured inside the delegate and rethrown here on the caller's thread
			// once Invoke returns.
			AdvertisingSessionException exception = null;
			AdvertisingThread.Invoke(() =>
			{
				try
				{
					if (AdvertisingSession == null)
					{
						AdvertisingSession = new CAdvertisingSessionAdapter(MainWindowHandle, Strings.IDS_APP_TITLE,
								AdvertisingSessionMode);
						// The parent window is fixed later: the active window's handle is read on
						// the UI thread and then passed back to the advertising thread. A zero
						// handle is skipped.
						Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							var windowHandle = Application.Current.FindActiveWindow().GetHandle();
							AdvertisingThread.Invoke(() =>
							{
								if (IntPtr.Zero != windowHandle && AdvertisingSession != null)
								{
									AdvertisingSession.ParentWindow = windowHandle;
								}
							});
						}));
						var limitations = new LicenseLimitationId[] { LicenseLimitationId.ENABLE_LOCAL_LIBRARY };
						var advertisingMessageContent = "\n" + Strings.IDS_UPGRADE_MESSAGE1 + "\n\n" + Strings.IDS_UPGRADE_MESSAGE2;
						AdvertisingSession.SetCustomAdvertisingText(AdvertisingType.CAT_AFTER_FINISH, limitations, null, Strings.IDS_UPGRADE_TITLE, advertisingMessageContent, WebLinkId.WEB_LINK_PRODUCT_GALLERY);
					}
					else
					{
						Trace.TraceWarning("StartAdvertisingSession() was called although there is already an active session!");
					}

					// Runs whether the session was just created or already existed.
					AdvertisingSession.ResetSession();
				}
				catch (Exception ex)
				{
					Trace.Fail(ex + @"Start of advertising session failed.");
					exception = new AdvertisingSessionException("Start of advertising session failed", ex);
				}
			});

			if (exception != null)
			{
				throw exception;
			}
		}

		[SuppressMessage(
			"Microsoft.Design",
			"CA1031:DoNotCatchGeneralExceptionTypes")]
		public void EndAdvertisingSession()
		{
			AdvertisingThread.Invoke(() =>
			{
				try
				{
					// Disposing and clearing the session lets a later StartAdvertisingSession
					// create a new one.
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
	}

	/// <summary>
	/// Publishes a string in a memory-mapped region named "EllemexAppLanguage_" plus the process
	/// id, so another process that knows the id can open it. The size is counted in UTF-16
	/// characters.
	/// </summary>
	class LanguageSharedMemory : IDisposable
	{
		private MemoryMappedFile mmf;
		private int memsize;
		private int membytesize;
		private int unitsize = 2; // wchar_t size

		public LanguageSharedMemory(int size)
		{
			memsize = size;
			membytesize = size * unitsize;

			try
			{
				string processID = Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture);

				// CreateOrOpen reuses a region that already has this name. A size of 20 maps 40
				// bytes.
				mmf = MemoryMappedFile.CreateOrOpen("EllemexAppLanguage_" + processID, membytesize);
			}
			catch (ArgumentOutOfRangeException ex)
			{
				// A size that yields a non-positive byte count is rethrown as FrameworkException.
				throw new FrameworkException("Wrong shared memory size: " + size, ex);
			}
		}

		public void Write(string s)
		{
			if (s == null)
			{
				return;
			}

			try
			{
				using (MemoryMappedViewAccessor ac = mmf.CreateViewAccessor(0, membytesize))
				{
					// For "de-DE", characters go to byte offsets 0 to 8 and NULs fill offsets 10
					// to 38. A name of 20 or more characters fills the region with no trailing
					// NUL.
					int copylen = Math.Min(s.Length, memsize);

					for (int i = 0; i < copylen; i++)
					{
						ac.Write(unitsize * i, s[i]);
					}

					for (int i = copylen; i < memsize; i++)
					{
						ac.Write(unitsize * i, '\0');
					}
				}
			}
			catch (Exception ex)
			{
				// Any access failure is wrapped in FrameworkException.
				throw new FrameworkException("Error during shared memory access", ex);
			}
		}

		public void Dispose()
		{
			mmf.Dispose();
		}
	}
}
