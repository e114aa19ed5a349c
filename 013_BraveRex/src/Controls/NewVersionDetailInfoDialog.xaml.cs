/*
 * Shows the release notes of a new version, one line per entry, and returns the user's choice
 * through DialogResult: true for update now, false for skip. When IsMustUpdate is set, the Loaded
 * handler removes the system menu from the native window. The key preview handler also swallows
 * Alt+F4 and Escape, which blocks the usual ways of dismissing the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace BraveRex.Controls
{
    /// <summary>
    /// NewVersionDetailInfoDialog.xaml 的交互逻辑
    /// </summary>
    public partial class NewVersionDetailInfoDialog : Window
    {
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x00080000;

        private string mVersion = "";
        private List<string> mDetailInfos = new List<string>();

        public NewVersionDetailInfoDialog(string version, string updateInfo, bool isMustUpdate=false)
        {
            InitializeComponent();

            Owner = Application.Current.MainWindow;
            Version = version;
            IsMustUpdate = isMustUpdate;
            this.DataContext = this;
            this.Loaded += NewVersionDetailInfoDialog_Loaded;
            
            // Splitting on both CR and LF with empty entries removed turns a\r\nb\n\nc into three
            // entries: a, b and c.
            DetailInfos.AddRange(updateInfo.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
        }

        void NewVersionDetailInfoDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // This runs on Loaded because the native handle exists by then. Clearing WS_SYSMENU
            // from the window style removes the title-bar system menu and its close button.
            if(IsMustUpdate)
            {
                IntPtr hWnd = new WindowInteropHelper(this).Handle;
                NativeMethods.SetWindowLong(hWnd, GWL_STYLE, NativeMethods.GetWindowLong(hWnd, GWL_STYLE) & (~WS_SYSMENU));
            }
        }

        public List<string> DetailInfos
        {
            get
            {
                return mDetailInfos;
            }
            set
            {
                mDetailInfos = value;
            }
        }

        public string Version
        {
            get
            {
                return mVersion;
            }
            set
            {
                mVersion = value;
            }
        }

        public bool IsMustUpdate
        {
            get;
            private set;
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
            // Setting DialogResult works only on a window shown with ShowDialog; otherwise WPF
            // throws InvalidOperationException.
            DialogResult = result;
            Close();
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
            // While Alt is held, WPF reports F4 in SystemKey rather than Key, which is why both
            // properties are checked.
            if (IsMustUpdate && ((e.SystemKey == Key.F4 && Keyboard.Modifiers == ModifierKeys.Alt) || e.Key == Key.Escape))
            {
                e.Handled = true;
            }
        }

        private void self_PreviewKeyUp(object sender, KeyEventArgs e)
        {
        }
    }
}
