/*
 * Shows an available update with its version and release-note lines and lets the user upgrade or
 * skip. When the update is mandatory the close button is hidden and both choices end the
 * application. Upgrading starts the external launcher on its update page for this application's id
 * and then shuts down.
 */
using CommonUI.Controls;
using DorleRex.Helper;
using DorleRex.Resources;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace DorleRex.Dialog
{
    /// <summary>
    /// UpgradeDialog.xaml 的交互逻辑
    /// </summary>

    public partial class UpgradeDialog : ShellDialogWindow
    {
        private Ellemex.License.EllemexApplicationId applicationId;
        private bool mandatory;

        public string Version { get; set; }
        public string ReleaseNote { get; set; }
        private List<string> detailInformation = new List<string>();
        public List<string> DetailInformation
        {
            get { return detailInformation; }
            set { detailInformation = value; }
        }

        public UpgradeDialog(Ellemex.License.EllemexApplicationId applicationId, bool mandatory, string version, string releaseNote)
        {
            this.applicationId = applicationId;
            this.mandatory = mandatory;
            Version = version;
            if (!string.IsNullOrEmpty(releaseNote))
            {
                // Splitting on both '\n' and '\r' with RemoveEmptyEntries turns "a\r\nb" into two
                // lines with no blank entry between them.
                DetailInformation.AddRange(releaseNote.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
            }
            DataContext = this;
            InitializeComponent();
        }

        private void skip_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // A mandatory update cannot be declined, so skipping quits the application.
            if (mandatory)
            {
                Application.Current.Shutdown();  
            }
        }

        /// <summary>
        /// Read by the view: the close button is offered only when the update is optional.
        /// </summary>
        public bool CanShowCloseButton
        {
            get
            {
                return !mandatory;
            }
        }

        private void upgrade_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // The application id enum is passed as its integer value inside the quoted argument.
            LicenseHelper.LaunchEllemexStart("\"--ns-arguments={'type':'open', 'page':'update','appid':'" + ((int)applicationId).ToString() + "'}\"");
            Application.Current.Shutdown(); 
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
