/*
 * Runs the duplicate finder's borderless main window: it draws its own frame by reshaping the
 * window region, answering non-client hit tests and clamping the maximize rectangle through a
 * window-procedure hook, and it saves and restores its placement through Locator.Options. When the
 * window loads, it restores the thumbnail size, starts a background named-pipe server that accepts
 * folder lists from other processes, and queues license and update checks that can shut the
 * application down. The pipe thread parses each command into the fields argFolders, sourceApp,
 * scanType and noWarning. It then hands off to the UI dispatcher, which passes the command to the
 * current view through RunRemoveDuplicateTask. Dependency properties expose header-button
 * visibility, zoom and thumbnail state to XAML, and their change callbacks push the new values
 * into the view held by mainViewBorder.
 */
namespace Ellemex.Duplicate
{
    using TorsaLia;
    using Ellemex.Duplicate.Controls;
    using Ellemex.Duplicate.Helper;
    using Ellemex.Duplicate.Properties;
    using Ellemex.Duplicate.Resources;
    using Ellemex.Duplicate.Views;
    using Ellemex.DuplicateManager;
    using Ellemex.Framework.UXLibrary.Controls;
    using Ellemex.Framework.UXLibrary.Helper.Bbcode;
    using Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags;
    using Ellemex.Framework.Wpf.UI;
    using NeGuide;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Pipes;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security.Principal;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Windows.ApplicationModel.Core;
    using Windows.Management.Deployment;
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Width in pixels of the resize band along each edge that OnNcHitTest reports while the
        /// window is not maximized.
        /// </summary>
        private const int BORDER_SIZE = 5;
        /// <summary>
        /// Side of the square corner zones in OnNcHitTest. self_SizeChanged also adds a square of
        /// twice this size (20 px) at the bottom-right, so that corner of the rounded region stays
        /// square.
        /// </summary>
        private const int CORNER_SIZE = 10;
        /// <summary>
        /// Lower bound for the thumbnail slider in image views. IsZoomVisible_Changed picks either
        /// this value or the folder value below.
        /// </summary>
        public const int MIN_THUMBNAIL_SIZE_IMAGE = 190;
        public const int MIN_THUMBNAIL_SIZE_FOLDER = 101;
        /// <summary>
        /// Upper bound for thumbnails, exposed to bindings through MaxThumbnailSize.
        /// </summary>
        public const int MAX_THUMBNAIL_SIZE = 476;
        /// <summary>
        /// Default for both ThumbnailSize and MinThumbnailSize until Window_Loaded reads the saved
        /// setting.
        /// </summary>
        private const int InitialThumbnailSize = 190;

