/*
 * A WPF sign-in dialog that collects a WebDAV host, account, password and remote root folder,
 * checks them and connects, serving as its own binding source. A constructor receives or builds a
 * WebDavOnlineStorage, and InitUI picks the branding, default host and editability from its target
 * type. OnSignIn validates the host and rejects servers that are already known. It then builds
 * WebDavClientParams and makes up to three attempts to connect and read cloud info. On success it
 * registers the cloud, attaches it to the storage, sets ButtonType to Okay and closes, so callers
 * read ButtonType and WebDavClientParams after the window closes.
 */
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Interface;
using BackItUp.Infrastructure.Models;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using BackItUp.Infrastructure.EllemexAPIWrapper.OEM;
using BackItUp.Modules.Backup.Model;
using BackItUp.NLogger;
using BackItUp.OEM;
using BackItUp.OnlineService;
using BackItUp.OnlineService.Drive;
using BackItUp.OnlineService.WebDav;
using BackItUp.Theme.CustomControl;
using BIUCore.AppCommon;
using BIUCore.Cloud.WebDav;
using BIUCore.Error;
using BIUCore.Extensions;
using BIUCore.Models;
using BIUCore.Services.Backup;
using BIUCore.Utilities;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Utilities.Common;
using Utilities.Extensions;
using Utilities.ExtendedClass;
using Utilities.Validation;
using WebDav;

namespace BackItUp.Modules.Backup.Controls
{
    public partial class WebDavSignInWindow : Window, IEllemexGuideTracking,INotifyPropertyChanged, IValidationExceptionHandler
    {
        /// <summary>
        /// Choice of URL scheme; each member's Description holds the scheme prefix. Encryption is
        /// the zero value, so a selection that is never set means https in OnSignIn.
        /// </summary>
        public enum EncryptionType
        {
            [Description("https://")]
            Encryption,
            [Description("http://")]
            NoEncryption,
        }

        /// <summary>
        /// Total connection attempts per sign-in; failed attempts and attempts that throw both
        /// count.
        /// </summary>
        private const int SIGNIN_MAX_RETRYCOUNT = 3;
        /// <summary>
        /// Client created by the latest sign-in. A new sign-in disposes the previous client before
        /// building another.
        /// </summary>
        private IWebDavCloud webDavCloud;
        private WebDavClientParams webDavClientParams;
        private WebDavOnlineStorage onlineStorage;
        /// <summary>
        /// Exists only while OnSignIn's attempts run; OnClose cancels it to stop a connection in
        /// progress.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private bool isValid = true;
        private bool inConnection = false;
        private OnlineProvider onlineProvider = null;
        private string cloudDescription = string.Empty;
        private string hostName = string.Empty;
        private bool isHostEditable = false;
        private OnlineProviderEntry currentEntry = null;
        /// <summary>
        /// Defaults to 443, the standard https port.
        /// </summary>
        private int? portNumber = 443;
        private string userName = string.Empty;
        private string password = string.Empty;
        /// <summary>
        /// Starts at the server root. AutoFillRootDirectory may replace it whenever the user name
        /// changes.
        /// </summary>
        private string remoteRootDirectory = "/";
        private ImageSource brand = ResourceProvider.LoadImageSource("IMG_CLOUD_WEBDAV_CUSTOM");
        private string errorInfo = string.Empty;
        private string informations = ResourceProvider.LoadString("IDS_CUSTOM_WEBDAV_STATEMENT");
        private EncryptionType encryptionTypes;
        private EncryptionType selectedEncryptionType;
        private bool isCustomWebDav = false;
        private bool isRegisterAccountEnabled = true;
        private bool isInputEnabled = false;
        /// <summary>
        /// Holds an element name; InitUI changes it to tbHostName for targets whose host the user
        /// types in.
        /// </summary>
        private string defaultFocusedElement = "tbUserName";


        public WebDavClientParams WebDavClientParams
        {
            get { return webDavClientParams; }
        }

        /// <summary>
        /// Set to Cancel when the window closes through OnClose and to Okay after a successful
        /// sign-in; otherwise it keeps its default.
        /// </summary>
        public CommonDialogButtonType ButtonType { get; private set; }

