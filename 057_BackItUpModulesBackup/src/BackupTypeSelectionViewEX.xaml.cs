/*
 * A view that MEF creates fresh for each import, with its view model injected and kept as the
 * DataContext. On load it records a page view, subscribes to UI action events on the UI thread and
 * passes Loaded to the view model. On unload it passes Unloaded and unsubscribes. A RetryLogin
 * action triggers the online storage target control's click command. Cleanup cleans the view model
 * at most once, guarded by a flag.
 */
using BackItUp.Infrastructure.Interface;
using BackItUp.Modules.Backup.Controls.TargetControls;
using BackItUp.Modules.Backup.Event;
using BackItUp.Modules.Backup.ViewModel;
using Microsoft.Practices.Prism.Events;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Utilities.Common;

namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// Interaction logic for BackupTypeSelectionViewEX.xaml
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackupTypeSelectionViewEX : UserControl, ICleanup
    {
        #region Private Fields
        /// <summary>
        /// Set once cleanup has run, so later Cleanup calls and the finalizer return immediately.
        /// </summary>
        private bool _alreadyDisposed = false;
        #endregion

        #region Properties
        /// <summary>
        /// The view model lives only in DataContext, so the getter returns null if DataContext
        /// holds anything else.
        /// </summary>
        [Import]
        public BackupTypeSelectionViewModelEX ViewModel
        {
            get
            {
                return this.DataContext as BackupTypeSelectionViewModelEX;
            }
            set
            {
                this.DataContext = value;
            }
        }

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion

        #region Constructors
        public BackupTypeSelectionViewEX()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Methods
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.BackupTaskSelection);
            // Paired with the Unsubscribe in UserControl_Unloaded, which uses the same handler
            // method.
            EventAggregator?.GetEvent<UIActionEvent<object>>().Subscribe(OnUIActionEventReceived, ThreadOption.UIThread);
            if (ViewModel != null)
            {
                ViewModel.Loaded(sender, e);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.Unloaded(sender, e);
            }
            EventAggregator?.GetEvent<UIActionEvent<object>>().Unsubscribe(OnUIActionEventReceived);
        }

        /// <summary>
        /// Ignores every action except RetryLogin, which replays a click on the online storage
        /// target control.
        /// </summary>
        private void OnUIActionEventReceived(UIActionEventArgs<object> obj)
        {
            if (obj.ActionType != UIActionTypes.RetryLogin)
                return;
            onlineStorageTargetControl.ClickCommand.Execute(null);
        }
        #endregion Event Methods

        #region ICleanup members
        public void Cleanup()
        {
            Cleanup(true);
            // Cleanup already ran, so the garbage collector need not call the finalizer.
            GC.SuppressFinalize(this);
        }

        protected virtual void Cleanup(bool isCleanup)
        {
            // If disposed already return
            if (_alreadyDisposed) return;

            // Only the explicit path touches the view model, because during finalization other
            // managed objects may already be finalized.
            if (isCleanup)
            {
                if (ViewModel != null)
                {
                    ViewModel.Cleanup();
                }
            }

            //Done Cleaning up, Set _AlreadyDisposed to True
            _alreadyDisposed = true;
        }

        ~BackupTypeSelectionViewEX()
        {
            // Passes false, so the view model is left alone.
            Cleanup(false); // Will be GCed soon
        }
        #endregion ICleanup members
    }
}
