/*
 * Runs the main shell window: it keeps one instance of each page in a dictionary and swaps them
 * into two borders, it draws its own frame, and it answers native window messages sent by other
 * parts of the program and by other processes. OnSourceInitialized hooks WindowProc before the
 * window is loaded. WindowProc handles the custom messages and then passes every message on to the
 * header bar, the toolbar, the export page view model and AMCMethods. Window_Loaded runs the
 * startup steps and starts a named-pipe server thread that takes requests from a second launch.
 * The Ellemex365 check event then restores a project or loads dropped files, which can chain
 * through theme, export and close events. OnClosing asks the AMC layer for permission, and only
 * when both checks pass does it save the window placement.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml;
using System.Xml.XPath;
using Ellemex.License;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.EditingUI;
using SelleVan.NVResources;
using SelleVan.NVResources.TagStrings;
using Ellemex.Framework.Wpf.UI;
using SolutionExplorerCLI;
using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MessageBox = SelleVan.EditingUI.MessageBox;
using MessageBoxButtons = SelleVan.EditingUI.MessageBoxButtons;
using MessageBoxImage = System.Windows.MessageBoxImage;

using SearchOption = System.IO.SearchOption;
using Ellemex.Framework.UXLibrary.Helper.Bbcode;
using Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags;

namespace SelleVan
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged, AssetsManager.ICallbackDialog
    {
        #region Properties


        /// <summary>
        /// Dependency property behind the caption text. WindowProc sets it from the WM_UPDATETITLE
        /// string. Because it is a dependency property, a change goes through the OnPropertyChanged
        /// override below, which also asks the command system to requery.
        /// </summary>
        public static readonly DependencyProperty ProjectTitleProperty =
           DependencyProperty.Register("ProjectTitle", typeof(string),
           typeof(MainWindow), new UIPropertyMetadata());

        public string ProjectTitle
        {
            get { return (string)GetValue(ProjectTitleProperty); }
            set { SetValue(ProjectTitleProperty, value); }
        }


        /// <summary>
        /// True only when the license limitation value is exactly 1. Any other value, including 0,
        /// means not allowed.
        /// </summary>
        public bool CheckEllemexIAMAllowedLicenseLimitation
        {
            get
            {
                return (LicenseHelper.GetLimitation(LicenseLimitationId.EllemexAssitantAllowed, false, false) == 1);
            }
        }

        /// <summary>
        /// Same license test as above, but it is also true when the solution-explorer instance
        /// reports the app as installed. Either source alone is enough.
        /// </summary>
        public bool CheckEllemexIAMAllowedLicenseLimitationAndCoverDesInstall
        {
            get
            {
                return (LicenseHelper.GetLimitation(LicenseLimitationId.EllemexAssitantAllowed, false, false) == 1)
                    ||(SEFactory.CreateSolutionExplorerInstance(409).IsInstalledApp(128));
            }
        }

        /// <summary>
        /// Live guide support needs both the license limitation and an installed guide application.
        /// HelpCommand uses it to choose between the guide and the About box.
        /// </summary>
        public bool IsSupportLiveGuide
        {
            get
            {
                return CheckEllemexIAMAllowedLicenseLimitation && EllemexSolution.Instance.IsApplicationInstalled(EllemexApplicationId.LiveGuideApp);
            }
        }

        /// <summary>
        /// Registered with EllemexGuideHelper in Window_Loaded. Clearing m_isChangeByUser first
        /// makes the IsLiveGuideChecked setter take its deactivate branch instead of the toggle
        /// branch. The work is queued at SystemIdle, so it runs after all pending UI work and on
        /// the UI thread.
        /// </summary>
        public void InternalLiveGuideUiCallback()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() =>
            {
                m_isChangeByUser = false;
                IsLiveGuideChecked = false;
            }));

        }

        private bool m_isLiveGuideChecked;
        /// <summary>
        /// Starts as true and is put back to true at the end of every IsLiveGuideChecked set, so a
        /// false value lasts for exactly one assignment.
        /// </summary>
        private bool m_isChangeByUser = true;

        /// <summary>
        /// Each change of value acts on the guide. For a user change, the branch depends on whether
        /// the guide is running, not on the new value. A running guide is deactivated, and a
        /// stopped one is started. For a change from the callback, the guide is always deactivated.
        /// When the value does not change, nothing runs and no notification is raised.
        /// </summary>
        public bool IsLiveGuideChecked
        {
            get { return m_isLiveGuideChecked; }
            set
            {
                if (m_isLiveGuideChecked != value)
                {
                    m_isLiveGuideChecked = value;

                    if (m_isChangeByUser)
                    {
                        if (!EllemexGuideHelper.Instance.GetLiveGuideStatus())
                        {
                            StartLiveGuide();
                        }
                        else
                        {
                            EllemexGuideHelper.Instance.InactiveEllemexGuide();
                        }
                    }
                    else
                    {
                        EllemexGuideHelper.Instance.InactiveEllemexGuide();
                    }
                    ReportPropertyChanged("IsLiveGuideChecked");
                }
                // Runs even when the value did not change, so a callback assignment of an
                // unchanged value still resets the flag for the next assignment.
                m_isChangeByUser = true;
            }
        }

        /// <summary>
        /// Read straight from configuration in the constructor, so the setter's save and theme
        /// change do not run at startup.
        /// </summary>
        private bool _isDarkMode;

        public bool IsDarkMode
        {
            get { return _isDarkMode; }
            set
            {
                // The value is saved to configuration before the theme is changed, so a restart
                // keeps the choice even if Application.Current is not an App.
                if (_isDarkMode != value)
                {
                    _isDarkMode = value;
                    EditingSolution.Configuration.Editing.IsDarkMode = _isDarkMode;
                    EditingSolution.Configuration.Save();

                    App app = Application.Current as App;
                    if (app != null)
                    {
                        app.ChangeTheme(_isDarkMode);
                    }
                    ReportPropertyChanged("IsDarkMode");
                }
            }
        }

        /// <summary>
        /// Does nothing when no guide path is known. Otherwise it launches the guide process with
        /// the LiveGuide mode argument, then registers this window's handle, the UI language and
        /// this assembly's file version with the helper, and records an analytics event.
        /// </summary>
        private void StartLiveGuide()
        {
            string ellemexGuidePath = EllemexSolution.Instance.GetEllemexApplicationPath(EllemexApplicationId.LiveGuideApp);
            if (!string.IsNullOrEmpty(ellemexGuidePath))
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(ellemexGuidePath);
                startInfo.Arguments = " -m LiveGuide";
                startInfo.WindowStyle = ProcessWindowStyle.Normal;
                Process.Start(startInfo);

                // The window handle goes through int to uint because EnableEllemexGuide takes a
                // 32-bit value.
                var handle = (uint)(int)this.GetHandle();
                var language = EllemexSolution.GetCurrentLanguageName();

                FileVersionInfo version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                string strVersion = version.FileVersion.ToString();
                EllemexGuideHelper.Instance.EnableEllemexGuide(App.ApplicationName, strVersion, language, handle);

                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Enable LiveGuide", "EllemexKnowHow", "Editing screen");
            }
        }

        /// <summary>
        /// Turns the guide on once per new application version. For example, appVersion "5.2"
        /// against a stored "5.1" checks the box, which starts the guide, and then stores "5.2", so
        /// the next launch with "5.2" skips this. It is skipped when the box is already checked or
        /// appVersion is null or empty. The comparison ignores case.
        /// </summary>
        public void CheckIfEnableLiveGuide(string appVersion)
        {
            if (IsLiveGuideChecked)
                return;

            string lastGuideAppVersion = RegistryHelper.GetLastLiveGuideAppVersion();
            if (!string.IsNullOrEmpty(appVersion) && !appVersion.Equals(lastGuideAppVersion, StringComparison.CurrentCultureIgnoreCase))
            {
                IsLiveGuideChecked = true;
                RegistryHelper.SetLastLiveGuideAppVersion(appVersion);
            }
        }

        /// <summary>
        /// One-shot request flag in the registry. It is cleared before the guide is enabled, so
        /// each request acts only once. WindowProc calls this on every message, so a flag set by
        /// another process is picked up on the next message.
        /// </summary>
        public void CheckIfEnableLiveGuideFromCMD()
        {
            if (RegistryHelper.GetIsEnableLiveGuide())
            {
                RegistryHelper.SetIsEnableLiveGuide(false);
                IsLiveGuideChecked = true;

            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Besides raising PropertyChanged, this makes WPF reevaluate CanExecute on all commands,
        /// so buttons bound to these properties refresh right away.
        /// </summary>
        public void ReportPropertyChanged(String propertyName)
        {
            InternalReportPropertyChanged(propertyName);
            CommandManager.InvalidateRequerySuggested();
        }
        private void InternalReportPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Covers dependency property changes such as ProjectTitle, which do not go through
        /// ReportPropertyChanged.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion
        /// <summary>
        /// Sizes in physical pixels. OnNcHitTest uses them for the resize zones, and
        /// Window_SizeChanged uses CORNER_SIZE for the square bottom-right block of the window
        /// region.
        /// </summary>
        const int BORDER_SIZE = 5;
        const int CORNER_SIZE = 10;
        /// <summary>
        /// The order in which CorrectPositionForAutoHideSystemTaskbar asks for an auto-hide bar:
        /// left, top, right, bottom. The first edge that has one wins.
        /// </summary>
        static readonly uint[] Edges = new uint[] { 0, 1, 2, 3 };

        /// <summary>
        /// Custom message ids that WindowProc switches on. Senders must use the same numbers, so
        /// changing any value breaks that message.
        /// </summary>
        private const Int32 WM_SWITCHPAGE = 0x0c34;
        private const Int32 WM_UPDATETITLE = 0xc35;
        private const Int32 WM_APPEXIT = 0xc36;
        private const Int32 WM_RESETSTARTMENU = 0xC37;
        private const Int32 WM_NEROAPIINITED = 0xc38;
        private const Int32 WM_HIDE_IN_TRAY = 0xc3d;
        private const Int32 WM_RESTORE_FROM_TRAY = 0xc3e;
        private const Int32 WM_RECENT_PROJECT = 0xC3F;
        private const Int32 WM_NEWAUTOSAVEPROJECT = 0xC40;
        private const Int32 WM_PRE_SHUTDOWN_PC = 0xc41;
        private const Int32 WM_SYNCTOTITLE = 0xc42;
        private const Int32 WM_OPEN_MEDIAFILE_EXTERNALLY = 0xc43;
        private const Int32 WM_MAKEMOVIE_EXTERNALLY = 3140;				//0xc44;
        private const Int32 WM_THEMEID_EXTERNALLY = 3141;				//0xc45;
        private const Int32 WM_MAKEMOVIE_DVDPAL_EXTERNALLY = 3142;		//0xc46;
        private const Int32 WM_MAKEMOVIE_DVDNTSC_EXTERNALLY = 3143;		//0xc47;
        private const Int32 WM_MAKEMOVIE_BDPAL_EXTERNALLY = 3144;		//0xc48;
        private const Int32 WM_MAKEMOVIE_BDNTSC_EXTERNALLY = 3145;		//0xc49;
        private const Int32 WM_MAKEVETICALMOVIE_EXTERNALLY = 3146;
        private const Int32 WM_VIDEO_FROM_MOTIONTRACKER = 0xc52;
        /// <summary>
        /// Static so that other code can read them without holding the window. The constructor
        /// resets both, and WM_THEMEID_EXTERNALLY fills ExternalThemeId.
        /// </summary>
        public static string ExternalThemeId { get; set; }
        public static bool ShouldShowDiscFormatDlg { get; set; }

        // WM_DEVICECHANGE event types
        private const uint DBT_DEVICEARRIVAL = 0x8000;
        /// <summary>
        /// Used only in the WM_DEVICECHANGE case of WindowProc, to refresh start-page menus when a
        /// device arrives or is removed.
        /// </summary>
        private const uint DBT_DEVICEREMOVECOMPLETE = 0x8004;

        /// <summary>
        /// Set in OnSourceInitialized, where WindowProc is added as its hook.
        /// </summary>
        HwndSource messageSource = null;
        /// <summary>
        /// Exists only while desktop composition is on. Window_Loaded and OnDwmCompositionChanged
        /// create and close it, and its visibility and z-order follow the main window.
        /// </summary>
        ShadowWindow shadowWindow;

        /// <summary>
        /// Filled once by CreatePages. Pages are never recreated, so switching pages keeps each
        /// page's state.
        /// </summary>
        Dictionary<PageId, UIElement> pages = new Dictionary<PageId, UIElement>(10);

        /// <summary>
        /// Interval values passed to it are in milliseconds, taken from the minute setting. For
        /// example, 5 minutes gives 1000 * 60 * 5 = 300000.
        /// </summary>
        private ProjectAutoSaver _projectAutoSaver = new ProjectAutoSaver();
        /// <summary>
        /// Captured in Window_Loaded so the pipe server thread can bring the window to the
        /// foreground without touching WPF objects.
        /// </summary>
        private IntPtr _handle = IntPtr.Zero;

        /// <summary>
        /// Static, and raised once from Window_Loaded at SystemIdle priority.
        /// </summary>
        public static event EventHandler LoadingCompleted;

        // Second instance message process variable:  sourcePath and desPath
        public struct COPYDATASTRUCT
        {
            /// <summary>
            /// Fields are in the Win32 COPYDATASTRUCT order: a pointer-sized tag, a 32-bit byte
            /// count and a data pointer.
            /// </summary>
            public IntPtr dwData;
            public Int32 cbData;
            public IntPtr lpData;
        }
        public const Int32 WM_COPYDATA = 0x004A;
        /// <summary>
        /// Filled by ServerThread when a pipe message carries both -source and -result markers.
        /// </summary>
        string sourcePath, desPath;

        /// <summary>
        /// lastPage holds the page that was current before the latest switch. currentPage is None
        /// until the first SwitchPage. startupPage records the first page asked for by
        /// WM_SWITCHPAGE, so Window_Loaded does not force the start page.
        /// </summary>
        PageId lastPage;
        PageId currentPage;
        PageId startupPage;
        /// <summary>
        /// Static pipe server and its thread, shared across restarts. StartNVPipe replaces both
        /// each time the server thread finishes a message.
        /// </summary>
        private static NamedPipeServerStream pipeServer = null;
        private static Thread serverPipe;
        /// <summary>
        /// Written by the server thread around WaitForConnection and read on the UI thread to
        /// decide whether an idle thread can be aborted. restartPipe is cleared only by
        /// AbortServer, to stop the recreate loop.
        /// </summary>
        bool pipeConnected = false;
        private bool restartPipe = true;

        public MainWindow()
        {
            // The window is its own binding source, which is why it implements
            // INotifyPropertyChanged.
            DataContext = this;

            ExternalThemeId = "";
            ShouldShowDiscFormatDlg = false;
            _isDarkMode = EditingSolution.Configuration.Editing.IsDarkMode;
            InitializeComponent();

            // When the App reports failure, the constructor stops after InitializeComponent. No
            // handlers, pages or subscriptions are set up, and OnClosing also checks IsFailed
            // before calling into AMC.
            if ((Application.Current as App).IsFailed)
            {
                return;
            }

            // Placement must be restored before the window is shown, because it sets Left, Top,
            // Width, Height and WindowStartupLocation.
            RestoreWindowPlacement();

            this.Loaded += new RoutedEventHandler(Window_Loaded);
            this.Unloaded += new RoutedEventHandler(Window_Unloaded);
            this.SizeChanged += new SizeChangedEventHandler(Window_SizeChanged);
            CreatePages();

            AppSolution.GetEvent<Ellemex365CheckFinishedEvent>().Subscribe(OnEllemex365CheckFinished);
            EditingSolution.GetEvent<StartChangeSkinEvent>().Subscribe(HandleSkinChanged);
        }

        /// <summary>
        /// Builds every page up front. GetPage indexes this dictionary directly, so a PageId used
        /// elsewhere but not added here throws KeyNotFoundException, while SwitchPage silently
        /// ignores it.
        /// </summary>
        void CreatePages()
        {
            pages.Add(PageId.StartPage, new PageStart());
            pages.Add(PageId.ContentPage, new PageContent());
            pages.Add(PageId.EditingPage, new PageEditing());
            pages.Add(PageId.ExportPage, new PageExport());
            pages.Add(PageId.MenuAuthoringPage, new PageMenuAuthoring());
            pages.Add(PageId.PreviewPage, new PagePreview());
            pages.Add(PageId.RecordSetupPage, new PageRecordSetup());
            pages.Add(PageId.RecordPage, new PageRecord());
            pages.Add(PageId.CaptureToHDPage, new PageCaptureToHD());
            pages.Add(PageId.CaptureToMediaPage, new PageCaptureToMedia());
            pages.Add(PageId.AVChaptersPage, new PageAVChapters());
            pages.Add(PageId.PVRChaptersPage, new PagePVRChapters());
        }

        /// <summary>
        /// Called from OnClosed. For each page, it disposes the ControlHost that FindChildByType
        /// returns, if there is one. The pages themselves stay in the dictionary.
        /// </summary>
        void ClearPages()
        {
            foreach (var item in pages)
            {
                ControlHost controlHost = (item.Value as FrameworkElement).FindChildByType(typeof(ControlHost)) as ControlHost;
                if (controlHost != null)
                {
                    controlHost.Dispose();
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Registers this window as the ICallbackDialog, so the asset manager calls CheckResult
            // when it meets an unsupported audio file.
            MediaAssetManager.Instant.SetCallbackDialog(this);
            AMCMethods.CommandHandler(AMCCommandId.GetPageManager);

            // startupPage is still None only when no WM_SWITCHPAGE has been processed yet. In that
            // case the start page is shown by default.
            if (startupPage == PageId.None)
            {
                SwitchPage(PageId.StartPage);
            }

            // Reads the hardware decoding and export options on a separate thread, so the UI
            // thread does not wait for them. Nothing here waits for the thread to finish.
            Thread getHWDecoding = new Thread(() =>
            {
                AMCMethods.GetPartHWDecodingOption();
                AMCMethods.GetExportHWAOption();
            });


            getHWDecoding.Start();



            // Must run after the native handle exists, so it is done here and not in the
            // constructor. SetWindowStyleAndRendering returns without doing anything when there is
            // no HwndSource yet.
            SetWindowStyleAndRendering();
            SingletonObject<RecentProjectsManager>.Instance.Load();

            EllemexGuideHelper.Instance.SetUICallback(InternalLiveGuideUiCallback);
            _handle = new WindowInteropHelper(this).Handle;

            // Starts the second-instance pipe server only after _handle is set, because the server
            // thread uses it.
            StartNVPipe();

            // Before Vista a plain border and a 1-pixel side margin are shown. On later systems a
            // shadow window is created only when composition is on, and OnDwmCompositionChanged
            // keeps it in step afterwards.
            if (!App.IsOSVistaOrHigher)
            {
                applicationBorder.Visibility = Visibility.Visible;
                mainContent.Margin = new Thickness(1, 0, 1, 0);
            }
            else if (DwmHelper.IsCompositionEnabled)
            {
                shadowWindow = new ShadowWindow();
                shadowWindow.Show(this);
            }

            // LoadingCompleted is raised after everything queued at higher priority has run, and
            // only if the window is still loaded at that moment.
            this.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() =>
            {
                if (!this.IsLoaded)
                    return;
                if (LoadingCompleted != null)
                    LoadingCompleted(this, e);
            }));



            LicenseHelper.InitAdvSession();
            SingletonObject<PowerManager>.Instance.CheckACPowerStatus();

            // Autosave starts only when it is enabled. NotifyConfigurationChanged restarts or
            // stops it later when settings change.
            if (AppSolution.Configuration.Projects.IsAutoSaveEnable)
            {
                _projectAutoSaver.Start(1000 * 60 * AppSolution.Configuration.Projects.AutoSaveInterval);
            }

            mHelpCommand = new HelpCommandBinding.DelegateHelpCommand(HelpCommand);
            HelpCommandBinding.SetDelegateHelpCommand(mHelpCommand);

            // Switching Topmost on and straight off brings the window above other windows, and
            // Activate gives it focus.
            Topmost = true;
            Activate();
            Topmost = false;

            CheckIfEnableLiveGuide(EllemexSolution.Instance.NVVersion);
            CheckIfEnableLiveGuideFromCMD();

            TagHandlers.RegisterDefaultHandler(new ColorHandlerFactory());
        }

        /// <summary>
        /// First link of the chain for files dropped at startup. Each handler subscribes to the
        /// next event just before it triggers the action that raises that event: DropFilesFinished
        /// shows the movie wizard, ApplyThemeFinished clicks Export, GotoExportPageFinished clicks
        /// StartExport, and ExportFinished closes the window. Each step acts only if the expected
        /// page is current.
        /// </summary>
        private void OnFilesDroped(EventArgs args)
        {
            if (currentPage == PageId.EditingPage)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    if (pages[currentPage] as IToolBarHelper != null)
                    {
                        AppSolution.GetEvent<ApplyThemeFinishedEvent>().Subscribe(OnApplyThemeFinished);
                        MovieWizardHelper.DiaplayMovieWizard(true);
                    }
                }));
            }
        }

        /// <summary>
        /// Second link: after the theme is applied on the editing page, it subscribes to
        /// GotoExportPageFinished and presses the toolbar Export button.
        /// </summary>
        private void OnApplyThemeFinished(EventArgs args)
        {
            if (currentPage == PageId.EditingPage)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    IToolBarHelper tooBar = pages[currentPage] as IToolBarHelper;
                    if (tooBar != null)
                    {
                        AppSolution.GetEvent<GotoExportPageFinishedEvent>().Subscribe(OnGotoExportFinished);
                        tooBar.DoButtonClick(ToolBarButtonId.Export);
                    }
                }));
            }
        }

        /// <summary>
        /// Third link: on the export page, it subscribes to ExportFinished and presses StartExport.
        /// It is queued at Input priority.
        /// </summary>
        private void OnGotoExportFinished(EventArgs args)
        {
            if (currentPage == PageId.ExportPage)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
                {
                    IToolBarHelper tooBar = pages[currentPage] as IToolBarHelper;
                    if (tooBar != null)
                    {
                        AppSolution.GetEvent<ExportFinishedEvent>().Subscribe(OnExportFinished);
                        tooBar.DoButtonClick(ToolBarButtonId.StartExport);
                    }
                }));
            }
        }

        /// <summary>
        /// Decides which project to open at startup. The work is queued at Render priority on the
        /// application dispatcher, so it runs on the UI thread even though the event may arrive
        /// from elsewhere.
        /// </summary>
        private void OnEllemex365CheckFinished(EventArgs args)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    string projectPathInCmd = string.Empty;
                    // The settings are copied before they are reset, because the decision below
                    // needs the old values.
                    bool isNormalExit = AppSolution.Configuration.Projects.IsExitNormally;
                    string autoLoadedProject = AppSolution.Configuration.Projects.AutoLoadProject;
                    string docPathName = AppSolution.Configuration.Projects.DocPathNameForAutoSave;
                    string lastAutoSavedProject = AppSolution.Configuration.Projects.LastAutoSavedProject;

                    // IsExitNormally is saved as false at every start, and only WM_PRE_SHUTDOWN_PC
                    // sets it back to true. So a session that ends without that message is treated
                    // as abnormal on the next start, and its auto-load project is cleared here.
                    AppSolution.Configuration.Projects.LastAutoSavedProject = string.Empty;
                    AppSolution.Configuration.Projects.IsExitNormally = false;
                    if (!isNormalExit)
                    {
                        AppSolution.Configuration.Projects.AutoLoadProject = string.Empty;
                    }
                    AppSolution.Configuration.Save();

                    // Trace after an abnormal exit: with an autosave present, Yes restores the
                    // autosave, and No falls back to the old auto-load project if auto-load is
                    // enabled. Without an autosave the path stays empty, even when auto-load is
                    // on. After a normal exit only the auto-load setting matters.
                    if (!isNormalExit)
                    {
                        if (!string.IsNullOrEmpty(lastAutoSavedProject))
                        {
                            var resutlDialog = MessageBox.Show(
                                new StackPanel
                                {
                                    Children = { new TextBlock { Text = Strings.StartPageAskLoadLastSavedProject, TextWrapping = TextWrapping.Wrap } }
                                },
                                Strings.EditingUIDialogSelleVan,
                                MessageBoxButtons.YesNo,
                                MessageBoxImage.Warning
                                );

                            if (resutlDialog == System.Windows.MessageBoxResult.Yes)
                            {
                                // The autosave path and the document path are sent as one string
                                // joined by CRLF.
                                string lineBreak = "\r\n";
                                projectPathInCmd = lastAutoSavedProject + lineBreak + docPathName;
                            }
                            else if (AppSolution.Configuration.Projects.IsAutoLoadEnable)
                            {
                                projectPathInCmd = autoLoadedProject;
                            }
                        }
                    }
                    else if (AppSolution.Configuration.Projects.IsAutoLoadEnable)
                    {
                        projectPathInCmd = autoLoadedProject;
                    }

                    // below code open and added the files

                    Cursor = Cursors.Wait;

                    // These flags are set before the script command so the timeline setup it
                    // triggers sees a project load.
                    TimelineSetting.IsFirstTimelineSetting = true;
                    TimelineSetting.IsProject = true;
                    IntPtr windowHandle = (new WindowInteropHelper(this)).Handle;
                    // The path string is copied to unmanaged memory as UTF-16 because the handler
                    // takes an IntPtr. An empty path is still passed.
                    AMCMethods.CommandHandler(AMCCommandId.ExecEllemexScript, windowHandle, Marshal.StringToHGlobalUni(projectPathInCmd));
                    if (AppSolution.videoType == Common.VideoType.portrait)
                    {
                        TimelineSettingHelper.IsFromEditPortraitVideoButton = true;
                    }
                    // Startup file list from App. Subscribing to DropFilesFinished here starts the
                    // automatic wizard, export and close chain.
                    if (!string.IsNullOrEmpty(App.Current.filelist))
                    {
                        AppSolution.GetEvent<DropFilesFinishedEvent>().Subscribe(OnFilesDroped);
                        // The list may use the literal four characters \r\n or a real CRLF as its
                        // separator. For example, the text a.jpg\r\nb.jpg gives { "a.jpg", "b.jpg"
                        // }, and empty parts are dropped.
                        string separator = "\\r\\n";
                        string[] separate = new string[] { separator, "\r\n" };
                        string[] arrFile = App.Current.filelist.Split(separate, StringSplitOptions.RemoveEmptyEntries);
                        EditingViewSolution.Manager.SetPreAddedFiles(arrFile, App.Current.themeId);
                        AppSolution.Configuration.Timeline.LastProjectMode = ProjectMode.DragDrop;
                        AMCMethods.CommandHandler(AMCCommandId.AddMediaFileInDrag, IntPtr.Zero, IntPtr.Zero);
                    }
                    Cursor = Cursors.Arrow;
                }));
        }

        /// <summary>
        /// Saves and applies the theme from the event without going through IsDarkMode, so
        /// _isDarkMode and its PropertyChanged notification are left as they are.
        /// </summary>
        private void HandleSkinChanged(StartChangeSkinEventArgs args)
        {
            bool isDarkMode = args.IsDarkMode;

            EditingSolution.Configuration.Editing.IsDarkMode = isDarkMode;
            EditingSolution.Configuration.Save();

            App app = Application.Current as App;
            if (app != null)
            {
                app.ChangeTheme(isDarkMode);
            }
        }

        /// <summary>
        /// Last link of the chain: the close is queued at Background priority and happens only if
        /// the editing page is current when the event arrives.
        /// </summary>
        private void OnExportFinished(EventArgs args)
        {
            if (currentPage == PageId.EditingPage)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    Close();
                }));
            }
        }

        private HelpCommandBinding.DelegateHelpCommand mHelpCommand;

        /// <summary>
        /// F1 and help handler set in Window_Loaded. When the guide is supported, the first call
        /// checks the box, which starts the guide through the setter when it is not running, and
        /// later calls launch it directly. Otherwise the About box is shown.
        /// </summary>
        public void HelpCommand()
        {
            if (IsSupportLiveGuide)
            {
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
            AboutBox dlg = new AboutBox();
            if (dlg != null)
            {
                Application mainApp = Application.Current;
                if (mainApp != null)
                {
                    // The dialog is owned by the application's main window so that it can center
                    // on it.
                    dlg.Owner = mainApp.MainWindow;
                }
                dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Undoes what Window_Loaded set up for help and stops the autosave timer.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            HelpCommandBinding.SetDelegateHelpCommand(null);
            mHelpCommand = null;
            _projectAutoSaver.Stop();
        }

        /// <summary>
        /// Applies changed project settings. When autosave is turned off, the interval is still
        /// updated after Stop.
        /// </summary>
        public void NotifyConfigurationChanged()
        {
            FrameworkElement startPage = GetPage(PageId.StartPage) as FrameworkElement;
            if (startPage != null)
            {
                ((PageStartViewModel)startPage.DataContext).IsRecentProjectsVisible = AppSolution.Configuration.Projects.IsRecentProjectsVisible;
            }

            if (AppSolution.Configuration.Projects.IsAutoSaveEnable)
            {
                _projectAutoSaver.Start(1000 * 60 * AppSolution.Configuration.Projects.AutoSaveInterval);
            }
            else
            {
                _projectAutoSaver.Stop();
            }
            // Interval in milliseconds, taken from the minute setting.
            _projectAutoSaver.UpdateInterval(1000 * 60 * AppSolution.Configuration.Projects.AutoSaveInterval);
        }

        /// <summary>
        /// Hooking WindowProc here, before Loaded, means custom messages that arrive during
        /// startup, such as WM_SWITCHPAGE, are already handled.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            messageSource = PresentationSource.FromDependencyObject(this) as HwndSource;
            if (messageSource != null)
            {
                messageSource.AddHook(WindowProc);
            }

            // ShowMode 1 is the maximized value that SaveWindowPos writes. Any other value opens
            // the window in the normal state.
            WindowState = AppSolution.Configuration.MainWindow.ShowMode == 1 ? System.Windows.WindowState.Maximized : System.Windows.WindowState.Normal;
        }

        /// <summary>
        /// Adds the sizing, minimize and maximize style bits to the native window so the system
        /// offers those actions, even though WindowProc removes the standard frame.
        /// </summary>
        private void SetWindowStyleAndRendering()
        {
            HwndSource source = PresentationSource.FromDependencyObject(this) as HwndSource;
            if (source == null)
                return;

            int styleFlags = NativeMethods.GetWindowLong(source.Handle, -16); // GWL_STYLE
            styleFlags |= 0x70000; // WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX
            NativeMethods.SetWindowLong(source.Handle, -16, styleFlags);
        }

        /// <summary>
        /// Gives the window rounded corners when it is not maximized. For an 800x600-pixel window,
        /// the rounded rectangle spans 0,0 to 801,601 with 23-pixel corner ellipses, and the square
        /// 780,580 to 800,600 is merged in so the bottom-right corner stays square. When maximized,
        /// the region is removed.
        /// </summary>
        void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            IntPtr handle = (new WindowInteropHelper(this)).Handle;
            var width = NativeMethods.ConvertDIUToPixel(e.NewSize.Width);
            var height = NativeMethods.ConvertDIUToPixel(e.NewSize.Height);

            if (WindowState != WindowState.Maximized)
            {
                IntPtr bigRoundRect = NativeMethods.CreateRoundRectRgn(0, 0, width + 1, height + 1, 23, 23);
                IntPtr rightBottomBlockRect = NativeMethods.CreateRectRgn(width - CORNER_SIZE * 2, height - CORNER_SIZE * 2, width, height);
                NativeMethods.CombineRgn(bigRoundRect, bigRoundRect, rightBottomBlockRect, NativeMethods.CombineRgnStyles.RGN_OR);
                // The block's shape has already been copied into bigRoundRect by CombineRgn, so
                // its handle is no longer needed.
                NativeMethods.DeleteObject(rightBottomBlockRect);
                NativeMethods.SetWindowRgn(handle, bigRoundRect, 1/*need redraw*/);
                NativeMethods.DeleteObject(bigRoundRect);
            }
            else
            {
                NativeMethods.SetWindowRgn(handle, IntPtr.Zero, 1/*need redraw*/);
            }
        }

        /// <summary>
        /// Called after every page switch so the buttons and header commands reflect the new page.
        /// </summary>
        private void ResetToolBarAndHeaderBar()
        {
            ToolBarButtons.ResetButtons();

            MainWindowHeader.ResetState();
            MainWindowHeader.UpdateHeaderBarCommands();
        }

        /// <summary>
        /// Every message first goes to DeviceDetector and the live guide request check. Then the
        /// switch handles the known ids. Unless a case returns early, the message is finally passed
        /// to the header, the toolbar, the export page view model and AMCMethods. WM_NCACTIVATE,
        /// WM_NCHITTEST and WM_COPYDATA on the export page return early and skip that pass.
        /// </summary>
        IntPtr WindowProc(IntPtr windowHandle, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            DeviceDetector.HandleMessage(msg, wParam, lParam);
            CheckIfEnableLiveGuideFromCMD();

            switch (msg)
            {
                case (int)PowerConstants.WM_POWERBROADCAST:
                    {
                        // Acts only on a power status change and only until the first switch to
                        // battery has been seen. handled is set even when the system is still on
                        // AC.
                        if ((wParam == (IntPtr)PowerConstants.PBT_APMPOWERSTATUSCHANGE) && (!_batteryMsgReported))
                        {
                            NativeMethods.SystemPowerStatus powerStatus = new NativeMethods.SystemPowerStatus();
                            if (NativeMethods.GetSystemPowerStatus(ref powerStatus))
                            {
                                if (powerStatus.ACLineStatus == 0)
                                {
                                    // The flag is set before the dialog and regardless of
                                    // CanShowBatteryWarning, so at most one battery check leads to
                                    // a dialog. Nothing in this file resets it.
                                    _batteryMsgReported = true;
                                    if (AppSolution.Configuration.MainWindow.CanShowBatteryWarning())
                                    {
                                        BatteryPowerDlg dlg = new BatteryPowerDlg();
                                        dlg.ShowDialog();
                                    }
                                }
                            }
                            handled = true;
                        }
                    }
                    break;
                // lParam points to a COPYDATASTRUCT owned by the sender. It is copied into a
                // managed struct before any field is read.
                case WM_COPYDATA:
                    {
                        NativeMethods.COPYDATASTRUCT cpd = new NativeMethods.COPYDATASTRUCT();
                        cpd = (NativeMethods.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, cpd.GetType());

                        // A path sent with the motion-tracker tag is added to the current timeline
                        // on the editing page. On any other page it opens a new process of this
                        // same executable, started as a new slideshow.
                        if (cpd.dwData == (IntPtr)WM_VIDEO_FROM_MOTIONTRACKER)
                        {
                            NativeMethods.SwitchToThisRunningInstance();

                            // PtrToStringAuto reads UTF-16 text on Windows, ending at the first
                            // null character.
                            string videoFromMT = Marshal.PtrToStringAuto(cpd.lpData);

                            if (!string.IsNullOrEmpty(videoFromMT) && File.Exists(videoFromMT))
                            {
                                if (currentPage == PageId.EditingPage)
                                {
                                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        EditingSolution.GetEvent<MediaLibraryActionEvent>().Publish(new MediaLibraryActionEventArgs(MediaLibraryAction.AddFilesToTl, new[] { videoFromMT }));
                                    }));
                                }
                                else
                                {
                                    string path = Process.GetCurrentProcess().MainModule.FileName;

                                    if (!string.IsNullOrEmpty(path))
                                    {
                                        // For a sent path clip.mp4 the arguments are:
                                        // -new:slideshow -filelist:"clip.mp4" -autosave:0.
                                        string param = string.Format("-new:slideshow -filelist:\"{0}\" -autosave:0", videoFromMT);
                                        Process.Start(path, param);
                                    }
                                }
                            }

                            handled = true;
                        }
                        else if (currentPage == PageId.ExportPage)
                        {
                            PageExport exportPage = GetPage(PageId.ExportPage) as PageExport;
                            if (exportPage != null)
                            {
                                PageExportViewModel viewModel = exportPage.DataContext as PageExportViewModel;
                                viewModel.OnCopyData(windowHandle, cpd);
                            }

                            if ((int)cpd.dwData == 7)
                            {
                                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    AMCMethods.CommandHandler(AMCCommandId.NextPageToShowExecuteTargetDiskSpace);
                                }));

                            }
                            else
                            {
                                // Called synchronously with the raw wParam and lParam, because the
                                // sender's data is valid only while this message is being
                                // processed. The branch for tag 7 is queued and uses no data from
                                // the message.
                                AMCMethods.CommandHandler(AMCCommandId.DoCopyData, wParam, lParam);
                            }

                            handled = true;

                            // Returns right away, so the header, toolbar and AMC message pass
                            // below does not see this message a second time.
                            return IntPtr.Zero;
                        }
                    }
                    break;

                case 0x031E: // WM_DWMCOMPOSITIONCHANGED
                    OnDwmCompositionChanged();
                    break;

                case 0x0024: // WM_GETMINMAXINFO
                    OnGetMinMaxInfo(windowHandle, lParam);
                    break;

                // Marking WM_NCCALCSIZE handled with a zero result makes the client area cover the
                // whole window, which removes the standard frame and caption.
                case 0x0083: // WM_NCCALCSIZE
                    handled = true;
                    break;

                // Passing -1 as lParam to DefWindowProc keeps the default activation handling but
                // stops it from repainting the non-client area.
                case 0x0086: // WM_NCACTIVATE
                    {
                        handled = true;
                        return NativeMethods.DefWindowProc(windowHandle, 0x0086, wParam, new IntPtr(-1));
                    }

                // Keeps the shadow window layered correctly when the application is activated or
                // deactivated.
                case 0x001C: // WM_ACTIVATEAPP
                    if (shadowWindow != null)
                        shadowWindow.CorrectZOrder();
                    break;

                // Resize and caption zones come from OnNcHitTest, because the window has no system
                // frame.
                case 0x0084: // WM_NCHITTEST
                    {
                        handled = true;
                        return (IntPtr)OnNcHitTest(windowHandle, lParam);
                    }

                // wParam carries the target PageId. The switch is queued at Render priority, so a
                // sender's SendMessage returns before the page changes.
                case WM_SWITCHPAGE:
                    {
                        handled = true;
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                            {
                                SwitchPage((PageId)(int)wParam);
                                if (startupPage == PageId.None)
                                {
                                    // Only the first switch request is kept as the startup page.
                                    startupPage = (PageId)(int)wParam;
                                }
                                if (ToolBarButtons != null)
                                {
                                    ToolBarButtons.CurrentPageId = currentPage;
                                }

                                // Receives the same wParam and lParam as the switch message, after
                                // the page has changed.
                                AMCMethods.CommandHandler(AMCCommandId.UpdateNEADV_XMLData, wParam, lParam);
                            }));
                    }
                    break;

                case WM_UPDATETITLE:
                    {
                        // let the caption text snap with ProjectTitle
                        ProjectTitle = Marshal.PtrToStringUni(wParam);
                        // wParam is the caption as a UTF-16 pointer. The toolbar gets the same
                        // text, and the window title falls back to the application name when it is
                        // empty.
                        if (ToolBarButtons != null)
                        {
                            ToolBarButtons.ProjectTitle = ProjectTitle;
                        }

                        Title = string.IsNullOrEmpty(ProjectTitle) ? Strings.VisionApplicationName : ProjectTitle;

                        // lParam holds the project name shown on the start page. The as cast
                        // assumes the start page is a PageStart.
                        PageStart pageStart = GetPage(PageId.StartPage) as PageStart;
                        pageStart.SetProjectName(Marshal.PtrToStringUni(lParam));
                    }
                    break;

                case WM_RESETSTARTMENU:
                    {
                        PageStart pageStart = GetPage(PageId.StartPage) as PageStart;
                        pageStart.ResetStartMenu();
                    }
                    break;

                // ShowWindow 0 hides the window and 5 shows it again. The shadow window follows,
                // so no shadow is left behind while the window is in the tray.
                case WM_HIDE_IN_TRAY:
                    {
                        this.ShowWindow(0);
                        if (shadowWindow != null)
                            shadowWindow.ShowWindow(0);
                    }
                    break;

                case WM_RESTORE_FROM_TRAY:
                    {
                        this.ShowWindow(5);
                        if (shadowWindow != null)
                            shadowWindow.ShowWindow(5);
                    }
                    break;

                // Both ids share this case. The device-dependent start-page menus are rebuilt only
                // while the start page is current, and only for device arrival or removal, or for
                // the other custom message in this case.
                case 0x0219: // WM_DEVICECHANGE
                case WM_NEROAPIINITED:
                    {
                        if (GetCurrPage() == PageId.StartPage)
                        {
                            if (((msg == 0x0219)
                                    && ((wParam == (IntPtr)DBT_DEVICEARRIVAL) || (wParam == (IntPtr)DBT_DEVICEREMOVECOMPLETE)))
                                || (msg == WM_NEROAPIINITED))
                            {
                                PageStart pageStart = GetPage(PageId.StartPage) as PageStart;
                                if (pageStart != null)
                                {
                                    (pageStart.DataContext as PageStartViewModel).UpdateDeviceRelativeMenus();
                                }
                            }
                        }
                    }
                    break;

                case WM_RECENT_PROJECT:
                    {
                        // Nothing is recorded while a template project is open, that is, while
                        // IsTemplateProject has a nonzero length.
                        if (EditingSolution.Manager.IsTemplateProject.Length == 0)
                        {
                            string projectPath = Marshal.PtrToStringUni(wParam);
                            SingletonObject<RecentProjectsManager>.Instance.Add(projectPath);
                            // Only project files with a .nvc extension (any case) become the
                            // auto-load project. Configuration is saved only when the path
                            // changes, so reopening the same project does not save again.
                            if (Path.GetExtension(projectPath).ToLower() == ".nvc" && AppSolution.Configuration.Projects.AutoLoadProject != projectPath)
                            {
                                AppSolution.Configuration.Projects.AutoLoadProject = projectPath;
                                AppSolution.Configuration.Save();
                            }
                        }
                    }
                    break;

                // Shuts the application down from inside the message handler. The normal OnClosing
                // checks run as the window closes.
                case WM_APPEXIT:
                    {
                        System.Windows.Application.Current.Shutdown();
                    }
                    break;

                case WM_NEWAUTOSAVEPROJECT:
                    {
                        // wParam and lParam are both UTF-16 string pointers for the autosaver.
                        _projectAutoSaver.NewProjectSaved(Marshal.PtrToStringUni(wParam), Marshal.PtrToStringUni(lParam));
                    }
                    break;

                // Marks the session as ended normally, so the next start skips the crash-recovery
                // prompt in OnEllemex365CheckFinished.
                case WM_PRE_SHUTDOWN_PC:
                    {
                        AppSolution.Configuration.Projects.IsExitNormally = true; // flag for auto-loaded
                        AppSolution.Configuration.Save();
                    }
                    break;

                // Applies the pending editing state before the preview selection is cleared.
                // Nothing happens outside the editing page.
                case WM_SYNCTOTITLE:
                    {
                        if (currentPage == PageId.EditingPage)
                        {
                            PageEditing editingPage = GetPage(currentPage) as PageEditing;
                            if (editingPage != null)
                            {
                                editingPage.SyncToTitle(false, false);
                            }

                            EditingViewSolution.EditViewModel.PreviewViewModel.ClearPreviewSelection();
                        }
                    }
                    break;

                // A path ending in .nvt (case-sensitive) opens as a video template. Any other path
                // is opened as media through the start page's drop zone.
                case WM_OPEN_MEDIAFILE_EXTERNALLY:
                    {
                        Mouse.SetCursor(Cursors.Wait);

                        string mediaPath = Marshal.PtrToStringUni(wParam);

                        FrameworkElement startPage = GetPage(PageId.StartPage) as FrameworkElement;

                        if (startPage != null)
                        {
                            if (mediaPath.EndsWith(".nvt"))
                            {
                                (startPage.DataContext as PageStartViewModel).OpenEllemexVideoTemplate(mediaPath);
                            }
                            else
                            {
                                ((startPage.DataContext as PageStartViewModel).DropZoneDragDrop as DropZoneDragDrop).OpenMediaFilesExternally(mediaPath);
                            }
                        }
                    }
                    break;

                // Six external requests with the same layout: wParam is a CRLF list of files,
                // lParam a media path. They differ only in the AMC command run at the end.
                case WM_MAKEMOVIE_EXTERNALLY:
                case WM_MAKEMOVIE_DVDPAL_EXTERNALLY:
                case WM_MAKEMOVIE_DVDNTSC_EXTERNALLY:
                case WM_MAKEMOVIE_BDPAL_EXTERNALLY:
                case WM_MAKEMOVIE_BDNTSC_EXTERNALLY:
                case WM_MAKEVETICALMOVIE_EXTERNALLY:
                    {
                        this.Cursor = Cursors.Wait;

                        string mediaPath = Marshal.PtrToStringUni(lParam);
                        // Splitting on both '\r' and '\n' with empty entries removed means
                        // "a\r\nb" gives { "a", "b" }.
                        string[] filePathList = Marshal.PtrToStringUni(wParam).Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                        // A null or empty path makes a slideshow project. Any other value makes a
                        // capture project, and "no" in any case stands for an empty path.
                        if (String.IsNullOrEmpty(mediaPath))
                        {
                            AppSolution.CurrentDropZoneProjectType = DropZoneProjectType.Slideshow;
                        }
                        else
                        {
                            if (mediaPath.Equals("no", StringComparison.CurrentCultureIgnoreCase))
                            {
                                mediaPath = string.Empty;
                            }
                            AppSolution.CurrentDropZoneProjectType = DropZoneProjectType.CaptureToHD;
                        }

                        EditingViewSolution.Manager.SetPreAddedFiles(filePathList, mediaPath);
                        AppSolution.Configuration.Timeline.LastProjectMode = ProjectMode.DragDrop;

                        // The inner switch picks the command for the message id. The vertical
                        // variant sets the portrait flag before the same drag command as the plain
                        // variant.
                        switch (msg)
                        {
                            case WM_MAKEMOVIE_DVDPAL_EXTERNALLY:
                                AMCMethods.CommandHandler(AMCCommandId.RestorePathToMakeMovieDVDPAL);
                                break;
                            case WM_MAKEMOVIE_DVDNTSC_EXTERNALLY:
                                AMCMethods.CommandHandler(AMCCommandId.RestorePathToMakeMovieDVDNTSC);
                                break;
                            case WM_MAKEMOVIE_BDPAL_EXTERNALLY:
                                AMCMethods.CommandHandler(AMCCommandId.RestorePathToMakeMovieBDPAL);
                                break;
                            case WM_MAKEMOVIE_BDNTSC_EXTERNALLY:
                                AMCMethods.CommandHandler(AMCCommandId.RestorePathToMakeMovieBDNTSC);
                                break;
                            case WM_MAKEMOVIE_EXTERNALLY:
                                AMCMethods.CommandHandler(AMCCommandId.AddMediaFileInDrag);
                                break;
                            case WM_MAKEVETICALMOVIE_EXTERNALLY:
                                TimelineSettingHelper.IsFromEditPortraitVideoButton = true;
                                AMCMethods.CommandHandler(AMCCommandId.AddMediaFileInDrag);
                                break;

                        }

                        this.Cursor = Cursors.Arrow;
                    }
                    break;

                // Stored in a static so that other code can read it later.
                case WM_THEMEID_EXTERNALLY:
                    {
                        ExternalThemeId = Marshal.PtrToStringUni(wParam);
                    }
                    break;
            }

            // Common pass for every message that did not return early, including ones already
            // handled above.
            MainWindowHeader.HandleMessage(msg, wParam, lParam);
            ToolBarButtons.HandleMessage(msg, wParam, lParam);

            PageExport pageExport = GetPage(PageId.ExportPage) as PageExport;
            if (pageExport != null)
            {
                PageExportViewModel viewModel = pageExport.DataContext as PageExportViewModel;
                viewModel.HandleMessage(msg, wParam, lParam);
            }

            AMCMethods.MessageHandler(windowHandle, msg, wParam, lParam);

            // Always returns zero. WPF uses this value only when a handler has set handled.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Returns a Win32 hit-test code for screen coordinates. When the window is not maximized,
        /// corners are checked first, then 5-pixel edges. With Left 100, Top 100, Right 900, Bottom
        /// 700, the point (105, 105) gives top-left, (500, 103) gives top, and (500, 107) falls
        /// through to the header test. The header gives the caption code, and anything else is
        /// client area.
        /// </summary>
        int OnNcHitTest(IntPtr windowHandle, IntPtr lParam)
        {
            NativeMethods.NativePoint pt = new NativeMethods.NativePoint();
            // The coordinates are signed 16-bit halves of lParam, so positions left of or above
            // the primary monitor stay negative. For example, low word 0xFFF6 gives X = -10.
            pt.X = (short)(lParam.ToInt64() & 0xFFFF);
            pt.Y = (short)((lParam.ToInt64() >> 16) & 0xFFFF);

            NativeMethods.RECT rect;
            NativeMethods.GetWindowRect(windowHandle, out rect);

            // Maximized windows get no resize zones, only the caption and client tests.
            if (WindowState.Maximized != WindowState)
            {
                if (pt.Y < rect.Top + CORNER_SIZE && pt.X < rect.Left + CORNER_SIZE)
                {
                    return 13; // HTTOPLEFT
                }
                else if (pt.Y < rect.Top + CORNER_SIZE && pt.X > (rect.Right - CORNER_SIZE))
                {
                    return 14; // HTTOPRIGHT
                }
                else if (pt.Y > rect.Bottom - CORNER_SIZE && pt.X < rect.Left + CORNER_SIZE)
                {
                    return 16; // HTBOTTOMLEFT
                }
                else if (pt.Y > rect.Bottom - CORNER_SIZE && pt.X > rect.Right - CORNER_SIZE)
                {
                    return 17; // HTBOTTOMRIGHT

                }
                else if (pt.Y < rect.Top + BORDER_SIZE)
                {
                    return 12; // HTTOP
                }
                else if (pt.Y > rect.Bottom - BORDER_SIZE)
                {
                    return 15; // HTBOTTOM
                }
                else if (pt.X < rect.Left + BORDER_SIZE)
                {
                    return 10; // HTLEFT
                }
                else if (pt.X > rect.Right - BORDER_SIZE)
                {
                    return 11; // HTRIGHT
                }
            }

            // Dragging on the header bar acts as dragging the caption, which lets the system move
            // and snap the window.
            HeaderBar headerBar = MainWindowHeader;
            if (headerBar != null && HeaderBar.IsMouseOverWindowHeader(new System.Windows.Point(pt.X, pt.Y), headerBar))
            {
                return 2; // HTCAPTION
            }

            return 1; // HTCLIENT
        }

        /// <summary>
        /// 获取窗体最大化时占据的最大的屏幕，并设置窗体的位置使其保证在屏幕内
        /// </summary>
        static void OnGetMinMaxInfo(IntPtr handle, IntPtr parameter)
        {
            // Reads the system's proposed MINMAXINFO from lParam, changes it and writes it back.
            // The maximized position is relative to the monitor.
            var mmi = (NativeMethods.MINMAXINFO)Marshal.PtrToStructure(parameter, typeof(NativeMethods.MINMAXINFO));
            var primaryScreen = Screen.PrimaryScreen;
            var currentScreen = Screen.FromHandle(handle);

            if (primaryScreen != null)
            {
                if (currentScreen.Bounds.Equals(primaryScreen.Bounds))
                {
                    // On the primary monitor, the maximized window fills its working area. With
                    // bounds 0,0,1920,1080 and a 40-pixel taskbar at the bottom, the position is
                    // (0, 0) and the size is 1920x1040.
                    mmi.ptMaxPosition.x = Math.Abs(currentScreen.WorkingArea.Left - currentScreen.Bounds.Left);
                    mmi.ptMaxPosition.y = Math.Abs(currentScreen.WorkingArea.Top - currentScreen.Bounds.Top);

                    mmi.ptMaxSize.x = Math.Abs(currentScreen.WorkingArea.Right - currentScreen.WorkingArea.Left);
                    mmi.ptMaxSize.y = Math.Abs(currentScreen.WorkingArea.Bottom - currentScreen.WorkingArea.Top);

                    // 最大化时解决被任务栏遮挡的问题
                    CorrectPositionForAutoHideSystemTaskbar(ref mmi, currentScreen);
                }
                else
                {
                    // 缩放的像素
                    int offset = mmi.ptMaxSize.x - primaryScreen.WorkingArea.Width;

                    // On another monitor, the position is the working area offset and the size is
                    // set to the primary monitor's working area. For example, a proposed width of
                    // 1936 against a primary working width of 1920 gives an offset of 16, so the
                    // width becomes 1920.
                    mmi.ptMaxPosition.x = Math.Abs(currentScreen.WorkingArea.Left - currentScreen.Bounds.Left);
                    mmi.ptMaxPosition.y = Math.Abs(currentScreen.WorkingArea.Top - currentScreen.Bounds.Top);

                    mmi.ptMaxSize.x -= offset;
                    mmi.ptMaxSize.y = primaryScreen.WorkingArea.Height;
                }
            }

            // fDeleteOld is true, as the target already holds a MINMAXINFO.
            Marshal.StructureToPtr(mmi, parameter, true);
        }

        /// <summary>
        /// Finds the first auto-hide app bar, checking left, top, right and bottom in that order,
        /// and trims the maximized rectangle so it does not cover that bar. When none is found, mmi
        /// is left unchanged.
        /// </summary>
        static void CorrectPositionForAutoHideSystemTaskbar(ref NativeMethods.MINMAXINFO mmi, Screen currentScreen)
        {
            var data = new NativeMethods.APPBARDATA();
            data.cbSize = (uint)Marshal.SizeOf(typeof(NativeMethods.APPBARDATA));

            var hTaskbar = IntPtr.Zero;
            var edge = 0u;

            // After the loop, edge holds the index of the edge whose bar was found. When no bar is
            // found, hTaskbar stays zero and edge is not used.
            foreach (uint i in Edges)
            {
                data.uEdge = i;
                edge = i;

                hTaskbar = NativeMethods.SHAppBarMessage(7u /*ABM_GETAUTOHIDEBAR*/, ref data);
                if (IntPtr.Zero != hTaskbar)
                {
                    break;
                }
            }

            if (IntPtr.Zero != hTaskbar)
            {
                NativeMethods.RECT rect;
                NativeMethods.GetWindowRect(hTaskbar, out rect);
                // The position is moved into screen coordinates so it can be compared with the
                // taskbar's window rectangle, and it is moved back at the end.
                var point = mmi.ptMaxPosition;
                point.x += currentScreen.Bounds.Left;
                point.y += currentScreen.Bounds.Top;

                switch (edge)
                {
                    // For a left bar whose right side is at 2, with point.x 0 and width 1920, the
                    // right side stays at 1920, the left moves to 2, and the width becomes 1918.
                    case 0: // ABE_LEFT
                        var right1 = point.x + mmi.ptMaxSize.x;
                        point.x = Math.Max(point.x, rect.Right);
                        mmi.ptMaxSize.x = Math.Abs(right1 - point.x);
                        break;
                    case 1: // ABE_TOP
                        var bottom1 = point.y + mmi.ptMaxSize.y;
                        point.y = Math.Max(point.y, rect.Bottom);
                        mmi.ptMaxSize.y = Math.Abs(bottom1 - point.y);
                        break;
                    case 2: // ABE_RIGHT
                        // For right and bottom bars, the far side is cut back to the bar's near
                        // side. The origin stays the same.
                        var right2 = Math.Min(point.x + mmi.ptMaxSize.x, rect.Left);
                        mmi.ptMaxSize.x = Math.Abs(right2 - point.x);
                        break;
                    case 3: // ABE_BOTTOM
                        var bottom2 = Math.Min(point.y + mmi.ptMaxSize.y, rect.Top);
                        mmi.ptMaxSize.y = Math.Abs(bottom2 - point.y);
                        break;
                    default:
                        throw new InvalidOperationException("Unknown edge constant.");
                }

                // The result goes back to monitor-relative coordinates, as MINMAXINFO expects.
                point.x -= currentScreen.Bounds.Left;
                point.y -= currentScreen.Bounds.Top;
                mmi.ptMaxPosition = point;
            }
        }

        /// <summary>
        /// Restores the saved normal rectangle when it is large enough and mostly on screen.
        /// Otherwise it only shrinks the window to fit the primary working area. ShowMode 3 skips
        /// all of this and keeps the XAML placement.
        /// </summary>
        private void RestoreWindowPlacement()
        {
            if (AppSolution.Configuration.MainWindow.ShowMode == 3)
            {
                return;
            }

            bool frameworkMustSetLocation = true;

            // The saved rectangle is in physical pixels, as written by SaveWindowPos from the
            // window placement.
            System.Drawing.Rectangle desiredStartupRectangle = new System.Drawing.Rectangle(
                (int)AppSolution.Configuration.MainWindow.StarupRect.X,
                (int)AppSolution.Configuration.MainWindow.StarupRect.Y,
                (int)AppSolution.Configuration.MainWindow.StarupRect.Width,
                (int)AppSolution.Configuration.MainWindow.StarupRect.Height);

            // The visible area is summed over all screens and compared with 90% of the window
            // area. A 1000x800 window needs 720000 pixels on screen. If 150 pixels hang off the
            // right of a single screen, only 850x800 = 680000 are visible, so the saved rectangle
            // is rejected.
            if (desiredStartupRectangle.Width >= MinWidth && desiredStartupRectangle.Height >= MinHeight)
            {
                //calculate to see if 90% of window fits in one of the screens
                if (Screen.AllScreens.Select(screen => System.Drawing.Rectangle.Intersect(screen.WorkingArea, desiredStartupRectangle).Size).Select(goodSize => goodSize.Width * goodSize.Height).Sum() >= desiredStartupRectangle.Width * desiredStartupRectangle.Height * 0.9)
                {
                    // Manual startup is required, or WPF would ignore Left and Top.
                    WindowStartupLocation = WindowStartupLocation.Manual;

                    Left = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Left);
                    Top = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Top);
                    Width = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Width);
                    Height = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Height);

                    frameworkMustSetLocation = false;
                }
            }

            // Fallback when the saved placement is unusable: the default XAML position is kept,
            // but height and width are limited to the primary working area, and each one that is
            // limited also gets its top or left aligned to that area.
            if (frameworkMustSetLocation)
            {
                System.Drawing.Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
                double workingAreaTop = NativeMethods.ConvertPixelToDIU(workingArea.Top);
                double workingAreaHeight = NativeMethods.ConvertPixelToDIU(workingArea.Height);
                double workingAreaLeft = NativeMethods.ConvertPixelToDIU(workingArea.Left);
                double workingAreaWidth = NativeMethods.ConvertPixelToDIU(workingArea.Width);

                if (Height > workingAreaHeight)
                {
                    WindowStartupLocation = WindowStartupLocation.Manual;
                    Top = workingAreaTop;
                    Height = workingAreaHeight;
                }

                if (Width > workingAreaWidth)
                {
                    WindowStartupLocation = WindowStartupLocation.Manual;
                    Left = workingAreaLeft;
                    Width = workingAreaWidth;
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // setting them to null so that the page contents or any resources held by them can be released
            EditingPageBorder.Child = null;
            // Detaching the pages from both borders before ClearPages leaves no page parented to
            // the closing window.
            PageBorder.Child = null;

            ClearPages();

            AMCMethods.CommandHandler(AMCCommandId.ClearAllCommands);
            // Unhooks the handler that OnInitialized added.
            PreviewKeyDown -= MainWindow_PreviewKeyDown;

            EllemexGuideHelper.Instance.InactiveEllemexGuide();
            EllemexGuideHelper.Instance.DeleteEllemexGuideHelperResources();

            TagStringManager.Instance.Close();

            base.OnClosed(e);
        }

        /// <summary>
        /// PreviewKeyDown is attached here, so it is live before Loaded and until OnClosed.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            PreviewKeyDown += MainWindow_PreviewKeyDown;
        }

        void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // On the content and menu authoring pages, the eight navigation keys are marked
            // handled in the tunneling phase, so no child control receives them.
            if ((currentPage == PageId.ContentPage) || (currentPage == PageId.MenuAuthoringPage))
            {
                if ((e.Key == Key.Home) || (e.Key == Key.End) || (e.Key == Key.PageUp) || (e.Key == Key.PageDown) ||
                    (e.Key == Key.Up) || (e.Key == Key.Down) || (e.Key == Key.Left) || (e.Key == Key.Right))
                {
                    e.Handled = true;
                }
            }

            // F1 here only records an analytics event. The help action itself goes through
            // HelpCommandBinding.
            if ((e.Key == Key.F1) && (CheckEllemexIAMAllowedLicenseLimitation))
            {
                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Click Ellemex KnowHow PLUS", "EllemexKnowHow", "Home screen");
            }
        }

        private void OnSysTrayIconClicked(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
                WindowState = WindowState.Normal;

            Activate();
        }
        private void OnWindowActivate(object sender, EventArgs e)
        {
            Activate();
        }

        /// <summary>
        /// Handles composition being turned on or off at runtime: the shadow window is created when
        /// missing and closed and dropped when composition stops.
        /// </summary>
        private void OnDwmCompositionChanged()
        {
            if (DwmHelper.IsCompositionEnabled)
            {
                if (shadowWindow == null)
                {
                    shadowWindow = new ShadowWindow();
                    shadowWindow.Show(this);
                }
            }
            else
            {
                if (shadowWindow != null)
                {
                    shadowWindow.Close();
                }
                shadowWindow = null;
            }
        }

        /// <summary>
        /// Set in the WM_POWERBROADCAST case once the battery state has been checked.
        /// </summary>
        private bool _batteryMsgReported;

        /// <summary>
        /// Closing proceeds only if the AMC layer accepts CloseApplication and then FinalizeToExit.
        /// Either refusal cancels the close. In between, on the editing page, pending file adds are
        /// cancelled and the editing state is synced. After the whole check fails, the window
        /// closes with none of these steps.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!(Application.Current as App).IsFailed)
            {
                if (!AMCMethods.CommandHandler(AMCCommandId.CloseApplication))
                {
                    e.Cancel = true;
                }
                else
                {
                    if (currentPage == PageId.EditingPage)
                    {
                        PageEditing editingPage = GetPage(currentPage) as PageEditing;
                        if (editingPage != null)
                        {
                            // Cancelling the asynchronous add before SyncToTitle keeps files from
                            // being added while the editing state is being written.
                            if (MediaAssetManager.Instant.IsAddingFiles())
                            {
                                MediaAssetManager.Instant.CancelAsync();
                            }

                            editingPage.SyncToTitle(false, false);
                        }
                    }

                    // Reached only after the first check passed, so the editing page has already
                    // been synced when FinalizeToExit runs.
                    if (!AMCMethods.CommandHandler(AMCCommandId.FinalizeToExit))
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        if (currentPage == PageId.EditingPage)
                        {
                            if (EditingSolution.Configuration.BGRendering.IsEnabled == true)
                            {
                                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Editing project closed with BR on", "Background Rendering", "Editing screen");
                                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Background Rendering Used", "Background Rendering", "Editing screen");
                            }
                            else
                            {
                                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Editing project closed with BR off", "Background Rendering", "Editing screen");
                                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Background Rendering Not Used", "Background Rendering", "Editing screen");

                            }
                            // Waits for the analytics helper so that the two events above are sent
                            // before the editing UI shuts down.
                            GAnalyticsHelper.Instance.WaitForExit();

                            EditingViewSolution.Manager.ExitUI();
                        }

                        // Saved only when closing really proceeds, so a cancelled close keeps the
                        // previous placement.
                        SaveWindowPos();
                    }
                }
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// Stores the window's normal rectangle, not the maximized one, together with a show mode
        /// of 1 for maximized or 0 otherwise. Any exception is swallowed, so a failure only loses
        /// the placement.
        /// </summary>
        protected void SaveWindowPos()
        {
            try
            {
                IntPtr handle = AppSolution.MainWindowHandle;
                // NormalPosition is the restored rectangle even while maximized, which is what
                // RestoreWindowPlacement needs.
                NativeMethods.WINDOWPLACEMENT placment = NativeMethods.WINDOWPLACEMENT.Default;
                if (NativeMethods.GetWindowPlacement(handle, ref placment))
                {
                    AppSolution.Configuration.MainWindow.StarupRect = new System.Windows.Rect(
                            new System.Windows.Point((double)placment.NormalPosition.Left, (double)placment.NormalPosition.Top),
                            new System.Windows.Point((double)placment.NormalPosition.Right, (double)placment.NormalPosition.Bottom));
                    AppSolution.Configuration.MainWindow.ShowMode = (placment.ShowCmd == 3 /*SW_SHOWMAXIMIZED*/ ? 1 : 0);
                    AppSolution.Configuration.Save();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Static, so any code can switch pages through Application.Current.MainWindow. It does
        /// nothing when there is no MainWindow, when the page is already current, or when the id is
        /// not in pages. The AMC layer and subscribers are notified before the UI changes, and the
        /// toolbar is reset afterwards.
        /// </summary>
        public static void SwitchPage(PageId pageId)
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                if (pageId == mainWindow.currentPage)
                {
                    return;
                }

                if (!mainWindow.pages.ContainsKey(pageId))
                {
                    return;
                }

                // lastPage is not changed on the very first switch, when currentPage is still
                // None.
                if (mainWindow.currentPage != PageId.None)
                {
                    mainWindow.lastPage = mainWindow.currentPage;
                }

                // Leaving the record page for any page other than record setup or start empties
                // the temp folder.
                if ((mainWindow.lastPage == PageId.RecordPage) && (pageId != PageId.RecordSetupPage) && (pageId != PageId.StartPage))
                {
                    AppSolution.Configuration.CleanTempFolder(string.Empty);
                }

                AMCMethods.PageHandler(AMCPageCmdId.SwitchPage, (IntPtr)(int)pageId, (IntPtr)(int)mainWindow.lastPage);

                AppSolution.GetEvent<NotifySwitchPageEvent>().Publish(new NotifySwitchPageEventArgs((int)mainWindow.lastPage, (int)pageId));

                // The editing page uses its own border. The page that was in PageBorder stays
                // visible under a wait cursor until EditingPage_Loaded collapses it. The Loaded
                // handler is added on every switch, and EditingPage_Loaded removes it again.
                if (pageId == PageId.EditingPage)
                {
                    mainWindow.Cursor = Cursors.Wait;
                    Mouse.OverrideCursor = Cursors.Wait;   // needed because the application might be blocked for some time due to background rendering

                    mainWindow.EditingPageBorder.Child = mainWindow.pages[pageId];
                    (mainWindow.pages[pageId] as FrameworkElement).Loaded += new RoutedEventHandler(EditingPage_Loaded);
                }
                else
                {
                    // Any other page clears the editing border and is shown in PageBorder, which
                    // also takes focus.
                    mainWindow.EditingPageBorder.Child = null;
                    mainWindow.PageBorder.Child = mainWindow.pages[pageId];
                    mainWindow.PageBorder.Visibility = Visibility.Visible;
                    mainWindow.Focus();
                }
                // currentPage is updated only after the UI swap, so handlers that ran above still
                // saw the old page.
                mainWindow.currentPage = pageId;

                mainWindow.ResetToolBarAndHeaderBar();
            }
        }
        /// <summary>
        /// Runs once per switch to the editing page, at Render priority after Loaded. It clears the
        /// wait cursors, removes itself, and hides the previous page. Removing a new delegate works
        /// because delegates to the same static method compare equal.
        /// </summary>
        static void EditingPage_Loaded(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {

                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;

                mainWindow.Cursor = Cursors.Arrow;
                Mouse.OverrideCursor = null;   // needed because the application might be blocked for some time due to background rendering

                (mainWindow.pages[PageId.EditingPage] as FrameworkElement).Loaded -= new RoutedEventHandler(EditingPage_Loaded);
                mainWindow.PageBorder.Child = null;
                mainWindow.PageBorder.Visibility = Visibility.Collapsed;
                mainWindow.Focus();
            }));
        }

        /// <summary>
        /// True when the AMC page handler returns a positive result. Zero or negative means no
        /// move.
        /// </summary>
        public static bool NextPage()
        {
            if (AMCMethods.PageHandler(AMCPageCmdId.NextPage) <= 0)
            {
                return false;
            }

            return true;
        }

        public static bool PreviousPage()
        {
            if (AMCMethods.PageHandler(AMCPageCmdId.PreviousPage) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null for None or when there is no MainWindow. Any other id is read from the
        /// dictionary directly.
        /// </summary>
        public static UIElement GetPage(PageId pageId)
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null && pageId != PageId.None)
            {
                return mainWindow.pages[pageId];
            }

            return null;
        }

        /// <summary>
        /// Both getters return None when Application.Current.MainWindow is not this window type.
        /// </summary>
        public static PageId GetCurrPage()
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                return mainWindow.currentPage;
            }

            return PageId.None;
        }

        public static PageId GetLastPage()
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                return mainWindow.lastPage;
            }

            return PageId.None;
        }

        /// <summary>
        /// Asset manager callback that decides whether an unsupported-audio file may be imported.
        /// Setting 1 always allows it and 2 always refuses. Any other value allows the file
        /// silently for a copy-template timeline, or else asks the user.
        /// </summary>
        public bool CheckResult(string fileName)
        {
            switch (AppSolution.Configuration.Editing.ImportUnsupportedAudioOption)
            {
                case 1://Yes
                    return true;
                case 2://No
                    return false;
                default:
                    try
                    {
                        // Any exception while reading the timeline is ignored, and the code goes
                        // on to the dialog.
                        if (EditingViewSolution.EditViewModel != null && EditingViewSolution.EditViewModel.CurrentTimeline != null && EditingViewSolution.EditViewModel.CurrentTimeline.IsCopyTemplate)
                        {
                            return true;
                        }
                    }
                    catch (Exception)
                    {

                    }
                    // no fonud option, ask user.
                    AskImportVideoFileDialog askDlg = new AskImportVideoFileDialog(fileName);
                    // Modal dialog. Its CanImport value after closing is the answer.
                    askDlg.ShowDialog();
                    return askDlg.CanImport;
            }
        }

        #region Second Instance Support
        /// <summary>
        /// Creates the single-instance pipe server and its background thread. An idle, unconnected
        /// thread from before is aborted first. If the pipe cannot be created, for example because
        /// another server already holds the only instance, the failure is traced and no thread
        /// starts.
        /// </summary>
        private void StartNVPipe()
        {

            try
            {
                if ((null != serverPipe) && (!pipeConnected))
                {
                    serverPipe.Abort();
                }

                serverPipe = null;
                try
                {
                    // maxNumberOfServerInstances is 1, so only one server on this name can exist
                    // at a time.
                    pipeServer = new NamedPipeServerStream("1D785150-7016-44B7-8CB6-7CD324B796A1", PipeDirection.InOut, 1);
                }
                catch (Exception emain)
                {
                    NVTrace.TraceOutput(emain.ToString());
                    return;
                }

                // A background thread does not keep the process alive on shutdown.
                serverPipe = new Thread(ServerThread) { Name = "pipeServer", IsBackground = true };
                serverPipe.Start();
            }
            catch (Exception fs)
            {
                NVTrace.TraceOutput(fs.ToString());
            }
        }

        /// <summary>
        /// Stops the restart loop and releases a server blocked in WaitForConnection by connecting
        /// briefly as a client. restartPipe is cleared first, so whatever path the server thread
        /// takes next does not call StartNVPipe. This does nothing once a client is already
        /// connected.
        /// </summary>
        private void AbortServer()
        {
            try
            {
                if (!pipeConnected)
                {
                    restartPipe = false;
                    NamedPipeClientStream pipeClient =
                        new NamedPipeClientStream(".", "1D785150-7016-44B7-8CB6-7CD324B796A1",
                        PipeDirection.InOut, PipeOptions.None,
                        System.Security.Principal.TokenImpersonationLevel.Impersonation);

                    // Waits at most 500 ms for the server. A timeout is caught and only traced.
                    pipeClient.Connect(500);

                    pipeClient.Close();
                    pipeClient.Dispose();
                }
            }
            catch (Exception e)
            {
                NVTrace.TraceOutput(e.ToString());
            }

        }

        /// <summary>
        /// Copies a struct into newly allocated unmanaged memory. The caller owns the returned
        /// block and must free it with Marshal.FreeHGlobal. fDeleteOld is false because the memory
        /// is new.
        /// </summary>
        public static IntPtr IntPtrAlloc<T>(T param)
        {
            IntPtr retval = Marshal.AllocHGlobal(Marshal.SizeOf(param));
            Marshal.StructureToPtr(param, retval, false);
            return retval;
        }

        /// <summary>
        /// Serves one request per pipe instance. It waits for a client, reads one string and acts
        /// on it: an empty message is ignored, -exit shuts down, -source/-result fills the two
        /// paths, and a three-part "|" message with -icf imports files. Unless the message was
        /// -exit or the wait failed, the pipe is then closed and, while restartPipe is true,
        /// StartNVPipe creates a new one.
        /// </summary>
        private void ServerThread()
        {
            try
            {
                try
                {
                    if (null != pipeServer)
                    {
                        pipeConnected = false;
                        // Blocks this background thread until a client connects. pipeConnected
                        // tells StartNVPipe and AbortServer whether the thread is still waiting.
                        pipeServer.WaitForConnection();
                        pipeConnected = true;
                    }
                }
                catch
                {
                    // When waiting fails, the thread ends without creating a new pipe.
                    Console.WriteLine("system error");
                    return;
                }

                StreamString ss = new StreamString(pipeServer);

                // One message per connection, read through StreamString.
                string msgReceived = ss.ReadString();

                if (string.IsNullOrEmpty(msgReceived))
                {
                    pipeServer.Close();
                    pipeServer.Dispose();
                    pipeServer = null;

                    if (restartPipe)
                    {
                        StartNVPipe();
                    }

                    return;
                }

                // -exit anywhere in the message closes the pipe before the shutdown is queued to
                // the UI thread, and no new pipe is started.
                if (msgReceived.Contains("-exit"))
                {
                    // close pipe to let the nvtouch.exe continue running.
                    pipeServer.Close();
                    pipeServer.Dispose();
                    pipeServer = null;


                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ((App)System.Windows.Application.Current).Shutdown();
                    }));
                    return;
                }

                // Split on "|" for the import format. The -source/-result test below is checked
                // first.
                string[] param = msgReceived.Split('|');
                int sourcePathIndex = msgReceived.IndexOf("-source");
                int desPathIndex = msgReceived.IndexOf("-result");


                if (sourcePathIndex >= 0 && desPathIndex >= 0)
                {
                    // Trace for "-source a.mp4 -result b.mp4" (27 characters): -result is at 14,
                    // so desPath starts at 22 and takes 5 characters, giving "b.mp4". sourcePath
                    // starts at 8 and takes 27 - 8 - 5 - 9 = 5 characters, giving "a.mp4". The
                    // text between the two paths must be exactly one space, the marker and one
                    // space.
                    desPath = msgReceived.Substring(desPathIndex + 7 + 1, msgReceived.Length - (desPathIndex + 7 + 1));
                    sourcePath = msgReceived.Substring(sourcePathIndex + 7 + 1, msgReceived.Length - (sourcePathIndex + 7 + 1) - desPath.Length - 9);
                }
                else if (param.Count() == 3)
                {
                    // Import-file format: the second field must be -icf and the third the path of
                    // an XML collection file. canDelete becomes true only when the file allows its
                    // own deletion.
                    bool canDelete = false;
                    List<string> files = new List<string>();

                    if (String.Compare(param.ElementAt(1), "-icf", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        string fileName = param.ElementAt(2);
                        if (!String.IsNullOrEmpty(fileName))
                        {
                            try
                            {
                                // Any load or parse error is swallowed, leaving files and
                                // canDelete as they were when it happened.
                                XmlDocument doc = new XmlDocument();
                                doc.Load(fileName);

                                XmlNodeList typeList = doc.GetElementsByTagName("ImportedCollectionFileInfo");
                                // Reads only the first ImportedCollectionFileInfo element and
                                // walks its direct children in document order.
                                int itemCount = typeList[0].ChildNodes.Count;

                                for (int i = 0; i < itemCount; i++)
                                {
                                    XmlNode node = typeList[0].ChildNodes.Item(i);
                                    // Only FilePath values that name existing files are kept. The
                                    // break after the list means a CallingProgramInfo element
                                    // placed after ImportedFileList is never read.
                                    if (node.Name == "ImportedFileList")
                                    {
                                        foreach (XmlElement childnode in node.ChildNodes)
                                        {
                                            if (childnode.Name == "ImportedFile")
                                            {
                                                foreach (XmlElement childitemnode in childnode.ChildNodes)
                                                {
                                                    if (childitemnode.Name == "FilePath")
                                                    {
                                                        string path = childitemnode.FirstChild.Value;
                                                        if ((path.Length > 0) && File.Exists(path))
                                                        {
                                                            files.Add(path);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    }
                                    else if (node.Name == "CallingProgramInfo")
                                    {
                                        foreach (XmlElement childnode in node.ChildNodes)
                                        {
                                            // AllowToDelete counts only when its text is "true" in
                                            // any case.
                                            if (childnode != null && (childnode.Name == "AllowToDelete"))
                                            {
                                                if (childnode.FirstChild != null)
                                                {
                                                    string allowToDeleteText = childnode.FirstChild.Value;
                                                    if (!string.IsNullOrEmpty(allowToDeleteText) && ((allowToDeleteText.ToLower()) == "true"))
                                                    {
                                                        canDelete = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                            catch
                            {
                            }

                            // Queued to the UI thread without waiting. It brings the window to the
                            // front and then deletes the collection file when that is allowed.
                            // Errors in either step are ignored.
                            Application.Current.Dispatcher.BeginInvoke(
                                new Action(() =>
                                {
                                    try
                                    {
                                        if (_handle != IntPtr.Zero)
                                        {
                                            NativeMethods.SetForegroundWindow(_handle);
                                        }
                                        if (canDelete)
                                        {
                                            File.Delete(fileName);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }), null);
                            if (files != null)
                            {
                                if (files.Count() > 0)
                                {
                                    // Invoke blocks this thread until the UI thread has handled
                                    // the file list.
                                    Application.Current.Dispatcher.Invoke(
                                    new Action(() =>
                                    {
                                        // The paths are joined with "|" for the command line. For
                                        // example, a.jpg and b.jpg become a.jpg|b.jpg.
                                        string fileList = "";
                                        string separator = "|";
                                        string[] mediaPaths = null;

                                        if (files.Count() > 0)
                                        {
                                            mediaPaths = new string[files.Count()];
                                            for (int i = 0; i < files.Count; i++)
                                            {
                                                mediaPaths[i] = files[i];
                                                if (fileList.Length > 0)
                                                {
                                                    fileList += separator;
                                                }
                                                fileList += files[i];
                                            }
                                        }
                                        // The editing page adds the files to the current timeline.
                                        // Any other page starts a new process of this executable
                                        // with a slideshow of the files.
                                        if (currentPage == PageId.EditingPage)
                                        {
                                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                EditingSolution.GetEvent<MediaLibraryActionEvent>().Publish(new MediaLibraryActionEventArgs(MediaLibraryAction.AddFilesToTl, mediaPaths));
                                            }));
                                        }
                                        else
                                        {
                                            string path = Process.GetCurrentProcess().MainModule.FileName;

                                            if (!string.IsNullOrEmpty(path))
                                            {
                                                string slideshowArguments = string.Format("-new:slideshow -filelist:\"{0}\" -autosave:0", fileList);
                                                Process.Start(path, slideshowArguments);
                                            }
                                        }
                                    }));
                                }
                            }
                            else
                            {
                                // close pipe to let the nvtouch.exe continue running.
                                pipeServer.Close();
                                // No existing files were found, so the pipe is recycled.
                                pipeServer.Dispose();
                                pipeServer = null;

                                if (restartPipe)
                                {
                                    StartNVPipe();
                                }
                                return;
                            }
                        }
                    }
                    else
                    {
                        // close pipe to let the nvtouch.exe continue running.
                        pipeServer.Close();
                        // The second field was not -icf, so the pipe is recycled.
                        pipeServer.Dispose();
                        pipeServer = null;

                        if (restartPipe)
                        {
                            StartNVPipe();
                        }
                        return;
                    }

                    string opencmd = param.ElementAt(3);
                    if (string.Compare(opencmd, "-mode", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        opencmd = param.ElementAt(4);//mode
                        if (opencmd != "0" && opencmd != "1")// not a valid mode
                        {
                            pipeServer.Close();
                            pipeServer.Dispose();
                            pipeServer = null;

                            if (restartPipe)
                            {
                                StartNVPipe();
                            }
                            return;
                        }
                    }
                    else
                    {
                        // close pipe to let the nvtouch.exe continue running.
                        pipeServer.Close();
                        pipeServer.Dispose();
                        pipeServer = null;

                        if (restartPipe)
                        {
                            StartNVPipe();
                        }
                        return;
                    }

                    if (files.Count() > 0)
                    {
                        Dispatcher dispatcher = Application.Current.Dispatcher;

                        dispatcher.Invoke(
                            new Action(() =>
                            {
                                return;
                            }));
                    }
                }
                else
                {
                    // close pipe to let the nvtouch.exe continue running.
                    pipeServer.Close();
                    // Any message that matches none of the formats is dropped, and a new pipe is
                    // started.
                    pipeServer.Dispose();
                    pipeServer = null;

                    if (restartPipe)
                    {
                        StartNVPipe();
                    }

                    return;
                }
            }
            catch (Exception e)
            {
                // Exceptions from handling are traced. The cleanup below still runs.
                NVTrace.TraceOutput(e.ToString());
            }

            // Normal end for handled messages: the used pipe is released here when no earlier
            // branch has done so.
            if (null != pipeServer)
            {
                pipeServer.Close();
                pipeServer.Dispose();
                pipeServer = null;
            }

            // Starts a new pipe for the next client unless AbortServer has cleared restartPipe.
            if (restartPipe)
            {
                StartNVPipe();
            }
        }

        #endregion second instance support
    }
}