        /// <summary>
        /// True while a sign-in runs. OnClose reads it to choose between cancelling the attempt and
        /// closing the window.
        /// </summary>
        public bool InConnecting
        {
            get { return inConnection; }
            private set
            {
                inConnection = value;
                OnPropertyChanged("InConnecting");
            }
        }

        /// <summary>
        /// Provider host entries offered for selection; the OnlineProvider setter fills it.
        /// </summary>
        public DeviceManage.Helper.ObservableRangeCollection<OnlineProviderEntry> Entries { get; set; } = new DeviceManage.Helper.ObservableRangeCollection<OnlineProviderEntry>();

        /// <summary>
        /// Bound validation result. OnSignIn and OnEnterPressed refuse to proceed while it is
        /// false.
        /// </summary>
        public bool IsValid
        {
            set
            {
                isValid = value;
                OnPropertyChanged("IsValid");
            }
            get { return isValid; }
        }

        public string CloudDescription
        {
            get { return cloudDescription; }
            set
            {
                cloudDescription = value;
                OnPropertyChanged("CloudDescription");
            }
        }

        public string HostName
        {
            set
            {
                var _value = value;
                hostName = _value;
                OnPropertyChanged("HostName");
            }
            get { return hostName; }
        }

        /// <summary>
        /// Setting this replaces null with a fallback provider of type EllemexCloud. It then
        /// appends that provider's entries to Entries without clearing the list first, and selects
        /// the first entry, which also overwrites HostName through CurrentEntry.
        /// </summary>
        public OnlineProvider OnlineProvider
        {
            get { return onlineProvider; }
            private set
            {
                onlineProvider = value;
                if (onlineProvider == null)
                {
                    onlineProvider = new OnlineProvider
                    {
                        Type = "EllemexCloud"
                    };
                }
                OnPropertyChanged("OnlineProvider");
                Entries.AddRange(onlineProvider.Entries);
                CurrentEntry = Entries.FirstOrDefault();
            }
        }

        public bool IsHostEditable
        {
            get { return isHostEditable; }
            set
            {
                isHostEditable = value;
                OnPropertyChanged("IsHostEditable");
            }
        }

        /// <summary>
        /// Selecting an entry copies its Host into HostName, or clears HostName when the entry is
        /// null.
        /// </summary>
        public OnlineProviderEntry CurrentEntry
        {
            get { return currentEntry; }
            set
            {
                currentEntry = value;
                HostName = currentEntry.IsNull() ? String.Empty : currentEntry.Host;
                OnPropertyChanged("CurrentEntry");
            }
        }

        public int? PortNumber
        {
            set
            {
                portNumber = value;
                OnPropertyChanged("PortNumber");
            }
            get { return portNumber; }
        }

        /// <summary>
        /// Each change also recomputes RemoteRootDirectory for target types that use a per-user
        /// path, so onlineStorage must already be set before this setter runs.
        /// </summary>
        public string UserName
        {
            set
            {
                userName = value;
                OnPropertyChanged("UserName");
                AutoFillRootDirectory();
            }
            get
            {
                return userName;
            }
        }

        public string Password
        {
            set
            {
                password = value;
                OnPropertyChanged("Password");
            }
            get { return password; }
        }

        public string RemoteRootDirectory
        {
            set
            {
                remoteRootDirectory = value;
                OnPropertyChanged("RemoteRootDirectory");
            }
            get { return remoteRootDirectory; }
        }

        public ImageSource Brand
        {
            set
            {
                brand = value;
                OnPropertyChanged("Brand");
            }
            get { return brand; }
        }

        public EncryptionType EncryptionTypes
        {
            set
            {
                encryptionTypes = value;
                OnPropertyChanged("EncryptionTypes");
            }
            get { return encryptionTypes; }
        }

        public EncryptionType SelectedEncryptionType
        {
            set
            {
                selectedEncryptionType = value;
                OnPropertyChanged("SelectedEncryptionType");
            }
            get { return selectedEncryptionType; }
        }

