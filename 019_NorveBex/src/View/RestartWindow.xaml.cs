using System.Diagnostics;
using System.Windows;

namespace NorveBex.View
{
    /// <summary>
    /// Asks whether to restart now, so that a changed setting takes effect; Yes starts the program
    /// again and closes this one.
    /// </summary>
    public partial class RestartWindow : Window
    {
        public RestartWindow(string message)
        {
            InitializeComponent();
            this.message.Text = message;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var result = (MessageBoxResult)((FrameworkElement)sender).Tag;
            Close();
            if (result == MessageBoxResult.Yes)
            {
                Process.Start(Process.GetCurrentProcess().MainModule.FileName);
                Application.Current.Shutdown();
            }
        }
    }
}
