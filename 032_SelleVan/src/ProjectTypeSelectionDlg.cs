/*
 * Modal dialog code-behind for choosing how dropped assets become a project. Each of the three
 * buttons stores its DropZoneProjectType and closes through CloseDialog, which sets DialogResult
 * to true. The caller must set IsOnlyVideo before the dialog loads, because only then is the
 * authoring choice shown.
 */
using System.Windows;
using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// Interaction logic for ProjectTypeSelectionDlg.xaml
    /// </summary>
    public partial class ProjectTypeSelectionDlg
    {
        public DropZoneProjectType DropZoneProjectType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether all the dragdrop selected assets are video.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this dragdrop selected assets are video; otherwise, <c>false</c>.
        /// </value>
        public bool IsOnlyVideo { get; set; }

        public ProjectTypeSelectionDlg()
        {
            InitializeComponent();
            // Owned by the main window, so it stays above that window and closes with it.
            this.Owner = AppSolution.MainWindow;
        }

        void OnDialogLoaded(object sender, RoutedEventArgs e)
        {
            AuthoringSelection.Visibility = IsOnlyVideo ? Visibility.Visible : Visibility.Collapsed;
        }

        private void EditingSelection_Click(object sender, RoutedEventArgs e)
        {
            DropZoneProjectType = DropZoneProjectType.MovieStudio; ;
            CloseDialog();
        }

        private void OneClickSelection_Click(object sender, RoutedEventArgs e)
        {
            DropZoneProjectType = DropZoneProjectType.OneClick;
            CloseDialog();
        }

        private void AuthoringSelection_Click(object sender, RoutedEventArgs e)
        {
            DropZoneProjectType = DropZoneProjectType.Authoring;
            CloseDialog();
        }

        private void CloseDialog()
        {
            // IsChecked is a nullable bool, and only an explicit true remembers the choice. The
            // choice is saved to configuration and also passed to the AMC layer through the
            // save-configuration command.
            if (RememberMySelection.IsChecked.HasValue && RememberMySelection.IsChecked.Value)
            {
                AppSolution.Configuration.DropZone.DropZoneProjectType = DropZoneProjectType;
                AppSolution.Configuration.Save();
                AMCMethods.CommandHandler(AMCCommandId.MainSaveConfiguration, System.IntPtr.Zero, System.IntPtr.Zero);
            }

            DialogResult = true;
            Close();
        }
    }
}
