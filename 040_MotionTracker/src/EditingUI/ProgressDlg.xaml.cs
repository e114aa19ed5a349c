/*
 * Modal progress window owned by the main window and bound to itself; the cancel footer appears
 * only when it is constructed with bCanCancel true.
 */
using Microsoft.Win32;
using MotionTracker.EditingView;
using SelleVan.Common;
using System.Windows;
using CommonUI.Controls;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Interaction logic for ProgressDlg.xaml
    /// </summary>
    public partial class ProgressDlg : ShellDialogWindow
    {
        public bool IsFinished { get; set; }
        public bool IsCancelEnabled { get; set; }

        public ProgressDlg(bool bCanCancel)
        {
            IsCancelEnabled = bCanCancel;
            InitializeComponent();
            this.DataContext = this;
            this.Owner = AppSolution.MainWindow;
            this.ShowInTaskbar = false;
            this.DialogFrame.IsFooterVisible = bCanCancel;
        }
        private void exitButton_Click(object sender, RoutedEventArgs e)
        {
            // Set before Close so that IsFinished is already true when the window's closing
            // handlers and the caller check it.
            this.IsFinished = true;
            this.Close();
        }
    }
}
