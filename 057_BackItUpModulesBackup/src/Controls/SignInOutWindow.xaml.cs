/*
 * Hosts an embedded browser that runs an online-storage sign-in or sign-out page and reports the
 * outcome through ButtonType. When the window loads, it subscribes to the cloud's Notify event,
 * starts a local OnlineStorageHttpServer on a background thread at
 * AppSettings.Instance.AvailablePort, and navigates to LoginUri or LogoutUri depending on
 * IsSignIn. On sign-in, a code taken from a query that reaches the local server (or a matching
 * redirect URI seen by the browser) is handed to iCloud.SetToken. The later Authentication
 * notification sets ButtonType and closes the window. On sign-out, any callback from the server
 * closes the window. Unloading stops the server and detaches the browser handlers.
 */
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.CommonUtility;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Interface;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using BackItUp.Infrastructure.Services;
using BackItUp.Modules.Backup.Model;
using BackItUp.NLogger;
using BackItUp.Theme.CustomControl;
using BIUCore;
using BIUCore.Cloud;
using BIUCore.Models;
using Microsoft.Practices.Prism.Commands;
using mshtml;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using Utilities;
using Utilities.Common;

namespace BackItUp.Modules.Backup.Controls
{
    /// <summary>
    /// SignInOutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SignInOutWindow : IEllemexGuideTracking, INotifyPropertyChanged
    {
        /// <summary>
        /// Result read by the caller after the window closes: Window_Loaded sets it to Ok, and it
        /// becomes Cancel on user close, an empty token, an authorization error or a failed
        /// authentication notification.
        /// </summary>
        public CommonDialogButtonType ButtonType { get; private set; }

        private OnlineStorage onlineStorage;
        private OnlineStorageHttpServer httpServer;
        /// <summary>
        /// Runs httpServer.listen; it is a background thread, so it cannot keep the process alive
        /// after the window's owner exits.
        /// </summary>
        private Thread serverThread;

        private bool isCanBack = false;

        /// <summary>
        /// Bound to the back button's enabled state and refreshed after each navigation in
        /// WebBrowser_Navigated.
        /// </summary>
        public bool IsCanBack
        {
            get
            {
                return isCanBack;
            }
            set
            {
                isCanBack = value;
                OnPropertyChanged("IsCanBack");
            }
        }

        private bool isCanForward = false;

        public bool IsCanForward
        {
            get
            {
                return isCanForward;
            }
            set
            {
                isCanForward = value;
                OnPropertyChanged("IsCanForward");
            }
        }


        private string webAddress = string.Empty;

        /// <summary>
        /// Shows the address of the current page; it starts as the login or logout URI and follows
        /// each later navigation.
        /// </summary>
        public string WebAddress
        {
            get
            {
                return webAddress;
            }
            set
            {
                webAddress = value;
                OnPropertyChanged("WebAddress");
            }
        }

        public ICommand CloseWindowCommand { get; set; }

        public ICommand GoBackCommand { get; set; }

        public ICommand GoForwardCommand { get; set; }

        /// <summary>
        /// Chooses which URI Window_Loaded navigates to and how httpServer_Callback treats a
        /// request: true for sign-in, false for sign-out.
        /// </summary>
        public bool IsSignIn { get; private set; } = true;


        private IMyCloud iCloud;
        private HTMLDocumentEvents2_Event documentEvents;
        /// <summary>
        /// Base constructor chained by both overloads: it binds the window to itself, centres
        /// ownership on the main window when one exists, and wires the three commands.
        /// </summary>
        public SignInOutWindow()
        {
            InitializeComponent();
            DataContext = this;

            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                Owner = Application.Current.MainWindow;
            }

            CloseWindowCommand = new DelegateCommand(OnClose);
            GoBackCommand = new DelegateCommand(OnGoBack);
            GoForwardCommand = new DelegateCommand(OnGoForward);
        }

        /// <summary>
        /// Uses the URIs already stored in the given OnlineStorage, so the caller must set LoginUri
        /// or LogoutUri beforehand, or Window_Loaded throws.
        /// </summary>
        public SignInOutWindow(OnlineStorage onlineStorage, bool isSignIn = true)
            : this()
        {
            IsSignIn = isSignIn;
            this.onlineStorage = onlineStorage;
            this.iCloud = onlineStorage.Cloud;
            InitializeStyle();
        }


        /// <summary>
        /// Builds a new OnlineStorage and fills in its URIs from the target. Only the OneDriver
        /// case sets a LogoutUri here, so a sign-out window for another target throws in
        /// Window_Loaded unless OnlineStorage already provides one.
        /// </summary>
        public SignInOutWindow(OnlineTarget onlineTarget, IMyCloud cloud, bool isSignIn = true)
            : this()
        {
            IsSignIn = isSignIn;
            this.onlineStorage = new OnlineStorage(onlineTarget, cloud);
            switch (onlineTarget)
            {
                case OnlineTarget.GoogleDriver:
                    this.onlineStorage.LoginUri = OnlineStorageUtility.GetGoogleDriveLoginUri();
                    break;
                case OnlineTarget.AmazonDriver:
                    this.onlineStorage.LoginUri = OnlineStorageUtility.GetAmazonLoginUri();
                    break;
                case OnlineTarget.OneDriver:
                    this.onlineStorage.LoginUri = OnlineStorageUtility.GetOneDriveLoginUri();
                    this.onlineStorage.LogoutUri = OnlineStorageUtility.GetOneDriveLogoutUri();
                    break;
            }
            this.iCloud = cloud;
            InitializeStyle();
        }

