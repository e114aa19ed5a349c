/*
 * Modal dialog shown after a failed performance test, draggable by holding the left button over
 * its move area. Only the continue button gives a result of true. The close and change buttons
 * both give false, so the caller cannot tell them apart.
 */
using CommonUI.Controls;
using System.Windows;
using System.Windows.Input;

namespace DorleRex.Dialog
{
    /// <summary>
    /// PerformanceTestFailedDlg.xaml 的交互逻辑
    /// </summary>
    public partial class PerformanceTestFailedDlg : ShellDialogWindow
    {
        public PerformanceTestFailedDlg()
        {
            Owner = Application.Current.MainWindow;

            InitializeComponent();
        }

        private void Move_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove only works while the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void CloseDilogButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void changtoButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void continueButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
