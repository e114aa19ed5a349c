/*
 * Confirmation window that records how it was dismissed in Result: 0 when closed by the close
 * button or left untouched, 1 for Yes and -1 for No. The caller reads Result after the window
 * closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace BraveRex
{
    /// <summary>
    /// BetaConfirmMessageBox.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BetaConfirmMessageBox : Window
    {
        public int Result { get; set; }
        public BetaConfirmMessageBox()
        {
            Result = 0;
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            Result = 1;
            Close();
        }

        private void No_Click(object sender, RoutedEventArgs e)
        {
            Result = -1;
            Close();
        }
    }
}
