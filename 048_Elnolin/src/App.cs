/*
 * CoreMain lets one instance run and hands control to WPF, whose OnStartup works in guarded
 * stages. First come the licence, settings and library setup, then the Startup event that the
 * licence policy may abort, then composition of the container and plug-ins before the main window
 * is built. The plug-in list is shared by the command-line processing, the window's Closing
 * handler and OnExit, and the container holds this object as IAppPluginsLoading. Window events
 * drive the licence hooks: the first render raises FirstWindowShow and checks the remaining days,
 * and closing raises LastWindowClose. The advertising session is created, reset and disposed only
 * on its own STA thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.Policy;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.UXLibrary.Dialogs;
using Ellemex.Framework.Wpf;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.License;
using Ellemex.MediaLibrary;
using Elnolin.Features.Update;
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;
using Ellemex.Stub.Sdk;
using FileScanner = Ellemex.FileScannerLib;
using ElnolinSdk = Elnolin.Sdk.Properties;

namespace Elnolin
{
    /// <summary>
    /// The hub's application: started by MediaHub.EntryPoint through <see cref="CoreMain"/>. It sets up the licence policy,
    /// the settings and the library, composes the hub's assemblies and the plug-ins found beside the program, hands the
    /// command line to the plug-ins (files and folders that none takes are added as if dropped), and shows the main window.
    /// Once the window is up it starts the device monitors; once the plug-ins are loaded, it opens the last view (else the
    /// image library) and starts the update listener. A start that the licence refuses shuts down.
    /// </summary>
    public class App : Application, IAdvertisingSessionProvider, ILicensedApplication, IAppPluginsLoading
    {
        /// <summary>
        /// Only assemblies in the program folder whose names match this pattern are scanned for
        /// plug-in parts.
        /// </summary>
        private const string PluginSearchPattern = "*.Plugin.dll";
        private const string GeneralErrorMessage = "Initialization failed";

        /// <summary>
        /// Static and created lazily by AdvertisingThread; OnExit closes it and clears the field.
        /// </summary>
        private static ThreadWithDispatcher advertisingThread;
        private readonly IList<string> arguments;
        private readonly object sessionLock = new object();
        private Ellemex11Policy policy;
        /// <summary>
        /// Starts empty so that OnExit and the window handlers still work when startup stops before
        /// ComposeParts fills it.
        /// </summary>
        private List<IPlugin> plugins = new List<IPlugin>();

        public static EllemexApplicationId AppId { get { return EllemexApplicationId.kEllemexApp_MediaHome; } }

        EllemexApplicationId ILicensedApplication.AppId
        {
            get { return AppId; }
        }

        /// <summary>
        /// Set once in OnStartup from the policy's startup culture.
        /// </summary>
        public static string UICulture { get; private set; }

        /// <summary>
        /// The cast throws InvalidCastException if the running Application is not an App.
        /// </summary>
        public static new App Current
        {
            get { return (App)Application.Current; }
        }

        public App(IEnumerable<string> args)
        {
            // A null argument sequence becomes an empty list, and the copy keeps later changes to
            // the caller's sequence out.
            arguments = new List<string>(args ?? Enumerable.Empty<string>());
        }

        /// <summary>
        /// Runs the hub and returns its exit code.
        /// </summary>
        public static int CoreMain(string[] args)
        {
            bool createdNew;
            // The hub runs once per user: a second start brings the running hub to the front.
            using (new Mutex(true, "MediaHome", out createdNew))
            {
                // createdNew is false when another process already holds the named mutex; this
                // start then only brings that process forward and exits with 0.
                if (!createdNew)
                {
                    var current = Process.GetCurrentProcess();
                    // Only another process of the same name that already has a main window
                    // qualifies; if its window is not up yet, nothing is brought forward.
                    var running = Process.GetProcessesByName(current.ProcessName).FirstOrDefault(p => p.Id != current.Id && p.MainWindowHandle != IntPtr.Zero);
                    if (running != null)
                    {
                        SetForegroundWindow(running.MainWindowHandle);
                    }

                    return 0;
                }

                // Set before Run, so it is in place when OnStartup and the policy run.
                SolutionExplorerHelper.CurrentAppId = AppId;
                var app = new App(args);
                // Run blocks until the application shuts down, so the mutex stays held for the
                // whole session.
                return app.Run();
            }
        }

        public bool IsPluginsLoadingCompleted { get; private set; }

        public event EventHandler PluginsLoadingCompleted;

        /// <summary>
        /// Shows the main window in front, whatever state it was left in.
        /// </summary>
        public void MakeMainWindowVisible()
        {
            // Called before the window exists, this does nothing.
            if (MainWindow == null)
            {
                return;
            }

            MainWindow.Show();
            // Show alone leaves a minimized window minimized, so the state is restored before
            // Activate brings it to the front.
            if (MainWindow.WindowState == WindowState.Minimized)
            {
                MainWindow.WindowState = WindowState.Normal;
            }

            MainWindow.Activate();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                // The policy comes first: LicenseHelper needs it, and the startup culture below is
                // read from it.
                policy = new Ellemex11Policy(this, new Ellemex11Policy.Parameters { EnableOldGenerationProducts = true });
                policy.Initialize();
                LicenseHelper.Initialize(policy);

                DefaultSettings.ClearAppFolderBaseName();
                DefaultSettings.SetAppFolderBaseName("Ellemex\\Ellemex " + SolutionExplorerHelper.GetCurrentGeneration + "\\Ellemex MediaHome");

                // These hooks let the scanner library read and change the common settings; each
                // setter saves immediately, so a change survives a crash.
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

                // The UI culture is set on this thread before any window or resource is created,
                // and its name is passed to the scanner's helper as well.
                var culture = policy.GetStartupCulture();
                Thread.CurrentThread.CurrentUICulture = culture;
                UICulture = culture.Name;
                FileScanner.MovieAndTVShow.TMDbHelper.UICulture = culture.Name;

                // Factories are registered, not instances, so each library is produced only when
                // the factory is called.
                MediaLibraries.SetLocalLibrary(() => MediaLibraryAdapter.Instance);
                MediaLibraries.SetDeviceLibrary(() => Elnolin.DataModel.DeviceMediaLibraryAdapter.Instance);
                AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
            }
            catch (Exception ex)
            {
                // Any failure in this setup shows the general error and shuts down before
                // base.OnStartup, so Startup subscribers never run.
                MHStackTrace.Instance.Trace(ex);
                Elnolin.Sdk.Dialogs.SimpleMessageBox.Show(GeneralErrorMessage);
                Shutdown();
                return;
            }

            try
            {
                // Raises Startup, which the licence policy can subscribe to through
                // ILicensedApplication.Startup.
                base.OnStartup(e);
            }
            catch (FrameworkException)
            {
                // The licence policy refuses the start (ImmediateExitException) or its answer.
                Shutdown();
                return;
            }

            // The policy reports a failed initialization only through this flag, which is checked
            // after its Startup handler has run.
            if (policy.InitializedFail)
            {
                new MessageBoxDlg(policy.GetApplicationName(), GeneralErrorMessage) { MinWidth = 300, Topmost = true }.ShowDialog();
                Shutdown();
                return;
            }

            Resources["Ellemex.Global.ApplicationName"] = Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE;
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/MediaHub.Core;component/Resources/AppResources.xaml") });

            // The plug-ins must be composed and started before ArgumentProcessor receives the
            // list.
            ComposeParts();
            PhotobookProcessor.Initialize();
            // True when a plug-in has taken the command line; the main view model then gets no
            // files from it.
            bool isCommandLineTaken = ArgumentProcessor.Process(new ReadOnlyCollection<string>(arguments), plugins);

            MainWindow = new MainWindow();
            MainWindow.ContentRendered += MainWindow_ContentRendered;
            MainWindow.Closing += MainWindow_Closing;
            MainWindow.Closed += MainWindow_Closed;
            var mainViewModel = (IMainViewModel)MainWindow.DataContext;
            // Only arguments naming an existing file or folder count; ProcessDragDrop still gets
            // the full argument list alongside them.
            var paths = arguments.Where(path => File.Exists(path) || Directory.Exists(path)).ToList();
            if (!isCommandLineTaken && paths.Count > 0)
            {
                mainViewModel.ImportMusicPlaylist(MainViewModel.GetPlaylists(paths));
                mainViewModel.ProcessDragDrop(arguments, paths);
            }

            // Show is queued at normal priority and the completion work below at Background
            // priority, so the window is shown before plug-in loading is declared complete.
            Dispatcher.BeginInvoke(new Action(() => MainWindow.Show()));
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                // The flag is set before the event is raised, so a handler, or a part that checks
                // later, sees true.
                IsPluginsLoadingCompleted = true;
                PluginsLoadingCompleted?.Invoke(this, EventArgs.Empty);
                RestoreLastView(mainViewModel);
                // The update listener host is created last, after the view has been restored.
                CompositionHelper.Default.Container.GetExportedValue<IFactory<IUpdateListenerHost>>().Create();
            }));
        }

        /// <summary>
        /// Opens the view saved as the last one (in the hub's settings), else the image library.
        /// </summary>
        private static void RestoreLastView(IMainViewModel mainViewModel)
        {
            var container = CompositionHelper.Default.Container;
            var context = container.GetExportedValue<ILastViewContext>();
            // An invalid context or no ILastView exported under the saved name gives null, and the
            // image library is opened instead; a view that refuses its configuration leads to the
            // same fallback.
            var lastView = context.IsValid ? container.GetExportedValueOrDefault<ILastView>(context.Name) : null;
            if (lastView == null || !lastView.TrySelectView(context.Configuration))
            {
                mainViewModel.TrySelectView("MainViewMode.ImageLibrary");
            }
        }

        /// <summary>
        /// Builds the hub's container from MediaHub.Core, MediaHub.Sdk, Elnolin.DataModel and the plug-in entry assemblies in
        /// the program's folder, then starts the plug-ins in the order of their priority.
        /// </summary>
        private void ComposeParts()
        {
            // Distinct drops an assembly listed twice when two of these types live in the same
            // one.
            var catalog = new AggregateCatalog(new[] { typeof(App).Assembly, typeof(CompositionHelper).Assembly, typeof(Elnolin.DataModel.PublishDataModel).Assembly }
                .Distinct()
                .Select(CatalogHelper.GetAssemblyCatalog));
            // The plug-in directory is scanned only when the program folder resolves to an
            // existing directory.
            if (!string.IsNullOrEmpty(ProgramFolder) && Directory.Exists(ProgramFolder))
            {
                catalog.Catalogs.Add(new DirectoryCatalog(ProgramFolder, PluginSearchPattern));
            }

            CompositionHelper.Default.CreateContainer(catalog);
            // Registered after the container exists, so parts resolved from then on can watch
            // IsPluginsLoadingCompleted.
            CompositionHelper.Default.Container.ComposeExportedValue<IAppPluginsLoading>(this);

            // Lower Priority values start first; OrderBy is stable, so plug-ins of equal priority
            // keep the container's order.
            plugins = CompositionHelper.Default.Container.GetExports<IPlugin, IExportPriorityMetadata>()
                .OrderBy(export => export.Metadata.Priority)
                .Select(export => export.Value)
                .ToList();
            foreach (var plugin in plugins)
            {
                // Each plug-in receives the UI thread's Dispatcher.
                plugin.OnStartup(Dispatcher);
            }
        }

        private static string ProgramFolder
        {
            // Recomputed on every read from the location of the hub's own assembly.
            get { return Path.GetDirectoryName(typeof(App).Assembly.Location); }
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            foreach (var plugin in plugins)
            {
                plugin.OnMainWindowClosing(e);
                // The first plug-in that cancels ends the loop, so later plug-ins are not asked.
                if (e.Cancel)
                {
                    return;
                }
            }
        }

        private void MainWindow_ContentRendered(object sender, EventArgs args)
        {
            var window = (Window)sender;
            // Unsubscribing makes this run for the first render only.
            window.ContentRendered -= MainWindow_ContentRendered;
            try
            {
                // FirstWindowShow starts with an empty delegate, so it can be raised without a
                // null check.
                FirstWindowShow(this, new FirstWindowShowEventArgs { FirstWindow = window });
            }
            catch (ImmediateExitException exception)
            {
                Trace.TraceError(exception.ToString());
                Shutdown();
                return;
            }

            // The device monitors start with the view model that answers device arrivals.
            CompositionHelper.Default.Container.GetExportedValue<DeviceConnectedViewModel>();
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // The licence is checked once the window has been drawn: without remaining days the hub closes.
                int remainingDays = -1;
                // remainingDays starts at -1, so if the call leaves it untouched the hub shuts
                // down.
                LicenseHelper.GetEllemex365State(window.GetHandle(), ref remainingDays);
                if (remainingDays <= 0)
                {
                    Shutdown();
                }
            }));
        }

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            var window = (Window)sender;
            window.Closed -= MainWindow_Closed;
            // The handler was removed above, so LastWindowClose is raised once.
            LastWindowClose(this, new LastWindowCloseEventArgs { LastWindow = window });
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // The plug-ins shut down first, while the library, the device monitor and the settings
            // they may use are still open.
            foreach (var plugin in plugins)
            {
                plugin.OnShutdown();
            }

            if (MediaLibraries.LocalLibrary != null)
            {
                MediaLibraries.LocalLibrary.Close();
            }

            Ellemex.DeviceManagerLibrary.DeviceManager.Instance.StopMonitor();
            SmmComponents.Shutdown();
            Elnolin.Properties.Settings.Default.Save();
            // base.OnExit raises Exit, which the policy can subscribe to through
            // ILicensedApplication.Exit, so the policy is uninitialized only afterwards.
            base.OnExit(e);
            if (policy != null)
            {
                policy.Uninitialize();
                policy = null;
            }

            if (advertisingThread != null)
            {
                advertisingThread.Close();
                advertisingThread = null;
            }

            // The library backup tab closed the hub to hand over to the wizard (which resets the tab on its exit).
            if (RegistryHelper.BRWizardStartTab > 0)
            {
                Process.Start(Path.Combine(ProgramFolder, "BRWizard.exe"));
            }
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        private static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception; in that case only a plain line is traced.
            var exception = e.ExceptionObject as Exception;
            if (exception != null)
            {
                MHStackTrace.Instance.Trace(exception);
            }
            else
            {
                MHStackTrace.Instance.TraceInformation(string.Empty, "MediaHome UnhandledExceptionHandler");
            }

            // Killing the process skips OnExit, so no plug-in shutdown runs and no settings are
            // saved.
            Process.GetCurrentProcess().Kill();
        }

        #region Advertising session

        /// <summary>
        /// Set and cleared only inside delegates run on the advertising thread.
        /// </summary>
        public IAdvertisingSession AdvertisingSession { get; private set; }

        public object SessionLock
        {
            get { return sessionLock; }
        }

        public EllemexAdverSessionMode AdvertisingSessionMode
        {
            get { return EllemexAdverSessionMode.kEllemexAdverSessionModeModal; }
        }

        private static ThreadWithDispatcher AdvertisingThread
        {
            // The first read creates a background STA thread; it is shared by every App because
            // the field is static.
            get { return advertisingThread ?? (advertisingThread = new BackgroundThreadWithDispatcher("AdvertisingSession.STA_thread", ApartmentState.STA)); }
        }

        public void StartAdvertisingSession()
        {
            // The handle is taken on the calling thread, because the window may be used only from
            // the thread that owns it.
            var handle = MainWindow.GetHandle();
            AdvertisingSessionException error = null;
            AdvertisingThread.Invoke(() =>
            {
                try
                {
                    // An existing session is reused; every start resets it.
                    if (AdvertisingSession == null)
                    {
                        AdvertisingSession = new CAdvertisingSessionAdapter(handle, Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE, AdvertisingSessionMode);
                    }

                    AdvertisingSession.ResetSession();
                }
                catch (Exception ex)
                {
                    error = new AdvertisingSessionException("Start of advertising session failed", ex);
                }
            });
            // A failure on the advertising thread is stored in error and rethrown here on the
            // caller's thread, wrapped in AdvertisingSessionException.
            if (error != null)
            {
                throw error;
            }
        }

        public void EndAdvertisingSession()
        {
            // Reading AdvertisingThread creates the thread if it does not exist yet, even when
            // there is no session to end.
            AdvertisingThread.Invoke(() =>
            {
                if (AdvertisingSession != null)
                {
                    AdvertisingSession.Dispose();
                    AdvertisingSession = null;
                }
            });
        }

        public IEnumerable<LicenseLimitationId> GetLimitations(IEnumerable<EllemexProductId> products)
        {
            // No limitations are reported for any products.
            return new List<LicenseLimitationId>();
        }

        public void OnLimitationActivated(LicenseLimitationId limitationId)
        {
        }

        #endregion

        #region ILicensedApplication

        /// <summary>
        /// Both events start with an empty delegate, so raising them needs no null check.
        /// </summary>
        public event EventHandler<FirstWindowShowEventArgs> FirstWindowShow = delegate { };

        public event EventHandler<LastWindowCloseEventArgs> LastWindowClose = delegate { };

        void ILicensedApplication.SetResource(object key, object value)
        {
            Resources[key] = value;
        }

        /// <summary>
        /// The interface's Startup and Exit are forwarded to the Application events, so policy
        /// handlers run whenever WPF raises them.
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
