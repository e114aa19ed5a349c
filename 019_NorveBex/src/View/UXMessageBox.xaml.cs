/*
 * Shows the given text. Each button's Tag must hold a MessageBoxResult, which Button_Click stores
 * in Result before closing the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace NorveBex.View
{
    /// <summary>
    /// UXMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class UXMessageBox : Window
    {
        public UXMessageBox(string message)
        {
            InitializeComponent();
            this.message.Text = message;
        }

        public MessageBoxResult Result { get; set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Result = (MessageBoxResult)((FrameworkElement)sender).Tag;
            this.Close();
        }
    }
}
