using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Hides the mouse cursor over the application's windows (full screen views) and shows it again
    /// when the fader is disabled. Nothing is hidden while a context menu or an open-file dialog is
    /// open.
    /// </summary>
    public static class MouseCursorFader
    {
        private static bool isEnabled = true;

        /// <summary>
        /// False shows the cursor again at once.
        /// </summary>
        public static bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                if (!value)
                {
                    ShowCursor();
                }
            }
        }

        /// <summary>
        /// Set while a file dialog of the application is open.
        /// </summary>
        public static bool IsOpenDialogOpen { get; set; }

        public static bool IsContextMenuOpen
        {
            get { return Windows.Any(window => window.ContextMenu != null && window.ContextMenu.IsOpen); }
        }

        /// <summary>
        /// Enables the fader and hides the cursor now.
        /// </summary>
        public static void HideImmediately()
        {
            isEnabled = true;
            if (IsContextMenuOpen || IsOpenDialogOpen)
            {
                return;
            }

            foreach (var window in Windows)
            {
                window.Cursor = Cursors.None;
            }
        }

        private static Window[] Windows
        {
            get { return Application.Current == null ? new Window[0] : Application.Current.Windows.OfType<Window>().ToArray(); }
        }

        /// <summary>
        /// A mouse move over the owner (a full screen view) shows the cursor again; the owner is let go when it
        /// unloads.
        /// </summary>
        public static void AddOwner(FrameworkElement owner)
        {
            owner.PreviewMouseMove -= Owner_PreviewMouseMove;
            owner.PreviewMouseMove += Owner_PreviewMouseMove;
            owner.Unloaded -= Owner_Unloaded;
            owner.Unloaded += Owner_Unloaded;
        }

        private static void Owner_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ShowCursor();
        }

        private static void Owner_Unloaded(object sender, RoutedEventArgs e)
        {
            var owner = (FrameworkElement)sender;
            owner.PreviewMouseMove -= Owner_PreviewMouseMove;
            owner.Unloaded -= Owner_Unloaded;
        }

        private static void ShowCursor()
        {
            foreach (var window in Windows)
            {
                window.ClearValue(FrameworkElement.CursorProperty);
            }
        }
    }
}
