using BackItUp.NLogger;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace BackItUp.Modules.Home.RegionVIews
{
    /// <summary>
    /// Interaction logic for HomeBackupActionView.xaml
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class HomeBackupActionView : UserControl
    {
        /// <summary>
        /// MEF supplies the view model, and storing it as DataContext lets the XAML bindings
        /// resolve against it.
        /// </summary>
        [Import]
        public HomeBackupActionViewModel ViewModel
        {
            get
            {
                return DataContext as HomeBackupActionViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        public HomeBackupActionView()
        {
            InitializeComponent();

            // Each preview wheel event is raised again as a MouseWheel event on the list, with the
            // list as source.
            listBoxPopup.PreviewMouseWheel += (sender, e) =>
            {
                MouseWheelEventArgs mouseWheelEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                mouseWheelEvent.RoutedEvent = MouseWheelEvent;
                mouseWheelEvent.Source = sender;
                listBoxPopup.RaiseEvent(mouseWheelEvent);
            };

            // A click on the error entry opens the failed-files list as the button is released: the list closes on
            // a click outside it, which a release after opening on the press would be.
            MainInfo.MouseLeftButtonUp += (sender, e) =>
            {
                if (ViewModel.ErrorEnterExecutionCommand.CanExecute(null))
                    ViewModel.ErrorEnterExecutionCommand.Execute(null);
            };
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            }
            catch (Exception exp)
            {
                LogHelper.UILogger.Error("HomeView Hyperlink_RequestNavigate exception:", exp);
            }

            // Marked handled even when launching fails, so the hyperlink never navigates by
            // itself.
            e.Handled = true;
        }
    }
}
