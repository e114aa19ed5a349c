/*
 * A templated WPF title bar that lets its window be dragged, double-click maximized, minimized,
 * maximized and closed, and that caps the centered title's width to keep it clear of the side
 * content. Template parts are found by name in OnApplyTemplate and again on each Loaded, after
 * Unloaded drops them together with the owner window's StateChanged hook. IsMaximized mirrors the
 * owner's state and picks the maximize button's style and tooltip. Chrome buttons run a bound
 * command when one is set and otherwise act on the window directly. A brand badge is fetched once
 * per instance on a background worker from a JSON settings endpoint, and three flags gate its
 * visibility and toggling.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CommonUI.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CommonUI.Controls
{
    public class UnifiedTitleBar : ContentControl
    {
        /// <summary>
        /// Read once when the type is first used: the app setting, or the built-in default when the
        /// key is absent. Only the visibility-change path uses it; callers of DownLoadNVImage pass
        /// their own URL.
        /// </summary>
        private static readonly string DefaultBrandBadgeConfigUrl = System.Configuration.ConfigurationManager.AppSettings["CommonUI.BrandBadgeConfigUrl"] ?? "http://127.0.0.1/api/setting/application";
        /// <summary>
        /// Minimum space kept between the title text and each flank, applied on both sides of the
        /// center in UpdateTitleMaxWidth.
        /// </summary>
        private const double TitleFlankGap = 8;

        /// <summary>
        /// Window whose StateChanged is hooked; set only by AttachOwnerWindowHandler and cleared on
        /// Unloaded.
        /// </summary>
        private Window _ownerWindow;
        /// <summary>
        /// Set once the fetch has finished, whatever its outcome, or once ResetBrandBadge ran; from
        /// then on visibility changes no longer start a fetch, and toggling depends on
        /// _brandBadgeShowEnabled.
        /// </summary>
        private bool _brandBadgeCheckCompleted;
        /// <summary>
        /// True only when a finished check returned a positive show flag; ResetBrandBadge forces it
        /// false.
        /// </summary>
        private bool _brandBadgeShowEnabled;
        /// <summary>
        /// Set before the worker starts and never cleared, so each instance fetches at most once.
        /// </summary>
        private bool _brandBadgeDownloadStarted;

        /// <summary>
        /// Template parts for title width capping; null until HookTitleParts finds them and again
        /// after DetachTitleLayoutHandlers.
        /// </summary>
        private FrameworkElement _titleBarRootGrid;
        private FrameworkElement _leftFlank;
        private FrameworkElement _rightFlank;
        private TextBlock _titleText;

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(UnifiedTitleBar),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SubtitleProperty =
            DependencyProperty.Register("Subtitle", typeof(string), typeof(UnifiedTitleBar),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty LeftContentProperty =
            DependencyProperty.Register("LeftContent", typeof(object), typeof(UnifiedTitleBar),
                new PropertyMetadata(null));

        public static readonly DependencyProperty RightContentProperty =
            DependencyProperty.Register("RightContent", typeof(object), typeof(UnifiedTitleBar),
                new PropertyMetadata(null));

        public static readonly DependencyProperty AppNameTextProperty =
            DependencyProperty.Register("AppNameText", typeof(string), typeof(UnifiedTitleBar),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SubAppNameTextProperty =
            DependencyProperty.Register("SubAppNameText", typeof(string), typeof(UnifiedTitleBar),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty VersionTextProperty =
            DependencyProperty.Register("VersionText", typeof(string), typeof(UnifiedTitleBar),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ProductTypeTextProperty =
            DependencyProperty.Register("ProductTypeText", typeof(string), typeof(UnifiedTitleBar),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty BrandLogoSourceProperty =
            DependencyProperty.Register("BrandLogoSource", typeof(Uri), typeof(UnifiedTitleBar),
                new PropertyMetadata(CommonUIImageUris.LogoAi));

        /// <summary>
        /// Changing IsAI swaps BrandLogoSource between the two logos; the defaults (true and
        /// LogoAi) already agree, so nothing needs to run at startup.
        /// </summary>
        public static readonly DependencyProperty IsAIProperty =
            DependencyProperty.Register("IsAI", typeof(bool), typeof(UnifiedTitleBar),
                new PropertyMetadata(true, OnIsAIChanged));

        public static readonly DependencyProperty BrandBadgeToolTipProperty =
            DependencyProperty.Register("BrandBadgeToolTip", typeof(object), typeof(UnifiedTitleBar),
                new PropertyMetadata(null));

        public static readonly DependencyProperty BrandBadgeSourceProperty =
            DependencyProperty.Register("BrandBadgeSource", typeof(Uri), typeof(UnifiedTitleBar),
                new PropertyMetadata(null));

        /// <summary>
        /// Starts Collapsed; a later change to Visible or Hidden is what triggers the first badge
        /// fetch.
        /// </summary>
        public static readonly DependencyProperty BrandBadgeVisibilityProperty =
            DependencyProperty.Register("BrandBadgeVisibility", typeof(Visibility), typeof(UnifiedTitleBar),
                new PropertyMetadata(Visibility.Collapsed, OnBrandBadgeVisibilityChanged));

        public static readonly DependencyProperty MinimizeCommandProperty =
            DependencyProperty.Register("MinimizeCommand", typeof(ICommand), typeof(UnifiedTitleBar),
                new PropertyMetadata(null));

        public static readonly DependencyProperty ToggleMaximizeCommandProperty =
            DependencyProperty.Register("ToggleMaximizeCommand", typeof(ICommand), typeof(UnifiedTitleBar),
                new PropertyMetadata(null));

        public static readonly DependencyProperty CloseCommandProperty =
            DependencyProperty.Register("CloseCommand", typeof(ICommand), typeof(UnifiedTitleBar),
                new PropertyMetadata(null));

        /// <summary>
        /// Mirror of the owner window's state; its callback restyles the maximize button.
        /// </summary>
        public static readonly DependencyProperty IsMaximizedProperty =
            DependencyProperty.Register("IsMaximized", typeof(bool), typeof(UnifiedTitleBar),
                new PropertyMetadata(false, OnIsMaximizedChanged));

        static UnifiedTitleBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UnifiedTitleBar),
                new FrameworkPropertyMetadata(typeof(UnifiedTitleBar)));
        }

        /// <summary>
        /// Loaded and Unloaded, not the template, manage the owner window subscription and the
        /// renewed lookup of title parts.
        /// </summary>
        public UnifiedTitleBar()
        {
            Loaded += UnifiedTitleBar_Loaded;
            Unloaded += UnifiedTitleBar_Unloaded;
        }

        /// <summary>
        /// Looks parts up by name in the current template; a missing part stays null and the code
        /// using it skips it. The width cap is computed at once in case sizes are already known.
        /// </summary>
        private void HookTitleParts()
        {
            _titleBarRootGrid = Template?.FindName("RootGrid", this) as FrameworkElement;
            _leftFlank = Template?.FindName("LeftFlank", this) as FrameworkElement;
            _rightFlank = Template?.FindName("RightFlank", this) as FrameworkElement;
            _titleText = Template?.FindName("TitleText", this) as TextBlock;

            AttachTitleLayoutHandlers();
            UpdateTitleMaxWidth();
        }

        public override void OnApplyTemplate()
        {
            // Handlers on parts of the previous template are removed before the new template's
            // parts replace those fields; otherwise the old elements would keep calling into this
            // control.
            DetachTitleLayoutHandlers();
            base.OnApplyTemplate();

            HookTitleParts();

            // Both the named drag area and the title text start a window drag; AttachDragHandler
            // ignores a null part.
            var dragArea = UnifiedTitleBarParts.FindDragArea(this);
            if (dragArea != null)
            {
                AttachDragHandler(dragArea);
            }

            AttachDragHandler(_titleText);

            var minimizeButton = UnifiedTitleBarParts.FindMinimizeChromeButton(this);
            if (minimizeButton != null)
            {
                // Removing before adding keeps each button at exactly one handler when this runs
                // more than once on the same button.
                minimizeButton.Click -= Minimize_Click;
                minimizeButton.Click += Minimize_Click;
            }

            var maximizeButton = UnifiedTitleBarParts.FindMaximizeChromeButton(this);
            if (maximizeButton != null)
            {
                maximizeButton.Click -= ToggleMaximize_Click;
                maximizeButton.Click += ToggleMaximize_Click;
            }

            var closeButton = UnifiedTitleBarParts.FindCloseChromeButton(this);
            if (closeButton != null)
            {
                closeButton.Click -= Close_Click;
                closeButton.Click += Close_Click;
            }

            // The template may be new while IsMaximized is unchanged, so the button style is
            // reapplied here and not only in the property callback.
            ApplyMaximizeChromeVisual();
        }

        private void UnifiedTitleBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribes to the window hosting the control now, which may differ from the one of a
            // previous load.
            AttachOwnerWindowHandler();
            // Unloaded released the title parts; they are looked up again so a reload without a
            // new template keeps title width capping and title dragging.
            DetachTitleLayoutHandlers();
            HookTitleParts();
            AttachDragHandler(_titleText);
            // The window may have changed state while the control was unloaded and unhooked, so
            // IsMaximized is read from it before restyling.
            SyncIsMaximizedFromOwnerWindow();
            ApplyMaximizeChromeVisual();
        }

        private void UnifiedTitleBar_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloaded detaches everything; Loaded looks the title parts up again and rehooks them.
            DetachTitleLayoutHandlers();
            DetachOwnerWindowHandler();
        }

        /// <summary>
        /// Any size change of the bar or of either flank can move the free space around the center,
        /// so all three trigger a recalculation.
        /// </summary>
        private void AttachTitleLayoutHandlers()
        {
            if (_titleBarRootGrid != null)
            {
                _titleBarRootGrid.SizeChanged += OnTitleBarLayoutChanged;
            }

            if (_leftFlank != null)
            {
                _leftFlank.SizeChanged += OnTitleBarLayoutChanged;
            }

            if (_rightFlank != null)
            {
                _rightFlank.SizeChanged += OnTitleBarLayoutChanged;
            }
        }

        private void DetachTitleLayoutHandlers()
        {
            if (_titleBarRootGrid != null)
            {
                _titleBarRootGrid.SizeChanged -= OnTitleBarLayoutChanged;
            }

            if (_leftFlank != null)
            {
                _leftFlank.SizeChanged -= OnTitleBarLayoutChanged;
            }

            if (_rightFlank != null)
            {
                _rightFlank.SizeChanged -= OnTitleBarLayoutChanged;
            }

            // The title text's drag handler is dropped here too, since its field is cleared below
            // and the element would then be out of reach.
            DetachDragHandler(_titleText);

            _titleBarRootGrid = null;
            _leftFlank = null;
            _rightFlank = null;
            _titleText = null;
        }

        private void OnTitleBarLayoutChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateTitleMaxWidth();
        }

        /// <summary>
        /// Caps the title at twice the smaller free half around the center, so a centered title
        /// stays TitleFlankGap clear of both flanks. Example: bar 800 wide, left flank ends at 200,
        /// right flank starts at 650; center 400, left half 400-200-8=192, right half
        /// 650-400-8=242, MaxWidth 2*192=384. Flanks reaching past the center give a negative half
        /// and a MaxWidth of 0.
        /// </summary>
        private void UpdateTitleMaxWidth()
        {
            if (_titleText == null || _titleBarRootGrid == null)
            {
                return;
            }

            var barWidth = _titleBarRootGrid.ActualWidth;
            // Before the first layout ActualWidth is 0; the SizeChanged handlers call back once
            // there is a real size.
            if (barWidth <= 0 || double.IsNaN(barWidth))
            {
                return;
            }

            var leftRightEdge = GetFlankRightEdge(_leftFlank, _titleBarRootGrid);
            var rightLeftEdge = GetFlankLeftEdge(_rightFlank, _titleBarRootGrid);
            var center = barWidth * 0.5;
            var leftHalf = center - leftRightEdge - TitleFlankGap;
            var rightHalf = rightLeftEdge - center - TitleFlankGap;
            var symmetricWidth = Math.Min(leftHalf, rightHalf);
            _titleText.MaxWidth = Math.Max(0, symmetricWidth * 2);
        }

        /// <summary>
        /// X of the flank's right edge in root coordinates; a missing or zero-width left flank
        /// counts as 0, so the left half runs from the bar's edge to the center.
        /// </summary>
        private static double GetFlankRightEdge(FrameworkElement flank, FrameworkElement root)
        {
            if (flank == null || flank.ActualWidth <= 0 || root == null)
            {
                return 0;
            }

            return flank.TransformToAncestor(root).Transform(new Point(flank.ActualWidth, 0)).X;
        }

        /// <summary>
        /// X of the flank's left edge in root coordinates; a missing or zero-width right flank
        /// counts as the root's full width, so the right half reaches the bar's edge.
        /// </summary>
        private static double GetFlankLeftEdge(FrameworkElement flank, FrameworkElement root)
        {
            if (flank == null || flank.ActualWidth <= 0 || root == null)
            {
                return root?.ActualWidth ?? 0;
            }

            return flank.TransformToAncestor(root).Transform(new Point(0, 0)).X;
        }

        /// <summary>
        /// Does nothing when already hooked to the same window, so repeated Loaded events never
        /// stack StateChanged handlers. Window.GetWindow returns null when the control is not in a
        /// window, and then no handler is attached.
        /// </summary>
        private void AttachOwnerWindowHandler()
        {
            var owner = Window.GetWindow(this);
            if (_ownerWindow == owner)
            {
                return;
            }

            DetachOwnerWindowHandler();
            _ownerWindow = owner;
            if (_ownerWindow != null)
            {
                _ownerWindow.StateChanged += OwnerWindow_StateChanged;
            }
        }

        private void DetachOwnerWindowHandler()
        {
            if (_ownerWindow != null)
            {
                _ownerWindow.StateChanged -= OwnerWindow_StateChanged;
                _ownerWindow = null;
            }
        }

        private void OwnerWindow_StateChanged(object sender, EventArgs e)
        {
            SyncIsMaximizedFromOwnerWindow();
        }

        /// <summary>
        /// Falls back to looking the window up when none is hooked. Any state other than Maximized,
        /// Minimized included, sets IsMaximized to false.
        /// </summary>
        private void SyncIsMaximizedFromOwnerWindow()
        {
            var owner = _ownerWindow ?? Window.GetWindow(this);
            if (owner != null)
            {
                IsMaximized = owner.WindowState == WindowState.Maximized;
            }
        }

        private static void OnIsAIChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UnifiedTitleBar titleBar)
            {
                titleBar.BrandLogoSource = (bool)e.NewValue ? CommonUIImageUris.LogoAi : CommonUIImageUris.Logo;
            }
        }

        private static void OnIsMaximizedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UnifiedTitleBar)d).ApplyMaximizeChromeVisual();
        }

        private static void OnBrandBadgeVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UnifiedTitleBar)d).HandleBrandBadgeVisibilityChanged((Visibility)e.NewValue);
        }

        /// <summary>
        /// Only the first Visible or Hidden value, before any fetch or completed check, starts the
        /// fetch; Collapsed never does. Hidden passes a user-hidden flag of 1 so a successful fetch
        /// ends Hidden instead of Visible. The visibility set when the fetch completes comes back
        /// here and returns at the first guard.
        /// </summary>
        private void HandleBrandBadgeVisibilityChanged(Visibility visibility)
        {
            if (_brandBadgeDownloadStarted || _brandBadgeCheckCompleted)
            {
                return;
            }

            if (visibility != Visibility.Visible && visibility != Visibility.Hidden)
            {
                return;
            }

            var userHiddenFlag = visibility == Visibility.Hidden ? 1 : 0;
            DownLoadNVImage(DefaultBrandBadgeConfigUrl, userHiddenFlag, null);
        }

        /// <summary>
        /// Looks the button up on each call instead of caching it; if the style key is not found in
        /// resources the current style stays, but the tooltip still changes.
        /// </summary>
        private void ApplyMaximizeChromeVisual()
        {
            var maximizeChromeButton = UnifiedTitleBarParts.FindMaximizeChromeButton(this);
            if (maximizeChromeButton == null)
            {
                return;
            }

            var styleKey = IsMaximized ? "CommonUI.TitleBarChrome.ButtonRestore" : "CommonUI.TitleBarChrome.ButtonMax";
            var style = TryFindResource(styleKey) as Style;
            if (style != null)
            {
                maximizeChromeButton.Style = style;
            }

            maximizeChromeButton.ToolTip = IsMaximized ? "Restore" : "Maximize";
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string Subtitle
        {
            get { return (string)GetValue(SubtitleProperty); }
            set { SetValue(SubtitleProperty, value); }
        }

        public object LeftContent
        {
            get { return GetValue(LeftContentProperty); }
            set { SetValue(LeftContentProperty, value); }
        }

        public object RightContent
        {
            get { return GetValue(RightContentProperty); }
            set { SetValue(RightContentProperty, value); }
        }

        public string AppNameText
        {
            get { return (string)GetValue(AppNameTextProperty); }
            set { SetValue(AppNameTextProperty, value); }
        }

        public string SubAppNameText
        {
            get { return (string)GetValue(SubAppNameTextProperty); }
            set { SetValue(SubAppNameTextProperty, value); }
        }

        public string VersionText
        {
            get { return (string)GetValue(VersionTextProperty); }
            set { SetValue(VersionTextProperty, value); }
        }

        public string ProductTypeText
        {
            get { return (string)GetValue(ProductTypeTextProperty); }
            set { SetValue(ProductTypeTextProperty, value); }
        }

        public Uri BrandLogoSource
        {
            get { return (Uri)GetValue(BrandLogoSourceProperty); }
            set { SetValue(BrandLogoSourceProperty, value); }
        }

        public bool IsAI
        {
            get { return (bool)GetValue(IsAIProperty); }
            set { SetValue(IsAIProperty, value); }
        }

        public object BrandBadgeToolTip
        {
            get { return GetValue(BrandBadgeToolTipProperty); }
            set { SetValue(BrandBadgeToolTipProperty, value); }
        }

        public Uri BrandBadgeSource
        {
            get { return (Uri)GetValue(BrandBadgeSourceProperty); }
            set { SetValue(BrandBadgeSourceProperty, value); }
        }

        public Visibility BrandBadgeVisibility
        {
            get { return (Visibility)GetValue(BrandBadgeVisibilityProperty); }
            set { SetValue(BrandBadgeVisibilityProperty, value); }
        }

        public ICommand MinimizeCommand
        {
            get { return (ICommand)GetValue(MinimizeCommandProperty); }
            set { SetValue(MinimizeCommandProperty, value); }
        }

        public ICommand ToggleMaximizeCommand
        {
            get { return (ICommand)GetValue(ToggleMaximizeCommandProperty); }
            set { SetValue(ToggleMaximizeCommandProperty, value); }
        }

        public ICommand CloseCommand
        {
            get { return (ICommand)GetValue(CloseCommandProperty); }
            set { SetValue(CloseCommandProperty, value); }
        }

        public bool IsMaximized
        {
            get { return (bool)GetValue(IsMaximizedProperty); }
            set { SetValue(IsMaximizedProperty, value); }
        }

        /// <summary>
        /// Remove-then-add keeps a single handler per element however often this is called.
        /// </summary>
        private void AttachDragHandler(UIElement element)
        {
            if (element == null)
            {
                return;
            }

            element.MouseLeftButtonDown -= DragArea_OnMouseLeftButtonDown;
            element.MouseLeftButtonDown += DragArea_OnMouseLeftButtonDown;
        }

        private void DetachDragHandler(UIElement element)
        {
            if (element == null)
            {
                return;
            }

            element.MouseLeftButtonDown -= DragArea_OnMouseLeftButtonDown;
        }

        /// <summary>
        /// A double-click toggles maximize unless the window can't be resized; otherwise the press
        /// starts a drag. DragMove needs the left button down, which holds inside this
        /// MouseLeftButtonDown handler.
        /// </summary>
        private void DragArea_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var owner = Window.GetWindow(this);
            if (owner == null)
            {
                return;
            }

            if (e.ClickCount == 2 && owner.ResizeMode != ResizeMode.NoResize)
            {
                ExecuteToggleMaximize(owner);
                return;
            }

            owner.DragMove();
        }

        /// <summary>
        /// A bound MinimizeCommand replaces the direct minimize entirely.
        /// </summary>
        private void Minimize_Click(object sender, RoutedEventArgs e)
        {
            var owner = Window.GetWindow(this);
            if (ExecuteIfBound(MinimizeCommand, owner))
            {
                return;
            }

            if (owner != null)
            {
                owner.WindowState = WindowState.Minimized;
                // Updates IsMaximized at once instead of waiting on the StateChanged handler,
                // which is attached only on Loaded.
                SyncIsMaximizedFromOwnerWindow();
            }
        }

        private void ToggleMaximize_Click(object sender, RoutedEventArgs e)
        {
            var owner = Window.GetWindow(this);
            ExecuteToggleMaximize(owner);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            var owner = Window.GetWindow(this);
            if (ExecuteIfBound(CloseCommand, owner))
            {
                return;
            }

            owner?.Close();
        }

        /// <summary>
        /// A NoResize window is left as it is, and this check comes before the command, so a bound
        /// ToggleMaximizeCommand does not run for such windows either. Without a command it flips
        /// between Maximized and Normal; a Minimized window becomes Maximized.
        /// </summary>
        private void ExecuteToggleMaximize(Window owner)
        {
            if (owner == null || owner.ResizeMode == ResizeMode.NoResize)
            {
                return;
            }

            if (ExecuteIfBound(ToggleMaximizeCommand, owner))
            {
                return;
            }

            owner.WindowState = owner.WindowState == WindowState.Maximized
                ? WindowState.Normal
                : WindowState.Maximized;
            SyncIsMaximizedFromOwnerWindow();
        }

        /// <summary>
        /// Passes the owner window, possibly null, as the command parameter. Returns true whenever
        /// a command is bound, even when CanExecute refuses, so the caller's direct window action
        /// is skipped in that case too.
        /// </summary>
        private static bool ExecuteIfBound(ICommand command, Window owner)
        {
            if (command == null)
            {
                return false;
            }

            if (command.CanExecute(owner))
            {
                command.Execute(owner);
            }

            return true;
        }

        public void SetBrandBadgeSource(Uri source)
        {
            BrandBadgeSource = source;
        }

        public void SetBrandBadgeVisibility(Visibility visibility)
        {
            BrandBadgeVisibility = visibility;
        }

        /// <summary>
        /// Anything other than Visible, Collapsed included, becomes Visible; before any check, that
        /// change starts the fetch through the visibility callback.
        /// </summary>
        public void ToggleBrandBadgeVisibility()
        {
            BrandBadgeVisibility = BrandBadgeVisibility == Visibility.Visible
                ? Visibility.Hidden
                : Visibility.Visible;
        }

        /// <summary>
        /// Starts this instance's one badge fetch on a BackgroundWorker; later calls return at
        /// once, even with another URL. The completed handler runs on the UI thread when started
        /// from it: it marks the check done, reports the show flag (0 or 1) to the optional
        /// callback, and only then sets source and visibility.
        /// </summary>
        public void DownLoadNVImage(string configUrl, int userHiddenFlag, Action<int> onShowFlagChanged)
        {
            if (_brandBadgeDownloadStarted)
            {
                return;
            }

            _brandBadgeDownloadStarted = true;
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, e) => { e.Result = DownloadBrandBadgeResult(configUrl); };
            worker.RunWorkerCompleted += (sender, e) =>
            {
                var result = e.Result as BrandBadgeDownloadResult;
                var showFlag = result != null ? result.ShowFlag : 0;
                // Marked complete whether the fetch succeeded or not, so from here on
                // TryToggleBrandBadgeVisibility depends on the show flag alone.
                _brandBadgeCheckCompleted = true;
                _brandBadgeShowEnabled = showFlag > 0;
                if (onShowFlagChanged != null)
                {
                    onShowFlagChanged(showFlag);
                }

                // A failure, a show flag of 0 or no local path collapses the badge. Example: the
                // flag parses as 1 but the file download throws; ShowFlag stays 1, the callback
                // receives 1 and toggling is enabled, yet Success is false, so the badge
                // collapses.
                if (result == null || !result.Success || !_brandBadgeShowEnabled || string.IsNullOrEmpty(result.LocalBadgePath))
                {
                    SetBrandBadgeVisibility(Visibility.Collapsed);
                    return;
                }

                SetBrandBadgeSource(new Uri(result.LocalBadgePath));
                // A userHiddenFlag above 0 makes the badge Hidden, keeping its space, instead of
                // Visible.
                SetBrandBadgeVisibility(userHiddenFlag > 0 ? Visibility.Hidden : Visibility.Visible);
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Toggles only after a completed check that allowed the badge; otherwise nothing changes
        /// and false is returned. In both cases isVisible tells whether the badge is Visible now.
        /// </summary>
        public bool TryToggleBrandBadgeVisibility(out bool isVisible)
        {
            if (!_brandBadgeCheckCompleted || !_brandBadgeShowEnabled)
            {
                isVisible = BrandBadgeVisibility == Visibility.Visible;
                return false;
            }

            ToggleBrandBadgeVisibility();
            isVisible = BrandBadgeVisibility == Visibility.Visible;
            return true;
        }

        /// <summary>
        /// Marks the check finished and disabled, so no later visibility change starts a fetch and
        /// toggling is refused. _brandBadgeDownloadStarted stays as it is, and a fetch already
        /// running still applies its result when it completes.
        /// </summary>
        public void ResetBrandBadge()
        {
            _brandBadgeCheckCompleted = true;
            _brandBadgeShowEnabled = false;
            SetBrandBadgeVisibility(Visibility.Collapsed);
            SetBrandBadgeSource(null);
        }

        /// <summary>
        /// Runs on the worker thread; any exception inside the try becomes a returned result, with
        /// Success true only after the JSON was read and any file download finished.
        /// </summary>
        private static BrandBadgeDownloadResult DownloadBrandBadgeResult(string configUrl)
        {
            var localBadgePath = CommonUITempPaths.GetFilePath("OptimizedForNVIDIA.svg");
            var result = new BrandBadgeDownloadResult
            {
                Success = false,
                ShowFlag = 0,
                LocalBadgePath = localBadgePath
            };

            try
            {
                // These ServicePointManager settings are process-wide and apply to every later
                // connection in the process, not just this fetch.
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                using (var webClient = new WebClient())
                {
                    var jsonText = webClient.DownloadString(configUrl);
                    // An empty body returns the default result: not successful, flag 0.
                    if (string.IsNullOrEmpty(jsonText))
                    {
                        return result;
                    }

                    // Date-like strings are kept as plain strings, so values read through ToString
                    // come back as sent.
                    var jsonSettings = new JsonSerializerSettings
                    {
                        DateParseHandling = DateParseHandling.None
                    };
                    var settings = JsonConvert.DeserializeObject<JObject>(jsonText, jsonSettings);
                    if (settings == null)
                    {
                        return result;
                    }

                    // A missing key gives flag 0.
                    result.ShowFlag = ParseShowFlag(settings["show_nvidia_image"]);

                    // A missing or empty file URL skips the file download but still counts as
                    // success.
                    var svgUrl = settings["nvidia_logo_svg"] != null ? settings["nvidia_logo_svg"].ToString() : string.Empty;
                    if (!string.IsNullOrEmpty(svgUrl))
                    {
                        webClient.DownloadFile(new Uri(svgUrl), localBadgePath);
                    }

                    result.Success = true;
                    return result;
                }
            }
            catch
            {
                // A failed or partial download may leave a file at the local path; it is removed
                // so it is not shown later. The returned result keeps any flag parsed before the
                // failure.
                if (File.Exists(localBadgePath))
                {
                    File.Delete(localBadgePath);
                }

                return result;
            }
        }

        private static int ParseShowFlag(JToken showToken)
        {
            if (showToken == null)
            {
                return 0;
            }

            // ToString turns a JSON boolean true into True and a number 1 into 1, so those forms
            // pass the check below as well as strings.
            var showText = showToken.ToString().ToUpperInvariant();
            // Only "true" (any case) or the text "1" enable the badge; any other value, including
            // "0", disables it.
            return (showText == "TRUE" || showText == "1") ? 1 : 0;
        }

        /// <summary>
        /// Carries the worker's outcome to the completed handler through e.Result.
        /// </summary>
        private sealed class BrandBadgeDownloadResult
        {
            public bool Success { get; set; }

            public int ShowFlag { get; set; }

            public string LocalBadgePath { get; set; }
        }
    }

    /// <summary>
    /// Finds the chrome parts by their template names; each lookup returns null when there is no
    /// template or the named part is missing or of another type.
    /// </summary>
    internal static class UnifiedTitleBarParts
    {
        public static Button FindMaximizeChromeButton(UnifiedTitleBar titleBar)
        {
            return FindTemplatePart<Button>(titleBar, "MaximizeChromeButton");
        }

        public static Button FindMinimizeChromeButton(UnifiedTitleBar titleBar)
        {
            return FindTemplatePart<Button>(titleBar, "MinimizeChromeButton");
        }

        public static Button FindCloseChromeButton(UnifiedTitleBar titleBar)
        {
            return FindTemplatePart<Button>(titleBar, "CloseChromeButton");
        }

        public static UIElement FindDragArea(UnifiedTitleBar titleBar)
        {
            return FindTemplatePart<UIElement>(titleBar, "DragArea");
        }

        private static T FindTemplatePart<T>(UnifiedTitleBar titleBar, string partName) where T : class
        {
            if (titleBar == null)
            {
                return null;
            }

            // Builds the template if it has not been applied yet, so parts can be found before the
            // first layout pass.
            titleBar.ApplyTemplate();
            return titleBar.Template?.FindName(partName, titleBar) as T;
        }
    }
}