        public string ErrorInfo
        {
            set
            {
                errorInfo = value;
                OnPropertyChanged("ErrorInfo");
            }
            get { return errorInfo; }
        }

        public string Informations
        {
            set
            {
                informations = value;
                OnPropertyChanged("Informations");
            }
            get { return informations; }
        }

        public bool IsCustomWebDav
        {
            set
            {
                isCustomWebDav = value;
                OnPropertyChanged("IsCustomWebDav");
            }
            get { return isCustomWebDav; }
        }

        public bool IsRegisterAccountEnabled
        {
            set
            {
                isRegisterAccountEnabled = value;
                OnPropertyChanged("IsRegisterAccountEnabled");
            }
            get { return isRegisterAccountEnabled; }
        }

        public bool IsInputEnabled
        {
            set
            {
                isInputEnabled = value;
                OnPropertyChanged("IsInputEnabled");
            }
            get { return isInputEnabled; }
        }

        public string DefaultFocusedElement
        {
            set
            {
                defaultFocusedElement = value;
                OnPropertyChanged("DefaultFocusedElement");
            }
            get
            {
                return defaultFocusedElement;
            }
        }

        public bool IsCanBack { get; set; }
        public bool IsCanForward { get; set; }
        /// <summary>
        /// Commands are assigned in the parameterless constructor, which both other constructors
        /// chain to.
        /// </summary>
        public ICommand CloseWindowCommand { get; set; }
        public ICommand GoBackCommand { get; set; }
        public ICommand GoForwardCommand { get; set; }
        public ICommand SignInCommand { get; set; }
        public ICommand OpenHelpAndFAQCommand { get; set; }
        public ICommand OpenRegistrationPageCommand { get; set; }
        public ICommand EnterCommand { get; set; }

        /// <summary>
        /// Makes the window its own data context, gives it the main window as owner when one
        /// exists, wires the commands to their handlers and applies the shared sign-in style.
        /// onlineStorage stays null here, so InitUI is left to the other constructors.
        /// </summary>
        public WebDavSignInWindow()
        {
            InitializeComponent();
            this.DataContext = this;

            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                this.Owner = Application.Current.MainWindow;
            }

            CloseWindowCommand = new DelegateCommand(OnClose);
            GoBackCommand = new DelegateCommand(OnGoBack);
            GoForwardCommand = new DelegateCommand(OnGoForward);
            SignInCommand = new DelegateCommand(OnSignIn);
            OpenHelpAndFAQCommand = new DelegateCommand(OnOpenHelpAndFAQ);
            OpenRegistrationPageCommand = new DelegateCommand(OnOpenRegistrationPage);
            EnterCommand = new DelegateCommand(OnEnterPressed);