        /// <summary>
        /// Navigation failures are logged and swallowed so that a browser error never escapes the
        /// command.
        /// </summary>
        private void OnGoForward()
        {
            try
            {
                if (webBrowser.CanGoForward)
                {
                    webBrowser.GoForward();
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.DebugFormat("OnGoForward exeception", ex);
            }
        }

        private void OnGoBack()
        {
            try
            {
                if (webBrowser.CanGoBack)
                {
                    webBrowser.GoBack();
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.DebugFormat("OnGoBack exeception", ex);
            }
        }

        /// <summary>
        /// The order matters: Notify is attached and the local server is started before navigation
        /// begins, so a redirect or authentication result that arrives early is not missed.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeEvent();
           
            EllemexGuideHelper.Instance.Select(ContextOperationLevelOne, ContextOperationLevelTwo, ContextOperationLevelThree, ContextOperationLevelFour, ContextScreen, ContextError, ExtraMessage, ErrorMessage);

            if (null != iCloud)
            {
                iCloud.Notify += ICloud_Notify;
            }
            
            CreateServer();

            ButtonType = CommonDialogButtonType.Ok;

            webBrowser.Navigated += WebBrowser_Navigated;
            webBrowser.LoadCompleted += WebBrowser_LoadCompleted;
            // A null URI throws here from the Loaded handler rather than showing a blank page.
            var url = IsSignIn ? onlineStorage.LoginUri : onlineStorage.LogoutUri;
            if (null == url)
            {
                throw new ArgumentNullException("The url can't be null");
            }
            WebAddress = url.AbsoluteUri;
            
            webBrowser.Navigate(url);

            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.OnlineStorageSignIn);
        }
        
        /// <summary>
        /// Handles a completed page whose address starts with the OneDrive redirect URI for the
        /// current port. If the OAuth result has no error, the code from the query is passed to
        /// SetToken and the window waits for ICloud_Notify to close it. An error result or an empty
        /// code sets Cancel and closes at once.
        /// </summary>
        private void HandleOneDriveLoadCompletedEvent(NavigationEventArgs e)
        {
            if (e.Uri?.OriginalString.StartsWith(OAuthConst.GetOneDriveRedirectUri(AppSettings.Instance.AvailablePort)) == true)
            {
                var result = OnlineStorageUtility.GetOAuthResult(e.Uri, 
                    onlineStorage.Type);
                if (result.ErrorCode == OnlineStorageUtility.ErrorCode.NoError)
                {
                    string token = OnlineStorageUtility.GetCodeFromQuery(e.Uri?.OriginalString);
                    if (string.IsNullOrEmpty(token))
                    {
                        ButtonType = CommonDialogButtonType.Cancel;
                        LogHelper.UILogger.DebugFormat("Online type is {0}, Token is empty, login failed", onlineStorage.Type.ToString());
                        CloseWindow();
                    }
                    else
                    {
                        iCloud.SetToken(string.Empty, token.Trim());
                    }
                }
                else
                {
                    ButtonType = CommonDialogButtonType.Cancel;
                    LogHelper.UILogger.DebugFormat("Online type is {0}, response error during authorization ", onlineStorage.Type.ToString());
                    CloseWindow();
                }
            }
        }

        /// <summary>
        /// Returning false from this HTML event handler cancels the event, which suppresses the
        /// page's context menu.
        /// </summary>
        bool webBrowserChat_ContextMenuOpening(IHTMLEventObj pEvtObj)
        {
            return false;
        }

        /// <summary>
        /// Counterpart of Window_Loaded: it detaches the browser handlers and stops the listener.
        /// The Notify subscription is removed in ICloud_Notify instead.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            webBrowser.Navigated -= WebBrowser_Navigated;
            webBrowser.LoadCompleted -= WebBrowser_LoadCompleted;
            DestroyServer();
            
