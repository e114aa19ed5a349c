/*
 * Starts the WPF application. It picks a language string dictionary and moves it to the end of the
 * merged dictionaries, preloads three GIF images, checks that Media Foundation can be loaded, and
 * allows one instance per user through a named mutex. A second launch passes any file argument to
 * the running instance and exits. The first launch parses command-line switches into static
 * EditingSolution settings. When no debugger is attached, unhandled exceptions offer to save the
 * project before they are logged; GifPreloader keeps its decoded images in static fields for later
 * use.
 */
using Microsoft.VisualBasic.Logging;
using MotionTracker.MTResources;
using SelleVan.Common;
using SelleVan.Editing;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Windows;

namespace MotionTracker
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Base of the mutex name; OnStartup appends the user name and app id, so each user gets a
        /// separate instance lock.
        /// </summary>
        private readonly string _instanceMutex = "EllemexMotionTrackerStandAloneInstanceMutex";

        /// <summary>
        /// Kept in a field for the process lifetime so this instance stays the owner and later
        /// launches see createNew as false.
        /// </summary>
        private System.Threading.Mutex _mutex;

        /// <summary>
        /// Culture name such as "de-DE", built from the registry language code and also passed to
        /// StartGATrack at startup.
        /// </summary>
        public static string CurrentLanguage { get; private set; }

        /// <summary>
        /// Only dictionaries already in MergedDictionaries are searched; none is loaded here. The
        /// lookup tries the culture's three-letter Windows name, then its parent culture's name,
        /// then ENU.
        /// </summary>
        private void LoadStringResource()
        {
            ResourceDictionary oldResource = null;
            // A copy of the merged list, searched by the lookups below.
            var resources = new List<ResourceDictionary>();
            foreach (var dictionary in Application.Current.Resources.MergedDictionaries)
            {
                resources.Add(dictionary);
            }

            try
            {
                // The registry value is used as an LCID; an unknown code makes the constructor
                // throw, the catch logs it, and the English fallback below applies. Example: 1031
                // gives de-DE.
                var nGFXLanguage = new CultureInfo((int)RegistryHelper.GetEllemexLanguageCode());
                CurrentLanguage = nGFXLanguage.Name;

                NVTrace.TraceOutput("Current Language: " + CurrentLanguage);

                // Example: de-DE has the three-letter name "DEU", so this builds
                // ".../StringResources-DEU.xaml".
                var requestedCulture = string.Format("pack://application:,,,/MTResources;component/Strings/StringResources-{0}.xaml",
                    nGFXLanguage.ThreeLetterWindowsLanguageName.ToUpper());
                // The match is on Source.OriginalString, so a dictionary is found only if its
                // Source was set with exactly this pack URI text.
                oldResource = resources.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
                if (oldResource == null)
                {
                    // Parent fallback: de-CH gives "DES", which may have no dictionary, while its
                    // parent culture "de" gives "DEU".
                    requestedCulture = string.Format("pack://application:,,,/MTResources;component/Strings/StringResources-{0}.xaml",
                    nGFXLanguage.Parent.ThreeLetterWindowsLanguageName.ToUpper());
                    oldResource = resources.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
                }
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }

            // Reached when neither lookup matched or the culture lookup threw.
            if (oldResource == null)
            {
                var requestedCulture = "pack://application:,,,/MTResources;component/Strings/StringResources-ENU.xaml";
                oldResource = resources.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
            }

            // Remove followed by Add moves the dictionary to the end; WPF searches merged
            // dictionaries from last to first, so its keys override the same keys in the other
            // dictionaries.
            Application.Current.Resources.MergedDictionaries.Remove(oldResource);
            Application.Current.Resources.MergedDictionaries.Add(oldResource);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Begins a named timing measurement covering startup up to the main window; this
            // method does not stop it.
            TimeCostHelper.Start("Start up to Main Window Show");
            base.OnStartup(e);

            // Runs first so the language dictionary is selected before any dialog below is shown.
            LoadStringResource();

            // ✅ Preload 3 GIF nặng đúng 1 lần
            using (var t1 = new TimeCostHelper("GifPreloader"))
            {
                // Runs before the Media Foundation and instance checks, so even a launch that
                // exits at once does the preload.
                GifPreloader.PreloadAll();
            }

            // 1. Check Media Foundation Installed or not
            if (!CheckMediaFoundation())
            {
                NVTrace.ErrorOutput("CheckMediaFoundation failed");
                // The return is needed because Shutdown does not stop the rest of OnStartup from
                // running.
                Application.Current.Shutdown();
                return;
            }

            // Due to IPC's problem of EllemexMotionTrackerPlugIn, we have to cache 'EditingSolution.TrackerOption' so it can work well
            EditingSolution.TrackerOption = new MotionTrackerOption();

            // 2. CheckInstance
            bool createNew = false;
            // Example: "<base>.<user><appId>"; no separator is placed between the user name and
            // the app id.
            var instanceName = _instanceMutex + "." + Environment.UserName + LicenseHelper.EllemexMotionTrackerAppId;
            // initiallyOwned is true, so the first process creates and owns the mutex; createNew
            // is false when another process under the same name already holds it.
            _mutex = new System.Threading.Mutex(true, instanceName, out createNew);
            if (!createNew)
            {
                // In this second-instance branch only a video or project file and a parent id are
                // collected; -opentracker: is not recognized here.
                var filePath = string.Empty;
                var openVideoArg = "-openvideo:";
                var openParentArg = "-parentId:";
                var parentId = string.Empty;
                foreach (var arg in e.Args)
                {
                    if (arg.StartsWith(openVideoArg))
                    {
                        var path = arg.Substring(openVideoArg.Length);
                        // A path that does not exist is dropped, so nothing is forwarded for it.
                        if (File.Exists(path))
                        {
                            filePath = path;
                        }
                    }
                    else if (arg.StartsWith(openParentArg))
                    {
                        parentId = arg.Substring(openParentArg.Length);
                    }
                    else // Window7 will send the file path directly.
                    {
                        var path = arg;
                        // A bare argument counts only if the file exists and its extension is
                        // .nmt, compared case-insensitively, so "A.NMT" is accepted.
                        if (File.Exists(path) && string.Compare(Path.GetExtension(path), ".nmt", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            filePath = path;
                        }
                    }
                }

                // Try to involve the running process
                NativeMethods.SwitchToAlreadyRunningInstance(!string.IsNullOrEmpty(filePath), filePath, parentId);

                // A forwarded file ends this launch silently; the already-running dialog appears
                // only when no file was found.
                if (string.IsNullOrEmpty(filePath))
                {
                    var warning = new EditingUI.MessageDialog(Strings.GetString("EditingUI.AlreadyRunning"),
                        EditingUI.MessageDialogType.OKType)
                    {
                        Topmost = true
                    };
                    warning.ShowDialog();
                }

                Application.Current.Shutdown();
                return;
            }

            // The bracketed token in the localized text is replaced before the text is passed to
            // the native splash screen.
            var copyRight = Strings.GetString("EditingUI.AllRightsReserved").Replace("[ELLEMEX_AG]", "Ellemex AG");
            copyRight += "www.ellemex.example";
            NativeSplash.TryStart("motion-tracker", copyRight);

            // Init static paramters
            EditingSolution.InitPath = string.Empty;
            // The exit flags start false, and InitPath stays empty unless an argument below sets
            // it.
            EditingSolution.ManualySaveProjectBeforeExit = false;
            EditingSolution.ExportBeforeExit = false;

            GAnalyticsHelper.Instance.StartGATrack(LicenseHelper.EllemexMotionTrackerAppId.ToString(), "Ellemex Motion Tracker", CurrentLanguage);
            GAnalyticsHelper.Instance.TrackEvent("Level 2", "Launch");

            // Collects every argument with a leading space for one trace line; "-openvideo:a.mp4
            // x.nmt" becomes " -openvideo:a.mp4 x.nmt".
            var commandLine = string.Empty;
            // For command line launch
            if (e.Args != null && e.Args.Count() > 0)
            {
                var openVideoArg = "-openvideo:";
                var opentrackerArg = "-opentracker:";
                var openParentArg = "-parentId:";
                foreach (var arg in e.Args)
                {
                    commandLine += " " + arg;
                    // The prefix tests are case-sensitive, so "-OpenVideo:a.mp4" falls through to
                    // the bare-file branch.
                    if (arg.StartsWith(openVideoArg))
                    {
                        var path = arg.Substring(openVideoArg.Length);
                        if (File.Exists(path))
                        {
                            EditingSolution.MTVideoPath = path;
                        }
                        else
                        {
                            NVTrace.ErrorOutput("Command line video file is not exist: {0}", path);
                        }
                    }
                    else if (arg.StartsWith(opentrackerArg))
                    {
                        // Both this switch and a bare .nmt argument assign InitPath, so the later
                        // argument wins.
                        var path = arg.Substring(opentrackerArg.Length);
                        if (File.Exists(path))
                        {
                            EditingSolution.InitPath = path;
                        }
                        else
                        {
                            NVTrace.ErrorOutput("Command line project file is not exist: {0}", path);
                        }
                    }
                    else if (arg.StartsWith(openParentArg))
                    {
                        var id = arg.Substring(openParentArg.Length);
                        try
                        {
                            // int.Parse throws on text such as "abc" or on values outside the
                            // Int32 range; the catch logs it and leaves ParentProcessId unchanged.
                            EditingSolution.ParentProcessId = int.Parse(id);
                        }
                        catch (Exception ex)
                        {
                            NVTrace.ErrorOutput("Invalid process id: {0}", id);
                        }
                    }
                    else
                    {
                        var filePath = arg;
                        if (File.Exists(filePath) && string.Compare(Path.GetExtension(filePath), ".nmt", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            EditingSolution.InitPath = filePath;
                        }
                    }
                }

                NVTrace.TraceOutput("Ellemex MotionTrack has started with command line arguments: '{0}'", commandLine);
            }

            // The handlers are attached only without a debugger, so exceptions reach the debugger
            // directly instead of showing the save prompt.
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

                DispatcherUnhandledException += Application_DispatcherUnhandledException;
            }
        }

        /// <summary>
        /// Marks the configuration as a normal exit, saves it and releases the engine. Only
        /// IOException is caught, and base.OnExit runs in every case.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            try
            {
                AppSolution.Configuration.Projects.IsExitNormally = true;
                AppSolution.Configuration.Save();
                NVTrace.TraceOutput("Exit normally");

                EngineTimeline.ReleaseVOSEngine();
            }
            catch (IOException ex)
            {
            }
            finally
            {
                base.OnExit(e);
            }
        }

        /// <summary>
        /// HandleProcessCorruptedStateExceptions lets this handler receive corrupted-state
        /// exceptions, such as access violations, on the .NET Framework.
        /// </summary>
        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // The save prompt runs before logging, so the trace entries are written only after the
            // user answers.
            SaveProjectForException();
            
            NVTrace.ErrorOutput("Unhandled Exception");
            NVTrace.ExceptionOutput(e.Exception);

            // With editing debug enabled the exception is left unhandled, so default WPF handling
            // ends the app; otherwise setting Handled to true keeps the dispatcher running.
            if (AppSolution.Configuration.Debug.IsEditingDebugEnable)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // AppDomain.UnhandledException cannot stop the process from ending; this handler only
            // gives a chance to save and log.
            SaveProjectForException();

            NVTrace.ErrorOutput("Unhandled Exception");
            NVTrace.ErrorOutput(e.ToString());
        }

        /// <summary>
        /// Only an explicit Yes (true) saves the project; No or a closed dialog (false or null)
        /// skips saving. Any failure is logged and swallowed so the exception handlers calling this
        /// method do not throw again.
        /// </summary>
        private void SaveProjectForException()
        {
            try
            {
                var yesNoDialog = new EditingUI.MessageDialog(Strings.GetString("EditingUI.ExceptionMsg").Replace("\\r\\n", "\r\n"), EditingUI.MessageDialogType.YesNoType);
                var result = yesNoDialog.ShowDialog();
                if (result != null && result.Value)
                {
                    EditingUI.ProjectManager.Instance.SaveProject(true);
                }
            }
            catch (Exception e)
            {
                NVTrace.ExceptionOutput(e);
            }
        }

        private bool IsMediaFoundationInstalled()
        {
            return MfDllExists();
        }

        private bool MfDllExists()
        {
            using (var trace = new TimeCostHelper("MfDllExists check"))
            {
                // Starts at zero so that finally frees only a handle that was actually loaded.
                var hand = IntPtr.Zero;
                try
                {
                    // LoadLibrary returns zero on failure instead of throwing; the catch handles
                    // the P/Invoke binding itself failing.
                    hand = NativeMethods.LoadLibrary("mfplat.dll");
                    return hand != IntPtr.Zero;
                }
                catch (DllNotFoundException ex)
                {
                    return false;
                }
                finally
                {
                    if (hand != IntPtr.Zero)
                    {
                        // The library is freed right away, because only whether it loads matters.
                        NativeMethods.FreeLibrary(hand);
                    }
                }
            }
        }

        /// <summary>
        /// On failure this shows a topmost warning dialog and returns false, and OnStartup then
        /// shuts the application down.
        /// </summary>
        private bool CheckMediaFoundation()
        {
            var isMFInstalled = IsMediaFoundationInstalled();
            if (!isMFInstalled)
            {
                // Show the message when media foundation is not installed
                var warning = new EditingUI.WarningDialog(EditingUI.WarningType.WindowsNWarning, MFEditing.MFEditingErrorCode.ERR_FILE_TYPE)
                {
                    Topmost = true
                };
                warning.ShowDialog();
            }
            return isMFInstalled;
        }
    }

    /// <summary>
    /// The static fields stay null until PreloadAll runs, which OnStartup calls once at startup.
    /// </summary>
    public static class GifPreloader
    {
        public static System.Windows.Media.Imaging.BitmapImage SegmentGif;
        public static System.Windows.Media.Imaging.BitmapImage FaceGif;
        public static System.Windows.Media.Imaging.BitmapImage ZoneGif;

        /// <summary>
        /// Decoded first frames are kept separately from the animated images so they can be shown
        /// without decoding the GIF again.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapSource SegmentFirstFrame;
        public static System.Windows.Media.Imaging.BitmapSource FaceFirstFrame;
        public static System.Windows.Media.Imaging.BitmapSource ZoneFirstFrame;

        public static void PreloadAll()
        {
            SegmentGif = LoadGif("Segment.gif");
            FaceGif = LoadGif("Face.gif");
            ZoneGif = LoadGif("Zone.gif");

            // ✅ Pre-decode frame đầu & Freeze -> loại bỏ lag khi Show()
            SegmentFirstFrame = GetFirstFrame(SegmentGif);
            FaceFirstFrame = GetFirstFrame(FaceGif);
            ZoneFirstFrame = GetFirstFrame(ZoneGif);
        }

        /// <summary>
        /// The resource stream is disposed by the using block, so its bytes are copied into a
        /// MemoryStream that stays on the image as StreamSource; GetFirstFrame reads that copy
        /// again later.
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage LoadGif(string name)
        {
            using (var resStream = System.Windows.Application.GetResourceStream(
                new Uri("pack://application:,,,/MTResources;component/Images/" + name)).Stream)
            {
                var ms = new System.IO.MemoryStream();
                resStream.CopyTo(ms);

                var bmp = new System.Windows.Media.Imaging.BitmapImage();
                bmp.BeginInit();
                bmp.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad; // load ngay
                bmp.StreamSource = ms;                                                  // giữ stream cho GIF
                bmp.EndInit();
                // A frozen image is immutable and can be used from threads other than the one that
                // created it.
                bmp.Freeze(); // ✅ quan trọng: freeze để dùng thoải mái ở UI thread

                return bmp;
            }
        }

        private static System.Windows.Media.Imaging.BitmapSource GetFirstFrame(System.Windows.Media.Imaging.BitmapImage gif)
        {
            // The decoder reads from the current position, so the shared stream is rewound to the
            // start first.
            gif.StreamSource.Position = 0;

            // OnLoad decodes at once instead of on first display; PreservePixelFormat keeps the
            // GIF's own pixel format.
            var decoder = new System.Windows.Media.Imaging.GifBitmapDecoder(
                gif.StreamSource,
                System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat,
                System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);

            return decoder.Frames[0];
        }
    }
}
