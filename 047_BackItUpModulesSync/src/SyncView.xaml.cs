/*
 * Code-behind for the sync job list control. MEF supplies its SyncViewModel, which is kept as the
 * DataContext, and the control's Loaded and Unloaded events are forwarded to it. When IsCanScroll
 * is false, mouse-wheel input over the job list is passed up to enclosing elements instead of
 * scrolling the list. Dispose releases the view model once.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BIUCore;

namespace BackItUp.Modules.Sync
{
    /// <summary>
    /// Interaction logic for SyncView.xaml
    /// </summary>
    [Export]
    public partial class SyncView : IDisposable
    {
        #region Construction
        public SyncView()
        {
            InitializeComponent();
        }

        #endregion // Construction

        #region Private Fields

        bool _alreadyDisposed; // aleady disposed flag

        #endregion //Private Fields

        #region Properties

        /// <summary>
        /// The getter returns null if DataContext holds anything else, and the Loaded and Unloaded
        /// handlers assume it does not.
        /// </summary>
        [Import]
        public SyncViewModel ViewModel
        {
            get { return DataContext as SyncViewModel; }
            set { DataContext = value; }
        }

        #endregion //Properties

        #region Event Handlers

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Loaded(sender, e);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Unloaded(sender, e);
        }

        #endregion // Event Handlers

        #region Dependency properties
        public static readonly DependencyProperty IsCanScrollProperty =
            DependencyProperty.Register("IsCanScroll",
            typeof(bool),
             typeof(SyncView),
             new UIPropertyMetadata(false));

        public bool IsCanScroll
        {
            get { return (bool)GetValue(IsCanScrollProperty); }
            set { SetValue(IsCanScrollProperty, value); }
        }
        #endregion

        /// <summary>
        /// Marking the preview event handled stops the list box from scrolling itself. A new
        /// bubbling MouseWheel event raised on the list box then lets ancestors, such as an outer
        /// ScrollViewer, scroll instead.
        /// </summary>
        private void syncJobsListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!IsCanScroll)
            {
                e.Handled = true;
                MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;
                this.syncJobsListBox.RaiseEvent(eventArg);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected implementation of Dispose pattern.
        /// </summary>
        /// <param name="isDisposing"> Dispose flag </param>
        protected virtual void Dispose(bool isDisposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (_alreadyDisposed)
                return;

            // The view model is disposed only on an explicit Dispose, not from the finalizer.
            if (isDisposing)
            {
                this.ViewModel?.Dispose();
            }

            _alreadyDisposed = true;
        }

        /// <summary>
        /// Destructor to call Dispose(false)
        /// </summary>
        ~SyncView()  // finalizer
        {
            this.Dispose(false);
        }

        #endregion
    }
}