            EllemexGuideHelper.SendEllemexGuideTracking(ViewController.Instance.CurrentView as IEllemexGuideTracking);
        }

        /// <summary>
        /// Applies the application-wide SignInWindowStyle when one is defined; without an
        /// application or the resource, the window keeps its default style.
        /// </summary>
        private void InitializeStyle()
        {
            if (Application.Current == null)
            {
                return;
            }
            if (!Application.Current.Resources.Contains("SignInWindowStyle"))
            {
                return;
            }
            Style = Application.Current.Resources["SignInWindowStyle"] as Style;
        }

        /// <summary>
        /// Looks up the "topborder" element inside the SignInWindowTemplate applied to this window
        /// and makes it a drag handle. A missing template or element is logged or ignored instead
        /// of failing the load.
        /// </summary>
        private void InitializeEvent()
        {
            try
            {
                var resource = Application.Current.Resources["SignInWindowTemplate"] as System.Windows.Controls.ControlTemplate;
                var border1 = resource.FindName("topborder", this) as System.Windows.Controls.Border;
                if (border1 == null)
                {
                    return;
                }

                border1.MouseLeftButtonDown += (object e, MouseButtonEventArgs i) =>
                {
                    try
                    {
                        // DragMove throws InvalidOperationException when the mouse button is no
                        // longer pressed, so that case is only logged.
                        DragMove();
                    }
                    catch (InvalidOperationException ex)
                    {
                        LogHelper.UILogger.Error("DragMove exception", ex);
                    }
                };
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("InitializeEvent", ex);
            }
        }

        protected void OnClose()
        {
            ButtonType = CommonDialogButtonType.Cancel;
            Close();
        }

        /// <summary>
        /// Stops any earlier listener first, so that calling this twice does not leave two servers
        /// competing for the same port.
        /// </summary>
        private void CreateServer()
        {
            DestroyServer();

            httpServer = new OnlineStorageHttpServer(AppSettings.Instance.AvailablePort, "/", onlineStorage.Type);

            httpServer.Callback += httpServer_Callback;

            serverThread = new Thread(httpServer.listen);
            serverThread.IsBackground = true;

            serverThread.Start();
        }

        /// <summary>
        /// Detaching Callback after StopListen ensures that a late request cannot reach this window
        /// once it is torn down.
        /// </summary>
        private void DestroyServer()
        {
            if (httpServer != null)
            {
                httpServer.StopListen();
                httpServer.Callback -= httpServer_Callback;
                httpServer = null;
            }
        }

        /// <summary>
        /// Called by the local server when a request arrives. In sign-in mode it extracts the code
        /// from the query: an empty code cancels and closes, and a valid one goes to SetToken, with
        /// closing left to ICloud_Notify. In sign-out mode any request closes the window.
        /// </summary>
        private void httpServer_Callback(object sender, HttpServerEventArgs args)
        {
            if (null == iCloud)
            {
                return;
            }
            if (IsSignIn)
            {
                var token = OnlineStorageUtility.GetCodeFromQuery(args.Query);
                LogHelper.UILogger.DebugFormat("Online type is {0}, Token received: {1}", args.StorageType.ToString(), !string.IsNullOrEmpty(token));
                if (string.IsNullOrEmpty(token))
                {
                    ButtonType = CommonDialogButtonType.Cancel;
                    CloseWindow();
                    return;
                }
                iCloud.SetToken(string.Empty, token.Trim());
            }
            else
            {
                CloseWindow();
            }
        }

        /// <summary>
        /// Callers such as the server callback and the cloud notification may not run on the UI
        /// thread. Queuing Close through the application dispatcher at Background priority lets the
        /// window close on the thread that owns it.
        /// </summary>
        private void CloseWindow()
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                Close();
            }));
        }

        /// <summary>
        /// Only Authentication results end the dialog. The handler removes itself first so that a
        /// second notification cannot close the window again, then maps success to Ok and failure
        /// to Cancel.
        /// </summary>
        private void ICloud_Notify(object sender, CloudNotifyEventArgs e)
        {
            if (e.OptType == CloudOperationType.Authentication)
            {
                if (null != iCloud)
                {
                    iCloud.Notify -= ICloud_Notify;
                }
                ButtonType = e.EvtArgs.IsSucceeded ? CommonDialogButtonType.Ok : CommonDialogButtonType.Cancel;
                CloseWindow();
            }
        }

        /// <summary>
        /// Keeps the back/forward flags and the address bar in step with the browser after every
        /// navigation; exceptions (for example a null Uri) are logged and ignored.
        /// </summary>
        private void WebBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            try
            {
                IsCanBack = webBrowser.CanGoBack;
                IsCanForward = webBrowser.CanGoForward;

                if (!string.IsNullOrEmpty(e.Uri.AbsoluteUri))
                {
                    WebAddress = e.Uri.AbsoluteUri;
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.DebugFormat("WebBrowser_Navigated exeception", ex);
            }
        }

        #region IEllemexGuideTracking property
        /// <summary>
        /// Fixed context values that Window_Loaded passes to EllemexGuideHelper.Instance.Select.
        /// </summary>
        public int ContextOperationLevelOne { get { return 2; } }
        public int ContextOperationLevelTwo { get { return 0; } }
        public int ContextOperationLevelThree { get { return 0; } }
        public int ContextOperationLevelFour { get { return 0; } }

        public int ContextScreen { get { return 10; } }
        public int ContextError { get { return 0; } }
        public string ExtraMessage { get { return string.Empty; } }
        public string ErrorMessage { get { return string.Empty; } }
        #endregion
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copying the handler to a local first keeps a subscriber that detaches between the null
        /// check and the call from causing a null dereference.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler pcEvent = PropertyChanged;
            if (pcEvent != null)
                pcEvent(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
