/*
 * Lets the user decide whether the battery warning keeps appearing, and writes that choice to the
 * saved configuration whenever the dialog closes. The dialog is owned by the main window, and its
 * bindings resolve against the dialog itself.
 */
using System;
using System.Windows;
using SelleVan.Common;
using SelleVan.NVResources;

namespace SelleVan
{
    /// <summary>
    /// Interaction logic for BatteryPowerDlg.xaml
    /// </summary>
    public partial class BatteryPowerDlg
    {
        public BatteryPowerDlg()
            : base()
        {
            DataContext = this;
            InitializeComponent();
            Owner = AppSolution.MainWindow;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Closed fires however the dialog ends, whether through the close button or the window
        /// frame, so the setting is saved in every case.
        /// </summary>
        private void ToolWindow_Closed(object sender, EventArgs e)
        {
            SyncConfiguration();
        }

        private void SyncConfiguration()
        {
            // IsChecked is a nullable bool. A null (indeterminate) box is treated as unchecked,
            // which turns the warning back on and resets its counter to 0.
            var enableWarning = RemindMeOnlyOnce.IsChecked;
            if (enableWarning != null && enableWarning.Value)
            {
                AppSolution.Configuration.MainWindow.ShowBatteryWarning = false;
            }
            else
            {
                AppSolution.Configuration.MainWindow.ShowBatteryWarning = true;
                AppSolution.Configuration.MainWindow.BatteryWarningTimes = 0;
            }
            AppSolution.Configuration.Save();
        }
    }
}
