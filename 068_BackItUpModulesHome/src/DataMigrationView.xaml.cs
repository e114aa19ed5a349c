/*
 * A window that creates its own `DataMigrationViewModel` and passes its load and unload events on
 * to it. It closes itself once the view model reports that migration has finished.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BackItUp.Theme.Common.ResManager;
using BackItUp.Theme.CustomControl;

namespace BackItUp.Modules.Home
{
    public partial class DataMigrationView : NormalWindow
    {
        public DataMigrationView()
        {
            InitializeComponent();
            DataContext = new DataMigrationViewModel();
            // The subscription lasts until `UserControl_Unloaded` removes it.
            ViewModel.MigrationCompletedEventHander += ViewModel_MigrationCompletedEventHander;
        }

        private void ViewModel_MigrationCompletedEventHander(object sender, EventArgs e)
        {
            // Posts `Close` to the application's dispatcher at `Background` priority. The window
            // then closes on the UI thread after pending work, not inside the view model's event
            // call.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new Action(() =>
                {
                    Close();
                }
            ));
        }

        public DataMigrationViewModel ViewModel
        {
            get { return this.DataContext as DataMigrationViewModel; }
            set { this.DataContext = value; }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Loaded(sender, e);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Unloaded(sender, e);
            // Unsubscribed after the view model has been told to unload and cancel.
            ViewModel.MigrationCompletedEventHander -= ViewModel_MigrationCompletedEventHander;
        }
    }
}
