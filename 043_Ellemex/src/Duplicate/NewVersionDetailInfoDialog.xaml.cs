/*
 * Update notice that shows a version string and the update text split into lines, and closes with
 * DialogResult true for update now or false for skip. When IsMustUpdate is set, the window loses
 * its system menu once loaded, CanShowCloseButton reports false, and Alt+F4 and Escape are
 * swallowed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// NewVersionDetailInfoDialog.xaml 的交互逻辑
    /// </summary>
    public partial class NewVersionDetailInfoDialog : Window
    {
        #region fields
        private string mVersion = "";
        private List<string> mDetailInfos = new List<string>();
        #endregion

        #region Constructors
        public NewVersionDetailInfoDialog(string version, string updateInfo, bool isMustUpdate = false)
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;

            Version = version;
            IsMustUpdate = isMustUpdate;

            // The dialog is its own data context, exposing Version, DetailInfos and
            // CanShowCloseButton to its bindings.
            DataContext = this;

            this.Loaded += NewVersionDetailInfoDialog_Loaded;
            // Splitting on both '\r' and '\n' with empty entries removed handles any line ending
            // and drops blank lines: "Fix A\r\n\r\nFix B" gives "Fix A" and "Fix B".
            DetailInfos.AddRange(updateInfo.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Done on Loaded because the native handle from WindowInteropHelper is zero until the
        /// window has been created.
        /// </summary>
        private void NewVersionDetailInfoDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsMustUpdate)
            {
                IntPtr windowHandle = new WindowInteropHelper(this).Handle;
                // Clearing the WS_SYSMENU bit removes the title-bar system menu together with its
                // close button.
                NativeMethods.SetWindowLong(windowHandle, NativeMethods.GWL_STYLE,
                    NativeMethods.GetWindowLong(windowHandle, NativeMethods.GWL_STYLE) &
                    ~NativeMethods.WS_SYSMENU);
            }
        }
        #endregion

        #region properties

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

        public bool IsMustUpdate { get; private set; }

        public bool CanShowCloseButton
        {
            get
            {
                return !IsMustUpdate;
            }
        }
        #endregion

        #region methods

        private void CloseDialog(bool result)
        {
            // WPF allows DialogResult to be set only on a window opened with ShowDialog, and
            // setting it closes the window.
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

        #endregion

        #region  events
        private void self_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (IsMustUpdate)
            {
                // WPF reports Alt+F4 as Key.System with F4 in SystemKey, hence that test; marking
                // the event handled stops further processing of these keys.
                if ((e.SystemKey == Key.F4 && Keyboard.Modifiers == ModifierKeys.Alt)
                    ||
                    e.Key == Key.Escape
                    )
                {
                    e.Handled = true;
                }
            }
        }

        private void self_PreviewKeyUp(object sender, KeyEventArgs e)
        {

        }

        #endregion
    }
}
