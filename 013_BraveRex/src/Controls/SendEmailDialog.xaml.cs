/*
 * Shows a message built from a localized format string, with the licensing address placed into its
 * first placeholder. The text is exposed through Email, and the window is bound to itself. OK only
 * closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace BraveRex.Controls
{
    /// <summary>
    /// Interaction logic for SendEmailDialog.xaml
    /// </summary>
    public partial class SendEmailDialog : Window
    {
        public string Email { get; set; }

        public SendEmailDialog(Window owner, string title)
        {
           
            this.Owner = owner;
            this.Title = title;
            // Email is filled in before the DataContext is set and before InitializeComponent, so
            // the binding reads the finished text.
            this.Email = string.Format(BraveRex.Resources.Strings.IDS_ELLEMEX_EMAIL_MESSAGE2, "volume-licensing@vendor.example");
            this.DataContext = this;
            InitializeComponent();
        }

       

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
