/*
 * Code-behind for the sync options step that follows folder selection. It records a page view on
 * Loaded, forwards Loaded and Unloaded to the imported view model held in DataContext, and
 * cascades Cleanup to that view model.
 */
namespace BackItUp.Modules.Sync
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using BackItUp.Infrastructure.Interface;
    using Utilities.Common;

    [ExportAttribute]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SyncOptionView : UserControl, ICleanup
    {
        public SyncOptionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The container assigns this after construction. The getter yields null whenever
        /// DataContext holds anything other than a SyncOptionViewModel.
        /// </summary>
        [ImportAttribute]
        public SyncOptionViewModel ViewModel
        {
            get { return DataContext as SyncOptionViewModel; }
            set { DataContext = value; }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.SyncSchedule);
            this.ViewModel.Loaded(sender, e);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.Unloaded(sender, e);
        }

        #region ICleanup Support
        public void Cleanup()
        {
            this.Cleanup(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Cleanup(bool isCleanup)
        {
            if (this._alreadyDisposed)
            {
                return;
            }
   
            // Only an explicit Cleanup call cleans the view model, because the finalizer passes
            // false. The flag makes any second call return at once.
            if (isCleanup)
            {
                if (this.ViewModel != null)
                {
                    this.ViewModel.Cleanup();
                }
            }
          
            this._alreadyDisposed = true;
        }

        ~SyncOptionView()
        {
            this.Cleanup(false);
        }

        private bool _alreadyDisposed = false;

        #endregion
    }
}
