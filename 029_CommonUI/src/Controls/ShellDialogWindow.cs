using System;
using System.Windows;
using System.Windows.Media;

namespace CommonUI.Controls
{
    /// <summary>
    /// Modal shell window base: owner is resolved from <see cref="Application.Current"/> when no owner has been set.
    /// </summary>
    public class ShellDialogWindow : Window
    {
        /// <summary>
        /// Borderless, transparent, non-resizable and absent from the taskbar; height follows
        /// content while width is left to the style or caller.
        /// </summary>
        public ShellDialogWindow()
        {
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.SizeToContent = SizeToContent.Height;
            this.Background = Brushes.Transparent;
            this.ShowInTaskbar = false;
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.ResizeMode = ResizeMode.NoResize;
            // A dynamic reference, so the style can come from a theme dictionary loaded after
            // construction.
            this.SetResourceReference(FrameworkElement.StyleProperty, "CommonUI.ShellDialog.Window");
        }

        protected bool? ShowDialogCore()
        {
            this.EnsureDialogOwner();
            return base.ShowDialog();
        }

        /// <summary>
        /// Hides Window.ShowDialog, so a call through a Window-typed reference skips the owner
        /// fallback.
        /// </summary>
        public new bool? ShowDialog()
        {
            return this.ShowDialogCore();
        }

        protected void EnsureDialogOwner()
        {
            if (this.Owner == null && Application.Current?.MainWindow != this)
            {
                // With no current application or main window the owner stays null and the dialog
                // centers on nothing.
                this.Owner = Application.Current?.MainWindow;
            }
        }

        /// <summary>
        /// <see cref="Window.DialogResult"/> cannot be set before the window is shown; <c>null</c> is a no-op.
        /// </summary>
        protected bool TrySetDialogResult(bool? value)
        {
            // Refuses a second result and a null request, so the first accepted result always
            // wins.
            if (this.DialogResult.HasValue || !value.HasValue)
            {
                return false;
            }

            try
            {
                this.DialogResult = value;
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
    }
}
