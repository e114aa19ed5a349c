/*
 * Runs process startup and shutdown for this WPF application on top of a policy-based framework
 * base class. OnStartup stops early when no license object is available. Otherwise it takes a
 * per-user named mutex. When the process is launched with exactly two arguments, the first being
 * -icf, and another instance already holds the mutex, it forwards its command line to that
 * instance over the named pipe (TryConnectExistedNV with StreamString) and shuts down. Otherwise
 * it parses the remaining switches into static AppSolution settings, starts licensing, analytics
 * and the AMC layer, installs exception handlers and applies the theme. OnExit waits on
 * _startupPassed, which OnStartup sets once past its setup or on its early shutdown paths, unless
 * IsFailed marks a failed start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using Ellemex.Framework.Policy;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.Wpf;
using Ellemex.License;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.EditingUI;
using SelleVan.Utilities;
using System.IO;

namespace SelleVan
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Set when AMC initialization or framework startup fails; OnExit then skips waiting on
        /// _startupPassed, which may never be signalled in that case.
        /// </summary>
        public bool IsFailed = false;

        // A param list provided to SlideShow should be processed.
        public string filelist;
        
        /// <summary>
        /// Raw value of the -themeid: switch. It is emptied for a new slideshow before the switches
        /// are read, and emptied again when the switch value is "default".
        /// </summary>
        public string themeId;

        /// <summary>
        /// Base name of the single-instance mutex. OnStartup appends "." and the current user name,
        /// so each Windows user account gets its own instance.
        /// </summary>
        private readonly string _InstanceMutex = "EllemexVideo2028Mutex";

        private Mutex _mutex;
        /// <summary>
        /// Becomes true only on the -icf launch path, when the mutex already existed.
        /// </summary>
        private bool _instanceIsAlreadyRunning;

        /// <summary>
        /// This event is raised during framework startup when a license object has been retrieved from Services.
        /// [OnStartup() method called at this point.]
        /// </summary>
        private readonly ManualResetEvent _startupPassed = new ManualResetEvent(false);

        /// <summary>
        /// Initializes a new instance of the App class.
        /// </summary>
        private App() : base(new Ellemex11Policy(EllemexAppId, true))
        {
            // Recorded once, when the App object is constructed, before Init runs.
            StartTime = DateTime.Now;

            Init();
        }

        public DateTime StartTime { get; private set; }


        /// <summary>
        /// Static so the constructor can pass it to the base policy before the instance exists.
        /// </summary>
        public static EllemexApplicationId EllemexAppId
        {
            get { return EllemexApplicationId.Wish_Vision; }
        }


        private void Init()
        {
        }

        /// <summary>
        /// Compares only the major version, so 6.1 gives true and 5.1 gives false.
        /// </summary>
        public static bool IsOSVistaOrHigher
        {
            get { return Environment.OSVersion.Version.Major >= 6; }
        }

        /// <summary>
        /// Hides Application.Current and casts with as, so it is null if the running application
        /// object is not an App.
        /// </summary>
        public static new App Current
        {
            get { return Application.Current as App; }
        }

        public static String ApplicationName
        {
            get { return "Ellemex Video"; }
        }

        /// <summary>
        /// Looked up again through GetLicenseObject on every read, so it can be null when the
        /// policy holds no object of this name or type.
        /// </summary>
        public IEllemexApplication EllemexApplication
        {
            get { return GetLicenseObject<IEllemexApplication>("EllemexApplication"); }
        }
        public IApplicationLicense License
        {
            get { return GetLicenseObject<IApplicationLicense>("ApplicationLicense"); }
        }

        /// <summary>
        /// Asks ApplicationPolicy for the named object and casts it with as. A lookup that throws
        /// is logged and, like an object of the wrong type, yields null instead of an exception.
        /// </summary>
        private T GetLicenseObject<T>(String objectName) where T : class
        {
            T obj = null;
            try
            {
                obj = ApplicationPolicy.GetUnderlyingObject(objectName) as T;
            }
            catch (Exception)
            {
                Logger.Error("Failed to retrieve License object");
            }
            return obj;
        }

        /// <summary>
        /// Copy preview application data from Ellemex 2019 (user can select them in Setting page).
        /// </summary>
        private void CopyAppDataSettingsFromNV2019()
        {
            var targetFolderPath = AppData.AppDataFolder;
            var sourceFolderPath = AppData.Ellemex2019AppDataFolder;

            // Nothing happens unless the older data folder exists. The target folder is created
            // when missing and checked again before any copy.
            if (Directory.Exists(sourceFolderPath))
            {
                if (!Directory.Exists(targetFolderPath))
                {
                    Directory.CreateDirectory(targetFolderPath);
                }

                if (Directory.Exists(targetFolderPath))
                {
                    // copy file list which user confirm to transfer
                    var list = new string[] { "SelleVan.config", "Projects.xml" };
                    // Only the listed file names are copied. FileInfo.CopyTo does not overwrite,
                    // so if a file is already in the target it throws, and the empty catch keeps
                    // the existing copy.
                    foreach (var file in list)
                    {
                        var filePath = Path.Combine(sourceFolderPath, file);
                        if (File.Exists(filePath))
                        {
                            var destinationfilePath = Path.Combine(targetFolderPath, file);
                            FileInfo fi = new FileInfo(filePath);
                            try
                            {
                                fi.CopyTo(destinationfilePath);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copy preview application data from Ellemex 2019 (user can select them in Setting page).
        /// </summary>
        private void CopyLocalCacheFromNV2019()
        {
            var targetFolderPath = AppData.AppDataCacheFolder;
            var sourceFolderPath = AppData.Ellemex2019DataCacheFolder;

            // Same copy-without-overwrite pattern as the settings copy, here for the single local
            // cache database file.
            if (Directory.Exists(sourceFolderPath))
            {
                if (!Directory.Exists(targetFolderPath))
                {
                    Directory.CreateDirectory(targetFolderPath);
                }

                if (Directory.Exists(targetFolderPath))
                {
                    // copy file list which user confirm to transfer
                    var list = new string[] { "localstorage.db" };
                    foreach (var file in list)
                    {
                        var filePath = Path.Combine(sourceFolderPath, file);
                        if (File.Exists(filePath))
                        {
                            var destinationfilePath = Path.Combine(targetFolderPath, file);
                            FileInfo fi = new FileInfo(filePath);
                            try
                            {
                                fi.CopyTo(destinationfilePath);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Without a license object, startup ends here, before the mutex, services or handlers
            // are set up.
            if (License == null)
                return;

            SpeechRecognitionRunner.EnsureInitialized();
            
            bool createdNew;
            // The name is per user; for example, the base name plus ".user1".
            String mutexName = _InstanceMutex + "." + Environment.UserName;
            // With initiallyOwned true, the first process to create this name owns it through
            // _mutex. createdNew is false when another process already created it.
            _mutex = new Mutex(true, mutexName, out createdNew);

            // Only a launch with exactly two arguments, the first equal to -icf in any case,
            // checks for a running instance. All other launches continue even when the mutex
            // already existed.
            if (2 == e.Args.Count() && e.Args[0].ToLower().CompareTo("-icf") == 0)
            {
                try
                {
                    if (!createdNew)
                    {
                        _instanceIsAlreadyRunning = true;
                    }

                    if (_instanceIsAlreadyRunning)
                    {
                        // Brings the running instance forward and sends this process's command
                        // line to it over the pipe. It then signals startup so OnExit does not
                        // block, and shuts this process down.
                        NativeMethods.SwitchToAlreadyRunningInstance();
                        TryConnectExistedNV();
                        _startupPassed.Set();
                        Application.Current.Shutdown();
                        return;
                    }
                }
                catch (Exception)
                {
                    // Any failure on the forwarding path also shuts down, rather than continuing
                    // into a full second start.
                    _startupPassed.Set();
                    Application.Current.Shutdown();
                    return;
                }
            }

            bool bIsCreateNewSlideShow = false;
            // The first argument is lowercased and only its prefix is compared, so
            // "-New:SlideShow" and "-new:slideshowX" both match. At least two arguments are
            // required.
            if (e.Args.Count() >= 2) {
                string firstArg = e.Args[0].ToLower();
                string tempStr = "-new:slideshow";
                int slideshowHeadLen = tempStr.Length;
                if (firstArg.Length >= tempStr.Length && firstArg.Substring(0, slideshowHeadLen).CompareTo("-new:slideshow") == 0) {
                    bIsCreateNewSlideShow = true;
                    themeId = string.Empty;
                    // Reset here; it may be raised to OneClick after all switches are read.
                    AppSolution.CurrentDropZoneProjectType = DropZoneProjectType.None;
                }

            }
            
            bool bIsFileList = false;
            bool bIsThemeId = false;
            bool bIsCmdType = false;
            // Switches match case-sensitively by prefix, except -liveguide and /liveguide, which
            // compare whole and ignore case. A repeated switch overwrites the earlier value.
            foreach (var item in e.Args)
            {
                if (item.StartsWith("-filelist:")) {
                    bIsFileList = true;
                    string fileListHead = "-filelist:";
                    filelist = item.Substring(fileListHead.Length);
                }
                else if (item.StartsWith("-themeid:"))
                {
                    bIsThemeId = true;
                    themeId = item.Substring("-themeid:".Length);
                    try
                    {
                        // "default" in any case means no theme: themeId is emptied and
                        // AppSolution.themeid is left as it was. Any other value must parse as a
                        // Guid. A parse failure is swallowed, leaving themeId set but
                        // AppSolution.themeid unchanged.
                        if (string.Compare(themeId, "default", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            themeId = string.Empty;
                        }
                        else {
                            AppSolution.themeid = new Guid(themeId);
                        }
                    }
                    catch { }
                }
                else if (item.StartsWith("-intro:"))
                {
                    AppSolution.introText = item.Substring("-intro:".Length);
                }
                else if (item.StartsWith("-outro:"))
                {
                    AppSolution.outroText = item.Substring("-outro:".Length);
                }
                else if (item.StartsWith("-cmdtype:"))
                {
                    bIsCmdType = true;
                    // Only the exact value server changes cmdType. Any other value still counts as
                    // a cmdtype switch for the OneClick test below.
                    if (item.Substring("-cmdtype:".Length) == "server")
                    {
                        AppSolution.cmdType = CmdType.Server;
                    }
                }
                else if (item.Equals("-liveguide", StringComparison.CurrentCultureIgnoreCase) 
                    || item.Equals("/liveguide", StringComparison.CurrentCultureIgnoreCase)) {
                    RegistryHelper.SetIsEnableLiveGuide(true);
                }
                else if (item.StartsWith("-videotype:") && item.Substring("-videotype:".Length) == "vertical")
                {
                    AppSolution.videoType = VideoType.Vertical;
                }
            }

            // A new slideshow becomes a OneClick project only when both -filelist: and -themeid:
            // were given and -cmdtype: was not. Without -new:slideshow, any file list is
            // discarded.
            if (bIsCreateNewSlideShow) {
                if (bIsFileList && bIsThemeId && !bIsCmdType) {
                    AppSolution.CurrentDropZoneProjectType = DropZoneProjectType.OneClick;
                }
            }
            else {
                filelist = string.Empty;
            }

            //there may be a bug in EllemexApplication.OnPreStart() that does not store the
            //license in the EllemexApplication object's Data property. Setting it here.
            LicenseHelper.SetLicense(License);

            LicenseHelper.Init();
            LicenseHelper.SetEllemexApplication(EllemexApplication);

            // Analytics tracking is tagged with the application name and the file version of the
            // executing assembly.
            GAnalyticsHelper.Instance.StartGATrack(ApplicationName, FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString());
            UserDataHelper.Instance.StartCollection();

            // If the AMC layer cannot initialize, the process kills itself instead of showing any
            // UI.
            if (!AMCMethods.AMCInit())
            {
                IsFailed = true;
                Process.GetCurrentProcess().Kill();
                _startupPassed.Set();
                return;
            }
            AMCMethods.ExpressFunc = new ExpressUI.ExpressFunctions();

            // Starts from an empty project manager before any project can be opened.
            SingletonObject<MTProjectManager>.Instance.ClearAll();

            // With a debugger attached, no global handlers are installed, so unhandled exceptions
            // reach the debugger.
            if (!Debugger.IsAttached)
            {
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                DispatcherUnhandledException += Application_DispatcherUnhandledException;
            }
            
            NativeMethods.SetDllDirectory(string.Empty);
            // Signalled once core services are running, before theme loading; from here OnExit may
            // proceed with teardown.
            _startupPassed.Set();

            //Load Theme
            if (AppSolution.Configuration.Editing.UseSystemDefaultStyle)
                Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("UseSystemDefaultStyle.xaml", UriKind.Relative) });

            // ChangeTheme(true) swaps the XAML theme only if the light theme dictionary is among
            // the merged dictionaries.
            if (EditingSolution.Configuration.Editing.IsDarkMode)
                ChangeTheme(true);

            if (AppSolution.Configuration.Editing != null)
            {
                // Pushes the hardware decode setting and the selected device index to the registry
                // on each start.
                RegistryHelper.SetHWAOption(AppSolution.Configuration.Editing.IsEnableHardware4Decode, AppSolution.Configuration.Editing.SelectedDecodeHardwareIndex);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // UI-thread exceptions are always traced. With editing debug enabled they stay
            // unhandled and take the normal crash path; otherwise they are marked handled and the
            // application keeps running.
            NVTrace.ExceptionOutput(e.Exception);
            if (AppSolution.Configuration.Debug.IsEditingDebugEnable)
            {
                e.Handled = false;
                return;
            }

            e.Handled = true;
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Only logs the event. This handler cannot stop the runtime from terminating after an
            // unhandled exception.
            NVTrace.ErrorOutput("{0}", e.ToString());
        }

        protected override void OnStartupFailed(FrameworkException ex)
        {
            // Marks the failure so OnExit will not wait on _startupPassed. The repair dialog is
            // modal, so shutdown starts only after it closes.
            IsFailed = true;
            base.OnStartupFailed(ex);

            var dlg = new Ellemex.Framework.Wpf.UI.NeedRepairDialog(ApplicationName);
            dlg.ShowDialog();

            Application.Current.Shutdown();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            try
            {
                DisplayMonitor.RestoreToUserSetting();
                SingletonObject<MTProjectManager>.Instance.ClearAll();

                if (!IsFailed)
                {
                    // Blocks with no timeout until OnStartup has signalled, so teardown never
                    // overlaps startup initialization.
                    _startupPassed.WaitOne();
                    Trace.TraceInformation("App.OnExit() calling baseclass' implementation\n ManagedThreadId:" + Thread.CurrentThread.ManagedThreadId );
                }

                UserDataHelper.Instance.StopCollection();
                GAnalyticsHelper.Instance.StopGATrack();

                ContentLicenseChecker.Instance.DeInit();
                LicenseHelper.SetLicense(null);
                AppData.CleanAll();
                AMCMethods.AMCUnInit();

                // The normal-exit flag is saved only when every step above succeeded. A
                // FrameworkException or NullReferenceException skips it and base.OnExit; other
                // exceptions propagate.
                AppSolution.Configuration.Projects.IsExitNormally = true;
                AppSolution.Configuration.Save();

                AppSolution.Configuration.CleanTempFolder("");

                NVTrace.TraceOutput("Exit normally");
                base.OnExit(e);
            }
            catch (FrameworkException exception)
            {
                Trace.TraceError("It might be a bug in EllemexApplication. Framework exception:" + exception);
            }
            catch (NullReferenceException nullRefException)
            {
                Trace.TraceError("It might be a bug in EllemexApplication. NullReference exception:" + nullRefException);
            }
            Trace.TraceInformation("App.OnExit() called baseclass' implementation");
        }

        /// <summary>
        /// Connects to the local pipe, waiting up to 3000 ms, and sends all command-line arguments
        /// joined by | as one StreamString frame. It returns true only when there was an argument
        /// beyond the executable path; for example, "app.exe|-icf|x" gives true. A timeout or I/O
        /// failure returns false.
        /// </summary>
        private bool TryConnectExistedNV()
        {
            try
            {
                var pipeClient = new NamedPipeClientStream(".", StreamString.pipeName, PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);

                pipeClient.Connect(3000);

                var ss = new StreamString(pipeClient);
                
                // Send command-line args to server process
                string[] agrs = Environment.GetCommandLineArgs();
                ss.WriteString(string.Join("|", agrs));

                pipeClient.Close();

                if (agrs.Count() > 1){
                    return true;
                }
                else {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected override void OnFirstWindowShow(FirstWindowShowEventArgs e)
        {
            base.OnFirstWindowShow(e);
            int start = Environment.TickCount;
            int remainingDays = -1;
            // remainingDays starts at -1, so if the query leaves it unchanged, the check below
            // shuts the application down.
            EnumEllemex365State state = LicenseHelper.GetEllemex365State(AppSolution.MainWindowHandle, ref remainingDays);
            int end = Environment.TickCount;

            NVTrace.TraceOutput("GetEllemex365State, remainingDays: {0}, it costs {1} milliseconds, return value :{2}", remainingDays, end - start, state);

            // Shutdown does not return early, so the check-finished event below is published in
            // either case.
            if (remainingDays <= 0)
                App.Current.Shutdown();

            AppSolution.GetEvent<Ellemex365CheckFinishedEvent>().Publish(EventArgs.Empty);
        }

        /// <summary>
        /// Publishes the skin change first. It then replaces, at the same index, the first merged
        /// dictionary whose Source is the opposite theme, so lookup precedence is kept. Finally it
        /// activates the framework skin named Dark or Default. If the requested theme is already
        /// active, the merged list is left as it is.
        /// </summary>
        public void ChangeTheme(bool isDark )
        {
            EditingSolution.GetEvent<SkinChangedEvent>().Publish(new SkinChangedEventArgs(isDark));

            // for resource skin for xaml
            var list = Application.Current.Resources.MergedDictionaries;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null && list[i].Source != null)
                {
                    ResourceDictionary skin = new ResourceDictionary();
                    if (isDark && "pack://application:,,,/NVResources;component/LightThemes/LightTheme.xaml" == list[i].Source.ToString())
                    {
                        skin.Source = new Uri("pack://application:,,,/NVResources;component/DarkThemes/DarkTheme.xaml");
                        Application.Current.Resources.MergedDictionaries[i] = skin;
                        break;
                    }

                    if (!isDark && "pack://application:,,,/NVResources;component/DarkThemes/DarkTheme.xaml" == list[i].Source.ToString())
                    {
                        skin.Source = new Uri("pack://application:,,,/NVResources;component/LightThemes/LightTheme.xaml");
                        Application.Current.Resources.MergedDictionaries[i] = skin;
                        break;
                    }
                }
            }

            // for *.skin for default controls
            foreach (var iter in Ellemex.Framework.UXLibrary.Skins.Skinning.AvailableSkins)
            {
                // dark theme
                if (isDark && iter.Name == "Dark")
                {
                    Ellemex.Framework.UXLibrary.Skins.Skinning.ActiveSkin = iter;
                    break;
                }

                if (!isDark && iter.Name == "Default")
                {
                    Ellemex.Framework.UXLibrary.Skins.Skinning.ActiveSkin = iter;
                    break;
                }
            }
        }
    }
}
