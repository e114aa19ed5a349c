/*
 * Code-behind for the page that helps install the mobile backup app. The control is exported to
 * MEF under the name "PageAppInstallation" and receives an event aggregator and a view model by
 * import. It keeps no view model field of its own: the view model lives in DataContext, where the
 * XAML bindings read it. When the page loads it records an analytics page view and publishes
 * itself on CurrentViewUpdatedEvent. Cleanup passes on to the view model's Cleanup once, but only
 * on the explicit path, never from the finalizer.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Utilities.Common;

using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Interface;

namespace BackItUp.Modules.Home.SmartPhone
{
    /// <summary>
    /// PageAppInstallation.xaml 的交互逻辑
    /// </summary>
    [Export("PageAppInstallation")]
    public partial class PageAppInstallation : UserControl, ICleanup
    {
        /// <summary>
        /// Filled by MEF and only read in UserControl_Loaded, so it must be imported before the
        /// control loads or the Publish call there throws NullReferenceException.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [Import]
        public PageAppInstallationViewModel ViewModel
        {
            // The getter returns null if DataContext holds anything other than a
            // PageAppInstallationViewModel.
            get { return (this.DataContext as PageAppInstallationViewModel); }
            set { this.DataContext = value; }
        }

        public PageAppInstallation()
        {
            this.InitializeComponent();
        }
        #region ICleanup

        private bool _alreadyDisposed = false;

        /// <summary>
        /// Runs the managed cleanup path, then suppresses the finalizer because nothing is left for
        /// it to do.
        /// </summary>
        public void Cleanup()
        {
            this.Cleanup(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// isCleanup is true from Cleanup() and false from the finalizer; the view model is only
        /// touched when true, since it may already be finalized during finalization; the flag makes
        /// any later call return at once.
        /// </summary>
        protected virtual void Cleanup(bool isCleanup)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            if (isCleanup && this.ViewModel != null)
            {
                this.ViewModel.Cleanup();
            }

            _alreadyDisposed = true;
        }

        ~PageAppInstallation()
        {
            this.Cleanup(false);
        }
        #endregion ICleanup
        #region INavigationWithData Members
        public bool IsDataLoaded
        {
            get;
            set;
        }

        public bool SetFocus
        {
            get;
            set;
        }
        #endregion

        #region INavigationAware Members
        public bool IsVisited
        {
            get;
            set;
        }
        #endregion

        #region ISubView Member
        public string CurrentPageNumber
        {
            get
            {
                // Fixed position of this page in the smartphone flow; PageSmartPhoneBackup reports
                // "1".
                return "2";
            }
        }
        #endregion
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //Track mobile Backup application install
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.MobileBackupInstallation);
            // Publishes this control itself as the payload so subscribers learn which view is now
            // current.
            this.EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(this);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
