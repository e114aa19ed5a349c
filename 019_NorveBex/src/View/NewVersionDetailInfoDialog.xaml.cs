/*
 * A dialog announcing a new version and listing its update notes, using itself as the binding
 * source. Update Now closes with DialogResult true and Skip with false. When the update is
 * mandatory, the Loaded handler strips the system menu, which removes the title bar close box. In
 * that mode the key handler also swallows Alt+F4 and Escape, and CanShowCloseButton reports false
 * for the markup.
 */
using GalaSoft.MvvmLight.Threading;
using Microsoft.WindowsAPICodePack.Dialogs;
using NorveBex.Common;
using NorveBex.Util;
using NorveBex.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;

namespace NorveBex.View
{
    /// <summary>
    /// Interaction logic for NewVersionDetailInfoDialog.xaml
    /// </summary>
    public partial class NewVersionDetailInfoDialog : Window
    {
        /// <summary>
        /// The Win32 style index and the system menu style bit used with Get/SetWindowLong.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        private string mVersion = "";
        private List<string> mDetailInfos = new List<string>();
        public NewVersionDetailInfoDialog(string version, string updateInfo, bool isMustUpdate = false)
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
            this.Version = version;
            this.IsMustUpdate = isMustUpdate;
            this.DataContext = this;

            this.Loaded += NewVersionDetailInfoDialog_Loaded;

            // Splits on both CR and LF and drops empty pieces, so "a\r\nb\n\nc" gives three lines
            // with no blanks between them. An empty updateInfo gives an empty list.
            this.DetailInfos.AddRange(updateInfo.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
        }

        private void NewVersionDetailInfoDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsMustUpdate)
            {
                // The window handle only exists once the window has a native source, which is why
                // this runs in Loaded and not in the constructor.
                IntPtr hwnd = new WindowInteropHelper(this).Handle;
                // Clears only the system menu bit and keeps every other style bit.
                NativeMethods.SetWindowLong(hwnd, GWL_STYLE, NativeMethods.GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
            }
        }
        public List<string> DetailInfos { get { return mDetailInfos; } set { mDetailInfos = value; } }
        public string Version { get { return mVersion; } set { mVersion = value; } }
        public bool IsMustUpdate { get; private set; }
        public string UpdateTitle
        {
            get
            {
                // Re-read on every get, with the placeholder replaced by a fixed application name.
                var s = MUIUtil.LoadString("IDS_UPDATE_NEW_VERSION_TITLE").Replace("[APPLICATION_NAME]", "Ellemex USBxCOPY");
                return s;
            }
        }
        public string NewVersionAvailable
        {
            get
            {
                var s = MUIUtil.LoadString("IDS_UPDATE_NEW_VERSION_IS_AVAILABLE").Replace("[APPLICATION_NAME]", "Ellemex USBxCOPY");
                return s;
            }
        }
        public bool CanShowCloseButton
        {
            get
            {
                return !IsMustUpdate;
            }
        }

        private void CloseDialog(bool result)
        {
            // Setting DialogResult throws unless the window was shown with ShowDialog; a
            // successful set also closes the window.
            this.DialogResult = result;
            this.Close();
        }
        private void btnUpdateNow_Click(object sender, RoutedEventArgs e)
        {

            CloseDialog(true);
        }

        private void btnSkip_Click(object sender, RoutedEventArgs e)
        {
            CloseDialog(false);
        }

        private void self_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (IsMustUpdate)
            {
                // Because && binds tighter than ||, this tests Alt+F4 with only Alt held, or
                // Escape alone. Alt+F4 arrives as Key.System, which is why SystemKey is checked.
                if (e.SystemKey == Key.F4 && (Keyboard.Modifiers == ModifierKeys.Alt)  ||
                    (e.Key == Key.Escape))
                {
                    e.Handled = true;
                }
            }
        }

        private void self_PreviewKeyUp(object sender, KeyEventArgs e)
        {

        }
    }
}
