/*
 * Runs the application's startup and shutdown. The constructor claims a per-user named mutex to
 * detect an already running instance. OnStartup then either shows a notice and shuts down, or
 * installs crash logging, rewrites bracketed placeholders in the string resources into format
 * slots and signals _startupPassed. OnExit waits on that signal unless startup was refused or
 * failed, so shutdown does not overtake a startup still in progress. Once the main window reports
 * that loading is complete, its handle is captured and a newer version, if one is reported, is
 * offered through a dialog that can launch the updater and exit.
 */
using Microsoft.Win32;
using Ellemex.Framework.Policy;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.Wpf;
using Ellemex.Framework.Wpf.UI;
using Ellemex.License;
using Disc2Device.Helper;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Windows.Threading;

namespace Disc2Device
{
    public partial class App : EllemexApplication
    {
        private readonly object sessionLock = new object();
        /// <summary>
        /// Filled by the Mutex constructor's createdNew output: true only when this process created
        /// the named mutex, false when it already existed for this user.
        /// </summary>
        private bool _isSingleInstance = true;
        private readonly string _Disc2DeviceInstanceMutex = "Disc2DeviceInstanceMutex";
        /// <summary>
        /// Stays zero until the LoadingCompleted handler reads the handle from the main window.
        /// </summary>
        private IntPtr _mainWindowHandle = IntPtr.Zero;
        private Mutex _mutex;

        /// <summary>
        /// Manual-reset, so once OnStartup sets it, every later WaitOne in OnExit returns at once.
        /// </summary>
        private readonly ManualResetEvent _startupPassed = new ManualResetEvent(false);
        /// <summary>
        /// Set by OnStartupFailed so OnExit skips waiting on _startupPassed, which is then never
        /// set.
        /// </summary>
        private bool _startupFailed = false;

        public bool IsStartupAllowed
        {
            get { return _isSingleInstance; }
        }

        public static EllemexApplicationId EllemexAppId { get { return EllemexApplicationId.Ellemex2020_Burn; } }

        /// <summary>
        /// Hides Application.Current and returns null if the running application is not an App.
        /// </summary>
        public static new App Current
        {
            get { return Application.Current as App; }
        }

        public IEllemexApplication EllemexApplication
        {
            get
            {
                return GetLicenseObject<IEllemexApplication>("EllemexApplication");
            }
        }

        /// <summary>
        /// Builds a single command-line argument for the updater, quoted as a whole so the spaces
        /// inside do not split it; appid is the integer value of EllemexAppId.
        /// </summary>
        private string EllemexStartArguments
        {
            get
            {
                //param format:
                //e.g. Ellemex 2020: "--ns-arguments={'type':'open', 'page':'update','appid':'121'}"

                //update page
                string args = "\"--ns-arguments={'type':'open', 'page':'update','appid':'" + (int)EllemexAppId + "'}\"";

                return args;
            }
        }

        public IntPtr MainWindowHandle
        {
            get { return _mainWindowHandle; }
            set { _mainWindowHandle = value; }
        }

        public IApplicationLicense License
        {
            get
            {
                return GetLicenseObject<IApplicationLicense>("ApplicationLicense");
            }
        }

        /// <summary>
        /// Looks the object up by name through ApplicationPolicy and returns null both when the
        /// lookup throws (logged) and when the object is not a T, so callers must check for null.
        /// </summary>
        T GetLicenseObject<T>(string objectName) where T : class
        {
            T object2link = default(T);

            try
            {
                object2link = ApplicationPolicy.GetUnderlyingObject(objectName) as T;
            }
            catch (Exception)
            {
                Logger.Error("Failed to retrieve License object");
            }

            return object2link;
        }

