/*
 * A confirmation window that shows a message and a list of USB entries, and reports the chosen
 * answer through Result, which stays No when the window is closed without a button.
 */
using System.Windows;
using System.Windows.Controls;

namespace NorveBex.View
{
    /// <summary>
    /// Interaction logic for FormatMessageBox.xaml
    /// </summary>
    public partial class FormatMessageBox : Window
    {
        public FormatMessageBox(string messageText, string usbList)
        {
            InitializeComponent();
            this.messageText.Text = messageText;
            this.USBList.Text = usbList;
            this.Result = MessageBoxResult.No;
        }
        public MessageBoxResult Result { get; set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Every button must carry a MessageBoxResult in its Tag, or this cast throws.
            this.Result = ((MessageBoxResult)((Button)sender).Tag);
            this.Close();
        }
    }
}
