using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// The main window's header (the window has no system frame): home button (back to the start
    /// page), the Tools, Options and key-shortcut entries bound to HeaderBarCommands (each opens the
    /// host's dialog of the same name), and the window buttons. The empty part
    /// of the header drags the window (MainWindow's hit test asks IsMouseOverWindowHeader).
    /// </summary>
    public partial class HeaderBar : UserControl
    {
        private const int WM_SIZE = 0x0005;
        private const int SIZE_MAXIMIZED = 2;

        public HeaderBar()
        {
            InitializeComponent();

            HeaderBarCommands.HomeButtonCommand.RegisterCommand(GetHashCode(), new DelegateCommand<object>(delegate (object param)
            {
                MainWindow.SwitchPage(PageId.StartPage);
            }));

            // The tools, options and key-shortcut entries open the host's dialog of the same name.
            RegisterDialog(HeaderBarCommands.ToolsEraseDiscCommand, AMCDialogId.EraseDiscDlg);
            RegisterDialog(HeaderBarCommands.ToolsDiscInfoCommand, AMCDialogId.DiscInfoDlg);
            RegisterDialog(HeaderBarCommands.ToolsFinalizeDiscCommand, AMCDialogId.FinalizeDiscDlg);
            RegisterDialog(HeaderBarCommands.ToolsMakeCoverCommand, AMCDialogId.MakeCoverDlg);
            RegisterDialog(HeaderBarCommands.ToolsKwikMediaCommand, AMCDialogId.KwikMediaDlg);
            RegisterDialog(HeaderBarCommands.ToolsBurnDiscImageCommand, AMCDialogId.BurnDiscImageDlg);
            RegisterDialog(HeaderBarCommands.OptionsAppSettingsCommand, AMCDialogId.AppSettingDlg);
            RegisterDialog(HeaderBarCommands.OptionsRecordingFormatCommand, AMCDialogId.RecordingFormatDlg);
            RegisterDialog(HeaderBarCommands.DisplayKeyShortcutsCommand, AMCDialogId.KeysDlg);
        }

        private void RegisterDialog(CompositeCommand command, AMCDialogId dialog)
        {
            command.RegisterCommand(GetHashCode(), new DelegateCommand<object>(delegate (object param)
            {
                AMCMethods.DialogHandler(dialog, IntPtr.Zero, IntPtr.Zero);
            }));
        }

        /// <summary>
        /// True when the screen point (pixels) lies on the header and not on one of its buttons or
        /// menus.
        /// </summary>
        public static bool IsMouseOverWindowHeader(Point screenPoint, HeaderBar headerBar)
        {
            if (headerBar == null || !headerBar.IsVisible || PresentationSource.FromVisual(headerBar) == null)
                return false;

            Point local = headerBar.PointFromScreen(screenPoint);
            if (local.X < 0 || local.Y < 0 || local.X >= headerBar.ActualWidth || local.Y >= headerBar.ActualHeight)
                return false;

            var hit = headerBar.InputHitTest(local) as DependencyObject;
            while (hit != null && hit != headerBar)
            {
                if (hit is ButtonBase || hit is MenuItem)
                    return false;
                hit = VisualTreeHelper.GetParent(hit);
            }
            return true;
        }

        /// <summary>
        /// Closes any open menu.
        /// </summary>
        public void ResetState()
        {
            foreach (var item in HeaderMenu.Items)
            {
                var menuItem = item as MenuItem;
                if (menuItem != null)
                    menuItem.IsSubmenuOpen = false;
            }
        }

        /// <summary>
        /// The entries ask again whether their commands can run.
        /// </summary>
        public void UpdateHeaderBarCommands()
        {
            HeaderBarCommands.HomeButtonCommand.RaiseCanExecuteChanged();
            HeaderBarCommands.ToolsEraseDiscCommand.RaiseCanExecuteChanged();
            HeaderBarCommands.ToolsDiscInfoCommand.RaiseCanExecuteChanged();
            HeaderBarCommands.ToolsFinalizeDiscCommand.RaiseCanExecuteChanged();
            HeaderBarCommands.ToolsMakeCoverCommand.RaiseCanExecuteChanged();
            HeaderBarCommands.ToolsKwikMediaCommand.RaiseCanExecuteChanged();
            HeaderBarCommands.ToolsBurnDiscImageCommand.RaiseCanExecuteChanged();
            HeaderBarCommands.OptionsAppSettingsCommand.RaiseCanExecuteChanged();
            HeaderBarCommands.OptionsRecordingFormatCommand.RaiseCanExecuteChanged();
            HeaderBarCommands.DisplayKeyShortcutsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The main window's messages: a size change shows whether the window is maximised.
        /// </summary>
        public void HandleMessage(int msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg == WM_SIZE)
            {
                MaximizeButton.IsChecked = (wParam.ToInt64() == SIZE_MAXIMIZED);
            }
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window != null)
                window.WindowState = WindowState.Minimized;
        }

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window != null)
                window.WindowState = window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window != null)
                window.Close();
        }
    }
}
