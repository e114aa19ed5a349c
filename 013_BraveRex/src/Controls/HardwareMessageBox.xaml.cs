/*
 * Shows a fixed "not supported" text in its own window and records the user's choice in Result:
 * true from OK, false from the close button, and each then closes the window.
 */
using System.Windows;

namespace BraveRex.Controls
{
    /// <summary>
    /// Interaction logic for HardwareMessageBox.xaml
    /// </summary>
    public partial class HardwareMessageBox : Window
    {
        /// <summary>
        /// Stays false, its default, unless OK sets it, so closing the window any other way also
        /// reads as false.
        /// </summary>
        public bool Result { get; set; }

        public HardwareMessageBox()
        {
            InitializeComponent();
            this.DataContext = this;
            hardwareMessage.Text = BraveRex.Resources.Strings.IDS_DONOT_SUPPORT;
        }

        private void TitleBar_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            this.Close();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            Close();
        }
    }
}
