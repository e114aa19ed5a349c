/*
 * Runs the upgrade page. When the view loads, it records the cloud account's plan id and capacity.
 * It then builds an upgrade address, with campaign-tracking query parameters chosen from the
 * navigation's UpgradeSettingInfo, and asks the view to open it by raising UINotification from a
 * background worker. While the page is shown, a 10-second DispatcherTimer keeps requesting
 * subscription refreshes for signed-in users, and each cloud Notify compares the account with the
 * recorded snapshot, going back when it differs. OnNavigatedTo must run before Loaded, because it
 * supplies the setting info, the sign-in return flag and the navigation journal that Loaded and
 * GoBack depend on.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Events;
using BackItUp.Infrastructure.Navigation;
using Infrastructure.SystemService;
using Utilities.Common;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Interface;
using BackItUp.Modules.Home.Event;
using BIUCore;
using BIUCore.Models;
using System.Diagnostics;
using System.ComponentModel;
using System.Reflection;
using Infrastructure.FileOperation;
using BackItUp.Infrastructure.Common;
using BackItUp.Infrastructure.IPCMessage;
using LogHelper = BackItUp.NLogger.LogHelper;
using BackItUp.Infrastructure.FileOperation;
using BIUCore.Cloud;
using BackItUp.Infrastructure.Models;
using Utilities;
using System.Windows.Threading;
using BackItUp.OnlineService;
namespace BackItUp.Modules.Home.Cloud
{
    /// <summary>
    /// One shared instance is exported, so fields such as the timer live across visits; Loaded and
    /// OnNavigatedTo reset the per-visit state each time.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AccountUpgradeViewModel : ViewModelBase, IViewInfo, INavigationAware, IDisposable
    {
        /// <summary>
        /// Captured in OnNavigatedTo; GoBack falls back to the home view when this is null or has
        /// no earlier entry.
        /// </summary>
        private IRegionNavigationJournal navigationJournal;
        private Uri source;

        /// <summary>
        /// Set in Loaded from GetOriginalUrl's result and handed to the view in the StartToNavigate
        /// notification raised by the worker.
        /// </summary>
        public Uri Source
        {
            get => source;
            set
            {
                source = value;
                base.RaisePropertyChanged("Source");
            }
        }

        [Import]
        private IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// ViewDescripton picks one of these two titles depending on connectivity.
        /// </summary>
        private string upgradeTitle = ResourceProvider.LoadString("IDS_UPGRADETOPRO");
        private string proFeatureTitle = ResourceProvider.LoadString("IDS_UPGRADE_PROFEATURE");

        /// <summary>
        /// Starts true and is re-read in Loaded and OnRetry; when false, StartNavigate raises
        /// NetworkDisconnected instead of starting a navigation.
        /// </summary>
        private bool isConnectedToInternet = true;
        public bool IsConnectedToInternet
        {
            get => isConnectedToInternet;
            set
            {
                isConnectedToInternet = value;
                base.RaisePropertyChanged("IsConnectedToInternet");
            }
        }
        private string noInternetDescription = ResourceProvider.LoadString("IDS_UPGRADE_NONETWORK_DESCRIPTION");
        public string NoInternetDescription
        {
            get => noInternetDescription;
            set
            {
                noInternetDescription = value;
                base.RaisePropertyChanged("NoInternetDescription");
            }
        }


        /// <summary>
        /// Filled by the constructor from the executing assembly's file version and appended as the
        /// v parameter of the upgrade address.
        /// </summary>
        private string appVersion = string.Empty;
        public string AppVersion
        {
            get => appVersion;
            set
            {
                appVersion = value;
                base.RaisePropertyChanged("NoInternetDescription");
            }
        }

        /// <summary>
        /// Taken from the navigation parameters in OnNavigatedTo; its creator, target, schedule,
        /// compression, encryption and condition select both the tracking parameters and the login
        /// button text.
        /// </summary>
        private BackItUp.Infrastructure.Models.UpgradeSettingInfo settingInfo;

        /// <summary>
        /// At most one worker is referenced here; NavigateToUri cancels and drops any earlier one
        /// before creating the next.
        /// </summary>
        private BackgroundWorker backgroundWorker;

        /// <summary>
        /// Reset to true on each Loaded and turned off by RefreshAccountInfo while its requested
        /// refresh is pending.
        /// </summary>
        private bool isButtonEnabled = true;
        public bool IsButtonEnabled
        {
            get => isButtonEnabled;
            set
            {
                isButtonEnabled = value;
                base.RaisePropertyChanged("IsButtonEnabled");
            }
        }

        /// <summary>
        /// Chosen in UpdateAccount: the try-again string when signed in with pro features off or
        /// the quota reached, otherwise the login string.
        /// </summary>
        private string loginMessage = ResourceProvider.LoadString("IDS_ONLINE_TRYAGAIN");
        public string LoginMessage
        {
            get => loginMessage;
            set
            {
                loginMessage = value;
                base.RaisePropertyChanged("LoginMessage");
            }
        }

        /// <summary>
        /// Set by RefreshAccountInfo; while true, the next relevant cloud notification leaves the
        /// page without comparing, and Unloaded skips its own refresh request.
        /// </summary>
        private bool isNeedRefreshAccountInfo = false;

        /// <summary>
        /// Replaced in Loaded by the address GetOriginalUrl builds before anything reads it.
        /// </summary>
        private string defaultUrl = "https://my.upgrade-portal.example/r/iam-pc-upgrade";

        /// <summary>
        /// Created on the first Loaded only and reused afterwards; Loaded starts it and Unloaded
        /// stops it.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timerRefreshAccount;

        /// <summary>
        /// Snapshot written by UpdateAccount. IsAccountChanged reads the account the same way, with
        /// the same defaults of 0 and 1001, so a missing subscription on both reads counts as no
        /// change.
        /// </summary>
        private long accountTotalSpace = 0;
        private int accountPlanID = 1001;

        /// <summary>
        /// Read from the view-exit navigation parameter; when true, Loaded leaves immediately
        /// instead of showing the page.
        /// </summary>
        private bool? isFromSignInView;

        /// <summary>
        /// Commands are created here so they exist before the view binds to them.
        /// </summary>
        [ImportingConstructor]
        public AccountUpgradeViewModel()
        {
            InitCommands();
            FileVersionInfo vi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            AppVersion = vi.FileVersion;
        }



        /// <summary>
        /// Carries three requests to the view: navigate to an address, report a lost connection, or
        /// show the refresh state. Every raise checks for null first, since nothing may be
        /// subscribed.
        /// </summary>
        public event AccountUpgradeUINotificationEventHandler UINotification;

        public ICommand BackCommand { get; private set; }
        public DelegateCommand LoginCommand { get; private set; }
        public DelegateCommand RetryCommand { get; private set; }



        /// <summary>
        /// Order matters: the account snapshot and connectivity are read before the address is
        /// built and navigation starts, and the timer and Notify handler are attached last.
        /// </summary>
        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);

            // Published before the early return, so the view is announced even when it goes
            // straight back.
            EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(this);

            // When returning from the sign-in view, the page is not shown again; the journal steps
            // back past it.
            if (isFromSignInView == true)
            {
                GoBack();
                return;
            }
            isNeedRefreshAccountInfo = false;
            IsButtonEnabled = true;
            IsConnectedToInternet = Utility.IsConnectedToInternet();

            // Snapshot the plan and capacity for this visit so later notifications compare against
            // current values.
            UpdateAccount();
            defaultUrl = GetOriginalUrl(settingInfo);
            Source = new Uri(defaultUrl);
            StartNavigate();

            // Created only once because the shared instance survives reloads; each Tick asks for a
            // subscription refresh.
            if (_timerRefreshAccount == null)
            {
                _timerRefreshAccount = new DispatcherTimer();
                _timerRefreshAccount.Interval = new TimeSpan(0, 0, 10);
                _timerRefreshAccount.Tick += OnTimerRefreshAccount;
            }
            if (_timerRefreshAccount != null)
            {
                _timerRefreshAccount.Start();
            }

            // Attached here and detached in Unloaded; the two must stay paired or the handler
            // would run several times per notification.
            DataManager.MyCloudInstance.Notify += OnCloudNotify;
        }

        public override void Unloaded(object sender, RoutedEventArgs e)
        {
            base.Unloaded(sender, e);

            DataManager.MyCloudInstance.Notify -= OnCloudNotify;

            // CancelAsync only sets a request, which DoWork checks; the field is then cleared so
            // RunWorkerCompleted finds nothing to detach.
            if (backgroundWorker != null)
            {
                if (backgroundWorker.IsBusy)
                {
                    backgroundWorker.CancelAsync();
                }
                backgroundWorker = null;
            }

            if (_timerRefreshAccount != null)
            {
                _timerRefreshAccount.Stop();
            }

            // If RefreshAccountInfo already requested a refresh this is skipped; otherwise leaving
            // the page requests one more for a signed-in user.
            if (!isNeedRefreshAccountInfo && DataManager.MyCloudInstance.IsSignedIn)
            {
                DataManager.MyCloudInstance.RefreshSubscriptionASyncMode();
            }
        }

        private void InitCommands()
        {
            LoginCommand = new DelegateCommand(OnLogin);
            RetryCommand = new DelegateCommand(OnRetry);
            BackCommand = new DelegateCommand(OnBack);
        }

        /// <summary>
        /// Any exception, including from the storage-type check, is logged. In that case
        /// LoginMessage may already be updated while the space and plan snapshot keep their
        /// previous values.
        /// </summary>
        private void UpdateAccount()
        {
            try
            {
                bool isProFeatureDisabled = !DataManager.MyCloudInstance.IsProFeatureEnable;
                if (DataManager.MyCloudInstance.IsSignedIn)
                {
                    if (isProFeatureDisabled || this.settingInfo.Condition == UpgradeSettingInfo.Conditions.QuotaLimit)
                    {
                        LoginMessage = ResourceProvider.LoadString(@"IDS_ONLINE_TRYAGAIN");
                    }
                    else
                    {
                        LoginMessage = ResourceProvider.LoadString(@"IDS_ONLINE_LOGIN");
                    }
                }
                else
                {
                    LoginMessage = ResourceProvider.LoadString(@"IDS_ONLINE_LOGIN");
                }

                DataManager.ThrowIfNotEllemexCloudStorage();

                // The as-cast yields null for another subscription type. Example: with no
                // subscription, capacity records 0 and the plan id falls back to 1001; with a
                // subscription lacking a capacity value, capacity records 0.
                BackItUp.OnlineService.Subscription subscription = (object)DataManager.MyCloudInstance.Subscription as BackItUp.OnlineService.Subscription;

                accountTotalSpace = DataManager.MyCloudInstance.Subscription != null && subscription.Space.Capacity.HasValue ? subscription.Space.Capacity.Value : 0;

                accountPlanID = DataManager.MyCloudInstance.Subscription != null ? subscription.Plan.Id : 1001;
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("UpdateAccount exception", ex);
            }
        }

        /// <summary>
        /// The cloud instance may raise this off the UI thread. The call is therefore re-posted to
        /// the dispatcher with the same arguments, so property changes and navigation happen on the
        /// UI thread.
        /// </summary>
        private void OnCloudNotify(object sender, CloudNotifyEventArgs e)
        {
            if (System.Windows.Application.Current == null)
                return;

            // Check if called on correct thread else dispatch call
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object, CloudNotifyEventArgs>(OnCloudNotify), sender, e);
                return;
            }

            // Notifications that arrive while another view is current are ignored.
            if (!Equals(BackItUp.Infrastructure.ViewController.Instance.CurrentView))
            {
                return;
            }

            // After RefreshAccountInfo, any notification closes the page without comparing
            // accounts.
            if (isNeedRefreshAccountInfo)
            {
                GoBack();
                return;
            }

            // A capacity or plan id different from the snapshot goes back; the snapshot is then
            // retaken either way.
            if (IsAccountChanged())
            {
                GoBack();
            }

            UpdateAccount();
        }

        /// <summary>
        /// Reads capacity and plan with the same defaults as UpdateAccount and compares both.
        /// Example: snapshot plan 1001 and capacity 0, current plan 1001 and capacity 2000, returns
        /// true.
        /// </summary>
        private bool IsAccountChanged()
        {
            long totalSpace = 0;
            int planID = 1001;

            try
            {
                if (DataManager.MyCloudInstance.Subscription != null)
                {
                    DataManager.ThrowIfNotEllemexCloudStorage();

                    var sub = (object)DataManager.MyCloudInstance.Subscription as BackItUp.OnlineService.Subscription;
                    // A missing Space or Plan keeps the default for that value.
                    if (sub.Space != null)
                    {
                        totalSpace = sub.Space.Capacity.HasValue ? sub.Space.Capacity.Value : 0;
                    }

                    if (sub.Plan != null)
                    {
                        planID = sub.Plan.Id;
                    }
                }
            }
            catch (Exception ex)
            {
                // After a failure the defaults are compared, so a change is reported unless the
                // snapshot also holds the defaults.
                LogHelper.UILogger.Error("IsAccountChanged exception", ex);
            }

            if (this.accountTotalSpace != totalSpace || this.accountPlanID != planID)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fires every 10 seconds on the dispatcher thread while the page is loaded; only signed-in
        /// users trigger a refresh.
        /// </summary>
        private void OnTimerRefreshAccount(object sender, EventArgs e)
        {
            if (BIUCore.DataManager.MyCloudInstance == null)
            {
                return;
            }

            if (BIUCore.DataManager.MyCloudInstance.IsSignedIn)
            {
                BIUCore.DataManager.MyCloudInstance.RefreshSubscriptionASyncMode();
            }
        }

        /// <summary>
        /// Follows the same condition as UpdateAccount: when the button reads try again, it
        /// requests a subscription refresh; in every other case it opens the sign-in view.
        /// Exceptions are swallowed.
        /// </summary>
        public void OnLogin()
        {
            if (DataManager.MyCloudInstance == null)
            {
                return;
            }

            try
            {
                bool isProFeatureDisabled = !DataManager.MyCloudInstance.IsProFeatureEnable;
                if (DataManager.MyCloudInstance.IsSignedIn)
                {
                    if (isProFeatureDisabled || this.settingInfo.Condition == UpgradeSettingInfo.Conditions.QuotaLimit)
                    {
                        DataManager.MyCloudInstance.RefreshSubscriptionASyncMode();
                    }
                    else
                    {
                        BackItUp.Infrastructure.ViewController.Instance.GotoSignInView(null, OnlineTarget.Default);
                    }
                }
                else
                {
                    BackItUp.Infrastructure.ViewController.Instance.GotoSignInView(null, OnlineTarget.Default);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Re-checks the connection and, only if it is back, starts a new worker. Source is not
        /// rebuilt, so the address from Loaded is reused.
        /// </summary>
        public void OnRetry()
        {
            IsConnectedToInternet = Utility.IsConnectedToInternet();
            if (IsConnectedToInternet)
            {
                NavigateToUri();
            }
        }

        /// <summary>
        /// Re-posts itself to the dispatcher when called off the UI thread, because navigation must
        /// happen there.
        /// </summary>
        private void OnBack()
        {
            if (Application.Current == null)
                return;

            // Check if called on correct thread else dispatch call
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(OnBack));
                return;
            }

            GoBack();
        }

        /// <summary>
        /// Either starts the navigation worker or, when offline, tells the view the network is
        /// disconnected.
        /// </summary>
        private void StartNavigate()
        {
            if (IsConnectedToInternet)
            {
                NavigateToUri();
            }
            else if (UINotification != null)
            {
                UINotification(this, new AccountUpgradeUINotificationEventArgs()
                {
                    Status = AccountUpgradeUINotificationEventArgs.UIStatus.NetworkDisconnected
                });
            }
        }

        /// <summary>
        /// Any running worker is asked to cancel and the field is cleared before a new worker is
        /// wired up and started.
        /// </summary>
        private void NavigateToUri()
        {
            if (backgroundWorker != null)
            {
                if (backgroundWorker.IsBusy)
                {
                    backgroundWorker.CancelAsync();
                }
                backgroundWorker = null;
            }


            backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// For a signed-in user, shows the refresh state, disables the button, flags that the next
        /// cloud notification should leave the page, and requests the refresh. A signed-out user
        /// leaves immediately.
        /// </summary>
        private void RefreshAccountInfo()
        {
            if (DataManager.MyCloudInstance.IsSignedIn)
            {
                if (UINotification != null)
                {
                    UINotification(this, new AccountUpgradeUINotificationEventArgs()
                    {
                        Status = AccountUpgradeUINotificationEventArgs.UIStatus.RefreshAccountInfo
                    });
                }

                isNeedRefreshAccountInfo = true;
                this.IsButtonEnabled = false;
                DataManager.MyCloudInstance.RefreshSubscriptionASyncMode();
            }
            else
            {
                GoBack();
            }
        }

        /// <summary>
        /// Prefers stepping back through the journal; when it is missing or cannot go back, goes to
        /// the home view.
        /// </summary>
        private void GoBack()
        {
            if (navigationJournal != null)
            {
                if (navigationJournal.CanGoBack)
                {
                    navigationJournal.GoBack();
                    return;
                }
            }
            else
            {
                LogHelper.UILogger.Debug("navigationJournal is NULL");
            }
            Infrastructure.ViewController.Instance.GotoHomeView(null);
        }

        /// <summary>
        /// Detaches the handlers from whichever worker the field holds now; it does nothing once
        /// Unloaded has cleared the field.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (backgroundWorker == null) return;

            backgroundWorker.DoWork -= backgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted -= backgroundWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Runs on a thread-pool thread, so UINotification subscribers receive StartToNavigate off
        /// the UI thread. Cancellation is checked only after the notification, so a cancel
        /// requested earlier still lets it be raised.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            LogHelper.UILogger.Debug("backgroundWorker_DoWork");
            if (Source != null && UINotification != null)
            {
                UINotification(this, new AccountUpgradeUINotificationEventArgs()
                {
                    Status = AccountUpgradeUINotificationEventArgs.UIStatus.StartToNavigate,
                    NavigationUri = Source
                });
            }

            if (backgroundWorker.CancellationPending == true)
            {
                LogHelper.UILogger.Debug("backgroundWorker.CancellationPending");
                e.Cancel = true;
                return;
            }
        }



        /// <summary>
        /// Appends parameters to a fixed base in this order: the affiliation id from the registry;
        /// for signed-in users the email, user id and affiliate id; at most one campaign block;
        /// then version and variant. Only the email is escaped; the ids are appended as they are.
        /// </summary>
        private string GetOriginalUrl(UpgradeSettingInfo settingInfo)
        {
            DataManager.ThrowIfNotEllemexCloudStorage();

            // The storage-type check above throws before this cast; the user fields are read only
            // when signed in.
            EllemexUser User = (object)DataManager.MyCloudInstance.User as EllemexUser;

            string str = "https://my.upgrade-portal.example/r/iam-pc-upgrade?utm_source=NBIU%20PC";
            string affiliationID = Utility.GetAffiliationIDFromRigister();
            if (!string.IsNullOrEmpty(affiliationID))
            {
                str += "&aid=" + affiliationID;
            }

            bool isLogin = false;
            if (DataManager.MyCloudInstance.IsSignedIn)
            {
                isLogin = true;
                string emailAddress = User.Email;
                if (!string.IsNullOrEmpty(emailAddress))
                {
                    str += "&email=";
                    string email = emailAddress;
                    str += Uri.EscapeDataString(email);
                }

                string userid = User.Uid;
                if (!string.IsNullOrEmpty(userid))
                {
                    str += "&userid=";
                    str += userid;
                }

                if (!string.IsNullOrEmpty(User.Affiliate_Id))
                {
                    str += "&affiliateid=";
                    str += User.Affiliate_Id;
                }
            }

            // Only the first matching branch adds campaign parameters, and a null setting info
            // adds none. Example: a job from a signed-in user with pro features enabled, targeting
            // a network share, matches none of the job branches.
            bool isProFeatureDisabled = !DataManager.MyCloudInstance.IsProFeatureEnable;
            if (settingInfo != null)
            {
                if (settingInfo.Creator == UpgradeSettingInfo.JobCreator.Job || settingInfo.Creator == UpgradeSettingInfo.JobCreator.Default)
                {
                    // Target checks come before schedule and option checks, so a network-share job
                    // with a weekly schedule is tagged NAS, not Weekly.
                    if ((isProFeatureDisabled || !isLogin) && settingInfo.Target == JobTarget.NetworkShare)
                    {
                        str += "&utm_medium=IAM%20-%20Target%20Selection&utm_term=NAS&utm_campaign=NBIU%20PC%20IAM";
                    }
                    else if (!isLogin && settingInfo.Target == JobTarget.OnlineStorage)
                    {
                        str += "&utm_medium=IAM%20-%20Target%20Selection&utm_term=Online%20Login&utm_campaign=NBIU%20PC%20IAM";
                    }
                    else if (isLogin && settingInfo.Target == JobTarget.OnlineStorage)
                    {
                        str += "&utm_medium=IAM%20-%20Target%20Selection&utm_term=Online%20More%20Storage&utm_campaign=NBIU%20PC%20IAM";
                    }
                    else if ((isProFeatureDisabled || !isLogin) && settingInfo.ScheduleType == JobScheduleType.Monthly)
                    {
                        str += "&utm_medium=IAM%20-%20Backup%20Options&utm_term=Monthly&utm_campaign=NBIU%20PC%20IAM";
                    }
                    else if ((isProFeatureDisabled || !isLogin) && settingInfo.ScheduleType == JobScheduleType.Weekly)
                    {
                        str += "&utm_medium=IAM%20-%20Backup%20Options&utm_term=Weekly&utm_campaign=NBIU%20PC%20IAM";
                    }
                    else if ((isProFeatureDisabled || !isLogin) && settingInfo.ScheduleType == JobScheduleType.Daily)
                    {
                        str += "&utm_medium=IAM%20-%20Backup%20Options&utm_term=Daily&utm_campaign=NBIU%20PC%20IAM";
                    }
                    else if ((isProFeatureDisabled || !isLogin) && settingInfo.ScheduleType == JobScheduleType.Continuous)
                    {
                        str += "&utm_medium=IAM%20-%20Backup%20Options&utm_term=Continuously&utm_campaign=NBIU%20PC%20IAM";
                    }
                    else if ((isProFeatureDisabled || !isLogin) && settingInfo.CompressionType != CompressLevel.None)
                    {
                        str += "&utm_medium=IAM%20-%20Backup%20Options&utm_term=Compression&utm_campaign=NBIU%20PC%20IAM";
                    }
                    else if ((isProFeatureDisabled || !isLogin) && settingInfo.IsEncryption)
                    {
                        str += "&utm_medium=IAM%20-%20Backup%20Options&utm_term=Encryption&utm_campaign=NBIU%20PC%20IAM";
                    }
                    else if (settingInfo.Target == JobTarget.OnlineStorage && settingInfo.Condition == UpgradeSettingInfo.Conditions.QuotaLimit)
                    {
                        str += "&utm_medium=IAM%20-%20Backup%20Job&utm_term=Online%20More%20Storage&utm_campaign=NBIU%20PC%20IAM";
                    }
                }
                else if (settingInfo.Creator == UpgradeSettingInfo.JobCreator.Syncronizer)
                {
                    if ((isProFeatureDisabled || !isLogin) && settingInfo.ScheduleType == JobScheduleType.Monthly)
                    {
                        str += "&utm_medium=IAM%20-%20Sync%20Options&utm_term=Monthly&utm_campaign=NBIU%20PC%20IAM";
                    }
                    else if ((isProFeatureDisabled || !isLogin) && settingInfo.ScheduleType == JobScheduleType.Weekly)
                    {
                        str += "&utm_medium=IAM%20-%20Sync%20Options&utm_term=Weekly&utm_campaign=NBIU%20PC%20IAM";
                    }
                    else if ((isProFeatureDisabled || !isLogin) && settingInfo.ScheduleType == JobScheduleType.Daily)
                    {
                        str += "&utm_medium=IAM%20-%20Sync%20Options&utm_term=Daily&utm_campaign=NBIU%20PC%20IAM";
                    }
                    else if ((isProFeatureDisabled || !isLogin) && settingInfo.ScheduleType == JobScheduleType.Continuous)
                    {
                        str += "&utm_medium=IAM%20-%20Sync%20Options&utm_term=Continuously&utm_campaign=NBIU%20PC%20IAM";
                    }
                }
            }

            // Version and variant are always appended, even when no campaign block matched.
            str = string.Format("{0}&v={1}&var={2}", str, AppVersion, Utility.GetVariant());
            return str;
        }


        public string ViewName
        {
            get { return "AccountUpgradeView"; }
        }
        /// <summary>
        /// Without a connection the pro-feature title is shown instead of the upgrade title.
        /// </summary>
        public string ViewDescripton
        {
            get
            {
                if (IsConnectedToInternet)
                {
                    return upgradeTitle;
                }
                else
                {
                    return proFeatureTitle;
                }
            }
        }

        public ImageSource Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Returning true lets the region reuse this shared instance for every navigation to it.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Drops the view-exit flag from the stored parameters when navigating away.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.ComplexParamObject.Remove(Utilities.Common.StringConstant.PARAM_KEY_CLOUD_VIEWEXIT);
        }

        /// <summary>
        /// Runs before Loaded; the as-casts turn a value of another type into null, leaving
        /// settingInfo null or isFromSignInView without a value.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.ComplexParamObject = navigationContext.GetNavigationParameters();

            settingInfo = ComplexParamObject[Utilities.Common.StringConstant.PARAM_KEY_CLOUD_UPGRADESETTINGINFO] as UpgradeSettingInfo;

            isFromSignInView = this.ComplexParamObject[Utilities.Common.StringConstant.PARAM_KEY_CLOUD_VIEWEXIT] as bool?;

            navigationJournal = navigationContext.NavigationService.Journal;
        }

        private bool _alreadyDisposed = false;
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only records that disposal happened; repeated calls return early and nothing else is
        /// released.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
                return;

            _alreadyDisposed = true;
        }

        /// <summary>
        /// The finalizer goes through Dispose(false), which only sets the flag.
        /// </summary>
        ~AccountUpgradeViewModel()
        {
            this.Dispose(false);
        }
    }
}