        public App()
            : base(new Ellemex11Policy(EllemexAppId, false))
        {
            Ellemex.License.Global.EnableOldPathLicense(true);
            // The name joins the base name, the current user name and a suffix, so the
            // single-instance check is per user; initiallyOwned true makes this process hold the
            // mutex when it creates it, and _mutex keeps it referenced for the life of the app.
            _mutex = new Mutex(true, _Disc2DeviceInstanceMutex + "." + Environment.UserName + ".N2020", out _isSingleInstance);

            // Runs on each LoadingCompleted: the handle is captured once, then the update check
            // runs, so the update dialog appears only after the main window has loaded.
            Disc2Device.MainWindow.LoadingCompleted += (sender, e) =>
            {
                if (MainWindowHandle == IntPtr.Zero)
                {
                    WindowInteropHelper wih = new WindowInteropHelper(Current.MainWindow);
                    if (wih != null) MainWindowHandle = wih.Handle; //the window handle may not be available during startup, so it is retrieved here.
                }
                CheckAndShowNewVersionDetailInfoDialog();
            };

            SystemEvents.PowerModeChanged += OnPowerModeChanged;
        }

        /// <summary>
        /// Compares dot-separated numeric components from left to right and decides at the first
        /// one that differs, e.g. new 2.7.0 against current 2.6.100 gives 7 &gt; 6, so true; equal
        /// versions or empty input give false.
        /// </summary>
        bool IsNeedUpdate(string newVersion, string curVersion)
        {
            if (string.IsNullOrEmpty(newVersion) || string.IsNullOrEmpty(curVersion))
            {
                return false;
            }
            var newArray = newVersion.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            var curArray = curVersion.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            int length = Math.Min(newArray.Length, curVersion.Length);
            for (int i = 0; i < length; ++i)
            {
                try
                {
                    int newValue = int.Parse(newArray[i]);
                    int curValue = int.Parse(curArray[i]);
                    if (newValue > curValue)
                    {
                        return true;
                    }
                    else if (newValue < curValue)
                    {
                        //can't downgrate. 2.6.100 < 2.7.0
                        return false;
                    }
                }
                catch
                {
                    // A component that fails to parse is skipped rather than ending the
                    // comparison.
                    continue;
                }
            }
            return false;
        }

