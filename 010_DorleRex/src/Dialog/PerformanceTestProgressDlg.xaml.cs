/*
 * Modal progress dialog for a running performance test. The caller updates it through SetProgress.
 * Closing or cancelling stops the test through the main window's view model before the dialog
 * closes, and no DialogResult is set.
 */
using CommonUI.Controls;
using System;
using System.Windows;
using System.Windows.Input;

namespace DorleRex.Dialog
{
    /// <summary>
    /// PerformanceTestProgressDlg.xaml 的交互逻辑
    /// </summary>
    public partial class PerformanceTestProgressDlg : ShellDialogWindow
    {
        public PerformanceTestProgressDlg()
        {
            Owner = Application.Current.MainWindow;

            InitializeComponent();

            progressbar.Value = 0;
            progressText.Text = DorleRex.Resources.Strings.IDS_PERFORMANCE_TEST_PROGRESS;
        }

        private void Move_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Goes the same way as cancel: stop the test first, then close.
        /// </summary>
        private void CloseDilogButton_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow).ScreenRecorderViewModel.StopPerformanceTest();

            Close();
        }

        /// <summary>
        /// value is a fraction, for example 0.254 rounds to 0.25 and is shown as "25%" after the
        /// progress label.
        /// </summary>
        public void SetProgress(double value)
        {
            progressbar.Value = Math.Round(value, 2) * 100;
            progressText.Text = DorleRex.Resources.Strings.IDS_PERFORMANCE_TEST_PROGRESS + " " + progressbar.Value.ToString() + "%";
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow).ScreenRecorderViewModel.StopPerformanceTest();

            Close();
        }
    }
}
