/*
 * A message box that asks the user to start the external launcher. It has a close button, a
 * draggable title bar, and a help link that is used only when LicenseHelper allows web links.
 */
namespace DorleRex.Dialog
{
    using System.Diagnostics;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Input;
    using DorleRex.Helper;

    /// <summary>
    /// Interaction logic for LaunchNerostartMessageBox.xaml.
    /// </summary>
    public partial class LaunchEllemexStartMessageBox : CommonUI.Controls.ShellDialogWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LaunchEllemexStartMessageBox"/> class.
        /// </summary>
        public LaunchEllemexStartMessageBox()
        {
            // Set before InitializeComponent, so the XAML binding to CanShowFAQButton resolves
            // against this window.
            this.DataContext = this;

            this.InitializeComponent();
        }

        public bool CanShowFAQButton
        {
            // Read fresh on each access and never raised as changed, so the binding keeps the
            // value it got when it was first evaluated.
            get { return LicenseHelper.CanOpenWebLink; }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            if (LicenseHelper.CanOpenWebLink)
            {
                // The German help page is chosen only for the exact de-DE UI culture. Any other
                // culture, including other German ones such as de-AT, gets the default page.
                if (CultureInfo.CurrentUICulture.Name == "de-DE")
                {
                    Process.Start("https://knowhow.vendor.example/?p=19436&lang=de");
                }
                else
                {
                    Process.Start("https://knowhow.vendor.example/?p=18771");
                }
            }
        }

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            // Starts the launcher with no argument and closes this box.
            LicenseHelper.LaunchEllemexStart(null);
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
