/*
 * Code-behind for the first smartphone backup page. Every instance binds to the one
 * PageSmartPhoneBackupViewModel.Instance and forwards Loaded and Unloaded to it. On load, if the
 * background service is installed but stopped, the user is asked whether to start it. If the
 * service is running right after the start call, a 3-second timer polls the view model until the
 * pipe connects or eleven ticks pass. On a connection, the view model begins loading connected
 * devices on the UI dispatcher.
 */
using System;
using System.ComponentModel.Composition;
using System.ServiceProcess;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.ServiceLocation;
using Utilities.Common;

using BackItUp.NLogger;
using BackItUp.Theme;

namespace BackItUp.Modules.Home.SmartPhone
{
    /// <summary>
    /// Interaction logic for PageSmartPhoneBackup.xaml
    /// </summary>
    [Export("PageSmartPhoneBackup")]
    public partial class PageSmartPhoneBackup : UserControl
    {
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
            get { return "1"; }
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Only suppresses finalization; it does not stop or dispose checkServiceTimer.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
        #endregion


        //CheckServiceTimer
        private Timer checkServiceTimer;
        /// <summary>
        /// Number of timer ticks since polling began; reset to 0 when polling starts and when it
        /// ends.
        /// </summary>
        private int retryCount = 0;
        public PageSmartPhoneBackup()
        {
            this.InitializeComponent();

            // Binds to the shared singleton, so its state outlives any single instance of this
            // control.
            this.DataContext = PageSmartPhoneBackupViewModel.Instance;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PageSmartPhoneBackupViewModel.Instance.Loaded(sender, e);
            //Track mobile backup view
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.MobileBackup);
            // A new controller is created on each load, so the installed and running checks
            // reflect the service's current state.
            NBServiceController biuServiceController = new NBServiceController(NBServiceController.NBServiceName);
            if (biuServiceController.IsServiceInstalled && !biuServiceController.IsServiceRunning)
            {
                bool? result = TaskDialogHelper.ShowTaskDialog(String.Empty, ResourceProvider.LoadString("IDS_START_SERVICE"), ResourceProvider.LoadString("IDS_LAUNCH_MANUALLY"), ResourceProvider.LoadString("IDS_CANCEL"), null);
                // The result is nullable; only an explicit true starts the service, while false or
                // a dismissed dialog (null) leaves it stopped.
                if (result == true)
                {
                    biuServiceController.StartService();
                    // Polling is armed only if the service reports running right after
                    // StartService; otherwise no timer is created.
                    if (biuServiceController.IsServiceRunning)
                    {
                        // System.Timers.Timer without a SynchronizingObject raises Elapsed on a
                        // thread-pool thread, not the UI thread.
                        checkServiceTimer = new Timer(3000);
                        checkServiceTimer.Elapsed += new ElapsedEventHandler(checkServiceTimer_Elapsed);
                        checkServiceTimer.Enabled = true;
                        retryCount = 0;
                    }
                }
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            PageSmartPhoneBackupViewModel.Instance.Unloaded(sender, e);
        }

        private void checkServiceTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            LogHelper.UILogger.DebugFormat("checkServiceTimer_Elapsed, retryCount:{0}", retryCount);
            bool pipeConnected = false;
            // Disabled first so no second tick overlaps this check; it is re-enabled at the end
            // only if polling continues.
            checkServiceTimer.Enabled = false;
            PageSmartPhoneBackupViewModel.Instance.ValidateService();
            if (PageSmartPhoneBackupViewModel.Instance.IsPipeConnected())
            {
                pipeConnected = true;
                // Application.Current can be null during shutdown; device loading is marshaled to
                // the UI dispatcher at Background priority because this handler runs off the UI
                // thread.
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Background
                        , new Action(() =>
                    {
                        PageSmartPhoneBackupViewModel.Instance.StartLoadConnectedDevices();
                    })
                   );
                }
            }
            retryCount += 1;
            // Stops after a connection or the eleventh tick: ticks 1–10 leave retryCount at 1–10
            // and re-enable the timer, and tick 11 makes it 11 > 10, so there are at most about 33
            // seconds of checks.
            if (retryCount > 10 || pipeConnected)
            {
                // Unhooks, disposes and clears the timer, so a later load with a stopped service
                // builds a fresh one.
                checkServiceTimer.Elapsed -= checkServiceTimer_Elapsed;
                checkServiceTimer.Dispose();
                checkServiceTimer = null;
                retryCount = 0;
            }
            else
            {
                checkServiceTimer.Enabled = true;
            }
        }
    }
}
