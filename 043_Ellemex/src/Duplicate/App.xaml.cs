/*
 * Starts the WPF application as a single instance per Windows user, picks the UI culture from
 * registry language settings before any window exists, and shuts background work down on exit. The
 * constructor repairs and upgrades user settings and then sets CurrentUICulture. OnStartup claims
 * a named mutex. If another process already holds it, OnStartup forwards this command line to that
 * process over a named pipe and shuts down. Otherwise it shows the native splash, hooks exception
 * logging, starts analytics, sets license-dependent resources and signals _startupPassed. OnExit
 * waits on that event before saving settings, then stops the helpers' background work.
 */
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Properties;
using Ellemex.Duplicate.Resources;
using Ellemex.DuplicateManager;
using Ellemex.Framework.Toolkit;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Threading;
using System.Windows;

namespace Ellemex.Duplicate
{
    public partial class App
    {
        #region Fields
        
        /// <summary>
        /// Created with initial ownership in OnStartup and kept for the life of the process, so a
        /// later launch by the same user sees that the mutex already exists.
        /// </summary>
        private Mutex _mutex ;
        /// <summary>
        /// True only in a process that found the mutex already taken; OnExit reads it to skip
        /// waiting and saving settings in such a process.
        /// </summary>
        private bool _instanceIsAlreadyRunning;
        private readonly string _InstanceMutex = "NDM2028InstanceMutex";
        /// <summary>
        /// Manual-reset and initially unsignaled; OnStartup sets it on both early-shutdown paths
        /// and at its normal end, so OnExit's WaitOne can return.
        /// </summary>
        private readonly ManualResetEvent _startupPassed = new ManualResetEvent(false);
		/// <summary>
		/// Cache for GetApplicationVersion; empty until its first call.
		/// </summary>
		private string appVersion;
        /// <summary>
        /// Handed out through SessionLock; nothing in this class locks on it.
        /// </summary>
        private readonly object sessionLock = new object();
        public static NeGuide.LiveGuide LiveGuide = null;
        /// <summary>
        /// Null until the AdvertisingThread getter first runs.
        /// </summary>
        private static ThreadWithDispatcher advertisingThread = null;

        #endregion

