/*
 * Modal new-version notice that shows a version string and the update notes as a list of lines,
 * with update-now and skip choices. In mandatory mode (isMustUpdate), Escape and Alt+F4 are
 * swallowed, and OnClosing cancels any close that lacks a true DialogResult, so only update-now
 * can dismiss the window. In optional mode, any close without an explicit choice yields false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Effects;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Interaction logic for NewVersionDetailInfoDialog.xaml
    /// </summary>
    public partial class NewVersionDetailInfoDialog : CommonUI.Controls.ShellDialogWindow
    {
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

            // Splitting on both CR and LF with empty entries removed keeps only the non-empty
            // lines. For example, "x\r\n\r\ny" gives "x" and "y". A null updateInfo throws here.
            this.DetailInfos.AddRange(updateInfo.Split(new[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries));
        }

        private void NewVersionDetailInfoDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.IsMustUpdate)
            {
                var handle = new WindowInteropHelper(this).Handle;
            }
        }

        public List<string> DetailInfos
        {
            get { return mDetailInfos; }
            set { mDetailInfos = value; }
        }

        public string Version
        {
            get { return mVersion; }
            set { mVersion = value; }
        }

        public bool IsMustUpdate { get; private set; }

        /// <summary>
        /// Read-only inverse of IsMustUpdate. Bindings can reach it because the window is its own
        /// DataContext.
        /// </summary>
        public bool CanShowCloseButton
        {
            get
            {
                return !this.IsMustUpdate;
            }
        }

        private void CloseDialog(bool result)
        {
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
            if (this.IsMustUpdate)
            {
                // Alt+F4 arrives as a system key, so it is matched through SystemKey. Marking it
                // handled in mandatory mode stops the keyboard from closing the window.
                if ((e.SystemKey == Key.F4 && Keyboard.Modifiers == ModifierKeys.Alt) ||
                    e.Key == Key.Escape)
                {
                    e.Handled = true;
                }
            }
        }

        private void self_PreviewKeyUp(object sender, KeyEventArgs e)
        {
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (this.IsMustUpdate)
            {
                // In mandatory mode, skip also ends here. Setting DialogResult to false starts a
                // close that this check cancels, whereas true from update-now passes through.
                if (!this.DialogResult.GetValueOrDefault())
                {
                    e.Cancel = true;
                    return;
                }
            }

            if (!this.DialogResult.HasValue)
            {
                this.DialogResult = false;
            }
            base.OnClosing(e);
        }
    }
}
