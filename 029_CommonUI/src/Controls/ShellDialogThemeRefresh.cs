/*
 * Re-points the backgrounds of styled footer buttons to accent or warning brush resources, and for
 * titled frames also re-applies the dialog icon. RefreshAll visits the open windows of the current
 * application whose Content is one of the three frame types. The per-frame Refresh overloads can
 * also be called directly. Each Button in a frame's visual tree has its Style chain compared by
 * reference with four styles from application resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CommonUI.Controls
{
    public static class ShellDialogThemeRefresh
    {
        /// <summary>
        /// The dialog-specific styles and the general button styles are treated alike: both warning
        /// keys lead to the warning brush, and both primary and accent keys lead to the accent
        /// brush.
        /// </summary>
        private const string DialogPrimaryButtonStyleKey = "CommonUI.CommonDialogPrimaryButtonStyle";
        private const string DialogWarningButtonStyleKey = "CommonUI.CommonDialogWarningButtonStyle";
        private const string AccentButtonStyleKey = "CommonUI.Button.Accent";
        private const string WarningButtonStyleKey = "CommonUI.Button.Warning";
        /// <summary>
        /// Brush keys bound dynamically to a button's InnerChrome background.
        /// </summary>
        private const string AccentPrimaryKey = "Ui.Brush.Accent.Primary";
        private const string WarningPrimaryKey = "Ui.Brush.Warning.Primary";

        public static void RefreshAll()
        {
            if (Application.Current == null)
                return;

            foreach (Window window in Application.Current.Windows)
            {
                // Only a window whose direct Content is a frame is refreshed; a frame nested
                // deeper inside a window is not found here.
                if (window?.Content is ShellDialogTitledFrame titledFrame)
                {
                    Refresh(titledFrame);
                    continue;
                }

                if (window?.Content is ShellDialogInlineFrame inlineFrame)
                {
                    Refresh(inlineFrame);
                    continue;
                }

                if (window?.Content is ShellDialogContentFrame contentFrame)
                {
                    Refresh(contentFrame);
                }
            }
        }

        public static void Refresh(ShellDialogTitledFrame frame)
        {
            if (frame == null)
                return;

            ShellDialogIconHelper.Apply(frame);
            RefreshPrimaryFooterButtons(frame);
        }

        public static void Refresh(ShellDialogInlineFrame frame)
        {
            if (frame == null)
                return;

            RefreshPrimaryFooterButtons(frame);
        }

        public static void Refresh(ShellDialogContentFrame frame)
        {
            if (frame == null)
                return;

            RefreshPrimaryFooterButtons(frame);
        }

        private static void RefreshPrimaryFooterButtons(DependencyObject root)
        {
            // Styles are looked up once per refresh, before the tree walk. A missing key gives
            // null, which UsesStyle treats as no match.
            Style primaryStyle = Application.Current.TryFindResource(DialogPrimaryButtonStyleKey) as Style;
            Style warningStyle = Application.Current.TryFindResource(DialogWarningButtonStyleKey) as Style;
            Style accentStyle = Application.Current.TryFindResource(AccentButtonStyleKey) as Style;
            Style warnStyle = Application.Current.TryFindResource(WarningButtonStyleKey) as Style;

            foreach (var button in FindVisualChildren<Button>(root))
            {
                // Applying the template makes the named InnerChrome part findable even on buttons
                // not yet laid out.
                button.ApplyTemplate();
                if (button.Template == null)
                    continue;

                if (!(button.Template.FindName("InnerChrome", button) is Border innerChrome))
                    continue;

                // Warning is tested first, so a style chain that contains both a warning and an
                // accent style gets the warning brush.
                if (UsesStyle(button.Style, warningStyle) || UsesStyle(button.Style, warnStyle))
                {
                    // A resource reference rather than a copied brush, so later theme swaps update
                    // the background.
                    innerChrome.SetResourceReference(Border.BackgroundProperty, WarningPrimaryKey);
                    continue;
                }

                if (UsesStyle(button.Style, primaryStyle) || UsesStyle(button.Style, accentStyle))
                {
                    innerChrome.SetResourceReference(Border.BackgroundProperty, AccentPrimaryKey);
                }
            }
        }

        /// <summary>
        /// Follows BasedOn links, so a style derived from the target also matches. For example, a
        /// style BasedOn the accent style matches accentStyle.
        /// </summary>
        private static bool UsesStyle(Style buttonStyle, Style targetStyle)
        {
            if (buttonStyle == null || targetStyle == null)
                return false;

            for (Style current = buttonStyle; current != null; current = current.BasedOn)
            {
                if (ReferenceEquals(current, targetStyle))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Lazy depth-first enumeration that yields matches at every depth, keeps descending into
        /// matched elements, and never yields the starting element itself.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<T> FindVisualChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
                yield break;

            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is T typed)
                    yield return typed;

                foreach (var nested in FindVisualChildren<T>(child))
                {
                    yield return nested;
                }
            }
        }
    }
}