        private App()
        {
            // Runs before the first Settings.Default read below, so that read uses the repaired
            // user settings.
            UserConfigValidation.RepairCorruptedUserConfig();
            // The flag starts false in fresh user settings, so Upgrade copies values from a
            // previous version's settings once and then persists the flag.
            if (!Settings.Default.IsSettingUpgraded)
            {
                try
                {
                    Settings.Default.Upgrade();
                    Settings.Default.IsSettingUpgraded = true;
                    Settings.Default.Save();
                }
                catch (Exception)
                {
                    // If the framework upgrade or save throws, the helper's own upgrade is used
                    // instead.
                    UserConfigValidation.Upgrade();
                }
            }
            try 
            {
                //Codes for new Locating Management.
                //Get the language of the Neromain UI, which stored in registry.
                CultureInfo nmhLanguage = GetDefaultEllemexLanguage();

                //Get the language of the NDM itself.
                Assembly currentAssembly = System.Reflection.Assembly.GetEntryAssembly();
                // For an entry assembly named X this gives "X.resources", and the satellite file
                // is looked for as <exe folder>\<culture name>\X.resources.dll.
                string resourceName = string.Format("{0}.resources", currentAssembly.GetName().Name);
                // Falls back to the region-neutral form of the language when only that folder
                // exists, e.g. "de-AT" has no folder but "de-DE" (parent "de" plus "-DE") does, so
                // "de-DE" is used.
                if (!System.IO.File.Exists(Path.Combine(Path.GetDirectoryName(currentAssembly.Location), nmhLanguage.Name, String.Format("{0}.dll", resourceName)))
                    && System.IO.File.Exists(Path.Combine(Path.GetDirectoryName(currentAssembly.Location), nmhLanguage.Parent.Name + "-" + nmhLanguage.Parent.Name.ToUpper(), String.Format("{0}.dll", resourceName))))
                {
                    nmhLanguage = new CultureInfo(nmhLanguage.Parent.Name + "-" + nmhLanguage.Parent.Name.ToUpper());
                }

                if (nmhLanguage == null)
                {
                    nmhLanguage = new CultureInfo("en-US");
                }
                // Resource lookups through Strings on this thread follow this culture; if anything
                // above throws, the thread keeps its existing culture.
                System.Threading.Thread.CurrentThread.CurrentUICulture = nmhLanguage;
            }
            catch (Exception ex) 
            {
                // A failure is only traced, and construction continues.
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// OnStartup compares both this and the "-" form case-insensitively against each argument.
        /// </summary>
        public static string LiveGuideArgument    
        {
            get { return "/liveguide"; }
        }
        
        public static string LiveGuideArgumentExtension
        {
            get { return "-liveguide"; }
        }

        /// <summary>
        /// Set at the end of OnStartup from the license check and stays false until then.
        /// </summary>
        public static bool IsSupportRaw { get; set; }

        public bool ForceEnableLiveGuide{ get; set; }

        /// <summary>
        /// OnStartup shows the splash after base.OnStartup and hides it once analytics tracking has
        /// started.
        /// </summary>
        [DllImport("WindowsLibrary.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int NDMShowSplashScreen();

        [DllImport("WindowsLibrary.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int NDMHideSplashScreen();

        protected override void OnStartup(StartupEventArgs e)
        {
            MHStackTrace.Instance.TraceInformation("App start", null);
            // Check force enable liveguide or not
            if (e != null && !e.Args.IsNullOrEmpty())
            {
                // For example, "/LIVEGUIDE" or "-LiveGuide" matches because the comparison is
                // OrdinalIgnoreCase.
                if (e.Args.Any(ar => string.Compare(ar, App.LiveGuideArgument, StringComparison.OrdinalIgnoreCase) == 0) ||
                    e.Args.Any(ar => string.Compare(ar, App.LiveGuideArgumentExtension, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    ForceEnableLiveGuide = true;
                }
            }

            // Check singleton instance
            bool runOnce = false;
            // Appending the user name gives each user a separate mutex, so two users each get an
            // instance while a second launch by the same user finds the first one.
            string strMutexName = _InstanceMutex + "." + Environment.UserName;
            try
            {
                // runOnce comes back true only when this call created the mutex.
                _mutex = new Mutex(true, strMutexName, out runOnce);
                if (!runOnce)
                {
                    _instanceIsAlreadyRunning = true;
                }
                
                // A second process switches to the running one and forwards its arguments only if
                // the switch succeeds. It shuts down in every case and sets the event before
                // returning, so OnExit does not block.
                if (_instanceIsAlreadyRunning)
                {
                    //In case we received a NDM file to load
                    if (NativeMethods.SwitchToAlreadyRunningInstance())
                    {
                        TryConnectDuplicate();
                    }
                    Current.Shutdown();
                    _startupPassed.Set();
                    return;
                }
            }
            catch (Exception ex)
            {
                //In case we couldn't switch to existing instance
                MHStackTrace.Instance.Trace(ex);
                // If creating the mutex or switching fails, this process also shuts down and
                // releases OnExit.
                Current.Shutdown(); 
                _startupPassed.Set();
                return;
            }


            // Only the first instance gets here.
            base.OnStartup(e);

            SetApplicationName();

            NDMShowSplashScreen();

            // With a debugger attached no logging handlers are hooked, so exceptions reach the
            // debugger unchanged.
            if (!Debugger.IsAttached)
            {
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                DispatcherUnhandledException += Application_DispatcherUnhandledException;
            }

            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            MHStackTrace.Instance.TraceMessage("Version: {0}", version);
            // The client id is generated once and persisted when OnExit saves the settings, so
            // later runs report the same id.
            if (string.IsNullOrEmpty(Settings.Default.GAClientId))
            {
                Settings.Default.GAClientId = Guid.NewGuid().ToString();
            }
            GAnalyticsHelper.StartGATrack(ApplicationName, version,
                Settings.Default.GAClientId,
                Settings.Default.GASessionCount, "UA-XXXXXXXXX-X");
            // Both branches send the same level-one event; only the level-two label changes,
            // depending on whether any raw argument equals Strings.IDS_ELLEMEX_MEDIAHOME.
            if (Environment.GetCommandLineArgs().Contains(Strings.IDS_ELLEMEX_MEDIAHOME))
            {
                GAnalyticsHelper.TrackLevelOneEvent(
                    "Select Folder View",
                    "General",
                    "NDM start");
                GAnalyticsHelper.TrackLevelTwoEvent("Start", "NDM start", "NDM is started from NMH");
            }
            else
            {
                GAnalyticsHelper.TrackLevelOneEvent(
                    "Select Folder View",
                    "General",
                    "NDM start");
                GAnalyticsHelper.TrackLevelTwoEvent("Start", "NDM start", "NDM is started from Suite");
            }

            NDMHideSplashScreen();

            IsSupportRaw = TorsaLia.EllemexLicenseWrap.License_Check(415, 591);
            NativeMethods.SetDllDirectory(string.Empty);
            // Lets a pending OnExit proceed to save settings now that startup is complete.
            _startupPassed.Set();
        }

        /// <summary>
        /// Tries the shared key first, then the generation 2028 suite key, and falls back to the
        /// operating system's user default UI language when neither yields a culture.
        /// </summary>
        private CultureInfo GetDefaultEllemexLanguage()
        {
            //The language value can be found in reg on two positions:
            //Key 1 (default one): HKCU -> Software -> Ellemex -> Shared
            //Key 2: HKCU -> Software -> Ellemex -> Ellemex 2028 -> Ellemex2028Suite -> Shared
            //Values: DisableMUI (0 or 1) and FamilyLanguage.
            CultureInfo language = GetLanguageByGeneration(0);
            
            if (language == null)
            {
                language = GetLanguageByGeneration(2028);
            }

            if (language == null) {//the ndm was connect with another gen suite.
                language = new CultureInfo(NativeMethods.GetUserDefaultUILanguage());
            }

            return language;
        }

        /// <summary>
        /// Generation 0 reads Software\Ellemex\Shared; any positive generation reads that
        /// generation's suite Shared key under HKCU.
        /// </summary>
        private CultureInfo GetLanguageByGeneration(int generationID)
        {
            string key = "";
            //Language of Main UI Window and splash window.
            if (generationID > 0)
            {
                // For generation 2028 this gives "Software\Ellemex\Ellemex
                // 2028\Ellemex2028Suite\Shared".
                key = @"Software\Ellemex\Ellemex " + generationID + @"\Ellemex" + generationID + "Suite" + @"\Shared";
            }
            else
            {
                key = @"Software\Ellemex\Shared";
            }

            try
            {
                using (var localKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key))
                {
                    // A missing key returns null, so the caller moves on to the next location.
                    if (localKey != null)//if ndm is connect with another gen Ellemex
                    {
                        // A missing value makes GetValue return null and ToString throw; the catch
                        // then returns null, the same as a missing key.
                        string disableMUI = localKey.GetValue("DisableMUI").ToString();
                        string familyLanguage = localKey.GetValue("FamilyLanguage").ToString();
                        CultureInfo language = null;
                        // DisableMUI "0" means follow the OS UI language; any other value uses the
                        // FamilyLanguage culture name.
                        if (disableMUI == "0")
                        {
                            language = new CultureInfo(NativeMethods.GetUserDefaultUILanguage());
                        }
                        else
                        {
                            language = new CultureInfo(familyLanguage);
                        }
                        return language;
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Only the message is traced; the caller receives null.
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
            return null;
        }

        public static string ApplicationName
        {
            get
            {
                return Strings.IDS_APP_NAME;
            }
        }

        /// <summary>
        /// Change the application title and the product flavor based
        /// on the used license.
        /// </summary>
        private void SetApplicationName()
        {
            // These keys go into the application resources, where XAML elements can look them up
            // by key.
            this.Resources["Ellemex.Global.ApplicationName"] = Strings.IDS_APP_NAME;
            this.Resources["Ellemex.Global.Version"] = GetApplicationVersion();

            // Load flavour from resources
            var flavours = new ResourceDictionary()
            {
                Source = new Uri("pack://application:,,,/MediaHome.Wpf;Component/Wpf/UI/Flavours.xaml")
            };

            // Check the branding encoded in the license
            object flavour = null;
            // The free-version check wins over branding. Branding codes 2, 3 and 4 select a
            // geometry; any other code leaves flavour null.
            if(TorsaLia.EllemexLicenseWrap.License_IsFreeVersion(415))
            {
                flavour = flavours["EllemexFreeFlavourGeometry"];
            }
            else
            {
                switch (TorsaLia.EllemexLicenseWrap.License_CheckBranding(415))
                {
                    case 2:
                        flavour = flavours["EllemexTrialFlavourGeometry"];
                        break;
                    case 3:
                        flavour = flavours["EllemexEssentialsFlavourGeometry"];
                        break;
                    case 4:
                        flavour = flavours["EllemexLiteFlavourGeometry"];
                        break;
                    default:
                        break;
                }
            }

            // Set global application flavour geometry if handled
            if (flavour != null)
            {
                // When no flavour was chosen, the resource is not written, so any existing value
                // stays.
                this.Resources["Ellemex.Global.ApplicationFlavourGeometry"] = flavour;
            }
        }

        /// <summary>
        /// Get Application Version in X.X.X.X format
        /// </summary>
        /// <returns>App version</returns>
        public string GetApplicationVersion()
        {
            if (string.IsNullOrEmpty(appVersion))
            {
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName);
                appVersion = fileVersionInfo.FileMajorPart.ToString(CultureInfo.InvariantCulture) + "." +
                                fileVersionInfo.FileMinorPart.ToString(CultureInfo.InvariantCulture) + "." +
                                fileVersionInfo.FileBuildPart.ToString(CultureInfo.InvariantCulture) + "." +
                                fileVersionInfo.FilePrivatePart.ToString(CultureInfo.InvariantCulture);
                return appVersion;
            }
            else
            {
                return appVersion;
            }
        }

        public IntPtr MainWindowHandle
        {
            get;
            set;
        }

        /// <summary>
        /// The attributes let this handler observe corrupted-state exceptions. Handled stays false,
        /// so normal unhandled-exception processing continues after logging.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Locator.Logger.WriteLine(e.ToString());
            e.Handled = false;
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Only logs; this event cannot stop the process from ending.
            Locator.Logger.WriteLine(e.ToString());
        }

        /// <summary>
        /// Save errors are traced rather than thrown, so OnExit keeps running its shutdown steps.
        /// </summary>
        private static void SaveSettings()
        {
            try
            {
                // Settings need to be saved to make changes to the config file persistent
                Settings.Default.Save();
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

		protected override void OnExit(ExitEventArgs e)
		{
            try
            {
                if (LiveGuide != null && LiveGuide.GetLiveGuideStatus())
                {
                    LiveGuide.InactiveEllemexGuide();
                }

                // A second process skips this step, so it never saves its own settings over those
                // of the running instance.
                if (!_instanceIsAlreadyRunning)
				{
					//Wait for MainWindows to show up:we need to wait for layout to be initlized. else the mainwondow size is wrong 
					// then we saved the incorrect size of mainwindow (a tiny size), which caused app-cannotstarted issue.
					_startupPassed.WaitOne();
					SaveSettings();


                    Locator.Logger.WriteLine("App.OnExit() calling baseclass' implementation\n ManagedThreadId:" + System.Threading.Thread.CurrentThread.ManagedThreadId);
                }


                // Force stop background tasks
				Helper.UserDataHelper.Instance.StopCollection();
                // Stopping happens whether or not this process was the first instance.
                GAnalyticsHelper.StopGATrack();

                // Stop thumbnail request processing
                DuplicateHelper.StopGetThumbnail = true;
                // Both stop flags are raised before the two thumbnail tasks are closed.
                Helper.MetaDataManager.IsStopMetaData = true;

                // Stop thumbnail request background threads
                DuplicateHelper.CloseBuildThumbnailTask();
                DuplicateHelper.CloseBuildExifThumbnailTask();

                MHStackTrace.Instance.TraceInformation("app OnExit", null);
                // Framework and null-reference exceptions from these steps are logged and
                // swallowed. Any other exception propagates and skips the final log line.
                base.OnExit(e);
            }
            catch (Framework.Toolkit.FrameworkException ex)
            {
                Locator.Logger.WriteLine("It might be a bug in EllemexApplication. Framework exception:" + ex);
            }
            catch (NullReferenceException ex)
            {
                Locator.Logger.WriteLine("It might be a bug in EllemexApplication. NullReference exception:" + ex);
            }

            Locator.Logger.WriteLine("App.OnExit() called baseclass' implementation");
		}

        /// <summary>
        /// Connects to a local named pipe with a 3 second timeout and writes the whole command line
        /// joined by "|", e.g. "C:\app.exe|D:\a.ndm". It returns true only when there is more than
        /// the executable path. A timeout or connection error is traced and returns false.
        /// </summary>
        private bool TryConnectDuplicate()
        {
            try
            {
                NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", "4fafc8f3-1701-4edc-be7b-7af0f942b248", PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
                pipeClient.Connect(3000);
                StreamString ss = new StreamString(pipeClient);
                string[] commandLines = Environment.GetCommandLineArgs();
                ss.WriteString(string.Join("|", commandLines));
                pipeClient.Close();
                if (commandLines.Count() > 1)
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return false;
            }
        }

        /// <summary>
        /// Lock for session priority based
        /// </summary>
        public object SessionLock
        {
            // A shared object that callers can lock on; nothing in this class locks it.
            get { return sessionLock; }
        }

        public static ThreadWithDispatcher AdvertisingThread
        {
            get
            {
                // Created on first access as a named STA background thread with a dispatcher, then
                // reused for every later access.
                return advertisingThread ?? (advertisingThread = new BackgroundThreadWithDispatcher("AdvertisingSession.STA_thread", ApartmentState.STA));
            }
        }
    }
}
