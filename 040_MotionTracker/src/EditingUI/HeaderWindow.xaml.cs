/*
 * Code-behind for the editor's title-bar header. It splits the localized title into an app name
 * and a detail part, shows the file version, and keeps Title in step with the current project's
 * name and modified mark. On first load it checks the account state on a worker thread and sets
 * the product badge text. Depending on the license state it then queues a free-version dialog,
 * which waits until other dialogs and progress windows are gone and may shut the app down
 * afterward. Menu items open web pages, settings, about, the start page or another installed app.
 */
using CommonUI.Controls;
using MotionTracker;
using MotionTracker.Controls;
using MotionTracker.MTResources;
using SelleVan.Assets;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Editing;
using SASLicenseCheck;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// HeaderWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HeaderWindow : UserControl
    {
        /// <summary>
        /// Defaults to true. Only OnUIElementMouseLeftButtonDown reads it, and that handler returns
        /// early when it is false.
        /// </summary>
        public static readonly DependencyProperty HandleDragWindowProperty = DependencyProperty.Register(
            nameof(HandleDragWindow),
            typeof(bool),
            typeof(HeaderWindow), new UIPropertyMetadata(true));

        /// <summary>
        /// Set by HandleProjectStateChangedEvent to the project file name or the untitled text, or
        /// to an empty string when no video is loaded. The default is null until the first project
        /// event arrives.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title",
            typeof(string),
            typeof(HeaderWindow), new UIPropertyMetadata(null));

        /// <summary>
        /// Makes UserControl_Loaded run its body only once, even if the control is loaded again.
        /// </summary>
        private bool _isInitialized = false;
        /// <summary>
        /// Reentrancy guard for ShowFreeVersionFeatureDialogWhenSafeAsync, so overlapping calls
        /// never stack a second dialog. It is cleared in that method's finally block.
        /// </summary>
        private bool _showingFreeVersionDialog = false;
        private const string TVs1001PackageFamilyName = "<PACKAGE_FAMILY_NAME>";
        private const string TVs1001StoreUrl = "ms-windows-store://pdp/?productid=<PRODUCT_ID>&cid=<CAMPAIGN_ID>";
        /// <summary>
        /// Fills the version, name and detail fields before InitializeComponent and before
        /// DataContext is set. Those properties have no change notification, so XAML bindings must
        /// see their final values on the first read.
        /// </summary>
        public HeaderWindow()
        {
            //Get software version number and product name
            _versionString = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString();
            // titleName starts empty, so the resource lookup below always supplies the title.
            string titleName = "";
            if (string.IsNullOrEmpty(titleName))
            {
                titleName = MTResources.Strings.GetString("TitleName");
            }
            string separator = " - ";
            int indexOfHyphen = titleName.IndexOf(separator);

            // Example: for "Abc - Xyz" the separator is at index 3, so the name is "Abc" and the
            // detail starts at 3 + 3 = 6, giving "Xyz". An index of 0 or -1 (not found) puts the
            // whole string in the name and leaves the detail empty.
            if (indexOfHyphen > 0)
            {
                _appNameString = titleName.Substring(0, indexOfHyphen);
                _appDetailString = titleName.Substring(indexOfHyphen + separator.Length);
            }
            else
            {
                _appNameString = titleName;
            }

            InitializeComponent();

            // The XAML binds directly to this control's own properties.
            this.DataContext = this;
            // Click events bubbling from any button inside a HeaderWindow reach OnButtonClick,
            // which dispatches by the element's Name.
            EventManager.RegisterClassHandler(typeof(HeaderWindow), Button.ClickEvent, new RoutedEventHandler(OnButtonClick));

            // The handler may be invoked off the UI thread, so it marshals to the dispatcher
            // before touching Title.
            EditingSolution.GetEvent<ProjectStateChangedEvent>().Subscribe(HandleProjectStateChangedEvent);
        }

        #region Properties

        private string _versionString = "";
        public string VersionString
        {
            get
            {
                return _versionString;
            }
        }

        private string _appNameString = "";
        public string AppNameString
        {
            get
            {
                return _appNameString;
            }
        }

        private string _appDetailString = "";
        public string AppDetailString
        {
            get
            {
                return _appDetailString;
            }
        }

        #endregion

        #region Event handling

        /// <summary>
        /// The flag is set before the window check, so a first load without a host window still
        /// counts and nothing here runs again.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;

            var window = Window.GetWindow(this);

            if (window == null)
            {
                return;
            }

            // The upgrade entry starts collapsed. Callers reveal it later through
            // ShowUpdateButton.
            ShowUpdateButton(false);

            if (!LicenseHelper.CanOpenWebLink)
            {
                SendFeedbackItem.Visibility = Visibility.Collapsed;
            }

            // With web links allowed, the account check starts and the badge follows the saved
            // UserHiddenNVLogo setting: a value above 0 hides it. Otherwise the badge is reset and
            // no account check happens.
            if (LicenseHelper.CanOpenWebLink)
            {
                GetAccountState();

                TitleBarControl.BrandBadgeVisibility = EditingSolution.Configuration.CustomSettings.UserHiddenNVLogo > 0
                    ? Visibility.Hidden
                    : Visibility.Visible;
                return;
            }

            TitleBarControl.ResetBrandBadge();
        }

        /// <summary>
        /// Loops until no visible ProgressDlg remains. Each pass finds the first visible one on the
        /// UI thread, waits for its Closed event, then looks again, so dialogs opened one after
        /// another are all waited out.
        /// </summary>
        private async Task WaitForAllProgressDialogsToCloseAsync()
        {
            if (Application.Current == null)
            {
                return;
            }

            while (true)
            {
                Task waitTask = null;

                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    var progressDlg = Application.Current.Windows
                        .OfType<ProgressDlg>()
                        .FirstOrDefault(w => w.IsVisible);

                    if (progressDlg == null)
                    {
                        return;
                    }

                    var tcs = new TaskCompletionSource<bool>();
                    EventHandler closedHandler = null;

                    // The handler removes itself so the dialog does not keep the completion source
                    // alive after closing.
                    closedHandler = (s, e) =>
                    {
                        progressDlg.Closed -= closedHandler;
                        tcs.TrySetResult(true);
                    };

                    progressDlg.Closed += closedHandler;

                    // Covers a dialog that became hidden between the lookup and the subscription,
                    // so the wait never hangs on it.
                    if (!progressDlg.IsVisible)
                    {
                        progressDlg.Closed -= closedHandler;
                        tcs.TrySetResult(true);
                    }

                    waitTask = tcs.Task;
                });

                // A null task means the lookup found no visible progress dialog, which ends the
                // wait.
                if (waitTask == null)
                {
                    break;
                }

                try
                {
                    await waitTask;
                }
                catch
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Picks a parent for a modal dialog among visible windows. It skips the excluded window,
        /// the designer adorner window, overlay windows and progress dialogs. Order of preference:
        /// the last active window in Application.Current.Windows order, then the last visible one,
        /// then MainWindow.
        /// </summary>
        private Window GetTopMostDialogOwner(Window exclude = null)
        {
            if (Application.Current == null)
            {
                return null;
            }

            var windows = Application.Current.Windows
                .OfType<Window>()
                .Where(w => w != null &&
                            w != exclude &&
                            w.IsVisible &&
                            w.GetType().FullName != "Microsoft.VisualStudio.DesignTools.WpfTap.WpfVisualTreeService.Adorners.AdornerWindow" &&
                            !(w is SegmentOverlayControl) &&
                            !(w is CropVideoOverlayControl) &&
                            !(w is ProgressDlg))
                .ToList();

            if (windows.Count == 0)
            {
                return Application.Current.MainWindow;
            }

            return windows.LastOrDefault(w => w.IsActive) ??
                   windows.LastOrDefault() ??
                   Application.Current.MainWindow;
        }

        /// <summary>
        /// Returns at once if a dialog is already being shown. Otherwise it waits until the dialog
        /// host is idle, pauses 300 ms, waits for progress dialogs, and then polls every 50 ms
        /// while the host is still pending or running. Only after that does it show the modal
        /// dialog. ConfigureAwait(true) keeps each continuation on the captured context.
        /// </summary>
        private async Task ShowFreeVersionFeatureDialogWhenSafeAsync(bool fromStart, bool shouldShutdownAfterDialog)
        {
            if (_showingFreeVersionDialog)
            {
                return;
            }

            _showingFreeVersionDialog = true;

            try
            {
                await DialogHostSync.WaitForIdleAsync().ConfigureAwait(true);
                await Task.Delay(300).ConfigureAwait(true);

                await DialogHostSync.WaitForIdleAsync().ConfigureAwait(true);
                await WaitForAllProgressDialogsToCloseAsync().ConfigureAwait(true);
                await DialogHostSync.WaitForIdleAsync().ConfigureAwait(true);

                while (DialogHostSync.IsPendingOrRunning)
                {
                    await DialogHostSync.WaitForIdleAsync().ConfigureAwait(true);
                    await Task.Delay(50).ConfigureAwait(true);
                }

                if (Application.Current == null)
                {
                    return;
                }

                // Awaiting InvokeAsync means the finally block runs only after ShowDialog returns.
                // The guard flag therefore covers the whole time the dialog is open.
                await Application.Current.Dispatcher.InvokeAsync((Action)(() =>
                {
                    var dialog = new FreeVersionFeatureDialog(fromStart);
                    // The new dialog is passed as the exclusion, so it can never become its own
                    // owner.
                    var owner = GetTopMostDialogOwner(dialog) ?? Application.Current.MainWindow;

                    if (owner != null && owner != dialog)
                    {
                        dialog.Owner = owner;
                    }

                    dialog.ShowDialog();

                    // When requested, the application shuts down right after the user closes the
                    // dialog.
                    if (shouldShutdownAfterDialog)
                    {
                        Application.Current.Shutdown();
                    }
                }));
            }
            finally
            {
                _showingFreeVersionDialog = false;
            }
        }

        /// <summary>
        /// CheckAccountState runs on a separate thread so it never blocks the UI thread. Its result
        /// is applied on the UI thread through BeginInvoke.
        /// </summary>
        private void GetAccountState()
        {
            Thread t = new Thread(new ThreadStart(() =>
            {
                var state = LicenseHelper.CheckAccountState();

                if (Application.Current == null)
                {
                    return;
                }

                Application.Current
                                         .Dispatcher
                                         .BeginInvoke(new Action(() =>
                                         {
                                             LicenseHelper.Instance.IsFreeOrExpired = (LicenseHelper.Instance.ProductType == SelleVan.Common.ProductType.FREE);
                                             LicenseHelper.Instance.IsPro = LicenseHelper.Instance.ProductType == SelleVan.Common.ProductType.PRO;
                                             // A FREE product counts as trial when it is startable
                                             // and has a trial serial number. In that case the
                                             // badge reads "Trial"; PRO reads "PRO", and anything
                                             // else leaves the badge empty.
                                             bool isTrial = LicenseHelper.Instance.ProductType == SelleVan.Common.ProductType.TRIAL ||
                                                             (LicenseHelper.Instance.ProductType == SelleVan.Common.ProductType.FREE && LicenseHelper.IsStartable && LicenseHelper.IsTrialSerialNumber);

                                             TitleBarControl.ProductTypeText =
                                                            LicenseHelper.Instance.IsPro ? "PRO" : (isTrial ? "Trial" : string.Empty);

                                             // Expired FREE: the dialog is shown and the app shuts
                                             // down, unless it is startable with a trial serial,
                                             // in which case no dialog appears. Expired TRIAL: the
                                             // app keeps running only when TrialDays > 0 and the
                                             // serial is a trial serial. Other expired product
                                             // types show nothing.
                                             if (state == SASLicenseCheckProxy.LicenseState.Expired)
                                             {
                                                 if (LicenseHelper.Instance.ProductType == SelleVan.Common.ProductType.FREE)
                                                 {
                                                     if (!LicenseHelper.IsStartable || !LicenseHelper.IsTrialSerialNumber)
                                                     {
                                                         _ = ShowFreeVersionFeatureDialogWhenSafeAsync(true, true);
                                                     }
                                                 }

                                                 else if (LicenseHelper.Instance.ProductType == SelleVan.Common.ProductType.TRIAL)
                                                 {
                                                     if (LicenseHelper.TrialDays > 0 && LicenseHelper.IsTrialSerialNumber)
                                                     {
                                                         _ = ShowFreeVersionFeatureDialogWhenSafeAsync(true, false);
                                                     }
                                                     else
                                                     {
                                                         _ = ShowFreeVersionFeatureDialogWhenSafeAsync(true, true);
                                                     }

                                                 }
                                             }
                                             else
                                             {
                                                 // For a state that is not expired, the dialog is
                                                 // always queued. Shutdown is skipped only for TRIAL
                                                 // with days left and a trial serial; for example,
                                                 // TRIAL with TrialDays 5 and a trial serial keeps
                                                 // running.
                                                 bool shouldShutdown = LicenseHelper.Instance.ProductType != SelleVan.Common.ProductType.TRIAL
                                                     || LicenseHelper.TrialDays <= 0
                                                     || !LicenseHelper.IsTrialSerialNumber;
                                                 _ = ShowFreeVersionFeatureDialogWhenSafeAsync(true, shouldShutdown);
                                             }


                                         }), null);
            }));

            t.Start();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        /// <summary>
        /// The title is cleared when no video is loaded. Otherwise it shows the project file name,
        /// or the localized untitled text for an unsaved project. Example: a modified project at
        /// C:\p\clip.proj shows "clip.proj * ".
        /// </summary>
        private void HandleProjectStateChangedEvent(ProjectStateChangedEventArgs args)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
             {
                 if (string.IsNullOrEmpty(ProjectManager.Instance.CurVideoName))
                 {
                     this.Title = "";
                     return;
                 }

                 string name = "";
                 var curProjectFilePath = ProjectManager.Instance.CurProjectName;
                 if (string.IsNullOrEmpty(curProjectFilePath))
                 {
                     name = MTResources.Strings.GetString("EditingUI.UntitledProject");
                 }
                 else
                 {
                     name = System.IO.Path.GetFileName(curProjectFilePath);
                 }
                 if (ProjectManager.Instance.IsProjectModified)
                 {
                     name += " * ";
                 }
                 this.Title = name;
             }));
        }

        public bool HandleDragWindow
        {
            get { return (bool)GetValue(HandleDragWindowProperty); }
            set { SetValue(HandleDragWindowProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Persists the new state only when the toggle succeeded: 0 means visible and 1 means
        /// hidden. UserControl_Loaded later reads any value above 0 as hidden.
        /// </summary>
        public void ChangeNVLogoVisibility()
        {
            if (TitleBarControl.TryToggleBrandBadgeVisibility(out var visible))
            {
                EditingSolution.Configuration.CustomSettings.UserHiddenNVLogo = visible ? 0 : 1;
            }
        }

        private static void OnUIElementMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            var headerWindow = sender as HeaderWindow;

            if (headerWindow == null)
            {
                return;
            }

            if (!headerWindow.HandleDragWindow)
            {
                return;
            }

            var window = Window.GetWindow(headerWindow);

            if (window == null)
            {
                return;
            }

            e.Handled = true;
        }


        #endregion

        #region Button events
        /// <summary>
        /// The handler is static, so the sender identifies which header raised the event. An
        /// unknown button name only produces a trace warning.
        /// </summary>
        private static void OnButtonClick(object sender, RoutedEventArgs e)
        {
            var button = e.OriginalSource as FrameworkElement;

            if (button == null)
            {
                return;
            }

            switch (button.Name)
            {
                case "UpgradeButton":
                    btnUpgrade_Click(sender, e);
                    break;
                default:
                    Trace.TraceWarning("UX Library WindowHeader: button with name: " + button.Name + " is unknown.");
                    break;
            }
        }

        private void FeedbackButton_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://support.vendor.example");
        }

        private void MenuItem_Click_About(object sender, RoutedEventArgs e)
        {
            new AboutDialog().ShowDialog();
        }

        /// <summary>
        /// Reaches into the menu item's template for the part named "Popup" and clears its custom
        /// placement callback, so the Right placement takes effect. It does nothing if the template
        /// has no such part.
        /// </summary>
        private void MoreMenuItem_Loaded(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;
            var popup = menuItem?.Template?.FindName("Popup", menuItem) as Popup;
            if (popup == null)
            {
                return;
            }

            popup.CustomPopupPlacementCallback = null;
            popup.Placement = PlacementMode.Right;
        }

        /// <summary>
        /// Collapsed removes the upgrade menu from layout instead of just hiding it.
        /// </summary>
        public void ShowUpdateButton(bool bShow)
        {
            UpgradeMenu.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
        }
        private void UpgradeButton_Click(object sender, RoutedEventArgs e)
        {
            btnUpgrade_Click(sender, e);
        }
        /// <summary>
        /// Does nothing if the application's main window is not a MainWindow.
        /// </summary>
        private static void btnUpgrade_Click(object sender, RoutedEventArgs e)
        {
            var mainWindow = Application.Current.MainWindow as MainWindow;
            mainWindow?.CheckAndShowNewVersionDetailInfoDialog(true);
        }

        private void EllemexOnTheAppStoreMenuItem_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://apps.apple.com/developer/example-vendor/id100000000");
        }

        private void EllemexOnTheMacAppStoreMenuItem_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://apps.apple.com/developer/example-vendor/id100000000");
        }

        private void EllemexOnTheMicrosoftStoreMenuItem_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://apps.microsoft.com/search/publisher?name=Example Vendor");
        }

        private void EllemexOnGooglePlayMenuItem_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://play.google.com/store/apps/dev?id=1000000000000000000");
        }

        private void EllemexOnAmazonMenuItem_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example/redir.php?id=16579");
        }

        private void EllemexOnSteamMenuItem_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://store.steampowered.com/search/?publisher=Example%20Vendor");
        }

        private void EllemexHardwareMenuItem_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.vendor.example/eng/products/hardware/index.php");
        }

        /// <summary>
        /// If the user cancels the save prompt, the app stays on the current page. Otherwise
        /// listeners are told the file is cleared before the video name is reset, and only then
        /// does the app switch to the start page.
        /// </summary>
        private void HomeButton_Click(object sender, RoutedEventArgs e)
        {
            //If the project is modified, ask whether save it or not.
            if (!ProjectManager.Instance.ConfirmSaveProject())
                return;

            if (!string.IsNullOrEmpty(ProjectManager.Instance.CurVideoName))
            {
                EditingSolution.GetEvent<FileClearedEvent>().Publish(new FileClearedEventArgs());
                ProjectManager.Instance.CurVideoName = null;
            }

            TimeCostHelper.Start("Home button click");

            MainWindow.SwitchPage(PageId.StartPage);
        }

        private void MarketButton_Click(object sender, RoutedEventArgs e)
        {
            var utmcsr = "mt2026";
            // The doubled braces in this interpolated string are emitted as single literal braces.
            // Only utmcsr is substituted.
            Process.Start($"https://www.vendor.example/redir.php?id=13345&x-source=software.{{!--Region::2--}}.{{!--Lang3--}}.{utmcsr}.market");
        }

        private void MirrorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Runs on the thread pool so the package lookup and launch do not block the UI thread.
            _ = Task.Run(() => Open1001TVsAsync());
        }

        /// <summary>
        /// Tries to launch the installed app first. If it is not installed, has no entry, or the
        /// launch throws, the error is logged and the Store page is opened through the shell
        /// instead.
        /// </summary>
        private async Task Open1001TVsAsync()
        {
            try
            {
                if (await Launch1001TVsAsync().ConfigureAwait(true))
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }

            try
            {
                Process.Start(new ProcessStartInfo(TVs1001StoreUrl) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        private static async Task<bool> Launch1001TVsAsync()
        {
            // An empty user identifier makes PackageManager search packages for the current user.
            // Only the first package matching the family name is used.
            var package = new Windows.Management.Deployment.PackageManager()
                .FindPackagesForUser(string.Empty, TVs1001PackageFamilyName)
                .FirstOrDefault();

            if (package == null)
            {
                return false;
            }

            // Only the first app list entry of the package is launched. The method returns true
            // once LaunchAsync completes.
            var appEntries = await package.GetAppListEntriesAsync();
            var appEntry = appEntries.FirstOrDefault();

            if (appEntry == null)
            {
                return false;
            }

            await appEntry.LaunchAsync();
            return true;
        }

        private void GetProButton_Click(object sender, RoutedEventArgs e)
        {
            GetProHelper.ShowGetProDialog();
        }

        /// <summary>
        /// Settings are saved only when the dialog returns true. A false or null result discards
        /// the changes.
        /// </summary>
        private void SettingsButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new SettingsDialog();

            var result = dlg.ShowDialog();
            if (result.HasValue && result.Value)
            {
                dlg.SaveSettings();
            }
        }

        private void MenuItem_Click_Survey(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example/redir.php?id=16861");
        }

        private void UsersGuideButton_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://guide.vendor.example/user-guide/blur-face-quick-start?utm_source=mt&utm_medium=app&utm_campaign=help");
        }
        #endregion

    }
}
