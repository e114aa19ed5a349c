/*
 * Hosts an online storage sign-in page in a WinForms web browser laid over a WPF border, and
 * catches the sign-in result through a local HTTP server. The view model's OnNavigatedTo sets
 * OnlineTarget, and through it the cloud object, before Loaded runs. On load, the view builds the
 * overlay, subscribes to UINotification and calls ViewModel.Loaded. That starts the server, checks
 * connectivity, and either reports NetworkDisconnected or runs a BackgroundWorker that raises
 * StartToNavigate with the login URI. The view marshals these notifications to the dispatcher and
 * drives the browser. A successful SignIn notification from the cloud object leads to OnGoBack,
 * and Unloaded undoes the setup in reverse.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using BackItUp.Modules.Home.Event;
using System.ComponentModel.Composition;
using System.Windows.Media;
using Utilities;
using Utilities.Common;
using BackItUp.Theme.CustomControl.WebBrowser;
using BackItUp.Infrastructure.Interface;
using System.Windows.Controls;
using BIUCore.Cloud;
using BackItUp.NLogger;
using BackItUp.Infrastructure.Services;
using System.Threading;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel;
using System.Windows.Forms;
using BIUCore;
using BackItUp.Infrastructure;
using Microsoft.Practices.Prism.Regions;
using BIUCore.Models;
using BackItUp.Infrastructure.Navigation;
using System.Windows.Input;
using BackItUp.Infrastructure.Events;
using Microsoft.Practices.Prism.Events;
using Utilities.WindowsAPI;
using Application = System.Windows.Application;
using UserControl = System.Windows.Controls.UserControl;
using WebBrowser = System.Windows.Forms.WebBrowser;
using WebBrowserDocumentCompletedEventArgs = System.Windows.Forms.WebBrowserDocumentCompletedEventArgs;
using WebBrowserNavigatedEventArgs = System.Windows.Forms.WebBrowserNavigatedEventArgs;
using WebBrowserNavigatingEventArgs = System.Windows.Forms.WebBrowserNavigatingEventArgs;

namespace BackItUp.Modules.Home.Cloud
{
    /// <summary>
    /// OnlineSignInView.xaml 的交互逻辑
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class OnlineSignInView : UserControl, ICleanup
    {
        /// <summary>
        /// Overlay wrapping the WinForms WebBrowser over BdBrowserOnlineSignIn. It is built in
        /// Loaded and disposed and set to null in Unloaded and Cleanup, so the browser event
        /// handlers check it for null before use.
        /// </summary>
        WebBrowserOverlay wbo;
        #region Impoted Fields
        /// <summary>
        /// Backed by DataContext, so the getter returns null whenever DataContext holds anything
        /// other than an OnlineSignInViewModel.
        /// </summary>
        [Import]
        public OnlineSignInViewModel ViewModel
        {
            get { return DataContext as OnlineSignInViewModel; }
            set { DataContext = value; }
        }
        #endregion
        #region Constructors
        public OnlineSignInView()
        {
            InitializeComponent();
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// The border stays hidden behind the waiting mask until WebBrowser_DocumentCompleted
        /// reveals the loaded page. UINotification is subscribed before ViewModel.Loaded because
        /// Loaded can raise NetworkDisconnected synchronously, and that notification would
        /// otherwise be missed.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            BdBrowserOnlineSignIn.Visibility = Visibility.Collapsed;
            WaitingMask.Visibility = Visibility.Visible;
            try
            {
                // Attach WebBrowserOverlay to Border object
                if (wbo == null)
                {
                    // Unloaded sets wbo to null, so each load after an unload builds a fresh
                    // overlay and hooks its handlers again.
                    wbo = new WebBrowserOverlay(BdBrowserOnlineSignIn);

                    // Disable WebBrowser's default right click menu
                    wbo.WebBrowser.IsWebBrowserContextMenuEnabled = false;
                    // This event must be listened to actively close the pop-up window and open a new tab browser to fit 
                    wbo.WebBrowser.BeforeNewWindow += new EventHandler(WebBrowser_BeforeNewWindow);
                    // Setup WebBrowser navigating event
                    wbo.WebBrowser.Navigating += new WebBrowserNavigatingEventHandler(this.fwb_Navigating);
                    // Setup WebBrowser navigated event
                    wbo.WebBrowser.Navigated += new WebBrowserNavigatedEventHandler(this.fwb_Navigated);
                    // Setup WebBrowser onload event
                    wbo.WebBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.WebBrowser_DocumentCompleted);
                }

                wbo.IsEnabled = true;
                if (ViewModel != null)
                {
                    ViewModel.UINotification += ViewModel_UINotification;
                    ViewModel.Loaded(sender, e);
                }
            }
            catch (Exception exc)
            {
                // On failure the mask stays up and the browser stays collapsed, so the user sees
                // only the waiting state.
                LogHelper.UILogger.Debug("new WebBrowserOverlay exception", exc);
                WaitingMask.Visibility = Visibility.Visible;
            }

            // The page view is tracked even when overlay setup threw.
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.SignIn);
        }
        /// <summary>
        /// Detaches from the view model first, so no further notifications reach an overlay that is
        /// being disposed.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.UINotification -= ViewModel_UINotification;
                ViewModel.Unloaded(sender, e);
            }
            // Detach WebBrowserOverlay
            if (wbo != null)
            {
                // Removing a newly created delegate works because delegate equality compares the
                // target and the method, not the instance.
                wbo.WebBrowser.Navigating -= new WebBrowserNavigatingEventHandler(this.fwb_Navigating);
                wbo.WebBrowser.Navigated -= new WebBrowserNavigatedEventHandler(this.fwb_Navigated);
                wbo.WebBrowser.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(this.WebBrowser_DocumentCompleted);
                wbo.Dispose();
                wbo.Close();
                wbo = null;
            }
        }
        #endregion

        #region UINotification
        /// <summary>
        /// May be raised on the BackgroundWorker's thread for StartToNavigate. Dispatcher.Invoke
        /// runs the switch synchronously on the UI thread at Background priority, so the worker
        /// waits until it finishes.
        /// </summary>
        private void ViewModel_UINotification(object sender, AccountUpgradeUINotificationEventArgs args)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
            {
                switch (args.Status)
                {
                    // notification from model
                    case AccountUpgradeUINotificationEventArgs.UIStatus.NetworkDisconnected:
                        // Without a network, both the browser and the mask are hidden.
                        BdBrowserOnlineSignIn.Visibility = Visibility.Collapsed;
                        WaitingMask.Visibility = Visibility.Collapsed;
                        break;

                    // notification from model
                    case AccountUpgradeUINotificationEventArgs.UIStatus.StartToNavigate:
                        // The mask stays shown until DocumentCompleted hides it for the new page.
                        WaitingMask.Visibility = Visibility.Visible;
                        try
                        {
                            if (null != args.NavigationUri)
                            {
                                // Navigation errors, including a missing overlay, are caught and
                                // only logged.
                                wbo.WebBrowser.Navigate(args.NavigationUri);
                                LogHelper.UILogger.DebugFormat("Navigate to uri: {0}", args.NavigationUri.AbsoluteUri);
                            }
                        }
                        catch (Exception exception)
                        {
                            LogHelper.UILogger.Error("Failed", exception);
                        }
                        break;
                }
            }));
        }
        #endregion

        #region Private

        #region WebBrowser Event
        /// <summary>
        /// Raised by the WinForms browser once the page has loaded. It reveals the border, fits the
        /// overlay to it and removes the mask on the UI dispatcher.
        /// </summary>
        private void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            LogHelper.UILogger.Debug("received WebBrowser_DocumentCompleted");
            try
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                {
                    BdBrowserOnlineSignIn.Visibility = Visibility.Visible;
                    if (wbo != null) wbo.AutoReSize();

                    WaitingMask.Visibility = Visibility.Collapsed;

                    LogHelper.UILogger.Debug("docEvents_onreadystatechange complete.");
                }

                ));
            }
            catch (Exception exc)
            {
                LogHelper.UILogger.Debug("docEvents_onreadystatechange exception.", exc);
            }
        }
        /// <summary>
        /// Only refits the overlay to the border after each navigation. Exceptions from the
        /// dispatcher call are logged and swallowed.
        /// </summary>
        private void fwb_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            LogHelper.UILogger.Debug("received fwb_Navigated");
            try
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                {
                    if (wbo != null) wbo.AutoReSize();
                    LogHelper.UILogger.Debug("AutoReSize complete.");
                }

                ));
            }
            catch (Exception exc)
            {
                LogHelper.UILogger.Debug("AutoReSize exception.", exc);
            }
        }
        /// <summary>
        /// Same refit as fwb_Navigated, done before navigation starts.
        /// </summary>
        private void fwb_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            LogHelper.UILogger.Debug("received fwb_Navigating");
            try
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                {
                    if (wbo != null) wbo.AutoReSize();
                    LogHelper.UILogger.Debug("AutoReSize complete.");
                }

                ));
            }
            catch (Exception exc)
            {
                LogHelper.UILogger.Debug("AutoReSize exception.", exc);
            }
        }
        // WebBrowser's event
        private void WebBrowser_BeforeNewWindow(object sender, EventArgs e)
        {
            LogHelper.UILogger.Debug("WebBrowser_BeforeNewWindow");
            // Expects e to be WebBrowserExtendedNavigatingEventArgs, which carries the target Url
            // and a Cancel flag.
            WebBrowserExtendedNavigatingEventArgs ex = e as WebBrowserExtendedNavigatingEventArgs;
            Uri target;
            if (Uri.TryCreate(ex.Url, UriKind.Absolute, out target)
                && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
            {
                ShellAPI.ShellExecute(IntPtr.Zero, "open", target.AbsoluteUri, "", "", ShellAPI.ShowCommands.SW_SHOWNORMAL);
            }
            else
            {
                LogHelper.UILogger.DebugFormat("New window not opened for uri: {0}", ex.Url);
            }
            // The pop-up is always cancelled, so the embedded browser never opens a window of its
            // own.
            ex.Cancel = true;
        }
        #endregion

        #endregion
        #region ICleanup 成员

        /// <summary>
        /// Runs managed cleanup once and removes the finalizer, since there is nothing left for it
        /// to do.
        /// </summary>
        public void Cleanup()
        {
            Cleanup(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// _alreadyDisposed makes repeated calls no-ops. Only an explicit call (true) touches the
        /// view model and the overlay; the finalizer passes false because those objects may already
        /// be finalized.
        /// </summary>
        protected virtual void Cleanup(bool isCleanup)
        {
            if (_alreadyDisposed) { return; }
            if (isCleanup)
            {
                if (ViewModel != null)
                {
                    ViewModel.Cleanup();
                }
                // Detach WebBrowserOverlay
                if (wbo != null)
                {
                    // Same teardown as Unloaded, minus unhooking the browser events.
                    wbo.Dispose();
                    wbo.Close();
                    wbo = null;
                }
            }
            _alreadyDisposed = true;
        }
        /// <summary>
        /// Only marks the view as disposed. Managed members are left alone.
        /// </summary>
        ~OnlineSignInView()
        {
            Cleanup(false);
        }
        bool _alreadyDisposed = false;
        #endregion

    }

    /// <summary>
    /// View model for the sign-in view. It owns the callback HTTP server, its thread, the
    /// navigation worker and the cloud subscription, all of which live between Loaded and Unloaded.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class OnlineSignInViewModel : ViewModelBase, IViewInfo, INavigationAware, INavigationExtension, ICleanup
    {
        #region Imported Fields
        /// <summary>
        /// Supplied by MEF; Loaded publishes CurrentViewUpdatedEvent through it.
        /// </summary>
        [Import]
        private IEventAggregator EventAggregator { get; set; }
        #endregion

        #region Published Property
        /// <summary>
        /// Set from the "IsNavigationVisibility" navigation parameter. UpdateResult uses it to
        /// choose between going back and going home.
        /// </summary>
        public bool IsNavigationVisibility
        {
            get
            {
                return this.isNavigationVisibility;
            }
            set
            {
                isNavigationVisibility = value;
                RaisePropertyChanged("IsNavigationVisibility");
            }
        }
        public bool IsConnectedToInternet
        {
            get
            {
                return this.isConnectedToInternet;
            }
            set
            {
                this.isConnectedToInternet = value;
                RaisePropertyChanged("IsConnectedToInternet");
            }
        }
        /// <summary>
        /// Choosing a target also picks the cloud object. EllemexCloud and any unlisted value use
        /// DataManager.MyCloudInstance, while GoogleDrive and AmazonCloud leave iCloud as it was,
        /// which is null if it was never set.
        /// </summary>
        public OnlineTarget OnlineTarget
        {
            get
            {
                return this.onlineTarget;
            }
            set
            {
                this.onlineTarget = value;
                switch (onlineTarget)
                {
                    case OnlineTarget.EllemexCloud:
                        iCloud = BIUCore.DataManager.MyCloudInstance;
                        break;
                    case OnlineTarget.GoogleDrive:

                        break;
                    case OnlineTarget.AmazonCloud:

                        break;
                    default:
                        iCloud = BIUCore.DataManager.MyCloudInstance;
                        break;
                }

                // The server exists only after Loaded. A target set before that reaches the server
                // through CreateServer's constructor argument instead.
                if (httpServer != null) httpServer.StorageType = onlineTarget;
                RaisePropertyChanged("IsConnectedToInternet");
            }
        }
        public ICommand GoBackCommand { get; private set; }
        #endregion

        #region Event Handler
        /// <summary>
        /// Raised on the UI thread for NetworkDisconnected and on the worker thread for
        /// StartToNavigate, so handlers must marshal to the dispatcher themselves.
        /// </summary>
        public event AccountUpgradeUINotificationEventHandler UINotification;
        #endregion

        #region Constructors
        [ImportingConstructor]
        public OnlineSignInViewModel()
        {
            // Assumed connected until Loaded checks the real state.
            this.isConnectedToInternet = true;

            #region command
            GoBackCommand = new DelegateCommand<object>(OnGoBack, CanExcute);
            #endregion
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Order matters: iCloud must already be set through OnlineTarget, since Notify is
        /// subscribed without a null check. The server is started before navigation, so it is
        /// already listening when the sign-in page sends its callback request.
        /// </summary>
        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);
            EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(this);

            this.iCloud.Notify += new CloudNotifyEventHandler(OnCloudNotify);

            // start httpserver with new Id
            CreateServer();

            // The connectivity check decides whether StartNavigate navigates or reports
            // NetworkDisconnected.
            IsConnectedToInternet = Utility.IsConnectedToInternet();
            StartNavigate();
        }
        /// <summary>
        /// Stops the server, drops the cloud subscription and cancels any worker, in that order.
        /// </summary>
        public override void Unloaded(object sender, RoutedEventArgs e)
        {
            DestroyServer();

            this.iCloud.Notify -= new CloudNotifyEventHandler(OnCloudNotify);

            // CancelAsync only sets CancellationPending. DoWork checks it after raising
            // StartToNavigate, so a navigation that was already requested still happens.
            if (backgroundWorker != null)
            {
                if (backgroundWorker.IsBusy)
                {
                    //Cancellation will occur only if you use code that checks the BackgroundWorker's CancellationPending property.
                    backgroundWorker.CancelAsync();
                }
                // With the field cleared, RunWorkerCompleted returns early and leaves that
                // worker's handlers attached.
                backgroundWorker = null;
            }
            base.Unloaded(sender, e);
        }
        #endregion

        #region Server

        /// <summary>
        /// Calls DestroyServer first, so at most one server listens at a time. It listens on
        /// AppSettings.Instance.AvailablePort at path "/" on a background thread, which does not
        /// keep the process alive.
        /// </summary>
        private void CreateServer()
        {
            DestroyServer();
            httpServer = new OnlineStorageHttpServer(AppSettings.Instance.AvailablePort, "/", OnlineTarget);
            httpServer.Callback += new HttpServerEventHander(httpServer_Callback);
            serverThread = new Thread(httpServer.listen);
            serverThread.IsBackground = true;
            serverThread.Start();

        }
        /// <summary>
        /// Stops listening and unhooks the callback; serverThread is left as it is.
        /// </summary>
        private void DestroyServer()
        {
            if (httpServer != null)
            {
                httpServer.StopListen();
                httpServer.Callback -= new HttpServerEventHander(httpServer_Callback);
                httpServer = null;
            }
        }

        /// <summary>
        /// Gets the request query from the server and extracts the code from it. That code,
        /// trimmed, is passed to SetToken with an empty first argument; nothing happens if no cloud
        /// object is set.
        /// </summary>
        private void httpServer_Callback(object sender, HttpServerEventArgs args)
        {
            var code = Infrastructure.CommonUtility.OnlineStorageUtility.GetCodeFromQuery(args.Query);

            if (iCloud != null) iCloud.SetToken(string.Empty, code.Trim());
        }
        #endregion

        #region Private

        #region Navigate

        /// <summary>
        /// Offline, no worker is started and the view is told to hide both the browser and the
        /// mask.
        /// </summary>
        private void StartNavigate()
        {
            if (IsConnectedToInternet)
            {
                NavigateToUri();
            }
            else
            {
                if (UINotification != null)
                {
                    UINotification.Invoke(this, new AccountUpgradeUINotificationEventArgs()
                   {
                       Status = AccountUpgradeUINotificationEventArgs.UIStatus.NetworkDisconnected
                   });
                }
            }
        }
        /// <summary>
        /// Any existing worker is cancelled and replaced, so the field always refers to the newest
        /// run.
        /// </summary>
        private void NavigateToUri()
        {
            if (backgroundWorker != null)
            {
                if (backgroundWorker.IsBusy)
                {
                    //Cancellation will occur only if you use code that checks the BackgroundWorker's CancellationPending property.
                    backgroundWorker.CancelAsync();
                }
                backgroundWorker = null;
            }
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            // setup completed event
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            backgroundWorker.RunWorkerAsync();
        }
        #endregion

        #region private method

        /// <summary>
        /// Unhooks the handlers from the worker currently held in the field, not from the sender.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // recycle
            if (backgroundWorker == null) return;
            backgroundWorker.DoWork -= new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
        }
        /// <summary>
        /// Runs on a thread-pool thread. It composes the login URI and raises StartToNavigate; a
        /// null URI or no subscriber means nothing is sent.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            LogHelper.UILogger.Debug("backgroundWorker_DoWork");
            #region navigate
            Uri uri = ComposeUri();
            if (null != uri && UINotification != null)
            {
                UINotification.Invoke(this, new AccountUpgradeUINotificationEventArgs()
                {
                    Status = AccountUpgradeUINotificationEventArgs.UIStatus.StartToNavigate,
                    NavigationUri = uri,
                });
            }
            #endregion

            // The CancelAsync method sets the CancellationPending property to true
            if (backgroundWorker.CancellationPending)
            {
                LogHelper.UILogger.Debug("backgroundWorker.CancellationPending");
                e.Cancel = true;
                return;
            }
        }
        /// <summary>
        /// The device check is skipped for sign-in, so the URI depends only on OnlineTarget.
        /// </summary>
        private Uri ComposeUri()
        {
            return Infrastructure.CommonUtility.OnlineStorageUtility.GetOnlineStorageLoginUri(OnlineTarget);// ignore device checking in login
        }
        /// <summary>
        /// Only a non-null string result navigates: back when IsNavigationVisibility is set,
        /// otherwise home.
        /// </summary>
        private void UpdateResult(object obj)
        {
            if (obj == null) return;

            if (obj is string)
            {
                if (IsNavigationVisibility)
                {
                    OnGoBack(null);
                }
                else
                {
                    ViewController.Instance.GotoHomeView(null);
                }
            }
        }
        #endregion

        #region CloudFactory Event Handler
        /// <summary>
        /// When raised off the UI thread, the method re-posts itself to the dispatcher with
        /// BeginInvoke and returns. It does nothing when there is no Application. Notifications are
        /// ignored unless this instance is ViewController's current view, and only a succeeded
        /// SignIn leads to tracking and leaving the view.
        /// </summary>
        void OnCloudNotify(object sender, CloudNotifyEventArgs e)
        {
            if (Application.Current == null) return;
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke((Action<object, CloudNotifyEventArgs>)OnCloudNotify, sender, e);
                return;
            }

            //determines whether current view is sign in view
            if (!this.Equals(ViewController.Instance.CurrentView))
            {
                return;
            }

            switch (e.OptType)
            {
                case CloudOperationType.SignIn:
                    {
                        if (e.EvtArgs.IsSucceeded) //Done
                        {
                            AnalyticsHelper.TrackEvent("Account", "successful%20logins");
                            OnGoBack(null);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Goes back through the journal when possible. A missing journal, or one that cannot go
        /// back, falls through to the home view.
        /// </summary>
        void OnGoBack(object obj)
        {
            if (navigationJournal != null)
            {
                if (navigationJournal.CanGoBack)
                {
                    navigationJournal.GoBack();
                    return;
                }
                else
                    LogHelper.UILogger.Debug("navigationJournal.CanGoBack is false");
            }
            else
            {
                LogHelper.UILogger.Debug("navigationJournal is NULL");
            }
            ViewController.Instance.GotoHomeView(null);
        }

        #endregion

        #region IViewInfo 成员

        /// <summary>
        /// 获取视图的唯一名称，与Microsoft.Practices.Prism.Regions.IRegionManager类的GetRegionManager()方法返回的名称一致
        /// </summary>
        public string ViewName
        {
            // Constant name for this view.
            get { return "OnlineSignInView"; }
        }

        public string ViewDescripton
        {
            get { return ResourceProvider.LoadString("IDS_CLOUD"); }
        }
        public ImageSource Icon
        {
            get { return null; }
        }



        #endregion

        #region INavigationAware 成员

        /// <summary>
        /// Captured in OnNavigatedTo and used by OnGoBack.
        /// </summary>
        IRegionNavigationJournal navigationJournal;
        /// <summary>
        /// Always true, so an existing instance is reused for any navigation to this view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }
        /// <summary>
        /// Removes the exit flag before adding it again, so it is set to true rather than added
        /// twice.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            ComplexParamObject.Remove(StringConstant.PARAM_KEY_CLOUD_VIEWEXIT);
            ComplexParamObject.Add(StringConstant.PARAM_KEY_CLOUD_VIEWEXIT, true);
        }
        /// <summary>
        /// bool.Parse throws unless "IsNavigationVisibility" reads "true" or "false" in any case.
        /// For "OnlineTarget", "Default" and "EllemexCloud" both map to EllemexCloud, and an
        /// unrecognised value leaves OnlineTarget unchanged along with its cloud object.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            ComplexParamObject = NavigationExtensions.GetNavigationParameters(navigationContext);

            IsNavigationVisibility = bool.Parse(navigationContext.Parameters["IsNavigationVisibility"]);
            var ot = navigationContext.Parameters["OnlineTarget"];
            switch (ot)
            {
                case "Default":
                case "EllemexCloud":
                    OnlineTarget = OnlineTarget.EllemexCloud;
                    break;
                case "GoogleDrive":
                    OnlineTarget = OnlineTarget.GoogleDrive;
                    break;
                case "AmazonCloud":
                    OnlineTarget = OnlineTarget.AmazonCloud;
                    break;
            }

            this.navigationJournal = navigationContext.NavigationService.Journal;
            CanGoBack = true;
        }

        #endregion



        #region ICleanup 成员

        /// <summary>
        /// Only records disposal; the view model holds nothing else to release here.
        /// </summary>
        public void Cleanup()
        {
            Cleanup(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Marks the instance disposed whether called explicitly or from the finalizer.
        /// </summary>
        protected virtual void Cleanup(bool isCleanup)
        {
            if (this._alreadyDisposed) { return; }
            this._alreadyDisposed = true;
        }
        ~OnlineSignInViewModel()
        {
            Cleanup(false);
        }
        bool _alreadyDisposed = false;
        #endregion

        #region Command
        #region Property

        /// <summary>
        /// Set to true in OnNavigatedTo; raises change notification for bindings.
        /// </summary>
        public bool CanGoBack
        {
            get
            {
                return this.canGoBack;
            }
            set
            {
                this.canGoBack = value;
                RaisePropertyChanged("CanGoBack");
            }
        }
        public bool CanGoForward
        {
            get
            {
                return this.canGoForward;
            }
            set
            {
                this.canGoForward = value;
                RaisePropertyChanged("CanGoForward");
            }
        }
        #endregion
        #endregion


        #region private fields
        private bool isNavigationVisibility;
        private bool isConnectedToInternet;
        private OnlineStorageHttpServer httpServer;
        /// <summary>
        /// Started in CreateServer; it is never joined or cleared.
        /// </summary>
        private Thread serverThread;
        /// <summary>
        /// Replaced on each navigation and cleared on Unloaded.
        /// </summary>
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Chosen by the OnlineTarget setter and used for both Notify and SetToken.
        /// </summary>
        private IMyCloud iCloud;
        OnlineTarget onlineTarget;
        bool canGoBack;
        bool canGoForward;
        #endregion
    }
}
