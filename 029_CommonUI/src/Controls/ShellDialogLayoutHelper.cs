/*
 * Sizes dialog frames and their windows, and rearranges the buttons found in a frame's footer
 * presenter. ApplyFixedWidth pins the frame to one width and the window to that width plus the
 * shadow margin, while height follows content. ApplyFooterButtonsLayout collects visible buttons
 * from the footer's visual tree and detaches them from their parents. It then re-hosts them in a
 * StackPanel or Grid, choosing right alignment, intrinsic centering, equal stretched widths or a
 * left-and-right split by leading content, options, button count and dialog type. Rebuilds reuse
 * the presenter's existing StackPanel, or a Grid tagged by this class, instead of nesting new
 * panels.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CommonUI.Controls
{
    internal static class ShellDialogLayoutHelper
    {
        /// <summary>
        /// Space placed after every footer button except the last.
        /// </summary>
        private const double FooterButtonGap = 12;
        /// <summary>
        /// Shared width of all three buttons in the split layout.
        /// </summary>
        private const double SplitThreeButtonWidth = 140;
        /// <summary>
        /// Marks a Grid built here for leading-content footers, so a later pass reuses it instead
        /// of wrapping it in another Grid.
        /// </summary>
        private const string GeneratedFooterGridTag = "CommonUI.ShellDialog.FooterGrid";

        public static void ApplyFixedWidth(Control frame, DialogType dialogType, ShellDialogWidthProfile profile)
        {
            // For example, Standard under the Content profile resolves to 460.
            ApplyFixedWidth(frame, GetDialogWidth(dialogType, profile));
        }

        public static void ApplyFixedWidth(Control frame, double targetWidth)
        {
            // For example, a 460 frame with the fallback margin of 10 on each side gives a 480
            // window.
            Thickness shadowMargin = ResolveShadowMargin(frame);
            double totalWidth = targetWidth + shadowMargin.Left + shadowMargin.Right;
            // Anything drawn past the frame's bounds stays visible instead of being cut off.
            frame.ClipToBounds = false;
            // Min, max and width all take the same value, so layout cannot stretch or shrink the
            // frame.
            frame.MinWidth = targetWidth;
            frame.MaxWidth = targetWidth;
            frame.Width = targetWidth;

            Window window = Window.GetWindow(frame);
            // Without a window, only the frame is sized; a later call can size the window.
            if (window == null)
                return;

            window.Padding = new Thickness(0);
            // Height follows content while width stays fixed.
            window.SizeToContent = SizeToContent.Height;
            window.MinWidth = totalWidth;
            window.MaxWidth = totalWidth;
            window.Width = totalWidth;
        }

        private static Thickness ResolveShadowMargin(FrameworkElement context)
        {
            object resource = context.TryFindResource("Ui.ShellDialog.Shadow.Margin");
            if (resource is Thickness m)
                return m;
            // Used when the resource is missing or is not a Thickness.
            return new Thickness(10);
        }

        public static void ApplyFooterButtonsLayout(
            ContentPresenter footerPresenter,
            DialogType dialogType,
            ShellDialogWidthProfile widthProfile,
            double dialogWidth,
            bool centerFooterButtons = false,
            ShellDialogFooterButtonLayout footerButtonLayout = ShellDialogFooterButtonLayout.Default)
        {
            if (footerPresenter == null)
                return;

            // Content that is not a DependencyObject, such as plain text, has no tree to search,
            // so nothing changes.
            if (!(footerPresenter.Content is DependencyObject content))
                return;

            var buttons = new List<Button>();
            CollectVisibleButtons(content, buttons);
            int count = buttons.Count;
            if (count == 0)
                return;

            // Leading content takes priority: centering, split layout and dialog type are ignored
            // when it is present.
            FrameworkElement leadingContent = FindFooterLeadingContent(content);
            if (leadingContent != null)
            {
                var panel = RebuildFooterWithLeadingContent(footerPresenter, buttons, leadingContent);
                AlignButtonsRight(buttons, panel);
                return;
            }

            // Centering keeps intrinsic button widths, whatever the count or dialog type.
            if (centerFooterButtons)
            {
                var panel = RebuildFooterStackPanel(footerPresenter, buttons);
                AlignButtonsCenterIntrinsic(buttons, panel);
                return;
            }

            // An explicit positive width wins over the preset, as in ApplyLayout.
            double effectiveWidth = dialogWidth > 0
                ? dialogWidth
                : GetDialogWidth(dialogType, widthProfile);

            // The split layout needs exactly three buttons, the SplitThree option, and either a
            // Standard dialog or a width at least the Max preset (600). A 320 Min dialog falls
            // through to equal widths.
            if (count == 3 &&
                footerButtonLayout == ShellDialogFooterButtonLayout.SplitThree &&
                UsesMaxWidthLayout(dialogType, effectiveWidth, widthProfile))
            {
                AlignButtonsSplitThree(buttons, footerPresenter);
                return;
            }

            var stackPanel = RebuildFooterStackPanel(footerPresenter, buttons);

            // One button, or two in a Standard dialog, stay at intrinsic width on the right.
            if (count == 1 || (count == 2 && dialogType == DialogType.Standard))
            {
                AlignButtonsRight(buttons, stackPanel);
                return;
            }

            // Three buttons, or two in a non-Standard dialog, share the footer width equally. More
            // than three keep the rebuilt panel with cleared widths and no gap margins.
            if (count == 3 || (count == 2 && dialogType != DialogType.Standard))
            {
                AlignButtonsCentered(buttons, stackPanel, footerPresenter, dialogType, widthProfile, effectiveWidth);
            }
        }

        /// <summary>
        /// Inline and Content profiles give Standard 460 and any other profile gives 480. Min is
        /// 320 and Max or any other type is 600 in both.
        /// </summary>
        internal static double GetDialogWidth(DialogType dialogType, ShellDialogWidthProfile profile)
        {
            if (profile == ShellDialogWidthProfile.Inline || profile == ShellDialogWidthProfile.Content)
            {
                switch (dialogType)
                {
                    case DialogType.Standard:
                        return 460;
                    case DialogType.Min:
                        return 320;
                    case DialogType.Max:
                    default:
                        return 600;
                }
            }

            switch (dialogType)
            {
                case DialogType.Standard:
                    return 480;
                case DialogType.Min:
                    return 320;
                case DialogType.Max:
                default:
                    return 600;
            }
        }

        private static bool UsesMaxWidthLayout(DialogType dialogType, double effectiveWidth, ShellDialogWidthProfile profile)
        {
            // Standard always counts as wide; other types count as wide only when the width
            // reaches the Max preset.
            if (dialogType == DialogType.Standard)
                return true;

            double maxWidth = GetDialogWidth(DialogType.Max, profile);
            return effectiveWidth >= maxWidth;
        }

        /// <summary>
        /// Builds a two-column grid: the leading content fills the star column on the left, and the
        /// buttons sit in an auto-sized panel on the right.
        /// </summary>
        private static StackPanel RebuildFooterWithLeadingContent(
            ContentPresenter footerPresenter,
            IList<Button> buttons,
            FrameworkElement leadingContent)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                // Each element must leave its old parent before it is added to a new panel,
                // because WPF throws when an element that already has a parent is added elsewhere.
                DetachElementFromParent(buttons[i]);
                buttons[i].ClearValue(FrameworkElement.WidthProperty);
                buttons[i].ClearValue(FrameworkElement.MinWidthProperty);
            }

            DetachElementFromParent(leadingContent);

            Grid footerGrid = footerPresenter.Content as Grid;
            // The Tag test is a reference comparison with the constant, so only a grid tagged here
            // is reused; any other Grid is replaced.
            if (footerGrid == null || footerGrid.Tag != (object)GeneratedFooterGridTag)
            {
                footerGrid = new Grid
                {
                    Tag = GeneratedFooterGridTag
                };
                footerGrid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
                footerGrid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = GridLength.Auto
                });
                footerPresenter.Content = footerGrid;
            }
            else
            {
                // Emptying the reused grid keeps old children from piling up beside the re-added
                // ones.
                footerGrid.Children.Clear();
            }

            leadingContent.HorizontalAlignment = HorizontalAlignment.Left;
            leadingContent.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetColumn(leadingContent, 0);
            footerGrid.Children.Add(leadingContent);

            StackPanel buttonPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(buttonPanel, 1);
            footerGrid.Children.Add(buttonPanel);

            for (int i = 0; i < buttons.Count; i++)
                buttonPanel.Children.Add(buttons[i]);

            return buttonPanel;
        }

        /// <summary>
        /// Depth-first search for the first element flagged as leading content that is not
        /// Collapsed. A collapsed flagged element is skipped, but its children are still searched.
        /// </summary>
        private static FrameworkElement FindFooterLeadingContent(DependencyObject root)
        {
            if (root is FrameworkElement element &&
                ShellDialogFooter.GetIsLeadingContent(element) &&
                element.Visibility != Visibility.Collapsed)
            {
                return element;
            }

            int childCount = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < childCount; i++)
            {
                FrameworkElement child = FindFooterLeadingContent(VisualTreeHelper.GetChild(root, i));
                if (child != null)
                    return child;
            }

            return null;
        }

        /// <summary>
        /// Reuses any StackPanel that is already the presenter's content, resetting its orientation
        /// and alignment; otherwise it creates one and installs it.
        /// </summary>
        private static StackPanel RebuildFooterStackPanel(ContentPresenter footerPresenter, IList<Button> buttons)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                DetachButtonFromParent(buttons[i]);
                buttons[i].ClearValue(FrameworkElement.WidthProperty);
                buttons[i].ClearValue(FrameworkElement.MinWidthProperty);
            }

            // A Grid left by the leading-content or split layouts is not a StackPanel, so it is
            // replaced here.
            StackPanel stackPanel = footerPresenter.Content as StackPanel;
            if (stackPanel == null)
            {
                stackPanel = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Center
                };
                footerPresenter.Content = stackPanel;
            }
            else
            {
                stackPanel.Children.Clear();
                stackPanel.Orientation = Orientation.Horizontal;
                stackPanel.HorizontalAlignment = HorizontalAlignment.Right;
                stackPanel.VerticalAlignment = VerticalAlignment.Center;
            }

            for (int i = 0; i < buttons.Count; i++)
                stackPanel.Children.Add(buttons[i]);

            return stackPanel;
        }

        private static void DetachButtonFromParent(Button button)
        {
            DetachElementFromParent(button);
        }

        /// <summary>
        /// Handles three kinds of parent: a Panel's Children, a ContentPresenter whose Content is
        /// the element, and a Decorator's Child. Any other parent is left as it is.
        /// </summary>
        private static void DetachElementFromParent(FrameworkElement element)
        {
            if (element == null)
                return;

            DependencyObject parent = VisualTreeHelper.GetParent(element);
            if (parent == null)
                return;

            if (parent is Panel panel)
            {
                panel.Children.Remove(element);
                return;
            }

            if (parent is ContentPresenter presenter && presenter.Content == element)
            {
                presenter.Content = null;
                return;
            }

            if (parent is Decorator decorator && decorator.Child == element)
            {
                decorator.Child = null;
            }
        }

        /// <summary>
        /// Walks depth-first in visual order. A Hidden or Collapsed element cuts off its whole
        /// subtree, so buttons inside a hidden container are skipped, and a button's own
        /// descendants are searched too.
        /// </summary>
        private static void CollectVisibleButtons(DependencyObject root, IList<Button> output)
        {
            if (root is UIElement uiElement && uiElement.Visibility != Visibility.Visible)
                return;
            if (root is Button button && button.Visibility == Visibility.Visible)
            {
                output.Add(button);
            }

            int childCount = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < childCount; i++)
            {
                CollectVisibleButtons(VisualTreeHelper.GetChild(root, i), output);
            }
        }

        private static void AlignButtonsRight(IList<Button> buttons, FrameworkElement host)
        {
            // Clears widths from earlier passes, so the host and buttons return to intrinsic size.
            host.ClearValue(FrameworkElement.WidthProperty);
            host.HorizontalAlignment = HorizontalAlignment.Right;
            ApplyInterButtonMargins(buttons, FooterButtonGap);

            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].ClearValue(FrameworkElement.WidthProperty);
                buttons[i].ClearValue(FrameworkElement.MinWidthProperty);
            }
        }

        /// <summary>
        /// 按钮固有宽度 + 12px 间隙，整体水平居中。
        /// </summary>
        private static void AlignButtonsCenterIntrinsic(IList<Button> buttons, FrameworkElement host)
        {
            // Only Width is cleared here, so a style's MinWidth still applies in centered mode.
            host.ClearValue(FrameworkElement.WidthProperty);
            host.HorizontalAlignment = HorizontalAlignment.Center;
            ApplyInterButtonMargins(buttons, FooterButtonGap);

            for (int i = 0; i < buttons.Count; i++)
                buttons[i].ClearValue(FrameworkElement.WidthProperty);
        }

        /// <summary>
        /// Changes only the right margin and keeps left, top and bottom. For example, three buttons
        /// get right margins of 12, 12 and 0.
        /// </summary>
        private static void ApplyInterButtonMargins(IList<Button> buttons, double gapAfterEachExceptLast)
        {
            int n = buttons.Count;
            for (int i = 0; i < n; i++)
            {
                Thickness m = buttons[i].Margin;
                if (i < n - 1)
                {
                    buttons[i].Margin = new Thickness(m.Left, m.Top, gapAfterEachExceptLast, m.Bottom);
                }
                else
                {
                    buttons[i].Margin = new Thickness(m.Left, m.Top, 0, m.Bottom);
                }
            }
        }

        private static void AlignButtonsCentered(
            IList<Button> buttons,
            FrameworkElement host,
            ContentPresenter footerPresenter,
            DialogType dialogType,
            ShellDialogWidthProfile widthProfile,
            double effectiveWidth)
        {
            // ActualWidth is 0 before the first layout pass, so the preset or explicit width minus
            // the presenter's margins is used instead.
            double footerActualWidth = footerPresenter.ActualWidth;
            if (footerActualWidth <= 0)
            {
                footerActualWidth = effectiveWidth
                    - footerPresenter.Margin.Left
                    - footerPresenter.Margin.Right;
            }

            // A footer with no usable width leaves the buttons as they are.
            if (footerActualWidth <= 0)
                return;

            ApplyInterButtonMargins(buttons, FooterButtonGap);
            double totalGap = System.Math.Max(0, buttons.Count - 1) * FooterButtonGap;
            // For example, a 436-wide footer with three buttons: the gaps total 24, and (436 - 24
            // - 2) / 3 gives about 136.67 for each button.
            double buttonWidth = (footerActualWidth - totalGap - 2) / buttons.Count;
            // When the space is too small, the gap margins stay but widths are not changed.
            if (buttonWidth < 1)
                return;

            host.ClearValue(FrameworkElement.WidthProperty);
            host.HorizontalAlignment = HorizontalAlignment.Center;

            for (int i = 0; i < buttons.Count; i++)
            {
                // A zero minimum keeps a style's MinWidth from pushing the total past the footer
                // width.
                buttons[i].MinWidth = 0;
                buttons[i].Width = buttonWidth;
            }
        }

        /// <summary>
        /// 三按钮：第一个按钮靠左，另外两个按钮作为一组在底栏右侧对齐，三个按钮统一为 140px 宽。
        /// </summary>
        private static void AlignButtonsSplitThree(IList<Button> buttons, ContentPresenter footerPresenter)
        {
            // The index accesses below rely on exactly three buttons.
            if (buttons.Count != 3)
                return;

            for (int i = 0; i < buttons.Count; i++)
            {
                DetachButtonFromParent(buttons[i]);
                // Margins are zeroed so gaps from earlier passes do not carry over; the right pair
                // gets its gap again below.
                buttons[i].Margin = new Thickness(0);
                buttons[i].VerticalAlignment = VerticalAlignment.Center;
            }

            // A new grid is built on every call. Its star middle column takes the leftover width,
            // which pushes the first button left and the pair right.
            var footerGrid = new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Center
            };
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            buttons[0].Width = SplitThreeButtonWidth;
            buttons[0].MinWidth = 0;
            buttons[0].HorizontalAlignment = HorizontalAlignment.Left;
            Grid.SetColumn(buttons[0], 0);
            footerGrid.Children.Add(buttons[0]);

            var rightGroup = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center
            };
            buttons[1].Width = SplitThreeButtonWidth;
            buttons[1].MinWidth = 0;
            buttons[2].Width = SplitThreeButtonWidth;
            buttons[2].MinWidth = 0;
            ApplyInterButtonMargins(new List<Button> { buttons[1], buttons[2] }, FooterButtonGap);
            rightGroup.Children.Add(buttons[1]);
            rightGroup.Children.Add(buttons[2]);
            Grid.SetColumn(rightGroup, 2);
            footerGrid.Children.Add(rightGroup);

            footerPresenter.Content = footerGrid;
        }
    }
}