        /// <summary>
        /// Order in which CorrectPositionForAutoHideSystemTaskbar asks for an auto-hide taskbar.
        /// The first edge that returns a handle wins, so a left taskbar takes precedence over one
        /// on any other edge.
        /// </summary>
        private static readonly uint[] Edges = new uint[] { NativeMethods.ABE_LEFT, NativeMethods.ABE_TOP, NativeMethods.ABE_RIGHT, NativeMethods.ABE_BOTTOM };
        /// <summary>
        /// Set from CheckAndShowNewVersionDetailInfoDialog through the UI dispatcher, because that
        /// check runs on another dispatcher.
        /// </summary>
        public static readonly DependencyProperty IsUpdateAvailableProperty = DependencyProperty.Register("IsUpdateAvailable", typeof(Boolean), typeof(MainWindow), new UIPropertyMetadata(false));
        public static readonly DependencyProperty ViewTitleProperty = DependencyProperty.Register("ViewTitle", typeof(string), typeof(MainWindow), new UIPropertyMetadata(null));
        public static readonly DependencyProperty AppVersionProperty = DependencyProperty.Register("AppVersion", typeof(string), typeof(MainWindow), new UIPropertyMetadata(null));
        public static readonly DependencyProperty IsShowOptionButtonProperty = DependencyProperty.Register("IsShowOptionButton", typeof(Boolean), typeof(MainWindow), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsShowTitleBarProperty = DependencyProperty.Register("IsShowTitleBar", typeof(Boolean), typeof(MainWindow), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsShowBackButtonProperty = DependencyProperty.Register("IsShowBackButton", typeof(Boolean), typeof(MainWindow), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsShowSimilarSettingComboxProperty = DependencyProperty.Register("IsShowSimilarSettingCombox", typeof(Boolean), typeof(MainWindow), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsShowRefreshButtonProperty = DependencyProperty.Register("IsShowRefreshButton", typeof(Boolean), typeof(MainWindow), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsShowViewTypeChangeButtonProperty = DependencyProperty.Register("IsShowViewTypeChangeButton", typeof(Boolean), typeof(MainWindow), new UIPropertyMetadata(false));
        /// <summary>
        /// Its change callback ignores the new value and recomputes MinThumbnailSize from the type
        /// of the current view.
        /// </summary>
        public static readonly DependencyProperty IsZoomVisibleProperty = DependencyProperty.Register("IsZoomVisible", typeof(Boolean), typeof(MainWindow), new PropertyMetadata(false, IsZoomVisible_Changed));
        /// <summary>
        /// No explicit default is given, so the default is false. The callback copies each change
        /// into the current view.
        /// </summary>
        public static readonly DependencyProperty IsZoomingProperty = DependencyProperty.Register("IsZooming", typeof(Boolean), typeof(MainWindow), new UIPropertyMetadata(IsZooming_Changed));
        /// <summary>
        /// Each change is pushed into the current view and saved to user settings by
        /// ThumbnailSize_Changed.
        /// </summary>
        public static readonly DependencyProperty ThumbnailSizeProperty = DependencyProperty.Register("ThumbnailSize", typeof(int), typeof(MainWindow), new UIPropertyMetadata(InitialThumbnailSize, ThumbnailSize_Changed));
        public static readonly DependencyProperty MinThumbnailSizeProperty = DependencyProperty.Register("MinThumbnailSize", typeof(int), typeof(MainWindow), new UIPropertyMetadata(InitialThumbnailSize));
        /// <summary>
        /// Setting this property starts or stops the live guide through IsLiveGuideEnabled_Changed,
        /// so code only writes the property and never calls the guide directly to toggle it.
        /// </summary>
        public static readonly DependencyProperty IsLiveGuideEnabledProperty = DependencyProperty.Register("IsLiveGuideEnabled", typeof(Boolean), typeof(MainWindow), new UIPropertyMetadata(IsLiveGuideEnabled_Changed));
        public static bool ShowThumbnail = true;
        /// <summary>
        /// ServerThread recreates the pipe after every connection while this is true. AbortServer
        /// clears it, so the connection it makes during shutdown ends the server loop instead of
        /// restarting it.
        /// </summary>
        private bool restartPipe = true;
        /// <summary>
        /// Default display mode for result lists. The view buttons copy it into SimilarView.
        /// </summary>
        public static readonly DependencyProperty DisplayTypeProperty = DependencyProperty.Register("DisplayType", typeof(DisplayType), typeof(MainWindow),
            new UIPropertyMetadata(DisplayType.Thumbnail));

        /// <summary>
        /// Exists only while desktop composition is on. Window_Loaded and OnDwmCompositionChanged
        /// create it, and OnDwmCompositionChanged closes it.
        /// </summary>
        private ShadowWindow shadowWindow;

        /// <summary>
        /// The saved placement is restored before the window is first shown, so the Left, Top,
        /// Width and Height set there take effect on the first show. The live guide object is also
        /// created here because HomeButton_Click and the menu handlers dereference App.LiveGuide
        /// without a null check.
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();

            this.RestoreWindowPlacement();
            this.IsShowTitleBar = false;
            this.Loaded += Window_Loaded;
            this.SizeChanged += self_SizeChanged;
            this.Closed += MainWindow_Closed;
            this.Closing += MainWindow_Closing;
            this.PreviewKeyDown += new KeyEventHandler(MainWindow_PreviewKeyDown);

            App.LiveGuide = new NeGuide.LiveGuide();
            // The guide may report that it went inactive from outside the UI thread, so the
            // callback is InactiveLiveGuide, which marshals to the dispatcher.
            App.LiveGuide.SetUICallback(InactiveLiveGuide);

            App.LiveGuide.Select(1, 0, 0, 0, 1, 0, "", "");
        }

        /// <summary>
        /// Dependency properties may only be set on the dispatcher thread, so the reset is queued
        /// there. Setting false runs IsLiveGuideEnabled_Changed, which tells the guide to
        /// deactivate. The check on Application.Current skips the work once the application object
        /// is gone.
        /// </summary>
        public void InactiveLiveGuide()
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.IsLiveGuideEnabled = false;
                }));
            }
        }

        /// <summary>
        /// F1 opens the guided help only when IsLiveGuideSupported (license plus installed helper);
        /// otherwise it shows the About box. Marking the key handled keeps focused controls from
        /// also reacting to it.
        /// </summary>
        void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                if (IsLiveGuideSupported)
                {
                    License.LaunchEllemexKnownHow();
                    this.IsLiveGuideEnabled = true;
                }
                else
                {
                    var dlg = new AboutBox();
                    dlg.Owner = Application.Current.MainWindow;
                    dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    dlg.ShowDialog();
                }
                e.Handled = true;
            }
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Unblocks a pipe thread that is still waiting for a client, so it ends instead of
        /// listening after the window is gone.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            this.AbortServer();
        }

        /// <summary>
        /// Converts the new size from device-independent units to pixels, then builds the window
        /// region. For an 800x600 px window, that is a rounded rectangle (0,0,801,601) with 23 px
        /// corner ellipses, OR'd with the square (780,580,800,600), giving a square bottom-right
        /// corner. The square is deleted right after CombineRgn because its shape has already been
        /// merged into rgn.
        /// </summary>
        private void self_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var windowHandle = new WindowInteropHelper(this).Handle;
            int width = NativeMethods.ConvertDIUToPixel(e.NewSize.Width);
            int height = NativeMethods.ConvertDIUToPixel(e.NewSize.Height);

            if (this.WindowState != WindowState.Maximized)
            {
                IntPtr rgn = NativeMethods.CreateRoundRectRgn(0, 0, width + 1, height + 1, 23, 23);

                IntPtr rectangle = NativeMethods.CreateRectRgn(width - CORNER_SIZE * 2, height - CORNER_SIZE * 2, width, height);

                NativeMethods.CombineRgn(rgn, rgn, rectangle, NativeMethods.CombineRgnStyles.RGN_OR);
                NativeMethods.DeleteObject(rectangle);

                NativeMethods.SetWindowRgn(windowHandle, rgn, 1);
                NativeMethods.DeleteObject(rgn);
            }
            else
            {
                // A null region removes the clipping, so a maximized window fills the work area
                // with square corners.
                NativeMethods.SetWindowRgn(windowHandle, IntPtr.Zero, 1);
            }
        }

        /// <summary>
        /// This is the first point where the HWND exists, so the message hook must be added here
        /// rather than in the constructor. ShowMode 1 is the value SaveWindowPlacement writes for a
        /// maximized window.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            HwndSource source = (HwndSource)PresentationSource.FromDependencyObject(this);
            if (source != null)
            {
                source.AddHook(this.WindowProc);
            }

            this.WindowState = Locator.Options.MainWindow.ShowMode == 1 ? WindowState.Maximized : WindowState.Normal;
        }

        /// <summary>
        /// Raised at most once per load, at SystemIdle priority after Window_Loaded, and only if
        /// the window is still loaded by then.
        /// </summary>
        public static event EventHandler LoadingCompleted;

        public bool IsUpdateAvailable
        {
            get { return (bool)this.GetValue(IsUpdateAvailableProperty); }
            set { this.SetValue(IsUpdateAvailableProperty, value); }
        }

        public string ViewTitle
        {
            get { return (string)this.GetValue(ViewTitleProperty); }
            set { this.SetValue(ViewTitleProperty, value); }
        }

        public string AppVersion
        {
            get { return (string)this.GetValue(AppVersionProperty); }
            set { this.SetValue(AppVersionProperty, value); }
        }

        public bool IsShowOptionButton
        {
            get { return (bool)this.GetValue(IsShowOptionButtonProperty); }
            set
            {
                this.SetValue(IsShowOptionButtonProperty, value);
            }
        }

        public bool IsShowTitleBar
        {
            get { return (bool)this.GetValue(IsShowTitleBarProperty); }
            set
            {
                this.SetValue(IsShowTitleBarProperty, value);
            }
        }

        public bool IsShowBackButton
        {
            get
            {
                return (bool)GetValue(IsShowBackButtonProperty);
            }
            set
            {
                SetValue(IsShowBackButtonProperty, value);
            }
        }

        public bool IsShowRefreshButton
        {
            get
            {
                return (bool)GetValue(IsShowRefreshButtonProperty);
            }
            set
            {
                SetValue(IsShowRefreshButtonProperty, value);
            }
        }


        public bool IsShowSimilarSettingCombox
        {
            get
            {
                return (bool)GetValue(IsShowSimilarSettingComboxProperty);
            }
            set
            {
                SetValue(IsShowSimilarSettingComboxProperty, value);
            }
        }

        public bool IsShowViewTypeChangeButton
        {
            get
            {
                return (bool)GetValue(IsShowViewTypeChangeButtonProperty);
            }
            set
            {
                SetValue(IsShowViewTypeChangeButtonProperty, value);
            }
        }

        public bool IsZoomVisible
        {
            get { return (bool)this.GetValue(IsZoomVisibleProperty); }
            set { this.SetValue(IsZoomVisibleProperty, value); }
        }

        public bool IsZooming
        {
            get { return (bool)this.GetValue(IsZoomingProperty); }
            set { this.SetValue(IsZoomingProperty, value); }
        }

        public int ThumbnailSize
        {
            get { return (int)this.GetValue(ThumbnailSizeProperty); }
            set { this.SetValue(ThumbnailSizeProperty, value); }
        }

        public int MinThumbnailSize
        {
            get
            {
                return (int)GetValue(MinThumbnailSizeProperty);
            }
            set
            {
                SetValue(MinThumbnailSizeProperty, value);
            }
        }

        public bool IsLiveGuideEnabled
        {
            get { return (bool)this.GetValue(IsLiveGuideEnabledProperty); }
            set
            {
                this.SetValue(IsLiveGuideEnabledProperty, value);
            }
        }

        public DisplayType DisplayType
        {
            get { return (DisplayType)this.GetValue(DisplayTypeProperty); }
            set
            {
                this.SetValue(DisplayTypeProperty, value);
            }
        }

        public int MaxThumbnailSize { get { return MAX_THUMBNAIL_SIZE; } }

        /// <summary>
        /// Depends only on the license query with these fixed arguments, re-evaluated on every
        /// read.
        /// </summary>
        public bool IsKnowHowVisible
        {
            get
            {
                return EllemexLicenseWrap.License_Check(415, 551);
            }
        }

        /// <summary>
        /// Needs both the same license check as IsKnowHowVisible and an installed helper. F1 uses
        /// this to choose between the guide and the About box.
        /// </summary>
        public bool IsLiveGuideSupported
        {
            get
            {
                return EllemexLicenseWrap.License_Check(415, 551) && License.IsEllemexKnownHowInstalled();
            }
        }

        /// <summary>
        /// Turning the guide on launches the helper, then enables the guide with the assembly
        /// version, the two-letter UI language and the main window handle (converted to a 32-bit
        /// value), and records two analytics events. Turning it off deactivates the guide. Nothing
        /// happens if App.LiveGuide has not been created.
        /// </summary>
        private static void IsLiveGuideEnabled_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MainWindow mainWindow = d as MainWindow;
            if (mainWindow != null)
            {
                if (App.LiveGuide != null)
                {
                    if (mainWindow.IsLiveGuideEnabled)
                    {
                        License.LaunchEllemexKnownHow();
                        string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                        int winHandle = new WindowInteropHelper(Application.Current.MainWindow).Handle.ToInt32();
                        string appName = "Ellemex Platinum 2027";
                        App.LiveGuide.EnableEllemexGuide("Ellemex DuplicateManager", version, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, (UInt32)winHandle, appName);

                        Helper.GAnalyticsHelper.TrackLevelTwoEvent("Happend Screen", "EllemexKnowHow PLUS", "Enable Live Guide");
                        Helper.GAnalyticsHelper.TrackLevelTwoEvent("Happend Screen", "EllemexKnowHow PLUS", "Click Ellemex KnowHow PLUS");
                    }
                    else
                    {
                        App.LiveGuide.InactiveEllemexGuide();
                    }
                }
            }
        }
        
        /// <summary>
        /// The new value is not read. For example, if a FolderDetailView is hosted,
        /// MinThumbnailSize becomes 101; any other view, or no IViewCommon view at all, gets 190.
        /// </summary>
        private static void IsZoomVisible_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MainWindow mainWindow = d as MainWindow;

            if (mainWindow == null)
            {
                return;
            }

            IViewCommon view = mainWindow.mainViewBorder.Child as IViewCommon;
            if (view != null && view is FolderDetailView)
            {
                mainWindow.MinThumbnailSize = MIN_THUMBNAIL_SIZE_FOLDER;
            }
            else
            {
                mainWindow.MinThumbnailSize = MIN_THUMBNAIL_SIZE_IMAGE;
            }
        }

        /// <summary>
        /// Runs only when the value actually changes. The Window_Loaded assignment therefore
        /// triggers a save only if the stored size differs from 190. Every change (for example,
        /// each step of a slider drag) is written to settings immediately through SafeSave.
        /// </summary>
        private static void ThumbnailSize_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d == null)
            {
                throw new ArgumentNullException("d");
            }

            MainWindow mainWindow = d as MainWindow;
            if (mainWindow != null)
            {
                IViewCommon currentView = mainWindow.mainViewBorder.Child as IViewCommon;
                if (currentView != null)
                {
                    currentView.ThumbnailSize = mainWindow.ThumbnailSize;
                }
                Settings.Default.ThumbnailSize = mainWindow.ThumbnailSize;
                UserConfigValidation.SafeSave();
            }
        }

        /// <summary>
        /// Forwards the zoom state to the hosted view. If the child is not an IViewCommon, the
        /// value stays on the window only.
        /// </summary>
        private static void IsZooming_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d == null)
            {
                throw new ArgumentNullException("d");
            }

            MainWindow mainWindow = d as MainWindow;
            if (mainWindow != null)
            {
                IViewCommon currentView = mainWindow.mainViewBorder.Child as IViewCommon;
                if (currentView != null)
                {
                    currentView.IsZooming = mainWindow.IsZooming;
                }
            }
        }

        /// <summary>
        /// Window_Loaded runs the startup sequence once the window is loaded: window styling,
        /// deferred LoadingCompleted, home view, pipe server, first-run guide, update check and,
        /// last, the license gate queued at Normal priority.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var version = Application.ResourceAssembly.GetName().Version.ToString();
            AppVersion = "  " + version;   // Layout

            // Get HWND
            HwndSource source = (HwndSource)PresentationSource.FromDependencyObject(this);
            // Without an HWND the rest of startup is skipped, including the pipe server and the
            // license gate.
            if (source == null)
            {
                return;
            }

            // Assigning the saved size goes through ThumbnailSize_Changed, which also pushes it
            // into any hosted view.
            this.ThumbnailSize = Ellemex.Duplicate.Properties.Settings.Default.ThumbnailSize;

            // Get window style
            int style = NativeMethods.GetWindowLong(source.Handle, NativeMethods.GWL_STYLE);

            style |= 0x70000; // WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX
            NativeMethods.SetWindowLong(source.Handle, NativeMethods.GWL_STYLE, style);

            // Windows versions below 6 have no desktop composition, so a drawn border and 1-unit
            // side margins take the place of the shadow window. On later versions, the shadow
            // appears only while composition is on.
            if (Environment.OSVersion.Version.Major < 6)
            {
                this.applicationBorder.Visibility = Visibility.Visible;
                this.mainContent.Margin = new Thickness(1, 0, 1, 0);
            }
            else
            {
                if (DwmHelper.IsCompositionEnabled)
                {
                    // Show shadow
                    this.shadowWindow = new ShadowWindow();
                    this.shadowWindow.Show(this);
                }
            }

            // SystemIdle priority runs after layout and the first render. IsLoaded is checked
            // again because the window may close before the callback runs. The handler is copied
            // to a local so a concurrent unsubscribe cannot null it between the check and the
            // call.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, (Action)(() =>
            {
                if (!this.IsLoaded)
                {
                    return;
                }

                EventHandler eh = LoadingCompleted;

                if (eh != null)
                {
                    eh(this, e);
                }
            }));           

            ((System.Windows.Controls.Button)MainWindowHeader.FindChildByName("PART_HomeButton")).Click += new RoutedEventHandler(HomeButton_Click);

            // The home view is installed before the pipe server starts, so a command that arrives
            // early finds a current view to route to.
            Locator.setMainView(new HomeView());

            // Briefly making the window topmost and activating it brings it in front of other
            // windows at startup without leaving it pinned.
            this.Topmost = true;
            this.Activate();
            this.Topmost = false;

            UserDataHelper.Instance.StartCollection();

            this.StartDuplcatePipe();

            var app = Application.Current as App;
            if (app != null)
            {
                app.MainWindowHandle = this.GetHandle();
            }

            // Registers a color-tag handler factory as the default for the bbcode text helper used
            // by framework controls.
            TagHandlers.RegisterDefaultHandler(new ColorHandlerFactory());

            string applicationVersion = CommonSettings.Instance.ApplicationVersion;
            version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            if (String.Compare(applicationVersion, version, StringComparison.OrdinalIgnoreCase) != 0
                || (app != null && app.ForceEnableLiveGuide))
            {
                this.IsLiveGuideEnabled = true;
            }

            CommonSettings.Instance.ApplicationVersion = version;
            CommonSettings.Instance.Save();

            //check new version detail dialog show
            CheckAndShowNewVersionDetailInfoDialog();

            // License gate. The application keeps running only when the -1 check (_hasUxLicense)
            // passes and one of these holds: the 551 check fails, the user is signed in, or the
            // app is free or branded and the sign-in dialog does not return true. Every other
            // combination shows the start message box and shuts down.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                var mainWindowHandle = this.GetHandle();
                int dm_licensed = 415;
                var starttime = Environment.TickCount;
                var _hasUxLicense = EllemexLicenseWrap.License_Check(dm_licensed, -1);
                if (!EllemexLicenseWrap.License_Check(dm_licensed, 551))
                {
                    if (!_hasUxLicense)
                    {
                        new LaunchEllemexStartMessageBox() { Owner = this }.ShowDialog();
                        Application.Current.Shutdown();
                        return;
                    }
                }

                else
                {
                    bool isFreeApp = EllemexLicenseWrap.License_IsFreeVersion(dm_licensed);
                    bool isSignInEllemex = EllemexLicenseWrap.License_IsSignInEllemexAccount(dm_licensed);
                    bool isBranding = false;

                    // Only a branding result of 2 counts as branded; any other value leaves
                    // isBranding false.
                    if (EllemexLicenseWrap.License_CheckBranding(dm_licensed) == 2)
                    {
                        isBranding = true;
                    }

                    if (!isSignInEllemex)
                    {
                        if (_hasUxLicense)
                        {
                            if (isFreeApp || isBranding)
                            {
                                // A true result from the sign-in dialog ends the application here;
                                // any other result lets startup continue.
                                if (new SignInFreeDialog(isFreeApp, isBranding) { Owner = this }.ShowDialog() == true)
                                {
                                    Application.Current.Shutdown();
                                    return;
                                }
                            }
                            else
                            {
                                new LaunchEllemexStartMessageBox() { Owner = this }.ShowDialog();
                                Application.Current.Shutdown();
                                return;
                            }
                        }
                        else
                        {
                            new LaunchEllemexStartMessageBox() { Owner = this }.ShowDialog();
                            Application.Current.Shutdown();
                            return;
                        }
                    }
                    else
                    {
                        if (!_hasUxLicense)
                        {
                            new LaunchEllemexStartMessageBox() { Owner = this }.ShowDialog();
                            Application.Current.Shutdown();
                            return;
                        }
                    }
                }
            }));
        }

        private bool IsNeedUpdate(string newVersion, string curVersion)
        {
            if (!newVersion.IsNullOrEmpty() && !curVersion.IsNullOrEmpty())
            {
                Version newV = new Version(newVersion);
                Version curV = new Version(curVersion);
                if (newV > curV)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// CheckAndShowNewVersionDetailInfoDialog does its work on Locator.LicenseCheckDispatcher
        /// and marshals every UI change to the application dispatcher. It reads update.xml from the
        /// temp folder for the force flag, version and release notes. It sets IsUpdateAvailable
        /// and, when allowed, shows the details dialog. When mustShowDialog is true (the update
        /// command), the dialog is shown even if this version was shown before, but still only if a
        /// newer version exists.
        /// </summary>
        private void CheckAndShowNewVersionDetailInfoDialog(bool mustShowDialog=false)
        {
            Locator.LicenseCheckDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                bool isMustUpdate = false;

                // isMustUpdate is passed without ref, so this call cannot change it. It becomes
                // true only from the XML force field below.
                bool hasUpdateInfo = TorsaLia.EllemexLicenseWrap.License_CheckUpdate(415, isMustUpdate);
                if (!hasUpdateInfo) return;

                // The update description is read from a fixed update.xml under the user's temp
                // folder. Without the file, nothing is updated, not even IsUpdateAvailable.
                string path = System.IO.Path.Combine(Path.GetTempPath(), $@"{"Ellemex"}\{"Update"}{415}\{"update.xml"}");
                if (!File.Exists(path)) return;
                XMLFileHelper xmlFileHelper = new XMLFileHelper();
                xmlFileHelper.Load(path);
                var forceUpdatestring = xmlFileHelper.ReadItemValue("force");
                if (!forceUpdatestring.IsNullOrEmpty())
                {
                    // Only "true", in any letter case, forces the update. Any other non-empty text
                    // means not forced, and a missing value keeps false.
                    isMustUpdate = String.Compare(forceUpdatestring, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
                }
                string version = xmlFileHelper.ReadItemValue("version");
                string detailInfo = xmlFileHelper.ReadItemValue("releaseNote");

                // The result of the license query is replaced here. From this point, hasUpdateInfo
                // means that the XML version is newer than the running assembly.
                hasUpdateInfo = this.IsNeedUpdate(version, Application.ResourceAssembly.GetName().Version.ToString()); 
                if (hasUpdateInfo & !string.IsNullOrEmpty(version))
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        IsUpdateAvailable = true;
                    }));

                    bool isShowDialog = mustShowDialog || isMustUpdate;

                    if (!isShowDialog)
                    {
                        string lastShowVersion = RegistryHelper.GetLastShowUpdateVersion();
                        // Each new version is shown once. If the last recorded version is "3.2"
                        // and the XML says "3.2", no dialog appears; "3.3" shows it and records
                        // "3.3" before the user sees the dialog.
                        bool showDialog = !version.Equals(lastShowVersion);
                        if (showDialog)
                        {
                            isShowDialog = showDialog;
                            RegistryHelper.SetLastShowUpdateVersion(version);
                        }
                    }

                    if (isShowDialog)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            NewVersionDetailInfoDialog dialog = new NewVersionDetailInfoDialog(version, detailInfo, isMustUpdate);
                            bool? result = dialog.ShowDialog();
                            // Accepting starts the launcher with the update-page argument, then
                            // releases the pipe and shuts down on a later dispatcher pass. If the
                            // launcher path is empty or missing, nothing happens.
                            if (result == true)
                            {
                                string applicationPath = License.GetAppPath(Ellemex.License.EllemexApplicationId.EllemexApp_EllemexLauncher2019);
                                if (!String.IsNullOrEmpty(applicationPath) && File.Exists(applicationPath))
                                {
                                    Process.Start(applicationPath, EllemexStartArguments);

                                    this.AbortServer();
                                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        Application.Current.Shutdown();
                                    }));
                                }
                            }
                        }));
                    }
                }
                else
                {
                    // An older, equal or missing version clears the update badge.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        IsUpdateAvailable = false;
                    }));
                }
            }));
        }

        /// <summary>
        /// A single quoted command-line argument whose brace-delimited key/value pairs ask the
        /// launcher to open its update page for this app id.
        /// </summary>
        private string EllemexStartArguments
        {
            get
            {
                return "\"--ns-arguments={'type':'open', 'page':'update','appid':'" + 415 + "'}\"";
            }
        }

        /// <summary>
        /// StartDuplcatePipe replaces the pipe server. A previous thread is aborted only while no
        /// client is connected. When ServerThread itself calls this to restart, pipeConnected is
        /// already true, so the running thread is not aborted and simply returns once this method
        /// finishes. If the server stream cannot be created, no thread starts and the pipe stays
        /// down until the next call.
        /// </summary>
        private void StartDuplcatePipe()
        {
            try
            {
                if (this.serverPipe != null)
                {
                    if (!this.pipeConnected)
                    {
                        this.serverPipe.Abort();
                    }
                }
                this.serverPipe = null;

                try
                {
                    // A single allowed instance: if another server instance already holds this
                    // pipe name, the constructor throws and the method returns early.
                    this.pipeServer = new NamedPipeServerStream("4fafc8f3-1701-4edc-be7b-7af0f942b248", PipeDirection.InOut, 1);
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                    return;
                }

                this.serverPipe = new Thread(this.ServerThread);
                this.serverPipe.Name = "pipeServer";
                // A background thread, so a thread still blocked in WaitForConnection does not
                // keep the process alive.
                this.serverPipe.IsBackground = true;
                this.serverPipe.Start();
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// AbortServer is needed because WaitForConnection blocks with no timeout. It clears
        /// restartPipe first, then connects a client that writes nothing and closes. The server
        /// reads an empty command, disposes the pipe and, seeing restartPipe false, does not
        /// restart. If a client is already connected, nothing is sent. Connection failures, such as
        /// the 500 ms timeout, are only traced.
        /// </summary>
        private void AbortServer()
        {
            try
            {
                if (!this.pipeConnected)
                {
                    this.restartPipe = false;
                    NamedPipeClientStream clientStream = new NamedPipeClientStream(".", "4fafc8f3-1701-4edc-be7b-7af0f942b248", PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
                    clientStream.Connect(500);
                    clientStream.Close();
                    clientStream.Dispose();
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// argFolders, sourceApp, scanType and noWarning are written by the pipe thread and read
        /// later on the UI thread, including by ScanDialogClosed, so a newer command overwrites
        /// what an older pending one will use.
        /// </summary>
        private string[] argFolders;
        private string sourceApp;
        private ScanFileType scanType;
        private bool noWarning;

        /// <summary>
        /// ServerThread handles one connection per server instance. It reads a single '|'-separated
        /// string, validates and parses it, queues the work on the UI dispatcher and then recreates
        /// the pipe. For example, "C:\Photos|-image|X" (where X is in ApplicationNameList) gives
        /// sourceApp X, the Image flag, and the folder "C:\Photos\". Every exit path disposes
        /// pipeServer and restarts it while restartPipe is true.
        /// </summary>
        private void ServerThread()
        {
            try
            {
                if (pipeServer != null)
                {
                    this.pipeConnected = false;
                    pipeServer.WaitForConnection();
                    this.pipeConnected = true;
                }

                StreamString stream = new StreamString(pipeServer);
                string command = stream.ReadString();

                // An empty string is also what AbortServer's probe connection produces.
                if (command.IsNullOrEmpty())
                {
                    this.pipeServer.Close();
                    this.pipeServer.Dispose();
                    this.pipeServer = null;

                    if (restartPipe)
                    {
                        this.StartDuplcatePipe();
                    }
                    return;
                }

                argFolders = command.Split('|');
                scanType = ScanFileType.None;

                // At least two fields are required, so a command without any '|' separator is
                // ignored.
                if (argFolders.Length <= 1)
                {
                    this.pipeServer.Close();
                    this.pipeServer.Dispose();
                    this.pipeServer = null;

                    if (restartPipe)
                    {
                        this.StartDuplcatePipe();
                    }
                    return;
                }

                // The live-guide argument may appear in any position, in either of its two
                // accepted forms.
                if (argFolders.Any(ar => { return String.Compare(ar, App.LiveGuideArgument, StringComparison.OrdinalIgnoreCase) == 0; }) ||
                    argFolders.Any(ar => String.Compare(ar, App.LiveGuideArgumentExtension, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        this.IsLiveGuideEnabled = true;
                    }));
                }

                sourceApp = string.Empty;
                // Only the last field is checked against the known caller names. An unknown caller
                // is reported under a generic localized name, and its field stays in the list.
                if (StreamString.ApplicationNameList.Contains(argFolders.Last()))
                {
                    sourceApp = argFolders.Last();
                    argFolders = argFolders.Take(argFolders.Length - 1).ToArray();
                }
                else
                {
                    sourceApp = Strings.IDS_SOME_APPLICATION;
                }

                var folders = new List<string>();
                for (int i = 0; i < argFolders.Length; i++)
                {
                    if (String.Compare(argFolders[i], "-image", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // Clearing and then setting the flag leaves it set whether or not it was
                        // set before. Repeated switches therefore have the same effect as one.
                        scanType &= ~(ScanFileType.Image);
                        scanType |= ScanFileType.Image;
                    }
                    else if (String.Compare(argFolders[i], "-audio", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        scanType &= ~(ScanFileType.Audio);
                        scanType |= ScanFileType.Audio;
                    }
                    else if (String.Compare(argFolders[i], "-video", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        scanType &= ~(ScanFileType.Video);
                        scanType |= ScanFileType.Video;
                    }
                    else
                    {
                        // Every non-switch field is treated as a folder and normalized to end with
                        // a backslash.
                        if (!argFolders[i].EndsWith("\\"))
                        {
                            argFolders[i] += "\\";
                        }
                        folders.Add(argFolders[i]);
                    }
                }
                argFolders = folders.ToArray();

                noWarning = false;
                // While files are being deleted, the command is dropped without any prompt to the
                // user.
                if (Locator.IsDeletingInProgressing)
                {
                    this.pipeServer.Close();
                    this.pipeServer.Dispose();
                    this.pipeServer = null;

                    if (restartPipe)
                    {
                        this.StartDuplcatePipe();
                    }
                    return;
                }

                // The pipe thread does not wait for this work. It continues at once to dispose and
                // restart the pipe, while the scan setup runs later on the UI dispatcher.
                Locator.UIDispatcher.BeginInvoke(DispatcherPriority.Normal,
                           (Action)(async () =>
                           {
                               // If a scan is running, the user is asked before it is discarded.
                               // noWarning is set so that RunRemoveDuplicateTask does not ask a
                               // second time. After both scans are cancelled, the new command runs
                               // immediately only if the scanner is already idle; otherwise it
                               // waits for DialogClosed.
                               if (ESScannerManager.Instance.IsBusy)
                               {
                                   noWarning = true;
                                   MessageBoxResult boxResult = MessageBoxResult.None;
                                   var str = string.Format(Strings.IDS_DUP_HANDOVER_FOLDERS_BE_LOST, sourceApp);
                                   boxResult = UXMessageBox.Show((NeverShowAgain)null, str, MessageBoxButton.YesNo);

                                   if (boxResult == MessageBoxResult.No)
                                   {
                                       return;
                                   }
                                   else if (boxResult == MessageBoxResult.Yes)
                                   {
                                       ESScannerManager.Instance.CancelExact();
                                       ESScannerManager.Instance.CancelSimilar();
                                       if (!ESScannerManager.Instance.IsBusy)
                                       {
                                           await this.RunRemoveDuplicateTask(argFolders, sourceApp, scanType);
                                       }
                                       else
                                       {
                                           ESScannerManager.DialogClosed += ScanDialogClosed;
                                       }
                                       return;
                                   }
                               }
                               await this.RunRemoveDuplicateTask(argFolders, sourceApp, scanType);
                           }));

            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            // Reached after a successful hand-off or a traced exception. The connection is
            // finished in either case, so the stream is released and, unless shutting down, a
            // fresh server instance is started.
            if (this.pipeServer != null)
            {
                this.pipeServer.Close();
                this.pipeServer.Dispose();
                this.pipeServer = null;
            }

            if (restartPipe)
            {
                this.StartDuplcatePipe();
            }
        }

        /// <summary>
        /// ScanDialogClosed unsubscribes before doing any work, so the handler runs only once per
        /// subscription. It uses the stored fields from the most recent command.
        /// </summary>
        private void ScanDialogClosed(object sender, EventArgs e)
        {
            ESScannerManager.DialogClosed -= this.ScanDialogClosed;
            this.RunRemoveDuplicateTask(argFolders, sourceApp, scanType);
        }

        /// <summary>
        /// RunRemoveDuplicateTask routes a received command by the type of the current view.
        /// HomeView takes the folders directly. SimilarView is notified first; if that leaves a
        /// HomeView current, the scan is restarted there. Detail views ask for confirmation unless
        /// noWarning is set, then return to the start. ToDeleteView and SummaryView return to the
        /// start without asking. Other view types ignore the command.
        /// </summary>
        private async Task RunRemoveDuplicateTask(string[] folders, string sourceApp, ScanFileType scanType)
        {
            IViewCommon currentView = Locator.GetCurrentView() as IViewCommon;
            ViewType viewType = currentView.CurrentViewType;
            switch (viewType)
            {
                case ViewType.HomeView:
                    {
                        HomeView currentHomeView = currentView as HomeView;
                        if (currentHomeView != null)
                        {
                            currentHomeView.HomeView_NewArgsReceived(folders, sourceApp, scanType);
                        }
                    }
                    break;
                case ViewType.SimilarView:
                    {
                        SimilarView similarView = currentView as SimilarView;
                        if (similarView != null)
                        {
                            similarView.SimilarView_NewArgsReceived(folders, sourceApp, noWarning);
                        }

                        // The current view is read again because SimilarView_NewArgsReceived may
                        // have navigated back to the home view.
                        var curView = Locator.GetCurrentView();
                        if (curView is HomeView)
                        {
                            var currentHmView = curView as HomeView;
                            currentHmView.CleanAddedFolder();
                            await currentHmView.AddFolderByPath(folders.ToList());

                            // A requested scan type is applied and saved only on 64-bit systems
                            // and only if the command named at least one type. Otherwise the home
                            // view keeps its current type.
                            if (currentHmView.Is64BitOperatingSystem && scanType != ScanFileType.None)
                            {
                                currentHmView.ScanFileType = scanType;
                                Settings.Default.ScanFileType = (int)(currentHmView.ScanFileType);
                                Ellemex.Duplicate.Helper.UserConfigValidation.SafeSave();
                            }

                            currentHmView.StartScanAutomaticly();
                        }
                    }
                    break;
                case ViewType.ImageDetailView:
                case ViewType.FolderDetailView:
                case ViewType.SimilarDetailView:
                    {
                        if (!noWarning)
                        {
                            var str = string.Format(Strings.IDS_DUP_HANDOVER_FOLDERS_BE_LOST, sourceApp);
                            var result = UXMessageBox.Show((NeverShowAgain)null, str, MessageBoxButton.YesNo);
                            if (result == MessageBoxResult.No)
                            {
                                return;
                            }
                        }

                        // Navigation happens after confirmation, so answering No leaves the detail
                        // view and its results untouched.
                        Locator.goBackBegining();

                        var currentHmView = Locator.GetCurrentView() as HomeView;
                        if (currentHmView != null)
                        {
                            currentHmView.CleanAddedFolder();
                            await currentHmView.AddFolderByPath(folders.ToList());

                            if (currentHmView.Is64BitOperatingSystem && scanType != ScanFileType.None)
                            {
                                currentHmView.ScanFileType = scanType;
                                Settings.Default.ScanFileType = (int)(currentHmView.ScanFileType);
                                Ellemex.Duplicate.Helper.UserConfigValidation.SafeSave();
                            }

                            currentHmView.StartScanAutomaticly();
                        }
                    }
                    break;
                    case ViewType.ToDeleteView:
                    {
                        Locator.goBackBegining();
                        var currentHmView = Locator.GetCurrentView() as HomeView;
                        if (currentHmView != null)
                        {
                            currentHmView.CleanAddedFolder();
                            await currentHmView.AddFolderByPath(folders.ToList());

                            if (currentHmView.Is64BitOperatingSystem && scanType != ScanFileType.None)
                            {
                                currentHmView.ScanFileType = scanType;
                                Settings.Default.ScanFileType = (int)(currentHmView.ScanFileType);
                                Ellemex.Duplicate.Helper.UserConfigValidation.SafeSave();
                            }

                            currentHmView.StartScanAutomaticly();
                        }
                    }
                    break;
                case ViewType.SummaryView:
                {
                    Locator.goBackBegining();

                    var currentHmView = Locator.GetCurrentView() as HomeView;
                    if (currentHmView != null)
                    {
                        currentHmView.CleanAddedFolder();
                        await currentHmView.AddFolderByPath(folders.ToList());

                        if (currentHmView.Is64BitOperatingSystem && scanType != ScanFileType.None)
                        {
                            currentHmView.ScanFileType = scanType;
                            Settings.Default.ScanFileType = (int)(currentHmView.ScanFileType);
                            Ellemex.Duplicate.Helper.UserConfigValidation.SafeSave();
                        }

                        currentHmView.StartScanAutomaticly();
                    }
                }
                break;
            }
        }

        /// <summary>
        /// HomeButton_Click warns before leaving any result or preview view, unless the user turned
        /// that warning off. It then resets the guide to the home context, returns to the start
        /// view and, if enabled, writes the log of deleted files.
        /// </summary>
        private void HomeButton_Click(object sender, RoutedEventArgs e)
        {
            var frameworkElement = Locator.GetCurrentView();
            if (frameworkElement is FolderDetailView
                || frameworkElement is ImageDetailView
                || frameworkElement is DuplicateView
                || frameworkElement is SimilarView
                || frameworkElement is SimilarDetailView
                || frameworkElement is ImagePreviewView)
            {
                if (Settings.Default.IsShowGoBackHomeViewWarning)
                {
                    // The checkbox value is the inverse of the setting: ticking "never show again"
                    // stores IsShowGoBackHomeViewWarning as false, and the getter reports it
                    // ticked when the setting is false.
                    var neverShowAgain = new NeverShowAgain(
                        () => { return !Settings.Default.IsShowGoBackHomeViewWarning; },
                        (value) => { Settings.Default.IsShowGoBackHomeViewWarning = !value; });
                    var warnningInfo = string.Format("{0}", Strings.IDS_DUP_RESULT_WILL_BE_CANCELED_1);
                    MessageBoxResult result = UXMessageBox.Show(neverShowAgain, warnningInfo, MessageBoxButton.YesNo);
                    if (result == MessageBoxResult.No)
                    {
                        return;
                    }
                }
            }

            App.LiveGuide.Select(1, 0, 0, 0, 1, 0, "", "");

            Locator.goBackBegining();
            if (Settings.Default.IsSaveLogFile)
            {
                SaveDeletedLogFile.Instance.SaveDeletedFiles();
            }
        }

        /// <summary>
        /// Recreated for every connection by StartDuplcatePipe and disposed by ServerThread when
        /// that connection ends.
        /// </summary>
        private NamedPipeServerStream pipeServer;
        /// <summary>
        /// Written by the pipe thread around WaitForConnection and read on the UI thread by
        /// StartDuplcatePipe and AbortServer to tell whether the thread is still blocked.
        /// </summary>
        private bool pipeConnected;

        private Thread serverPipe;

        /// <summary>
        /// WindowProc handles the window messages needed for the custom frame. Unhandled messages
        /// return zero with handled left false, so WPF processes them normally.
        /// </summary>
        private IntPtr WindowProc(
              IntPtr windowHandle,
              int msg,
              IntPtr wParam,
              IntPtr lParam,
              ref bool handled)
        {
            switch (msg)
            {
                case NativeMethods.WM_DWMCOMPOSITIONCHANGED:
                    this.OnDwmCompositionChanged();
                    break;
                case NativeMethods.WM_GETMINMAXINFO:
                    OnGetMinMaxInfo(windowHandle, lParam);
                    break;
                // Handling this message with a zero result makes the client area cover the whole
                // window rectangle, which hides the frame that WS_THICKFRAME would otherwise draw.
                case 0x0083: // WM_NCCALCSIZE
                    {
                        handled = true;
                        break;
                    }
                case 0x0086: // WM_NCACTIVATE
                    {
                        handled = true;
                        // An lParam of -1 tells DefWindowProc not to repaint the non-client area,
                        // so activation changes do not flash a system frame.
                        return NativeMethods.DefWindowProc(windowHandle, 0x0086, wParam, new IntPtr(-1));
                    }
                case NativeMethods.WM_NCHITTEST:
                    {
                        handled = true;
                        int result = this.OnNcHitTest(windowHandle, lParam);
                        return (IntPtr)result;
                    }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// OnNcHitTest is tested in priority order: corners, then edges, then the header, and
        /// finally the client area. For a window at (100,100)-(900,700), the point (103,104) is a
        /// corner (HTTOPLEFT). (500,103) is the top edge, and (500,107) falls through to the header
        /// test. A maximized window has no resize zones.
        /// </summary>
        private int OnNcHitTest(IntPtr windowHandle, IntPtr lParam)
        {
            // Get the point coordinates for the hit test.
            NativeMethods.NativePoint nativePoint = new NativeMethods.NativePoint();
            // lParam packs the screen point as two signed 16-bit words; casting each word through
            // short keeps negative coordinates on monitors left of or above the primary one.
            nativePoint.X = (short)(lParam.ToInt64() & 0xffff);
            nativePoint.Y = (short)((lParam.ToInt64() >> 16) & 0xffff);

            NativeMethods.RECT rect;
            NativeMethods.GetWindowRect(windowHandle, out rect);

            // Determine if the point is on a corner or an edge of the window.
            if (this.WindowState != WindowState.Maximized)
            {
                //Corner size = 10
                if (nativePoint.Y < (rect.Top + CORNER_SIZE) && nativePoint.X < (rect.Left + CORNER_SIZE))
                {
                    return NativeMethods.HTTOPLEFT;
                }
                else if (nativePoint.Y < (rect.Top + CORNER_SIZE) && nativePoint.X > (rect.Right - CORNER_SIZE))
                {
                    return NativeMethods.HTTOPRIGHT;
                }
                else if (nativePoint.Y > (rect.Bottom - CORNER_SIZE) && nativePoint.X < (rect.Left + CORNER_SIZE))
                {
                    return NativeMethods.HTBOTTOMLEFT;
                }
                else if (nativePoint.Y > (rect.Bottom - CORNER_SIZE) && nativePoint.X > (rect.Right - CORNER_SIZE))
                {
                    return NativeMethods.HTBOTTOMRIGHT;
                }
                //Border size = 5
                else if (nativePoint.Y < (rect.Top + BORDER_SIZE))
                {
                    return NativeMethods.HTTOP;
                }
                else if (nativePoint.Y > (rect.Bottom - BORDER_SIZE))
                {
                    return NativeMethods.HTBOTTOM;
                }
                else if (nativePoint.X < (rect.Left + BORDER_SIZE))
                {
                    return NativeMethods.HTLEFT;
                }
                else if (nativePoint.X > (rect.Right - BORDER_SIZE))
                {
                    return NativeMethods.HTRIGHT;
                }
            }

            // Empty header space is reported as caption, so Windows handles dragging and
            // double-click maximize. Points over header buttons stay client points so the buttons
            // still receive clicks.
            object header = this.MainWindowHeader;
            if (header != null)
            {
                if (IsMouseOverWindowHeader(new Point(nativePoint.X, nativePoint.Y), header))
                {
                    return NativeMethods.HTCAPTION;
                }
            }

            return NativeMethods.HTCLIENT;
        }

        /// <summary>
        /// IsMouseOverWindowHeader returns true only when the point hits the header and
        /// IsMouseOverButtons finds no button there.
        /// </summary>
        private static bool IsMouseOverWindowHeader(Point pt, object obj)
        {
            if (!IsMouseOverControl(pt, obj))
            {
                return false;
            }

            if (IsMouseOverButtons(pt, obj))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// IsMouseOverButtons walks the visual tree depth-first below obj. It enters a level only
        /// if the point hits that element, and it returns true at the first child that is a Button.
        /// </summary>
        private static bool IsMouseOverButtons(Point pt, object obj)
        {
            if (!IsMouseOverControl(pt, obj))
            {
                return false;
            }

            Visual visual = obj as Visual;
            if (visual == null)
            {
                return false;
            }

            int count = VisualTreeHelper.GetChildrenCount(visual);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(visual, i);
                if (child is System.Windows.Controls.Button)
                {
                    return true;
                }

                if (IsMouseOverButtons(pt, child))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// IsMouseOverControl converts the screen point into the element's own coordinates and
        /// hit-tests its visual subtree. Any hit at all counts as being over the control.
        /// </summary>
        private static bool IsMouseOverControl(Point pt, object obj)
        {
            Visual visual = obj as Visual;
            if (visual == null)
            {
                return false;
            }

            HitTestResult result = VisualTreeHelper.HitTest(visual, visual.PointFromScreen(pt));
            if (result != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// OnGetMinMaxInfo copies the MINMAXINFO from lParam, edits the maximize position and size,
        /// and writes it back. On a 1920x1080 primary monitor with a 40 px bottom taskbar, the
        /// result is position (0,0) and size 1920x1040. If there is no primary screen, the
        /// structure is written back unchanged.
        /// </summary>
        private static void OnGetMinMaxInfo(IntPtr handle, IntPtr parameter)
        {
            NativeMethods.MINMAXINFO minMaxInfo = (NativeMethods.MINMAXINFO)System.Runtime.InteropServices.Marshal.PtrToStructure(parameter, typeof(NativeMethods.MINMAXINFO));
            System.Windows.Forms.Screen primaryScreen = System.Windows.Forms.Screen.PrimaryScreen;
            System.Windows.Forms.Screen runningScreen = System.Windows.Forms.Screen.FromHandle(handle);

            if (primaryScreen != null)
            {
                // Adjust window max size & position to fit current monitor.
                if (runningScreen.Bounds.Equals(primaryScreen.Bounds))
                {
                    // The running screen is primary screen.
                    minMaxInfo.ptMaxPosition.x = Math.Abs(runningScreen.WorkingArea.Left - runningScreen.Bounds.Left);
                    minMaxInfo.ptMaxPosition.y = Math.Abs(runningScreen.WorkingArea.Top - runningScreen.Bounds.Top);

                    minMaxInfo.ptMaxSize.x = Math.Abs(runningScreen.WorkingArea.Right - runningScreen.WorkingArea.Left);
                    minMaxInfo.ptMaxSize.y = Math.Abs(runningScreen.WorkingArea.Bottom - runningScreen.WorkingArea.Top);

                    CorrectPositionForAutoHideSystemTaskbar(ref minMaxInfo, runningScreen);
                }
                else
                {
                    // The running screen is secondary screen.
                    int maxAndMinDelta = minMaxInfo.ptMaxSize.x - primaryScreen.WorkingArea.Width;

                    minMaxInfo.ptMaxPosition.x = Math.Abs(runningScreen.WorkingArea.Left - runningScreen.Bounds.Left);
                    minMaxInfo.ptMaxPosition.y = Math.Abs(runningScreen.WorkingArea.Top - runningScreen.Bounds.Top);

                    minMaxInfo.ptMaxSize.x -= maxAndMinDelta;
                    minMaxInfo.ptMaxSize.y = primaryScreen.WorkingArea.Height;
                }
            }

            Marshal.StructureToPtr(minMaxInfo, parameter, true);
        }

        /// <summary>
        /// CorrectPositionForAutoHideSystemTaskbar finds the first edge in Edges that has an
        /// auto-hide taskbar. It moves the maximize position into screen coordinates and trims the
        /// side facing that taskbar. For a left taskbar whose rectangle ends at x=2, position 0
        /// becomes 2 and a width of 1920 becomes 1918. The position is converted back to
        /// monitor-relative coordinates at the end.
        /// </summary>
        private static void CorrectPositionForAutoHideSystemTaskbar(ref NativeMethods.MINMAXINFO mmi, System.Windows.Forms.Screen currentScreen)
        {
            NativeMethods.APPBARDATA appBarDataForQuerying = new NativeMethods.APPBARDATA();
            appBarDataForQuerying.cbSize = (uint)Marshal.SizeOf(typeof(NativeMethods.APPBARDATA));
            IntPtr taskbarHandle = IntPtr.Zero;
            uint uEdge = 0;

            foreach (uint edge in Edges)
            {
                appBarDataForQuerying.uEdge = edge;
                uEdge = edge;
                taskbarHandle = NativeMethods.SHAppBarMessage(NativeMethods.ABM_GETAUTOHIDEBAR, out appBarDataForQuerying);
                if (taskbarHandle != IntPtr.Zero)
                {
                    break;
                }
            }

            if (IntPtr.Zero != taskbarHandle)
            {
                NativeMethods.RECT rectangle;
                NativeMethods.GetWindowRect(taskbarHandle, out rectangle);
                NativeMethods.POINT tmpPoint = mmi.ptMaxPosition;
                tmpPoint.x += currentScreen.Bounds.Left;
                tmpPoint.y += currentScreen.Bounds.Top;
                switch (uEdge)
                {
                    case NativeMethods.ABE_LEFT:
                        int tmpRight = tmpPoint.x + mmi.ptMaxSize.x;
                        tmpPoint.x = Math.Max(tmpPoint.x, rectangle.Right);
                        mmi.ptMaxSize.x = Math.Abs(tmpRight - tmpPoint.x);
                        break;
                    case NativeMethods.ABE_TOP:
                        int tmpBottom = tmpPoint.y + mmi.ptMaxSize.y;
                        tmpPoint.y = Math.Max(tmpPoint.y, rectangle.Bottom);
                        mmi.ptMaxSize.y = Math.Abs(tmpBottom - tmpPoint.y);
                        break;
                    case NativeMethods.ABE_RIGHT:
                        int right = Math.Min(tmpPoint.x + mmi.ptMaxSize.x, rectangle.Left);
                        mmi.ptMaxSize.x = Math.Abs(right - tmpPoint.x);
                        break;
                    case NativeMethods.ABE_BOTTOM:
                        int bottom = Math.Min(tmpPoint.y + mmi.ptMaxSize.y, rectangle.Top);
                        mmi.ptMaxSize.y = Math.Abs(bottom - tmpPoint.y);
                        break;
                    default:
                        // Only reachable if Edges held a value other than the four edge constants.
                        throw new InvalidOperationException("Unknown edge constant.");
                }
                tmpPoint.x -= currentScreen.Bounds.Left;
                tmpPoint.y -= currentScreen.Bounds.Top;
                mmi.ptMaxPosition = tmpPoint;
            }
        }

        /// <summary>
        /// Keeps at most one shadow window, created or closed to follow the current composition
        /// state.
        /// </summary>
        private void OnDwmCompositionChanged()
        {
            if (DwmHelper.IsCompositionEnabled)
            {
                // Show shadow
                if (this.shadowWindow == null)
                {
                    this.shadowWindow = new ShadowWindow();
                    this.shadowWindow.Show(this);
                }
            }
            else
            {
                // Hide shadow
                if (this.shadowWindow != null)
                {
                    this.shadowWindow.Close();
                }
                this.shadowWindow = null;
            }
        }

        /// <summary>
        /// The placement is saved even when WarningDialogPop cancels the close.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            WarningDialogPop(e);

            SaveWindowPlacement();
            base.OnClosing(e);
        }

        private void WarningDialogPop(CancelEventArgs e)
        {
            try
            {
                // if current view is scanning, doing delete
                IViewCommon currentview = this.mainViewBorder.Child as IViewCommon;
                // CurrentViewType is combined with these four types as bit flags. The prompt
                // appears when the current type shares any bit with them and the closing warning
                // is enabled.
                if (currentview != null
                    && (currentview.CurrentViewType & (ViewType.ImageDetailView | ViewType.FolderDetailView | ViewType.SimilarView | ViewType.SimilarDetailView)) != 0
                    && Settings.Default.IsShowClosingMainWindow)
                {
                    var neverShowAgain = new NeverShowAgain(
                        () => { return !Settings.Default.IsShowClosingMainWindow; },
                        (value) => { Settings.Default.IsShowClosingMainWindow = !value; });
                    var warningInfo = string.Format("{0}", Strings.IDS_LEAVE_PAGE_LOST);
                    var result = UXMessageBox.Show(neverShowAgain, warningInfo, MessageBoxButton.OKCancel);
                    // Any answer other than OK, including closing the message box, cancels the
                    // close. Exceptions are traced and the close goes ahead.
                    if (result != MessageBoxResult.OK)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// SaveWindowPlacement stores the restored (normal) rectangle even when the window is
        /// maximized, so un-maximizing after the next start returns to the previous size. ShowMode
        /// is written as 1 for maximized and 0 for anything else. Any failure is ignored so that
        /// closing never fails here.
        /// </summary>
        protected void SaveWindowPlacement()
        {
            try
            {
                var currentHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
                NativeMethods.WINDOWPLACEMENT placementToSave = NativeMethods.WINDOWPLACEMENT.Default;

                if (NativeMethods.GetWindowPlacement(currentHandle, ref placementToSave))
                {
                    Locator.Options.MainWindow.StarupRect = new Rect(
                        new Point(placementToSave.NormalPosition.Left, placementToSave.NormalPosition.Top),
                        new Point(placementToSave.NormalPosition.Right, placementToSave.NormalPosition.Bottom)
                        );

                    Locator.Options.MainWindow.ShowMode = ((placementToSave.ShowCmd == NativeMethods.SW_MAXIMIZE) ? 1 : 0);
                    Locator.Options.Save();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// RestoreWindowPlacement skips entirely for ShowMode 3, a value SaveWindowPlacement never
        /// writes. A saved rectangle is accepted only if at least 90% of its area lies on screen
        /// working areas. For example, 1000x800 needs 720,000 px²; if 150 px hang off a single
        /// screen, only 680,000 is visible and the fallback runs. The fallback shrinks the current
        /// size to fit the primary working area.
        /// </summary>
        private void RestoreWindowPlacement()
        {
            if (Locator.Options.MainWindow.ShowMode == 3)
            {
                return;
            }

            bool fallbackWindowSize = true;

            var desiredStartupRectangle = new System.Drawing.Rectangle((int)Locator.Options.MainWindow.StarupRect.X, (int)Locator.Options.MainWindow.StarupRect.Y, (int)Locator.Options.MainWindow.StarupRect.Width, (int)Locator.Options.MainWindow.StarupRect.Height);

            if (desiredStartupRectangle.Width >= this.MinWidth && desiredStartupRectangle.Height >= this.MinHeight)
            {
                // Intersections are summed over all screens, so a window spanning two monitors
                // counts the area on each.
                var intersectArea = System.Windows.Forms.Screen.AllScreens.Select(screen => System.Drawing.Rectangle.Intersect(screen.WorkingArea, desiredStartupRectangle).Size).Sum(size => size.Width * size.Height);
                if (intersectArea >= (0.9 * desiredStartupRectangle.Width * desiredStartupRectangle.Height))
                {
                    this.WindowStartupLocation = WindowStartupLocation.Manual;
                    // The stored rectangle is in pixels, while WPF positions are in
                    // device-independent units, hence the conversion.
                    this.Left = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Left);
                    this.Top = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Top);
                    this.Width = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Width);
                    this.Height = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Height);
                    fallbackWindowSize = false;
                }
            }

            // So it turns out that we can get into a situation where we figure out that the desired window size will exceed the available space,
            // and the solution is to clip it to meet the requirements. In this case, we need to set manual window positioning.
            if (fallbackWindowSize)
            {
                var usableArea = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;

                var top = NativeMethods.ConvertPixelToDIU(usableArea.Top);
                var height = NativeMethods.ConvertPixelToDIU(usableArea.Height);

                var left = NativeMethods.ConvertPixelToDIU(usableArea.Left);
                var width = NativeMethods.ConvertPixelToDIU(usableArea.Width);

                if (this.Height > height)
                {
                    this.WindowStartupLocation = WindowStartupLocation.Manual;
                    this.Top = top;
                    this.Height = height;
                }

                if (this.Width > width)
                {
                    this.WindowStartupLocation = WindowStartupLocation.Manual;
                    this.Left = left;
                    this.Width = width;
                }
            }
        }

        private void MenuItem_Click_About(object sender, RoutedEventArgs e)
        {
            var dlg = new AboutBox();
            dlg.Owner = Application.Current.MainWindow;
            dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dlg.ShowDialog();
        }

        /// <summary>
        /// The guide switches to the options context while the modal dialog is open. It is reset to
        /// the home context after ShowDialog returns.
        /// </summary>
        private void MenuItem_Click_Options(object sender, RoutedEventArgs e)
        {
            Helper.GAnalyticsHelper.TrackLevelOneEvent("Options view", "General", "Open Options");
            App.LiveGuide.Select(1, 2, 0, 0, 2, 0, "", "");

            var dlg = new OptionDialog(-1);
            dlg.Owner = Application.Current.MainWindow;
            dlg.ShowDialog();

            App.LiveGuide.Select(1, 0, 0, 0, 1, 0, "", "");
        }


        /// <summary>
        /// Does nothing when the help helper is not installed.
        /// </summary>
        private void MenuItem_Click_EllemexHelp(object sender, RoutedEventArgs e)
        {
            if (License.IsEllemexKnownHowInstalled())
            {
                License.LaunchEllemexKnownHow();
                Helper.GAnalyticsHelper.TrackLevelTwoEvent("Happend Screen", "EllemexKnowHow PLUS", "Click Ellemex KnowHow PLUS");
            }
        }

        /// <summary>
        /// The guide context is chosen from the view being returned to before navigating. Any other
        /// previous view leaves the context unchanged.
        /// </summary>
        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            var prevView = Locator.GetPreviousView();
            if (prevView is SimilarView)
            {
                App.LiveGuide.Select(2, 1, 0, 0, 1, 0, "", "");
            }
            else if (prevView is FolderDetailView || prevView is SimilarDetailView)
            {
                App.LiveGuide.Select(2, 1, 0, 0, 2, 0, "", "");
            }
            else if (prevView is SummaryView)
            {
                App.LiveGuide.Select(2, 2, 0, 0, 3, 0, "", "");
            }

            Locator.goBackView();
        }

        /// <summary>
        /// Runs the hosted view's refresh command only if it exists and reports that it can
        /// execute.
        /// </summary>
        private void refreshButton_Click(object sender, RoutedEventArgs e)
        {
            var currentView = mainViewBorder.Child as IViewCommon;
            if (currentView == null || currentView.RefreshCommand == null)
            {
                return;
            }

            if (!currentView.RefreshCommand.CanExecute(null))
            {
                return;
            }

            currentView.RefreshCommand.Execute(null);
        }

        /// <summary>
        /// A double-click on a header menu item or button is marked handled, so it is not treated
        /// as a double-click on the header by later handlers.
        /// </summary>
        private void MainWindowHeader_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            base.OnPreviewMouseDoubleClick(e);

            DependencyObject src = e.Source as DependencyObject;
            if (src != null)
            {
                if (src.TryFindSelfOrAncestor<System.Windows.Controls.MenuItem>() != null)
                {
                    e.Handled = true;
                }
                else if (src.TryFindSelfOrAncestor<System.Windows.Controls.Button>() != null)
                {
                    e.Handled = true;
                }
            }
        }

        public string TVs1001AppName => "1001 TVs";
        /// <summary>
        /// Each read returns a new command object. Execution moves to the thread pool so the
        /// package query and launch do not block the UI.
        /// </summary>
        public ICommand Open1001TVsCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = a => {
                        Task.Run(() => this.Open1001TVs());
                    }
                };
            }
        }

        /// <summary>
        /// Package family name used to look up the installed app, and the store link opened when it
        /// is not found.
        /// </summary>
        private const string TV1001PackageName = "PACKAGE_FAMILY_NAME";
        private const string Install1001TVsStoreUri = "ms-windows-store://pdp/?productid=PRODUCT_ID&cid=CAMPAIGN_ID";

         /// <summary>
         /// Open1001TVs launches the first app-list entry of the first package found with the
         /// family name. If there is no package or entry, it opens the store link through the
         /// shell. launched is set before LaunchAsync, so a launch that fails does not fall back to
         /// the store link.
         /// </summary>
         private async Task Open1001TVs()
        {    
               var pkgMan = new PackageManager();
               var packages = pkgMan.FindPackagesForUser("", TV1001PackageName);
               bool launched = false;
               if (!packages.IsNullOrEmpty())
               {
                    var package = packages.FirstOrDefault();
                    if (package != null)
                    {
                        var entries = await package.GetAppListEntriesAsync();
                        var entry = entries.FirstOrDefault();
                        if (entry != null)
                        {
                            launched = true;
                            await entry.LaunchAsync();
                       }
                   }
               }
               if (!launched)
               {
                    System.Diagnostics.Process.Start(Install1001TVsStoreUri);
               }
        }

        /// <summary>
        /// Opens a fixed web page in the default browser through the shell.
        /// </summary>
        private void MarketButton_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://www.vendor.example/redir.php?id=13345&x-source=software...app.market..");
        }

        /// <summary>
        /// Passing true bypasses the once-per-version check, but the dialog still appears only when
        /// the XML names a newer version.
        /// </summary>
        public ICommand ShowUpdateDialogCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = a =>
                    {
                        this.CheckAndShowNewVersionDetailInfoDialog(true);
                    }
                };
            }
        }

        /// <summary>
        /// The command parameter must be an EllemexStores value. Failures while opening the page
        /// are traced rather than thrown.
        /// </summary>
        public ICommand OpenEllemexOnStoreCommand
        {
            get
            {
                return new GenericCommand
                {

                    ExecuteCallback = (parameter) =>
                    {
                        EllemexStores ellemexStore = (EllemexStores)parameter;
                        try
                        {
                            OpenEllemexOnStore(ellemexStore);
                        }
                        catch (Exception ex)
                        {
                            MHStackTrace.Instance.Trace(ex);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// OpenEllemexOnStore opens a fixed publisher page in the default browser for each store
        /// value. A value without a case does nothing.
        /// </summary>
        private void OpenEllemexOnStore(EllemexStores ellemexStore)
        {
            switch (ellemexStore)
            {
                case EllemexStores.AppStore:
                    System.Diagnostics.Process.Start("https://apps.apple.com/us/developer/example-vendor/id000000000");
                    break;
                case EllemexStores.MacAppStore:
                    System.Diagnostics.Process.Start("https://apps.apple.com/us/developer/example-vendor/id000000000");
                    break;
                case EllemexStores.GooglePlay:
                    System.Diagnostics.Process.Start("https://play.google.com/store/apps/dev?id=0000000000000000000");
                    break;
                case EllemexStores.MicrosoftStore:
                    System.Diagnostics.Process.Start("https://apps.microsoft.com/search/publisher?name=Example%20Vendor");
                    break;
                case EllemexStores.Amazon:
                    System.Diagnostics.Process.Start("http://www.vendor.example/redir.php?id=16579");
                    break;
                case EllemexStores.Steam:
                    System.Diagnostics.Process.Start("https://store.steampowered.com/search/?publisher=Example%20Vendor");
                    break;
                case EllemexStores.Hardware:
                    System.Diagnostics.Process.Start("https://www.vendor.example/eng/products/hardware/index.php");
                    break;
            }
        }

        /// <summary>
        /// Copies the window's current DisplayType into SimilarView and refreshes its list, so item
        /// templates are applied again in the new mode.
        /// </summary>
        private void ThumbnailViewBtn_Click(object sender, RoutedEventArgs e)
        {
            SimilarView similarView = Locator.GetCurrentView() as SimilarView;
            if (similarView != null)
            {
                similarView.DisplayType = this.DisplayType;
                similarView.dupListBox.Items.Refresh();
            }
        }

        /// <summary>
        /// Copies the window's DisplayType into SimilarView. This handler does not refresh the list
        /// items.
        /// </summary>
        private void ListViewBtn_Click(object sender, RoutedEventArgs e)
        {
            SimilarView similarView = Locator.GetCurrentView() as SimilarView;
            if (similarView != null)
            {
                similarView.DisplayType = this.DisplayType;
            }
        }
    }
}
