using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace DorleRex.Helper
{
    /// <summary>
    /// Hides the mouse cursor over the full-screen playback windows that register with it. The
    /// cursor hides when the playback controls fade out and shows again as soon as the mouse moves
    /// or hiding is switched off; it never hides while a window's context menu is open.
    /// </summary>
    public static class MouseCursorFader
    {
        private static readonly List<Window> owners = new List<Window>();
        private static bool isEnabled = true;

        /// <summary>
        /// Whether the cursor may be hidden; switching it off shows the cursor at once.
        /// </summary>
        public static bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                if (!value)
                    ShowCursor();
            }
        }

        public static bool IsContextMenuOpen
        {
            get { return owners.Any(w => w.ContextMenu != null && w.ContextMenu.IsOpen); }
        }

        public static void AddOwner(Window window)
        {
            if (owners.Contains(window))
                return;
            owners.Add(window);
            window.PreviewMouseMove += Owner_PreviewMouseMove;
            window.Closed += Owner_Closed;
        }

        /// <summary>
        /// Hides the cursor over every registered window now, and allows hiding again.
        /// </summary>
        public static void HideImmediately()
        {
            isEnabled = true;
            if (IsContextMenuOpen)
                return;
            foreach (Window window in owners)
                window.Cursor = Cursors.None;
        }

        private static void ShowCursor()
        {
            foreach (Window window in owners)
                window.ClearValue(FrameworkElement.CursorProperty);
        }

        private static void Owner_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ShowCursor();
        }

        private static void Owner_Closed(object sender, System.EventArgs e)
        {
            var window = (Window)sender;
            window.PreviewMouseMove -= Owner_PreviewMouseMove;
            window.Closed -= Owner_Closed;
            window.ClearValue(FrameworkElement.CursorProperty);
            owners.Remove(window);
        }
    }
}
