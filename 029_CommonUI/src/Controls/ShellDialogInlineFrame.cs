/*
 * Hosts dialog content inside a templated frame and keeps its width and footer button layout in
 * step with DialogType. Both are applied through ShellDialogLayoutHelper with the Inline profile.
 * A type change reapplies both, while new footer content or any size change reapplies only the
 * footer. Once the template is applied, pressing the left button on the ContentArea part drags the
 * host window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CommonUI.Controls
{
    /// <summary>
    /// Dialog frame without a header: body content and a footer.
    /// </summary>
    public class ShellDialogInlineFrame : ContentControl
    {
        /// <summary>
        /// Changing it relays out the footer buttons, because the presenter now holds new content.
        /// </summary>
        public static readonly DependencyProperty FooterContentProperty =
            DependencyProperty.Register(
                nameof(FooterContent),
                typeof(object),
                typeof(ShellDialogInlineFrame),
                new PropertyMetadata(null, OnFooterContentChanged));

        /// <summary>
        /// Defaults to Standard; any change reapplies both the width and the footer.
        /// </summary>
        public static readonly DependencyProperty DialogTypeProperty =
            DependencyProperty.Register(
                nameof(DialogType),
                typeof(DialogType),
                typeof(ShellDialogInlineFrame),
                new PropertyMetadata(DialogType.Standard, OnDialogTypeChanged));

        static ShellDialogInlineFrame()
        {
            // Makes the control take its default template from the theme style keyed by this type.
            // ContentArea must exist in that template for dragging to work.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ShellDialogInlineFrame),
                new FrameworkPropertyMetadata(typeof(ShellDialogInlineFrame)));
        }

        /// <summary>
        /// As in <see cref="ShellDialogContentFrame"/>: layout on Initialized and again on Loaded,
        /// once the host window is known; the footer again on every size change.
        /// </summary>
        public ShellDialogInlineFrame()
        {
            Initialized += OnInitialized;
            Loaded += OnLoaded;
            SizeChanged += OnSizeChanged;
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
                // Removing the handler first keeps only one attached when the same part comes back
                // after the template is reapplied.
                contentArea.MouseLeftButtonDown -= ContentArea_OnMouseLeftButtonDown;
                contentArea.MouseLeftButtonDown += ContentArea_OnMouseLeftButtonDown;
            }
        }

        private static void OnDialogTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ShellDialogInlineFrame)?.ApplyLayout();
        }

        private static void OnFooterContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ShellDialogInlineFrame)?.ApplyFooterLayout();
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
            // The footer layout runs after this, so it sees the width that was just set.
            ShellDialogLayoutHelper.ApplyFixedWidth(this, DialogType, ShellDialogWidthProfile.Inline);
            ApplyFooterLayout();
        }

        private void ApplyFooterLayout()
        {
            ShellDialogLayoutHelper.ApplyFooterButtonsLayout(
                ShellDialogFrameParts.FindFooterContentPresenter(this),
                DialogType,
                ShellDialogWidthProfile.Inline,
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
