/*
 * The home screen control, exported to MEF. It receives its `HomeViewModel` by import, and that
 * object becomes its `DataContext`. On load it records an analytics page view and then passes load
 * and unload on to the view model.
 */
using BackItUp.NLogger;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using BackItUp.Theme.CustomControl;
using Utilities.Common;
using BackItUp.SmartPhone.CommonWindow;

namespace BackItUp.Modules.Home
{
    [Export]
    public partial class HomeView : UserControl
    {
        #region constructor
        public HomeView()
        {
            InitializeComponent();
        }
        #endregion

        #region properties
        /// <summary>
        /// MEF sets this import, which stores the view model in `DataContext`. The getter returns
        /// null if `DataContext` holds another type.
        /// </summary>
        [Import]
        public HomeViewModel ViewModel
        {
            get { return this.DataContext as HomeViewModel; }
            set { this.DataContext = value; }
        }
        #endregion

        #region event handlers

        #region routed events
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {           
            // The page view is tracked before the view model's own load logic runs.
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.Home);
            ViewModel.Loaded(sender, e);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Passes the unload event on to the view model.
            ViewModel.Unloaded(sender, e);
        }
        #endregion

        #endregion
    }
}
