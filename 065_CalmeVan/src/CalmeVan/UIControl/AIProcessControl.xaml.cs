/*
 * Hosts the AI photo-processing panel: it keeps five task descriptors, lets the user pick them,
 * shows their combined cost and starts processing for the selected image. On load, and whenever
 * the main window publishes new account information, it probes the network on a worker thread,
 * works out whether an account is present and whether to prompt for sign-in, then asks the native
 * AI layer for per-task costs and writes them onto the descriptors. Checking a task clears the
 * tasks of other groups and recomputes the total. The process action is enabled only while some
 * task is checked and an image path is set. Init wires task, main-window and account-manager
 * events, and Dispose unwires them through Uninit.
 */
using Microsoft.Win32;
using CalmeVan.Account;
using CalmeVan.Dialog;
using CalmeVan.helper;
using CalmeVan.Models;
using CalmeVan.Resources;
using static CalmeVan.Settings;
using CalmeVan.UIControl;
using CalmeVan.uicontrol;
using CalmeVan.ViewModels;
using CymeLix.NET.AI;
using CymeLix.NET.NativeLayer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TaskGroup = CymeLix.NET.AI.Task.TaskGroup;

namespace CalmeVan.UIControl {
    public partial class AIProcessControl : UserControl, INotifyPropertyChanged, IDisposable {
        public AIProcessControl() {

            InitializeComponent();
            // Pointing the DataContext at the control itself lets the XAML bind straight to its
            // own properties and commands, such as TotalCost, IsNeedSignIn and ProcessCommand.
            this.DataContext = this;

            // Init runs after InitializeComponent, so the task list and the event subscriptions
            // are in place before the control is loaded or bound.
            this.Init();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Standard dispose pattern: the flag makes repeat calls no-ops, and only an explicit
        /// Dispose (isDisposing true) runs Uninit. The finalizer path skips it because the event
        /// sources it detaches from are managed objects.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed) return;

            if (isDisposing)
            {
                this.Uninit();
            }
            _alreadyDisposed = true;
        }
        ~AIProcessControl()
        {
            Dispose(false);
        }
        #region Properties
        /// <summary>
        /// Path of the image to process. An empty string, the default, keeps the process action
        /// disabled even when tasks are checked.
        /// </summary>
        public static readonly DependencyProperty CurrentSelectedImageProperty = DependencyProperty.Register(
            "CurrentSelectedImage", typeof(string), typeof(AIProcessControl), new PropertyMetadata(string.Empty, CurrentSelectedImage_Changed));
        public string CurrentSelectedImage {
            get => (string)this.GetValue(CurrentSelectedImageProperty);
            set => this.SetValue(CurrentSelectedImageProperty, value);
        }
        /// <summary>
        /// Any change to the image path re-evaluates AnyTaskSelected, so selecting or clearing an
        /// image immediately enables or disables processing.
        /// </summary>
        private static void CurrentSelectedImage_Changed(DependencyObject source, DependencyPropertyChangedEventArgs e) {
            var ctl = source as AIProcessControl;
            if (ctl == null) {
                return;
            }

            ctl.UpdateActionEnableState();
        }
        /// <summary>
        /// Expanded state of the restoration section. It starts true, which is why the default
        /// arrow images below are the arrow set that btnPhotoRestoration_Click assigns for the
        /// shown state.
        /// </summary>
        public static readonly DependencyProperty IsShowRestorationProperty = DependencyProperty.Register(
            "IsShowRestoration", typeof(bool), typeof(AIProcessControl), new PropertyMetadata(true));
        public bool IsShowRestoration {
            get => (bool)this.GetValue(IsShowRestorationProperty);
            set => this.SetValue(IsShowRestorationProperty, value);
        }
        public static readonly DependencyProperty RestorationDefaultImageProperty = DependencyProperty.Register(
            "RestorationDefaultImage", typeof(ImageSource), typeof(AIProcessControl), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_normal.png", UriKind.RelativeOrAbsolute))));
        public ImageSource RestorationDefaultImage {
            get => (ImageSource)this.GetValue(RestorationDefaultImageProperty);
            set => this.SetValue(RestorationDefaultImageProperty, value);
        }
        public static readonly DependencyProperty RestorationHoverImageProperty = DependencyProperty.Register(
            "RestorationHoverImage", typeof(ImageSource), typeof(AIProcessControl), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_hover.png", UriKind.RelativeOrAbsolute))));
        public ImageSource RestorationHoverImage {
            get => (ImageSource)this.GetValue(RestorationHoverImageProperty);
            set => this.SetValue(RestorationHoverImageProperty, value);
        }
        public static readonly DependencyProperty RestorationPressImageProperty = DependencyProperty.Register(
            "RestorationPressImage", typeof(ImageSource), typeof(AIProcessControl), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_press.png", UriKind.RelativeOrAbsolute))));
        public ImageSource RestorationPressImage {
            get => (ImageSource)this.GetValue(RestorationPressImageProperty);
            set => this.SetValue(RestorationPressImageProperty, value);
        }


        /// <summary>
        /// Expanded state of the enhance section, toggled by btnPhotoEnhance_Click along with its
        /// three arrow images.
        /// </summary>
        public static readonly DependencyProperty IsShowEnhanceProperty = DependencyProperty.Register(
            "IsShowEnhance", typeof(bool), typeof(AIProcessControl), new PropertyMetadata(true));
        public bool IsShowEnhance {
            get => (bool)this.GetValue(IsShowEnhanceProperty);
            set => this.SetValue(IsShowEnhanceProperty, value);
        }
        public static readonly DependencyProperty EnhanceDefaultImageProperty = DependencyProperty.Register(
            "EnhanceDefaultImage", typeof(ImageSource), typeof(AIProcessControl), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_normal.png", UriKind.RelativeOrAbsolute))));
        public ImageSource EnhanceDefaultImage {
            get => (ImageSource)this.GetValue(EnhanceDefaultImageProperty);
            set => this.SetValue(EnhanceDefaultImageProperty, value);
        }
        public static readonly DependencyProperty EnhanceHoverImageProperty = DependencyProperty.Register(
            "EnhanceHoverImage", typeof(ImageSource), typeof(AIProcessControl), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_hover.png", UriKind.RelativeOrAbsolute))));
        public ImageSource EnhanceHoverImage {
            get => (ImageSource)this.GetValue(EnhanceHoverImageProperty);
            set => this.SetValue(EnhanceHoverImageProperty, value);
        }
        public static readonly DependencyProperty EnhancePressImageProperty = DependencyProperty.Register(
            "EnhancePressImage", typeof(ImageSource), typeof(AIProcessControl), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_press.png", UriKind.RelativeOrAbsolute))));
        public ImageSource EnhancePressImage {
            get => (ImageSource)this.GetValue(EnhancePressImageProperty);
            set => this.SetValue(EnhancePressImageProperty, value);
        }


        /// <summary>
        /// Expanded state of the others section, toggled by btnOthers_Click along with its three
        /// arrow images.
        /// </summary>
        public static readonly DependencyProperty IsShowOthersProperty = DependencyProperty.Register(
            "IsShowOthers", typeof(bool), typeof(AIProcessControl), new PropertyMetadata(true));
        public bool IsShowOthers {
            get => (bool)this.GetValue(IsShowOthersProperty);
            set => this.SetValue(IsShowOthersProperty, value);
        }
        public static readonly DependencyProperty OthersDefaultImageProperty = DependencyProperty.Register(
            "OthersDefaultImage", typeof(ImageSource), typeof(AIProcessControl), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_normal.png", UriKind.RelativeOrAbsolute))));
        public ImageSource OthersDefaultImage {
            get => (ImageSource)this.GetValue(OthersDefaultImageProperty);
            set => this.SetValue(OthersDefaultImageProperty, value);
        }
        public static readonly DependencyProperty OthersHoverImageProperty = DependencyProperty.Register(
            "OthersHoverImage", typeof(ImageSource), typeof(AIProcessControl), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_hover.png", UriKind.RelativeOrAbsolute))));
        public ImageSource OthersHoverImage {
            get => (ImageSource)this.GetValue(OthersHoverImageProperty);
            set => this.SetValue(OthersHoverImageProperty, value);
        }
        public static readonly DependencyProperty OthersPressImageProperty = DependencyProperty.Register(
            "OthersPressImage", typeof(ImageSource), typeof(AIProcessControl), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_press.png", UriKind.RelativeOrAbsolute))));
        public ImageSource OthersPressImage {
            get => (ImageSource)this.GetValue(OthersPressImageProperty);
            set => this.SetValue(OthersPressImageProperty, value);
        }



        /// <summary>
        /// Text of the summed cost of the checked tasks, written by UpdateUITaskCheckState. A "&gt;
        /// " prefix marks a total that leaves out at least one checked task whose cost is still
        /// unknown.
        /// </summary>
        public string TotalCost {
            get => _totalCost;
            set {
                _totalCost = value;
                this.OnPropertyChanged(nameof(TotalCost));
            }
        }
        private string _totalCost;

        /// <summary>
        /// Each write recomputes IsNeedSignIn, because the sign-in prompt depends on both network
        /// and account availability.
        /// </summary>
        public bool IsNetworkAvailable {
            get => _isNetworkAvailable;
            set {
                _isNetworkAvailable = value;
                this.OnPropertyChanged(nameof(IsNetworkAvailable));
                this.UpdateNeedSignInStatus();
            }
        }
        /// <summary>
        /// Set by CheckConditionsAsync to whether AccountInformation is non-null, and it also
        /// recomputes IsNeedSignIn.
        /// </summary>
        public bool IsAccountAvailable {
            get => _isAccountAvailable;
            set {
                _isAccountAvailable = value;
                this.OnPropertyChanged(nameof(IsAccountAvailable));
                this.UpdateNeedSignInStatus();
            }
        }
        public AccountInformation AccountInformation {
            get => _accountInformation;
            set {
                _accountInformation = value;
                this.OnPropertyChanged(nameof(AccountInformation));
            }
        }
        /// <summary>
        /// True only when the network is reachable but no account is present. With no network the
        /// prompt stays hidden, since signing in could not succeed.
        /// </summary>
        public bool IsNeedSignIn {
            get => _isNeedSignIn;
            set {
                _isNeedSignIn = value;
                this.OnPropertyChanged(nameof(IsNeedSignIn));
            }
        }
        /// <summary>
        /// Raised while the account manager reports a login in progress. The setter does not
        /// refresh the loading flag itself, so Instance_OnAccountChanged calls UpdateLoadingStatus
        /// after setting it.
        /// </summary>
        public bool CheckingAccountInfo {
            get => _checkingAccountInfo;
            set {
                _checkingAccountInfo = value;
                this.OnPropertyChanged(nameof(CheckingAccountInfo));
            }
        }
        public bool IsCheckingNetworkOrLoadingAccount {
            get => _isCheckingNetworkOrLoadingAccount;
            set {
                _isCheckingNetworkOrLoadingAccount = value;
                this.OnPropertyChanged(nameof(IsCheckingNetworkOrLoadingAccount));
            }
        }
        /// <summary>
        /// Drives the enabled state of the process action, and is recomputed by
        /// UpdateActionEnableState.
        /// </summary>
        public bool AnyTaskSelected {
            get => _anyTaskSelected;
            set {
                _anyTaskSelected = value;
                this.OnPropertyChanged(nameof(AnyTaskSelected));
            }
        }
        public string ProcessStatusContent {
            get => _processStatusContent;
            set {
                _processStatusContent = value;
                this.OnPropertyChanged(nameof(ProcessStatusContent));
            }
        }
        public string PurchaseUrl {
            get => _purchaseUrl;
            set {
                _purchaseUrl = value;
                this.OnPropertyChanged(nameof(PurchaseUrl));
            }
        }
        /// <summary>
        /// The private setter takes a lock because CheckConditionsAsync writes it from a
        /// thread-pool thread. Each write also refreshes IsCheckingNetworkOrLoadingAccount.
        /// </summary>
        public bool CheckingNetwork {
            get => this._checkingNetwork;
            private set {
                lock (this)
                {
                    this._checkingNetwork = value;
                }
                this.OnPropertyChanged(nameof(CheckingNetwork));
                this.UpdateLoadingStatus();
            }
        }

        /// <summary>
        /// Each read of these command properties builds a new GenericCommand whose CanExecute is
        /// always true. Whether an action is actually available is governed by the bound flags such
        /// as AnyTaskSelected and IsNeedSignIn.
        /// </summary>
        public ICommand ProcessCommand {
            get => new GenericCommand {
                CanExecuteCallback = (a) => true,
                ExecuteCallback = OnProcess
            };
        }
        public ICommand CheckConditionsCommand {
            get => new GenericCommand {
                CanExecuteCallback = (a) => true,
                ExecuteCallback = OnCheckConditions
            };
        }
        public ICommand SignInCommand {
            get => new GenericCommand {
                CanExecuteCallback = (a) => true,
                ExecuteCallback = OnSignIn
            };
        }
        public ICommand RefreshAccountInfoCommand {
            get => new GenericCommand {
                CanExecuteCallback = (a) => true,
                ExecuteCallback = OnRefreshAccountInfo
            };
        }
        public ICommand NavigatePurchaseCommand {
            get => new GenericCommand {
                CanExecuteCallback = (a) => true,
                ExecuteCallback = OnNavigatePurchase
            };
        }

        /// <summary>
        /// The first three tasks share the Repair group, so they can be checked together. Their
        /// Action strings are carried on the descriptor for the processing side.
        /// </summary>
        public UIAITask ScratchFixTask { get; } = new UIAITask() {
            DisplayName = Strings.IDS_AI_SCRATCH_FIX,
            DisplayImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/AI_ScratchFix.png", UriKind.RelativeOrAbsolute)),
            Group = TaskGroup.Repair,
            Action = "repair"
        };
        public UIAITask ColorizeTask { get; } = new UIAITask() {
            DisplayName = Strings.IDS_AI_COLORIZE,
            DisplayImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/AI_Colorize.png", UriKind.RelativeOrAbsolute)),
            Group = TaskGroup.Repair,
            Action = "colorize"
        };
        public UIAITask FaceEnhanceTask { get; } = new UIAITask() {
            DisplayName = Strings.IDS_AI_FACE_ENHANCE,
            DisplayImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/AI_FaceEnhance.png", UriKind.RelativeOrAbsolute)),
            Group = TaskGroup.Repair,
            Action = "fe"
        };
        /// <summary>
        /// Sole task in the Enhance group: checking it unchecks every Repair and Editing task.
        /// </summary>
        public UIAITask ImageDenoiseTask { get; } = new UIAITask() {
            DisplayName = Strings.IDS_AI_IMAGE_DENOISE,
            DisplayImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/AI_ImageDenoise.png", UriKind.RelativeOrAbsolute)),
            Group = TaskGroup.Enhance
        };
        /// <summary>
        /// Sole task in the Editing group. Its cost is filled from the Matting entry of the cost
        /// query.
        /// </summary>
        public UIAITask RemoveBackgroundTask { get; } = new UIAITask() {
            DisplayName = Strings.IDS_AI_REMOVEBACKGROUND,
            DisplayImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/AI_RemoveBackground.png", UriKind.RelativeOrAbsolute)),
            Group = TaskGroup.Editing,
        };

        /// <summary>
        /// Holds all five descriptors in a fixed order, filled in Init and emptied in Uninit.
        /// Selection, exclusion and cost totals all iterate this list.
        /// </summary>
        private List<UIAITask> _tasks = new List<UIAITask>();
        private bool _isNetworkAvailable = true;
        /// <summary>
        /// Starts true so the loading state is shown until CheckingNetwork or the account-manager
        /// handler first recompute it.
        /// </summary>
        private bool _isCheckingNetworkOrLoadingAccount = true;
        private string _processStatusContent = Strings.IDS_PROCESS;
        /// <summary>
        /// This address is also the target of the network reachability probe in
        /// CheckConditionsAsync.
        /// </summary>
        private string _purchaseUrl = "http://www.vendor.example/redir.php?id=15958";
        #endregion

        #region Private Functions
        /// <summary>
        /// When web links cannot be opened, neither the condition check nor the cost query runs.
        /// Otherwise the cost query is chained after the check, so it sees fresh network and
        /// account flags.
        /// </summary>
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!CalmeVanHelper.CanOpenWebLink)
                return;

            await this.CheckConditionsAsync().ContinueWith(task =>
            {
                this.QueryCostAsync();
            });
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Every descriptor's PropertyChanged is routed to Task_PropertyChanged, which is how
        /// checking a task updates exclusion, totals and the enabled state.
        /// </summary>
        private void Init() {
            _tasks.Add(ScratchFixTask);
            _tasks.Add(ColorizeTask);
            _tasks.Add(FaceEnhanceTask);
            _tasks.Add(ImageDenoiseTask);
            _tasks.Add(RemoveBackgroundTask);


            foreach (UIAITask task in _tasks) {
                task.PropertyChanged += Task_PropertyChanged;
            }

            MonitorEvents();

            AccountManager.Instance.OnAccountChanged += Instance_OnAccountChanged;
        }
        /// <summary>
        /// Detaches in the reverse order of Init and empties the list, so the descriptors and the
        /// account manager no longer refer back to this control.
        /// </summary>
        private void Uninit() {
            AccountManager.Instance.OnAccountChanged -= Instance_OnAccountChanged;
            ReleaseMonitoredEvents();

            foreach (UIAITask task in _tasks) {
                task.PropertyChanged -= Task_PropertyChanged;
            }
            _tasks.Clear();
        }
        /// <summary>
        /// Subscribes only when Application.Current.MainWindow is already a MainWindow. If it is
        /// not yet set, account updates from the window are not received.
        /// </summary>
        private void MonitorEvents() {
            var mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null) {
                mainWindow.PropertyChanged += MainWindow_PropertyChanged;
            }
        }
        private void ReleaseMonitoredEvents() {
            var mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null) {
                mainWindow.PropertyChanged -= MainWindow_PropertyChanged;
            }
        }
        /// <summary>
        /// The loading indicator is the OR of the two in-progress flags. For example, a finished
        /// network check (false) with a login in progress (true) still shows loading.
        /// </summary>
        private void UpdateLoadingStatus()
        {
            this.IsCheckingNetworkOrLoadingAccount = _checkingNetwork || _checkingAccountInfo;
        }
        private void UpdateNeedSignInStatus() {
            this.IsNeedSignIn = _isNetworkAvailable && !_isAccountAvailable;
        }
        /// <summary>
        /// Obtains a fresh access token first and then queries costs with it, rather than using the
        /// token stored in AccountInformation.
        /// </summary>
        private async void RefreshTokenAndQueryCostAsync()
        {
            if (!IsNetworkAvailable) return;

            await AccountManager.Instance.RefreshTokenAsync().ContinueWith(task =>
            {
                this.QueryTasksCostAsync(AITaskManager.Instance.ClientId, task.Result.AccessToken);
            });
        }
        /// <summary>
        /// Needs both network and account, because the token is read from AccountInformation.Token.
        /// Without them the costs on the descriptors stay as they were.
        /// </summary>
        private async void QueryCostAsync()
        {
            if (!IsNetworkAvailable || !IsAccountAvailable) return;

            await this.QueryTasksCostAsync(AITaskManager.Instance.ClientId, AccountInformation.Token.AccessToken);
        }
        /// <summary>
        /// Runs the blocking native cost query on the thread pool. One combined PointType flag
        /// value requests all five task kinds in a single call.
        /// </summary>
        private async Task QueryTasksCostAsync(string clientId, string token)
        {
            await Task.Run(() =>
            {
                var query = AINativeWrapper.PointType.Matting | AINativeWrapper.PointType.ScratchFix | AINativeWrapper.PointType.Colorize | AINativeWrapper.PointType.FaceEnhance | AINativeWrapper.PointType.DeNoise;
                var result = TaskHelper.QueryTasksCost(clientId, token, query, "v1.0.0.1");
                // Each returned pair maps a PointType to a cost. Kinds not returned leave that
                // task's Cost unchanged, and unknown kinds are ignored.
                foreach (var item in result.Item2)
                {
                    switch (item.Key)
                    {
                        case AINativeWrapper.PointType.Colorize:
                            ColorizeTask.Cost = item.Value;
                            break;
                        case AINativeWrapper.PointType.FaceEnhance:
                            FaceEnhanceTask.Cost = item.Value;
                            break;
                        case AINativeWrapper.PointType.ScratchFix:
                            ScratchFixTask.Cost = item.Value;
                            break;
                        case AINativeWrapper.PointType.DeNoise:
                            ImageDenoiseTask.Cost = item.Value;
                            break;
                        case AINativeWrapper.PointType.Matting:
                            RemoveBackgroundTask.Cost = item.Value;
                            break;
                        default:
                            break;
                    }
                }
                // Recomputes the total after new costs arrive. With nothing checked,
                // ScratchFixTask is passed only as a placeholder: because it is unchecked, the
                // group-exclusion pass is skipped and only TotalCost is rebuilt.
                this.UpdateUITaskCheckState(_tasks.FirstOrDefault(t => t.IsChecked) ?? ScratchFixTask);
            });
        }
        #endregion
        #region User Input
        private void OnCheckConditions(object obj)
        {
            this.CheckConditionsAsync();
        }
        /// <summary>
        /// Runs on the thread pool. The CheckingNetwork guard makes an overlapping call return at
        /// once instead of probing twice. ConfigureAwait(false) means code chained after it does
        /// not return to the UI thread.
        /// </summary>
        private async Task CheckConditionsAsync()
        {
            await Task.Run(() => {
                if (CheckingNetwork) {
                    return;
                }
                CheckingNetwork = true;
               
                IsNetworkAvailable = Utility.CheckNetworkIsAvailable(PurchaseUrl);

                CheckingNetwork = false;

                // Account availability is just whether account information has been received. It
                // is set after the network flag, so IsNeedSignIn is recomputed twice, the second
                // time with both values current.
                IsAccountAvailable = AccountInformation != null;
            }).ConfigureAwait(false);
        }
        /// <summary>
        /// After the sign-in flow completes, the main window is asked to reload account
        /// information, which reaches this control again through MainWindow_PropertyChanged.
        /// </summary>
        private async void OnSignIn(object obj)
        {
            await AccountManager.Instance.SignInAsync();
            RefreshAccountInfo();
        }
        private void OnRefreshAccountInfo(object obj) {
            RefreshAccountInfo();
        }
        /// <summary>
        /// The command parameter must be a Uri; anything else, including null, is ignored. The
        /// account-aware link built from it is handed to Process.Start.
        /// </summary>
        private void OnNavigatePurchase(object obj)
        {
            string absUrl = (obj as Uri)?.AbsoluteUri;
            if (absUrl == null)
            {
                return;
            }
            Process.Start(new ProcessStartInfo(AITaskManager.Instance.AutoGetOnlinePurchaseLinke(this.AccountInformation, absUrl)));
        }
        /// <summary>
        /// Events raised off the UI thread are re-posted to the dispatcher with the same arguments,
        /// so the body below always runs on the UI thread.
        /// </summary>
        private void MainWindow_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (System.Windows.Application.Current == null)
                return;


            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<object, PropertyChangedEventArgs>(MainWindow_PropertyChanged), sender, e);
                return;
            }
            var mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow == null) return;

            // Only SasInformation changes matter: the new account information is copied in, then
            // the network check and cost query are rerun in that order.
            if (e.PropertyName == nameof(MainWindow.SasInformation)) {
                AccountInformation = mainWindow.SasInformation;
                this.CheckConditionsAsync().ContinueWith(task => {
                    this.QueryCostAsync();
                });
            }
        }
        /// <summary>
        /// LoggingIn sets the account-loading flag, and either outcome clears it. Any other status
        /// leaves the flag as it was, but the combined loading state is still recomputed.
        /// </summary>
        private void Instance_OnAccountChanged(object sender, AccountEventArgs e) {
            switch (e.LoginStatus) {
                case LoginStatus.LoggingInSuccess:
                case LoginStatus.LoggingInFailed:
                    CheckingAccountInfo = false; break;
                case LoginStatus.LoggingIn:
                    CheckingAccountInfo = true; break;
            }
            UpdateLoadingStatus();
        }
        /// <summary>
        /// Only IsChecked changes matter here. A cost change does not refresh TotalCost through
        /// this handler, which is why the cost query calls UpdateUITaskCheckState itself.
        /// </summary>
        private void Task_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (!(sender is UIAITask uiTask)) {
                return;
            }
            if (e.PropertyName == nameof(UIAITask.IsChecked)) {
                this.UpdateActionEnableState();
                this.UpdateUITaskCheckState(uiTask);
            }
        }
        private void UpdateActionEnableState() {
            AnyTaskSelected = _tasks.Any(task => task.IsChecked) && !string.IsNullOrEmpty(CurrentSelectedImage);
        }
        /// <summary>
        /// Tasks in the same group can be combined, but checking one clears every task of another
        /// group. For example, checking ImageDenoiseTask while ScratchFixTask and ColorizeTask are
        /// checked unchecks both Repair tasks.
        /// </summary>
        private void UpdateUITaskCheckState(UIAITask uiTask) {
            if (uiTask.IsChecked) {
                //Restore the others which are not in the same group
                _tasks.ForEach(task =>
                {
                    if (task.Group != uiTask.Group) {
                        task.IsChecked = false;
                    }
                });
            }

            // Sums the costs of checked tasks and flags any checked task with no cost yet. For
            // example, ScratchFix at 2 and Colorize at 3 with FaceEnhance unknown gives "> 5", and
            // nothing checked gives "0".
            int totalCost = 0;
            bool hasUnknownCost = false;
            _tasks.ForEach(task => {
                if (task.IsChecked && task.Cost.HasValue) {
                    totalCost += task.Cost.Value;
                } 
                else if (task.IsChecked && !task.Cost.HasValue) {
                    hasUnknownCost = true;
                }
                // Written on every iteration, so the value left after the last task is the full
                // total.
                TotalCost = $"{(hasUnknownCost ? "> " : string.Empty)}{totalCost}";
            });
        }
        #endregion

        #region Dependency Property
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises one event per given name. The handler list is read into a local first, so an
        /// unsubscribe between the null check and the call cannot leave it null.
        /// </summary>
        private void OnPropertyChanged(params string[] properties) {
            var handlers = PropertyChanged;
            if (handlers != null) {
                foreach (var property in properties) {
                    handlers(this, new PropertyChangedEventArgs(property));
                }
            }
        }
        #endregion

        /// <summary>
        /// Flips the section's expanded state and swaps its three arrow images: the arrow set while
        /// expanded, the arrow2 set while collapsed.
        /// </summary>
        private void btnPhotoRestoration_Click(object sender, RoutedEventArgs e)
        {
            IsShowRestoration = !IsShowRestoration;
            if (IsShowRestoration)
            {
                RestorationDefaultImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_normal.png", UriKind.RelativeOrAbsolute));
                RestorationHoverImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_hover.png", UriKind.RelativeOrAbsolute));
                RestorationPressImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_press.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                RestorationDefaultImage  = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow2_normal.png", UriKind.RelativeOrAbsolute));
                RestorationHoverImage= new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow2_hover.png", UriKind.RelativeOrAbsolute));
                RestorationPressImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow2_press.png", UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// Same toggle as the restoration section, applied to the enhance section and its images.
        /// </summary>
        private void btnPhotoEnhance_Click(object sender, RoutedEventArgs e)
        {
            IsShowEnhance = !IsShowEnhance;
            if (IsShowEnhance)
            {
                EnhanceDefaultImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_normal.png", UriKind.RelativeOrAbsolute));
                EnhanceHoverImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_hover.png", UriKind.RelativeOrAbsolute));
                EnhancePressImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_press.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                EnhanceDefaultImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow2_normal.png", UriKind.RelativeOrAbsolute));
                EnhanceHoverImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow2_hover.png", UriKind.RelativeOrAbsolute));
                EnhancePressImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow2_press.png", UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// Same toggle as the restoration section, applied to the others section and its images.
        /// </summary>
        private void btnOthers_Click(object sender, RoutedEventArgs e)
        {
            IsShowOthers = !IsShowOthers;
            if (IsShowOthers)
            {
                OthersDefaultImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_normal.png", UriKind.RelativeOrAbsolute));
                OthersHoverImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_hover.png", UriKind.RelativeOrAbsolute));
                OthersPressImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_press.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                OthersDefaultImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow2_normal.png", UriKind.RelativeOrAbsolute));
                OthersHoverImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow2_hover.png", UriKind.RelativeOrAbsolute));
                OthersPressImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow2_press.png", UriKind.RelativeOrAbsolute));
            }
        }

        #region Events to backend
        private void AITaskControl_OnUIAITaskSelected(object sender, AITaskControl.AITaskSelectedEventArgs e)
        {

        }

        private void OnProcess(object parameters)
        {
            // When the registry flag reads true, the agreement dialog is shown modally. Accepting
            // clears the flag so later runs skip it, and any other result cancels processing
            // before anything changes.
            if (RegistryHelper.GetIsAgreementShown())
            {
                var dlg = new AIAgreementDialog(System.Windows.Application.Current.MainWindow);
                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    RegistryHelper.SetIsAgreementShown(false);
                }
                else
                {
                    return;
                }
            }

            // The status text shows the processing label while the modal progress dialog is open
            // and reverts when it closes, whether or not the run succeeded.
            ProcessStatusContent = Strings.IDS_PROCESSING;

            string FullPath = CurrentSelectedImage;
            // The dialog receives all five descriptors along with the selected image path.
            var dialog = new AITaskProgressDialog(_tasks, FullPath);
            dialog.ShowDialog();

            ProcessStatusContent = Strings.IDS_PROCESS;
            if (dialog.TaskSuccessful)
            {
                // Account information is refreshed only after a successful run.
                this.RefreshAccountInfo();
            }
        }
        #endregion

        /// <summary>
        /// Refreshes by raising a Click event on the main window's refreshAccount button, so that
        /// button's click handling does the work. Without a MainWindow this does nothing.
        /// </summary>
        private void RefreshAccountInfo() {
            var mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow == null) {
                return;
            }
            mainWindow.refreshAccount.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #region Fields
        private bool _isAccountAvailable = false;
        private AccountInformation _accountInformation = null;
        private bool _isNeedSignIn = false;
        private bool _checkingAccountInfo = false;
        private bool _anyTaskSelected = false;
        private bool _checkingNetwork = false;
        /// <summary>
        /// Protected so that subclasses overriding Dispose(bool) can consult the same
        /// already-disposed state.
        /// </summary>
        protected bool _alreadyDisposed = false;
        #endregion
    }
}
