/*
 * Hosts dialog content inside a templated frame with a title and an icon, and keeps its width and
 * footer button layout in step with DialogType through ShellDialogLayoutHelper and the Titled
 * profile. A type change reapplies width and footer, while new footer content or any size change
 * reapplies only the footer. The icon goes through ShellDialogIconHelper both when it changes and
 * each time the template is applied. Pressing the left button on the ContentArea part drags the
 * host window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CommonUI.Controls
{
    /// <summary>
    /// Dialog frame with a header (icon and title), body content and a footer.
    /// </summary>
    public class ShellDialogTitledFrame : ContentControl
    {
        /// <summary>
        /// Has no change callback, and the default is an empty string, not null.
        /// </summary>
        public static readonly DependencyProperty DialogTitleProperty =
            DependencyProperty.Register(
                nameof(DialogTitle),
                typeof(string),
                typeof(ShellDialogTitledFrame),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// An .svg URI is shown in the vector part, any other in the bitmap part; null shows the
        /// theme's default icon.
        /// </summary>
        public static readonly DependencyProperty DialogIconProperty =
            DependencyProperty.Register(
                nameof(DialogIcon),
                typeof(Uri),
                typeof(ShellDialogTitledFrame),
                new PropertyMetadata(null, OnDialogIconChanged));

        /// <summary>
        /// New footer content relays out the footer buttons.
        /// </summary>
        public static readonly DependencyProperty FooterContentProperty =
            DependencyProperty.Register(
                nameof(FooterContent),
                typeof(object),
                typeof(ShellDialogTitledFrame),
                new PropertyMetadata(null, OnFooterContentChanged));

        /// <summary>
        /// Defaults to Standard; any change reapplies both the width and the footer.
        /// </summary>
        public static readonly DependencyProperty DialogTypeProperty =
            DependencyProperty.Register(
                nameof(DialogType),
                typeof(DialogType),
                typeof(ShellDialogTitledFrame),
                new PropertyMetadata(DialogType.Standard, OnDialogTypeChanged));

        static ShellDialogTitledFrame()
        {
            // Makes the control take its default template from the theme style keyed by this type.
            // ContentArea must exist in that template for dragging to work.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ShellDialogTitledFrame),
                new FrameworkPropertyMetadata(typeof(ShellDialogTitledFrame)));
        }

        /// <summary>
        /// As in <see cref="ShellDialogContentFrame"/>: layout on Initialized and again on Loaded,
        /// once the host window is known; the footer again on every size change.
        /// </summary>
        public ShellDialogTitledFrame()
        {
            Initialized += OnInitialized;
            Loaded += OnLoaded;
            SizeChanged += OnSizeChanged;
        }

        public string DialogTitle
        {
            get => (string)GetValue(DialogTitleProperty);
            set => SetValue(DialogTitleProperty, value);
        }

        public Uri DialogIcon
        {
            get => (Uri)GetValue(DialogIconProperty);
            set => SetValue(DialogIconProperty, value);
        }

        public object FooterContent
        {
            get => GetValue(FooterContentProperty);
            set => SetValue(FooterContentProperty, value);
        }

        public DialogType DialogType
        {
            get => (DialogType)GetValue(DialogTypeProperty);
            set => SetValue(DialogTypeProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (GetTemplateChild("ContentArea") is UIElement contentArea)
            {
                contentArea.MouseLeftButtonDown -= ContentArea_OnMouseLeftButtonDown;
                // Removing the handler first keeps only one attached when the same part comes back
                // after the template is reapplied.
                contentArea.MouseLeftButtonDown += ContentArea_OnMouseLeftButtonDown;
            }

            // Runs on every template application, so a new template gets the current icon as well.
            ShellDialogIconHelper.Apply(this);
        }

        private static void OnDialogIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Fires on each new Uri, including a change back to null.
            ShellDialogIconHelper.Apply(d as ShellDialogTitledFrame);
        }

        private static void OnDialogTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ShellDialogTitledFrame)?.ApplyLayout();
        }

        private static void OnFooterContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ShellDialogTitledFrame)?.ApplyFooterLayout();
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
            // Uses the Titled profile here, where the inline frame uses Inline; the footer layout
            // follows so it sees the new width.
            ShellDialogLayoutHelper.ApplyFixedWidth(this, DialogType, ShellDialogWidthProfile.Titled);
            ApplyFooterLayout();
        }

        private void ApplyFooterLayout()
        {
            ShellDialogLayoutHelper.ApplyFooterButtonsLayout(
                ShellDialogFrameParts.FindFooterContentPresenter(this),
                DialogType,
                ShellDialogWidthProfile.Titled,
                0);
        }

        private void ContentArea_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The second click of a double click does not start a drag.
            if (e.ClickCount == 2)
                return;

            // GetWindow gives null when the frame is not in a window. DragMove is valid only while
            // the left button is down, which holds inside this handler.
            Window.GetWindow(this)?.DragMove();
        }
    }
}
