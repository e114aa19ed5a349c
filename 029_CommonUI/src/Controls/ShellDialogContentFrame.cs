/*
 * Hosts dialog content in a frame with no header. It fixes the frame's width and its window's
 * width, and rearranges the footer buttons. ApplyLayout runs on Initialized, on Loaded and when
 * DialogType or DialogWidth changes; it sets the width, then calls ApplyFooterLayout.
 * ApplyFooterLayout also runs on every size change and when the footer content or a footer layout
 * option changes. Both methods pass the work to ShellDialogLayoutHelper, which finds the footer
 * presenter through ShellDialogFrameParts. A left mouse press on the template's ContentArea drags
 * the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CommonUI.Controls
{
    /// <summary>
    /// 无 Header 的对话框外壳。
    /// </summary>
    public class ShellDialogContentFrame : ContentControl
    {
        /// <summary>
        /// Body content with no change callback, so replacing it does not run any layout.
        /// </summary>
        public static readonly DependencyProperty DialogBodyProperty =
            DependencyProperty.Register(
                nameof(DialogBody),
                typeof(object),
                typeof(ShellDialogContentFrame),
                new PropertyMetadata(null));

        /// <summary>
        /// A new footer content re-runs the footer layout, so buttons inside it are collected and
        /// re-hosted.
        /// </summary>
        public static readonly DependencyProperty FooterContentProperty =
            DependencyProperty.Register(
                nameof(FooterContent),
                typeof(object),
                typeof(ShellDialogContentFrame),
                new PropertyMetadata(null, OnFooterContentChanged));

        /// <summary>
        /// Defaults to true. When false, ApplyFooterLayout returns at once and leaves the footer as
        /// it is. It has no callback, so switching it back to true waits for the next size or
        /// footer change before a layout runs.
        /// </summary>
        public static readonly DependencyProperty IsFooterVisibleProperty =
            DependencyProperty.Register(
                nameof(IsFooterVisible),
                typeof(bool),
                typeof(ShellDialogContentFrame),
                new PropertyMetadata(true));

        /// <summary>
        /// This option and FooterButtonLayout share one callback, so changing either one rebuilds
        /// the footer arrangement.
        /// </summary>
        public static readonly DependencyProperty IsFooterButtonsCenteredProperty =
            DependencyProperty.Register(
                nameof(IsFooterButtonsCentered),
                typeof(bool),
                typeof(ShellDialogContentFrame),
                new PropertyMetadata(false, OnFooterLayoutOptionChanged));

        public static readonly DependencyProperty FooterButtonLayoutProperty =
            DependencyProperty.Register(
                nameof(FooterButtonLayout),
                typeof(ShellDialogFooterButtonLayout),
                typeof(ShellDialogContentFrame),
                new PropertyMetadata(ShellDialogFooterButtonLayout.Default, OnFooterLayoutOptionChanged));

        /// <summary>
        /// When DialogWidth is not positive, this picks the preset width: for example, Standard
        /// under the Content profile gives 460. A change re-applies both the width and the footer.
        /// </summary>
        public static readonly DependencyProperty DialogTypeProperty =
            DependencyProperty.Register(
                nameof(DialogType),
                typeof(DialogType),
                typeof(ShellDialogContentFrame),
                new PropertyMetadata(DialogType.Standard, OnDialogTypeChanged));

        /// <summary>
        /// The default 0.0 means the DialogType preset is used; any positive value overrides it.
        /// For example, 500 makes the frame 500 wide and the window 500 plus the left and right
        /// shadow margins.
        /// </summary>
        public static readonly DependencyProperty DialogWidthProperty =
            DependencyProperty.Register(
                nameof(DialogWidth),
                typeof(double),
                typeof(ShellDialogContentFrame),
                new PropertyMetadata(0.0, OnDialogTypeChanged));

        static ShellDialogContentFrame()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ShellDialogContentFrame),
                new FrameworkPropertyMetadata(typeof(ShellDialogContentFrame)));
        }

        public ShellDialogContentFrame()
        {
            // ApplyLayout runs at both events: when no window is found yet, only the frame's own
            // width is set, so Loaded repeats the work once a window can be found.
            Initialized += OnInitialized;
            Loaded += OnLoaded;
            // Footer layout depends on the presenter's ActualWidth, so it is redone on each
            // resize.
            SizeChanged += OnSizeChanged;
        }

        public object DialogBody
        {
            get => GetValue(DialogBodyProperty);
            set => SetValue(DialogBodyProperty, value);
        }

        public object FooterContent
        {
            get => GetValue(FooterContentProperty);
            set => SetValue(FooterContentProperty, value);
        }

        public bool IsFooterVisible
        {
            get => (bool)GetValue(IsFooterVisibleProperty);
            set => SetValue(IsFooterVisibleProperty, value);
        }

        public bool IsFooterButtonsCentered
        {
            get => (bool)GetValue(IsFooterButtonsCenteredProperty);
            set => SetValue(IsFooterButtonsCenteredProperty, value);
        }

        public ShellDialogFooterButtonLayout FooterButtonLayout
        {
            get => (ShellDialogFooterButtonLayout)GetValue(FooterButtonLayoutProperty);
            set => SetValue(FooterButtonLayoutProperty, value);
        }

        public DialogType DialogType
        {
            get => (DialogType)GetValue(DialogTypeProperty);
            set => SetValue(DialogTypeProperty, value);
        }

        public double DialogWidth
        {
            get => (double)GetValue(DialogWidthProperty);
            set => SetValue(DialogWidthProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (GetTemplateChild("ContentArea") is UIElement contentArea)
            {
                // Removing before adding keeps one handler when the template is applied more than
                // once.
                contentArea.MouseLeftButtonDown -= ContentArea_OnMouseLeftButtonDown;
                contentArea.MouseLeftButtonDown += ContentArea_OnMouseLeftButtonDown;
            }
        }

        private static void OnDialogTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ShellDialogContentFrame)?.ApplyLayout();
        }

        private static void OnFooterContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ShellDialogContentFrame)?.ApplyFooterLayout();
        }

        private static void OnFooterLayoutOptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ShellDialogContentFrame)?.ApplyFooterLayout();
        }

        private void OnInitialized(object sender, EventArgs e)
        {
            ApplyLayout();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ApplyLayout();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ApplyFooterLayout();
        }

        private void ApplyLayout()
        {
            // A positive explicit width wins; otherwise the DialogType preset for the Content
            // profile is used.
            if (DialogWidth > 0)
            {
                ShellDialogLayoutHelper.ApplyFixedWidth(this, DialogWidth);
            }
            else
            {
                ShellDialogLayoutHelper.ApplyFixedWidth(this, DialogType, ShellDialogWidthProfile.Content);
            }
            // The footer follows the width step because the centered layout divides the footer
            // width.
            ApplyFooterLayout();
        }

        private void ApplyFooterLayout()
        {
            if (!IsFooterVisible)
                return;

            // DialogWidth is passed even when it is 0; the helper then falls back to the
            // DialogType preset.
            ShellDialogLayoutHelper.ApplyFooterButtonsLayout(
                ShellDialogFrameParts.FindFooterContentPresenter(this),
                DialogType,
                ShellDialogWidthProfile.Content,
                DialogWidth,
                IsFooterButtonsCentered,
                FooterButtonLayout);
        }

        private void ContentArea_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The second press of a double-click is ignored, so it does not start another drag.
            if (e.ClickCount == 2)
                return;

            // DragMove moves the window while the button is held; nothing happens when the frame
            // has no window.
            Window.GetWindow(this)?.DragMove();
        }

        /// <summary>
        /// Re-points primary and warning footer button backgrounds at the theme brushes.
        /// </summary>
        public void RefreshThemeBindings()
        {
            ShellDialogThemeRefresh.Refresh(this);
        }
    }
}