            InitializeStyle();
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.OnlineStorageSignIn);
        }

        /// <summary>
        /// Only a WebDavOnlineStorage is kept; any other kind becomes null, and InitUI then returns
        /// without setting up the UI.
        /// </summary>
        public WebDavSignInWindow(OnlineStorage onlineStorage)
            :this()
        {
            this.onlineStorage = onlineStorage as WebDavOnlineStorage;
            InitUI();
        }

        /// <summary>
        /// Builds a new storage from the target type and an existing cloud, so InitUI can fill in
        /// that cloud's user and host.
        /// </summary>
        public WebDavSignInWindow(OnlineTarget onlineTarget, IWebDavCloud webDavCloud)
            : this()
        {
            onlineStorage = new WebDavOnlineStorage(onlineTarget, webDavCloud);

            InitUI();
        }

        /// <summary>
        /// Derives the remote folder from the user name for targets with a known layout; for
        /// example, user "alice" on WebDavNextCloud gives "/remote.php/dav/files/alice/".
        /// WebDavMagentaCLOUD uses a fixed path whatever the user is. Types not listed, and custom
        /// targets with the default custom type, keep whatever RemoteRootDirectory already holds.
        /// </summary>
        private void AutoFillRootDirectory()
        {
            switch (onlineStorage.Type)
            {
                case OnlineTarget.WebDavNextCloud:
                    RemoteRootDirectory = "/remote.php/dav/files/" + userName + "/";
                    break;
                case OnlineTarget.WebDavHiDrive:
                case OnlineTarget.WebDav1and1:
                    RemoteRootDirectory = "/users/" + userName + "/";
                    break;
                case OnlineTarget.WebDavMagentaCLOUD:
                    RemoteRootDirectory = "/remote.php/webdav/";
                    break;
                case OnlineTarget.WebDavCustom:
                    if (onlineStorage.WebDavCustomType != default(WebDavCustomType))
                    {
                        RemoteRootDirectory = "/remote.php/dav/files/" + userName + "/";
                    }
                    break;
            }
        }

        /// <summary>
        /// Order matters here. OnlineProvider is set first, which fills HostName from the first
        /// entry. The per-target initializer then overrides HostName and branding. Last, an
        /// attached cloud's stored user name and host override both. Any target type not listed
        /// falls into the default branch and is treated as a custom server, with the host and
        /// inputs editable and registration turned off.
        /// </summary>
        private void InitUI()
        {
            if (onlineStorage.IsNull())
            {
                return;
            }
            // Reset to enabled here; the custom branch and Init1And1UI turn it off again.
            IsRegisterAccountEnabled = true;
            OnlineProvider = ConfigurationManager.Instance.GetWebDavProvider(onlineStorage.Type);

            switch (onlineStorage.Type)
            {
                default:
                    InitCustomCloudUI();
                    IsCustomWebDav = true;
                    IsRegisterAccountEnabled = false;
                    IsInputEnabled = true;
                    DefaultFocusedElement = "tbHostName";
                    IsHostEditable = true;
                    break;
                case OnlineTarget.WebDavpCloud:
                    InitPCloudUI();
                    break;
                case OnlineTarget.WebDavNextCloud:
                    InitNextCloudUI();
                    break;
                case OnlineTarget.WebDavMagentaCLOUD:
                    InitMagentaCLOUDUI();
                    break;
                case OnlineTarget.WebDavHiDrive:
                    InitHiDriveUI();
                    break;
                case OnlineTarget.WebDav1and1:
                    Init1And1UI();
                    break;
            }

            // Setting UserName here also runs AutoFillRootDirectory with the stored name.
            if(!onlineStorage.WebdavCloud.IsNull())
            {
                UserName = onlineStorage?.WebdavCloud?.UserName;
                HostName = onlineStorage?.WebdavCloud?.HostName;
            }
        }

        private void InitPCloudUI()
        {
            HostName = "webdav.pcloud.com";
            Brand = ResourceProvider.LoadImageSource("IMG_CLOUD_WEBDAV_PCLOUD");
            CloudDescription = ResourceProvider.LoadString("IMG_CLOUD_WEBDAV_PCLOUD_NOT_SUPPORT_FREE_USER");
        }

        private void InitNextCloudUI()
        {
            HostName = "efss.qloud.my";
            Brand = ResourceProvider.LoadImageSource("IMG_CLOUD_WEBDAV_QLOUD");
        }

        private void InitMagentaCLOUDUI()
        {
            HostName = "magentacloud.de";
            Brand = Utilities.Common.ResourceProvider.LoadImageSource("IMG_CLOUD_WEBDAV_MAGENTACLOUD");
        }

        private void InitHiDriveUI()
        {
            HostName = "webdav.hidrive.strato.com";
            Brand = Utilities.Common.ResourceProvider.LoadImageSource("IMG_CLOUD_WEBDAV_HIDRIVE");
        }

        private void Init1And1UI()
        {
            HostName = "webdav.onlinestorage.1and1.com";
            Brand = Utilities.Common.ResourceProvider.LoadImageSource("IMG_CLOUD_WEBDAV_1AND1");
            IsRegisterAccountEnabled = false;
        }

        /// <summary>
        /// Only picks the logo. For custom servers, the host and editability are set in InitUI's
        /// default branch.
        /// </summary>
        private void InitCustomCloudUI()
        {
            switch (onlineStorage.WebDavCustomType)
            {
                case WebDavCustomType.OwnCloud:
                    Brand = ResourceProvider.LoadImageSource("IMG_CLOUD_WEBDAV_OWNCLOUD");
                    break;
                case WebDavCustomType.NextCloud:
                    Brand = ResourceProvider.LoadImageSource("IMG_CLOUD_WEBDAV_NEXTCLOUD");
                    break;
                default:
                    Brand = ResourceProvider.LoadImageSource("IMG_CLOUD_WEBDAV_CUSTOM");
                    break;
            }
        }

        /// <summary>
        /// Attaches the drag handler once the window has loaded and its styled template has been
        /// applied, then reports this dialog's guide context.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeEvent();

            EllemexGuideHelper.Instance.Select(ContextOperationLevelOne, ContextOperationLevelTwo, ContextOperationLevelThree,
                ContextOperationLevelFour, ContextScreen, ContextError, ExtraMessage, ErrorMessage);
        }

        /// <summary>
        /// On unload, guide tracking is sent for the current main view, not for this dialog.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            EllemexGuideHelper.SendEllemexGuideTracking(ViewController.Instance.CurrentView as IEllemexGuideTracking);
        }

        /// <summary>
        /// The password box's text can't be bound, so it is copied into Password as it changes.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            Password = pbPassword.Password;
        }

        /// <summary>
        /// Keeps the default style when there is no application or the shared style resource is
        /// missing.
        /// </summary>
        private void InitializeStyle()
        {
            if (Application.Current == null || !Application.Current.Resources.Contains("SignInWindowStyle"))
            {
                return;
            }
            this.Style = Application.Current.Resources["SignInWindowStyle"] as Style;
        }

        /// <summary>
        /// Looks up the part named topborder in the shared sign-in template and makes it a handle
        /// for dragging the window. A missing part only skips this step, and any exception is
        /// logged instead of being passed on.
        /// </summary>
        private void InitializeEvent()
        {
            try
            {
                Border topBorder = ((System.Windows.Controls.ControlTemplate)(Application.Current.Resources["SignInWindowTemplate"])).FindName("topborder", this) as Border;
                if(topBorder == null)
                {
                    return;
                }
                topBorder.MouseLeftButtonDown += (e, i) =>
                {
                    try
                    {
                        // DragMove throws InvalidOperationException when the left mouse button is
                        // no longer pressed, so that case is logged and ignored.
                        DragMove();
                    }
                    catch (System.InvalidOperationException drageEx)
                    {
                        BackItUp.NLogger.LogHelper.UILogger.Error("DragMove exception", drageEx);
                    }
                };
            }
            catch (Exception ex)
            {
                BackItUp.NLogger.LogHelper.UILogger.Error("InitializeEvent", ex);
            }
        }

        /// <summary>
        /// While a connection is in progress, closing only cancels the running attempt and keeps
        /// the window open; OnSignIn then finishes and resets InConnecting.
        /// </summary>
        protected void OnClose()
        {
            if (InConnecting)
            {
                cancellationTokenSource?.Cancel();
                return;
            }
            ButtonType = CommonDialogButtonType.Cancel;
            this.Close();
        }

        private void OnGoForward()
        {
        }

        private void OnGoBack()
        {
        }

        /// <summary>
        /// Every exit after InConnecting is set to true either goes through OnSignedFailed or
        /// reaches the final reset, so the busy state is always cleared once the method ends.
        /// </summary>
        private async void OnSignIn()
        {
            if (!IsValid)
            {
                ErrorInfo = "Please check the info!";
                return;
            }
            if (!Utility.IsConnectedToInternet())
            {
                OnSignedFailed(WebDavError.EmptyInternetConnection);
                return;
            }

            InConnecting = true;
            ErrorInfo = string.Empty;
            System.Uri baseUri;
            if (!System.Uri.TryCreate(string.Format("{0}://{1}",
                selectedEncryptionType == EncryptionType.Encryption ? "https" : "http", HostName), UriKind.Absolute, out baseUri))
            {
                OnSignedFailed("IDS_INVALID_HOSTNAME");
                return;
            }

            // Three duplicate checks follow. The typed host is checked against clouds already
            // added. The parsed host, in lower case, is checked against the refused list. For
            // custom targets, the parsed host is also compared, ignoring case, with every
            // configured provider entry, so a built-in service can't be added as a custom server.
            if (WebDavCloudManager.Instance.GetWebDavCloudList(HostName).Any())
            {
                OnSignedFailed("IDS_WEBDAV_SERVER_EXIST");
                return;
            }

            if (WebDavCloudManager.Instance.RefusedWebDavHostList.Contains(baseUri.Host.ToLower()))
            {
                OnSignedFailed("IDS_WEBDAV_SERVER_EXIST");
                return;
            }

            if (onlineStorage.Type == OnlineTarget.WebDavCustom)
            {
                foreach (var provider in ConfigurationManager.Instance.GetAllWebDavProviders())
                {
                    foreach (var entry in provider.Entries)
                    {
                        if (string.Compare(entry.Host, baseUri.Host, true) == 0)
                        {
                            OnSignedFailed("IDS_WEBDAV_SERVER_EXIST");
                            return;
                        }
                    }
                }
            }

            // The client from a previous attempt is disposed before a new one is built from the
            // current input.
            if (!webDavCloud.IsNull())
            {
                webDavCloud.Dispose();
                webDavCloud = null;
            }

            // Normalizes the root to one leading and one trailing slash: " /backup/ " and "backup"
            // both become "/backup/", and an empty entry or "/" becomes "/".
            string webDavRootAddress = RemoteRootDirectory.Trim().Trim('/');
            if (webDavRootAddress.IsNullOrEmpty())
                webDavRootAddress = "/";
            else
                webDavRootAddress = ('/' + webDavRootAddress + '/');

            // User name and password are trimmed, so leading or trailing spaces typed in either
            // field are never sent.
            webDavClientParams = new WebDavClientParams
            {
                BaseAddress = baseUri,
                Credentials = new NetworkCredential(UserName.Trim(), Password.Trim()),
                RootDirectory = webDavRootAddress,
                Timeout = WebDavConstant.DEFAULT_TIMEOUT
            };

            webDavCloud = new WebDavCloud(webDavClientParams, onlineStorage.Type, onlineStorage.WebDavCustomType);
            int retryCount = 0;
            bool bRel = false;
            // One token source serves all attempts, so a cancel from OnClose also applies to every
            // remaining attempt.
            cancellationTokenSource = new CancellationTokenSource();
            // Stops at the first attempt where both the connect call and the cloud-info refresh
            // return true, or after SIGNIN_MAX_RETRYCOUNT attempts. The finally block counts an
            // attempt that throws as a failed attempt.
            while (!bRel && retryCount < SIGNIN_MAX_RETRYCOUNT)
            {
                try
                {
                    var connectRel = await webDavCloud.WebDavClient.ConnectAsync(cancellationTokenSource);                    
                    var result = await webDavCloud.RefreshCloudInfoAsync(cancellationTokenSource);
                    bRel = connectRel && result;
                    LogHelper.UILogger.Error(string.Format("End WebDavClient log in, result is {0}, retry count is {1}", bRel, retryCount + 1));
                }
                catch (Exception ex)
                {
                    LogHelper.UILogger.Error("WebDavClient log in", ex);
                }
                finally
                {
                    retryCount++;
                }
            }
            // Set to null so the null-conditional cancel in OnClose does nothing once the attempts
            // are over.
            cancellationTokenSource.Dispose();
            cancellationTokenSource = null;

            // On success, the account info is cached and the cloud is registered with the manager
            // and handed to the storage before the window closes. Every failure, including
            // cancellation, is reported as an authorization failure.
            if (bRel)
            {
                webDavCloud?.SaveCachedAccountAndServiceInfo();
                WebDavCloudManager.Instance.AddCloud(webDavCloud);
                ButtonType = CommonDialogButtonType.Okay;
                onlineStorage.SetWebDavCloud(webDavCloud);
                Close();
            }
            else
            {
                OnSignedFailed(WebDavError.Unauthorized);
            }
            InConnecting = false;
        }

        /// <summary>
        /// Only a missing internet connection gets its own localized message; every other error
        /// shows the generic sign-in failure text.
        /// </summary>
        private void OnSignedFailed(WebDavError webDavError)
        {
            if (webDavError == WebDavError.EmptyInternetConnection)
            {
                ErrorInfo = JobErrorToLocalizedString.GetLocalizedError(WebDavErrorConverter.ConvertToErrorCode(webDavError));
            }
            else
            {
                ErrorInfo = ResourceProvider.LoadString("IDS_REASON_OPERATION_SIGNIN_FAILED");
            }
            InConnecting = false;
        }

        /// <summary>
        /// Takes a resource key and shows its localized text.
        /// </summary>
        private void OnSignedFailed(string strIDS)
        {
            ErrorInfo = ResourceProvider.LoadString(strIDS);
            InConnecting = false;
        }

        /// <summary>
        /// Opens a help page chosen by target type; types not listed, including custom targets, use
        /// the first address.
        /// </summary>
        private void OnOpenHelpAndFAQ()
        {
            var url = "https://help.example/redir.php?id=14397";
            switch (onlineStorage.Type)
            {
                case OnlineTarget.WebDavpCloud:
                    url = "https://help.example/redir.php?id=14395";
                    break;
                case OnlineTarget.WebDavNextCloud:
                    url = "https://help.example/redir.php?id=14396";
                    break;
                case OnlineTarget.WebDavMagentaCLOUD:
                    url = "https://help.example/redir.php?id=14424";
                    break;
                case OnlineTarget.WebDavHiDrive:
                    url = "https://help.example/redir.php?id=14425";
                    break;
                case OnlineTarget.WebDav1and1:
                    url = "https://help.example/redir.php?id=14397";
                    break;
            }
            Utility.OnStartProcess(url);
        }

        /// <summary>
        /// Opens the sign-up page for the target type; types not listed fall back to the first
        /// address.
        /// </summary>
        private void OnOpenRegistrationPage()
        {
            var url = "https://my.pcloud.com/#page=register";
            switch (onlineStorage.Type)
            {
                case OnlineTarget.WebDavpCloud:
                    url = "https://my.pcloud.com/#page=register";
                    break;
                case OnlineTarget.WebDavNextCloud:
                    url = "https://efss.qloud.my/index.php/apps/registration/";
                    break;
                case OnlineTarget.WebDavMagentaCLOUD:
                    url = "https://meinkonto.telekom-dienste.de/telekom/account/registration/assistant/userstatus.xhtml";
                    break;
                case OnlineTarget.WebDavHiDrive:
                    url = "https://www.hidive.com/signup";
                    break;
                case OnlineTarget.WebDav1and1:
                    url = "";
                    break;
            }
            Utility.OnStartProcess(url);
        }

        /// <summary>
        /// Returns silently when the input is invalid, whereas the sign-in command itself shows an
        /// error message in that case.
        /// </summary>
        private void OnEnterPressed()
        {
            if (!IsValid)
            {
                return;
            }
            SignInCommand.Execute(null);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the delegate to a local first, so a handler removed on another thread between the
        /// check and the call can't cause a null invocation.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region IEllemexGuideTracking Members

        /// <summary>
        /// Guide tracking context: the storage-use operation on the sign-in dialog screen. Every
        /// other level and the error code return zero, and both messages are empty.
        /// </summary>
        public int ContextOperationLevelOne
        {
            get { return (int)EllemexGuideContextOperationLevelOne.USE_STORAGE; }
        }

        public int ContextOperationLevelTwo
        {
            get { return 0; }
        }

        public int ContextOperationLevelThree
        {
            get { return 0; }
        }

        public int ContextOperationLevelFour
        {
            get { return 0; }
        }

        public int ContextScreen
        {
            get { return (int)EllemexGuideContextScreen.DIALOG_SIGNIN; }
        }

        public int ContextError
        {
            get { return 0; }
        }

        public string ExtraMessage
        {
            get { return string.Empty; }
        }

        public string ErrorMessage
        {
            get { return string.Empty; }
        }
        #endregion
    }
}
