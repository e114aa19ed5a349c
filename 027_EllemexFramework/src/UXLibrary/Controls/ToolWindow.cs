/*
 * A borderless, transparent window that makes its own template's title bar, caption,
 * minimize/maximize/restore buttons and close commands work, and records in CloseReason why it was
 * closed. A class-wide Click handler picks buttons by element name and acts on the hosting window.
 * OnApplyTemplate hooks up title-bar dragging and keeps IsMaximized/IsNormalized in step with the
 * window state. Closing comes through the ToolWindowClose command (Escape passes ByEsc), through
 * ApplicationCommands.Close, or through the system menu. A message hook added on Loaded flags a
 * system-menu close, and OnClosing and OnClosed turn that flag into BySystemMenu.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Interop;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// Both parts are fetched with 'as FrameworkElement', so any FrameworkElement works. A missing
    /// part just leaves dragging or the caption press unhooked.
    /// </summary>
    [TemplatePart(Name = "PART_TitleBar", Type = typeof(Grid))]
    [TemplatePart(Name = "PART_Caption", Type = typeof(Grid))]
    public class ToolWindow : WindowWithButtons
    {
        /// <summary>
        /// Template parts whose MouseLeftButtonDown handlers are swapped on each OnApplyTemplate.
        /// </summary>
        private FrameworkElement titleBar;
        private FrameworkElement windowCaption;
        /// <summary>
        /// Set on Loaded and disposed and cleared on Unloaded. While it is set, ToolWindowProc sees
        /// this window's messages.
        /// </summary>
        private HwndSource hwndSource;

        public static readonly DependencyProperty IsShowIconProperty =
                DependencyProperty.Register("IsShowIcon", typeof(bool), typeof(ToolWindow), new PropertyMetadata(false));

        public static readonly DependencyProperty CaptionToolTipProperty =
                DependencyProperty.Register("CaptionToolTip", typeof(string), typeof(ToolWindow));

        public static readonly DependencyProperty ShadowPositionProperty =
                DependencyProperty.Register("ShadowPosition", typeof(ShadowPosition), typeof(ToolWindow), new PropertyMetadata(ShadowPosition.Around));

        public static readonly DependencyProperty CustomButtonsContentProperty =
                DependencyProperty.Register("CustomButtonsContent", typeof(FrameworkElement), typeof(ToolWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty IsCloseButtonHiddenProperty =
                DependencyProperty.Register("IsCloseButtonHidden", typeof(bool), typeof(ToolWindow));

        /// <summary>
        /// Minimize and maximize buttons are hidden by default, while the close button is shown.
        /// </summary>
        public static readonly DependencyProperty IsMinimizeButtonHiddenProperty =
                DependencyProperty.Register("IsMinimizeButtonHidden", typeof(bool), typeof(ToolWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty IsMaximizedButtonHiddenProperty =
                DependencyProperty.Register("IsMaximizedButtonHidden", typeof(bool), typeof(ToolWindow), new UIPropertyMetadata(true));

        /// <summary>
        /// IsMaximized and IsNormalized are outputs kept by ShowMaximizeButton. Both stay false
        /// while the maximize button is hidden; otherwise Maximized sets only the first, Normal
        /// sets only the second, and Minimized sets neither.
        /// </summary>
        public static readonly DependencyProperty IsMaximizedProperty =
                DependencyProperty.Register("IsMaximized", typeof(bool), typeof(ToolWindow), new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsNormalizedProperty =
                DependencyProperty.Register("IsNormalized", typeof(bool), typeof(ToolWindow), new UIPropertyMetadata(false));

        public static readonly DependencyProperty HasResizeBorderProperty =
                DependencyProperty.Register("HasResizeBorder", typeof(bool), typeof(ToolWindow));

        public static readonly DependencyProperty CornerRadiusProperty =
                DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ToolWindow));

        public static RoutedUICommand ToolWindowClose { get; protected set; }

        static ToolWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                       typeof(ToolWindow),
                       new FrameworkPropertyMetadata(typeof(ToolWindow)));

            // ToolWindowClose is bound per instance in OnInitialized, and its parameter becomes
            // the CloseReason.
            ToolWindowClose = new RoutedUICommand(
                "ToolWindowClose",
                "Ellemex.Framework.UXLibrary.ToolWindow.CloseCommand",
                typeof(ToolWindow));
            // Setup UxGlobal event handlers, once for the class.
            EventManager.RegisterClassHandler(
                    typeof(ToolWindow),
                    ButtonBase.ClickEvent,
                    new RoutedEventHandler(OnButtonClick));
        }

        public ToolWindowCloseReason CloseReason { get; protected set; }

        public ToolWindow() : base()
        {
            // Starts as ByExplicitClose. A predefined button click, a close-command parameter or a
            // system-menu close can overwrite it.
            CloseReason = ToolWindowCloseReason.ByExplicitClose;

            // Init some default values.
            WindowStyle          = WindowStyle.None;
            // WPF only allows transparency together with WindowStyle.None, which is set on the
            // line above.
            AllowsTransparency   = true;
            // Marks the reason as soon as any predefined button is clicked, before any close. A
            // later close path can still overwrite it.
            PredefinedButtonClick += delegate(object s, PredefinedButtonClickEventArgs e)
            {
                CloseReason = ToolWindowCloseReason.ByPredefinedButtonAccept;
            };

            this.Loaded += self_Loaded;
            this.Unloaded += self_Unloaded;
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            if (hwndSource != null)
            {
                // A new delegate for the same method on the same instance compares equal to the
                // one added on Loaded.
                hwndSource.RemoveHook(new HwndSourceHook(ToolWindowProc));
                // Clearing the field means the next Loaded looks up and hooks the source again.
                hwndSource.Dispose();
                hwndSource = null;
            }
        }

        private void self_Loaded(object s, RoutedEventArgs e)
        {
            // The cast gives null when the source is not window-based. Then no hook is added and
            // system-menu closes are not detected.
            this.hwndSource = PresentationSource.FromDependencyObject(this) as HwndSource;

            if (hwndSource != null)
            {
                hwndSource.AddHook(new HwndSourceHook(ToolWindowProc));
            }
        }

        public bool IsShowIcon
        {
            get { return (bool)GetValue(IsShowIconProperty); }
            set { SetValue(IsShowIconProperty, value); }
        }

        public string CaptionToolTip
        {
            get { return (string)GetValue(CaptionToolTipProperty); }
            set { SetValue(CaptionToolTipProperty, value); }
        }

        public ShadowPosition ShadowPosition
        {
            get { return (ShadowPosition)GetValue(ShadowPositionProperty); }
            set { SetValue(ShadowPositionProperty, value); }
        }

        public FrameworkElement CustomButtonsContent
        {
            get { return (FrameworkElement)GetValue(CustomButtonsContentProperty); }
            set { SetValue(CustomButtonsContentProperty, value); }
        }

        public bool IsCloseButtonHidden
        {
            get { return (bool)GetValue(IsCloseButtonHiddenProperty); }
            set { SetValue(IsCloseButtonHiddenProperty, value); }
        }

        public bool IsMinimizeButtonHidden
        {
            get { return (bool)GetValue(IsMinimizeButtonHiddenProperty); }
            set { SetValue(IsMinimizeButtonHiddenProperty, value); }
        }

        public bool IsMaximizedButtonHidden
        {
            get { return (bool)GetValue(IsMaximizedButtonHiddenProperty); }
            set { SetValue(IsMaximizedButtonHiddenProperty, value); }
        }

        public bool IsMaximized
        {
            get { return (bool)GetValue(IsMaximizedProperty); }
            set { SetValue(IsMaximizedProperty, value); }
        }

        public bool IsNormalized
        {
            get { return (bool)GetValue(IsNormalizedProperty); }
            set { SetValue(IsNormalizedProperty, value); }
        }

        public bool HasResizeBorder
        {
            get { return (bool)GetValue(HasResizeBorderProperty); }
            set { SetValue(HasResizeBorderProperty, value); }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Make sure my command bindings survive sub-classes.
            CommandBindings.Add(
                        new CommandBinding(ToolWindowClose, DoClose, CanClose));
            // This path always records BySystemMenu and then calls Close directly, whereas
            // ToolWindowClose takes its reason from the command parameter.
            CommandBindings.Add(
                        new CommandBinding(ApplicationCommands.Close, DoCloseByMenu, CanClose));
            // Escape runs ToolWindowClose with ByEsc, so DoClose stores ByEsc before closing.
            InputBindings.Add(
                        new KeyBinding()
                            {
                                Command = ToolWindowClose,
                                CommandTarget = this,
                                CommandParameter = ToolWindowCloseReason.ByEsc,
                                Key = Key.Escape
                            });
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Detaching from the old part before fetching the new one keeps a re-applied template
            // from leaving handlers on parts no longer shown.
            if (titleBar != null)
            {
                titleBar.MouseLeftButtonDown -= _TitleBar_MouseLeftButtonDown;
            }

            titleBar = GetTemplateChild("PART_TitleBar") as FrameworkElement;

            if (titleBar != null)
            {
                titleBar.MouseLeftButtonDown += _TitleBar_MouseLeftButtonDown;
            }

            if (windowCaption != null)
            {
                windowCaption.MouseLeftButtonDown -= _WindowCaption_MouseLeftButtonDown;
            }

            windowCaption = GetTemplateChild("PART_Caption") as FrameworkElement;

            if (windowCaption != null)
            {
                windowCaption.MouseLeftButtonDown += _WindowCaption_MouseLeftButtonDown;
            }

            // Without a hosting window, state tracking and the button flags are not set up.
            Window window = Window.GetWindow(this);

            if (window == null)
                return;

            IsMaximized = (window.WindowState == WindowState.Maximized);

            // Keeps the button flags in step with later minimize, maximize and restore changes.
            window.StateChanged += window_StateChanged;

            ShowMaximizeButton();
        }

        private void window_StateChanged(object sender, EventArgs e)
        {
            ShowMaximizeButton();
        }

        private void _TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which holds inside this handler. It moves
            // the window until the button is released.
            DragMove();
        }

        void _WindowCaption_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Returning true from the virtual marks the press handled; the default returns false
            // and leaves it unhandled.
            if (OnCaptionMouseLeftButtonDown())
            {
                e.Handled = true;
            }
        }

        protected virtual bool OnCaptionMouseLeftButtonDown()
        {
            return false;
        }

        /// <summary>
        /// Class handler for every button Click that reaches a ToolWindow; sender is that window.
        /// MinimizeButton minimizes, while MaximizeButton and RestoreButton both toggle. Every
        /// other button, including unnamed ones and those in content, only writes a trace warning
        /// and stays unhandled.
        /// </summary>
        private static void OnButtonClick(object sender, RoutedEventArgs e)
        {
            FrameworkElement originalSource = e.OriginalSource as FrameworkElement;

            if (originalSource == null)
                return;

            switch (originalSource.Name)
            {
                case "MinimizeButton":
                    ButtonMinimize_Click(sender, e);
                    break;
                case "MaximizeButton":
                case "RestoreButton":
                    ButtonMaximize_Click(sender, e);
                    break;
                default:
                    Trace.TraceWarning("UX Library WindowHeader: button with name: " + originalSource.Name + " is unknown.");
                    break;
            }
        }

        private static void ButtonMinimize_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject d = sender as DependencyObject;
            if (d == null)
                return;

            Window window = Window.GetWindow(d);
            if (window == null)
                return;

            window.WindowState = WindowState.Minimized;
            e.Handled = true;
        }

        private static void ButtonMaximize_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject d = sender as DependencyObject;
            if (d == null)
                return;

            Window window = Window.GetWindow(d);
            if (window == null)
                return;

            // Normal becomes Maximized; both Maximized and Minimized become Normal.
            window.WindowState = window.WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
            e.Handled = true;
        }

        private void ShowMaximizeButton()
        {
            // With the maximize button hidden, both flags are forced false, so the template can
            // show neither maximize nor restore.
            if (IsMaximizedButtonHidden)
            {
                IsMaximized = IsNormalized = false;
                return;
            }

            Window window = Window.GetWindow(this);

            if (window == null)
                return;

            IsMaximized  = window.WindowState == WindowState.Maximized;
            IsNormalized = window.WindowState == WindowState.Normal;
        }

        /// <summary>
        /// Only watches messages: it never sets handled and returns zero, so processing goes on as
        /// usual. The low four bits of wParam are masked off because the system uses them
        /// internally; for example, 0xF063 &amp; 0xFFF0 gives 0xF060, which counts as SC_CLOSE.
        /// </summary>
        private IntPtr ToolWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            const int WM_SYSCOMMAND = 0x112;
            const int SC_CLOSE      = 0xF060;

            if (msg == WM_SYSCOMMAND)
            {
                if (((int)wParam & 0xFFF0) == SC_CLOSE)
                {
                    SystemMenuCloseInitiated = true;
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Two-step flag. The hook sets Initiated, the next OnClosing turns it into Pending, and
        /// OnClosed uses Pending up to record BySystemMenu.
        /// </summary>
        bool SystemMenuCloseInitiated = false;
        bool SystemMenuClosePending   = false;

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // base.OnClosing has already run the Closing handlers. The flag moves to Pending even
            // if one of them cancelled the close.
            if (SystemMenuCloseInitiated)
            {
                SystemMenuCloseInitiated = false;
                SystemMenuClosePending   = true;
                return;
            }

            // An OnClosing that did not come from the system menu clears any Pending left from a
            // cancelled close, so the next close is not reported as a system-menu one.
            if (SystemMenuClosePending)
            {
                SystemMenuClosePending = false;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Because the reason is set only here, BySystemMenu applies only when the close
            // actually went through, and it replaces any earlier reason.
            if (SystemMenuClosePending)
            {
                CloseReason            = ToolWindowCloseReason.BySystemMenu;
                SystemMenuClosePending = false;
            }
        }

        private void DoCloseByMenu(object sender, ExecutedRoutedEventArgs e)
        {
            CloseReason = ToolWindowCloseReason.BySystemMenu;
            Close();
            e.Handled = true;
        }

        private void DoClose(object sender, ExecutedRoutedEventArgs e)
        {
            // Without a ToolWindowCloseReason parameter (for example, a plain button bound to the
            // command), the current CloseReason is kept.
            if (e.Parameter is ToolWindowCloseReason)
            {
                CloseReason = (ToolWindowCloseReason)e.Parameter;
            }

            CloseToolWindow(e);
        }

        private void CanClose(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both close commands are always enabled. Handling the query stops it from routing
            // further up.
            e.CanExecute = true;
            e.Handled    = true;
        }

        /// <summary>
        /// Only ToolWindowClose reaches this point, with CloseReason already set; subclasses can
        /// override it to delay or skip closing.
        /// </summary>
        protected virtual void CloseToolWindow(ExecutedRoutedEventArgs e)
        {
            Close();
            e.Handled = true;
        }
    }
}