        void CheckAndShowNewVersionDetailInfoDialog()
        {
            var appName = StringLoader.LoadString("idsAppName");
            string newVersion;
            string downloadUrl;
            bool bMandatory = false;
            var productVersion = System.Windows.Forms.Application.ProductVersion.ToString();

            // bMandatory goes in by ref with false as its starting value and is forwarded to the
            // dialog as returned.
            bool bSuc = LicenseHelper.GetUpdateState(out newVersion, out downloadUrl, ref bMandatory);
            bool bNeedToUpdate = IsNeedUpdate(newVersion, productVersion);
            // The dialog shows only when the state query succeeded and the reported version is
            // newer than this build's ProductVersion.
            if (bSuc && bNeedToUpdate && !string.IsNullOrEmpty(newVersion))
            {
                NewVersionDetailInfoDialog newVersionInfoDlg = new NewVersionDetailInfoDialog(appName, newVersion, downloadUrl, bMandatory);
                var result = newVersionInfoDlg.ShowDialog();
                if (result.HasValue && result.Value == true)
                {
                    var ellemexUpdater = Utils.GetEllemexApplicationPath(EllemexApplicationId.Ellemex_Assistant);
                    // If the updater path is empty or the file is missing, accepting the dialog
                    // does nothing and the app keeps running.
                    if (!string.IsNullOrEmpty(ellemexUpdater) && File.Exists(ellemexUpdater))
                    {
                        Process.Start(ellemexUpdater, EllemexStartArguments);
                        Current.Shutdown();
                    }
                }
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // False when another instance for this user already holds the mutex.
            if (!IsStartupAllowed)
            {
                //App is already run, we show the notice and exit.
                D2DMessageBox.ShowCloseNL(StringLoader.LoadString("idsErrApplicationRunning") + new string(' ', 30));
                Current.Shutdown();
                return;
            }

            // Crash logging is installed only outside a debugger, so under a debugger unhandled
            // exceptions break there unlogged.
            if (!Debugger.IsAttached)
            {
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                DispatcherUnhandledException += Application_DispatcherUnhandledException;
            }

            ReplacePlaceHoldersInResources();

            SimpleLogger.Instance.WriteLine("Started", true);

            NativeMethods.SetDllDirectory("");

            // Holding right Ctrl and right Alt while the app starts stores SpecialMode = true in
            // Application.Properties for other code to read.
            if (Keyboard.IsKeyDown(Key.RightCtrl) &&
                Keyboard.IsKeyDown(Key.RightAlt))
            {
                Properties.Add("SpecialMode", true);
            }

            // Set last, so OnExit's wait releases only after every step above has run; the early
            // return for a second instance never sets it, and OnExit does not wait in that case.
            _startupPassed.Set();
        }

        protected override void OnStartupFailed(FrameworkException ex)
        {
            // Set before the base call and Shutdown so the OnExit that Shutdown triggers skips the
            // wait.
            _startupFailed = true;
            base.OnStartupFailed(ex);
            var dlgNeedFix = new NeedRepairDialog(StringLoader.LoadString("idsAppName"));
            dlgNeedFix.ShowDialog();
            SimpleLogger.Instance.WriteLine("Startup failed", true);
            SimpleLogger.Instance.WriteException(ex);
            Current.Shutdown();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            try
            {
                // stop google analytics                
                GAnalyticsHelper.Instance.StopGATrack();

                // Blocks until OnStartup finishes; skipped for a refused second instance and after
                // a failed startup, where the event is never set.
                if (IsStartupAllowed && !_startupFailed)
                    _startupPassed.WaitOne();

                // SystemEvents is static and keeps the handler reachable, so the subscription made
                // in the constructor is removed here.
                SystemEvents.PowerModeChanged -= OnPowerModeChanged;
            }
            catch (FrameworkException ex)
            {
                Trace.TraceError("It might be a bug in EllemexApplication. Framework exception:" + ex);
            }
            catch (NullReferenceException ex)
            {
                Trace.TraceError("It might be a bug in EllemexApplication. NullReference exception:" + ex);
            }

            // Also reached after either of the two caught exception types; any other exception
            // skips it.
            base.OnExit(e);
        }

        protected override void OnSessionEnding(SessionEndingCancelEventArgs e)
        {
            SimpleLogger.Instance.WriteLine("= OnSessionEnding", true);
            base.OnSessionEnding(e);
        }

        private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            SimpleLogger.Instance.WriteLine("= OnPowerModeChanged", true);
        }

        private void ReplacePlaceHoldersInResources()
        {
            foreach (ResourceDictionary dictionary in Current.Resources.MergedDictionaries)
            {
                // Only merged dictionaries loaded from a source whose URI contains
                // Disc2DeviceStrings are rewritten.
                if (dictionary.Source == null || !dictionary.Source.ToString().Contains("Disc2DeviceStrings")) continue;

                foreach (var key in dictionary.Keys)
                {
                    var value = dictionary[key];
                    // Only string values under string keys are rewritten; keys matching
                    // ^Ellemex.Global keep their text.
                    if (!(key is string) || !(value is string) || Regex.IsMatch((string)key, @"^Ellemex.Global")) continue;

                    string v = ReplacePlaceHolder((string)value);
                    dictionary[key] = v;
                }
            }
        }
        /// <summary>
        /// Turns bracketed tokens into string.Format slots: [COUNT_1] becomes {1} through the first
        /// pattern, and any other bracketed token such as [NAME] becomes {0}; the numbered pattern
        /// must run first, or [COUNT_1] would also become {0}. Lowercase letters do not match, so
        /// such brackets stay.
        /// </summary>
        private string ReplacePlaceHolder(string s)
        {
            Regex regex = new Regex(@"\[[A-Z0-9_\-]+_([0-9])\]");
            Regex regex2 = new Regex(@"\[[A-Z0-9_\-]+\]");
            var result = regex.Replace(s, "{$1}");
            result = regex2.Replace(result, "{0}");
            return result;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            SimpleLogger.Instance.WriteException(e.Exception);
            // Handled stays false, so after logging the exception is not swallowed and goes on to
            // default handling.
            e.Handled = false;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception, and in that case the as cast passes null
            // to WriteException.
            SimpleLogger.Instance.WriteException(e.ExceptionObject as Exception);
        }
    }
}
