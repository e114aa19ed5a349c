/*
 * Drives the cloud sign-in view. It checks the typed e-mail and password, starts sign-in or
 * sign-out on the shared cloud instance, and reacts to that instance's Notify events to show an
 * error or navigate back. Loaded subscribes to Notify and Unloaded removes the handler, so results
 * reach this view only between those two calls. OnNavigatedTo stores the navigation journal that
 * OnGoBack needs; without it, going back falls through to the home view. Busy state is not kept
 * here but read from the cloud instance, and is pushed to the view by explicit IsBusy change
 * notifications.
 */
using System;
using System.Windows;
using AdvrCntrProxy;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Interface;
using BackItUp.Infrastructure.Navigation;
using BackItUp.Modules.Home.Event;
using BackItUp.NLogger;
using BackItUp.Theme;
using BIUCore;
using BIUCore.Cloud;
using BIUCore.Error;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using Utilities.Common;
using System.ComponentModel.Composition;
using System.Windows.Media;
using System.Windows.Input;
using Nullable = System.Nullable;

namespace BackItUp.Modules.Home.Cloud
{
    /// <summary>
    /// NonShared means every MEF import gets a new instance, so typed fields, the journal and the
    /// navigation flags belong to one view only.
    /// </summary>
    [Export, PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class SignInViewModel : ViewModelBase, IViewInfo, INavigationAware, INavigationExtension
    {
        /// <summary>
        /// Null until OnNavigatedTo runs, a case OnGoBack handles by going to the home view.
        /// </summary>
        IRegionNavigationJournal  navigationJournal;
        #region Private Members
        /// <summary>
        /// Set once in the constructor from DataManager. Sign-in, sign-out and busy state all go
        /// through this instance, and its Notify event carries their results back.
        /// </summary>
        private IMyCloud _myCloud;

        [Import]
        private IEventAggregator EventAggregator { get; set; }

        private bool isNavigationVisibility;
        public bool IsNavigationVisibility
        {
            get { return  isNavigationVisibility ; }
            set
            {
                isNavigationVisibility = value;
                RaisePropertyChanged("IsNavigationVisibility");
            }
        }  
        #endregion

        #region Constructor

        /// <summary>
        /// MEF calls this constructor with the aggregator, which is checked before use because
        /// Loaded publishes on it.
        /// </summary>
        [ImportingConstructor]
        public SignInViewModel(IEventAggregator eventAggregator)
        {
            //Add asserts on the constructor parameters to make it clear that they will be injected
            //and they cannot be null.
            if (eventAggregator == null)
                throw new ArgumentNullException("eventAggregator");
             _myCloud = DataManager.MyCloudInstance;
            EventAggregator = eventAggregator;
            InitCommands();
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Every load announces this view as current, hooks the cloud results, and refreshes the
        /// busy state the bound buttons depend on.
        /// </summary>
        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);
            EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(this);
            _myCloud.Notify += new CloudNotifyEventHandler(_myCloud_Notify);
     

            // While a cloud operation is running the fields are left untouched. Otherwise the
            // password is always cleared, and the e-mail is filled from the cached user only when
            // the box is still empty, so a typed address is never overwritten.
            if (!_myCloud.IsBusy)
            {
                // Always clear the password field after this view is loaded
                Password = string.Empty;

                // Pre-write the Email if available as a user friendly function
                if (string.IsNullOrEmpty(EMail) && _myCloud.CachedUser != null)
                    EMail = _myCloud.CachedUser.Email;
            }
            //refresh button
            RaisePropertyChanged("IsBusy");
        }

        /// <summary>
        /// A new delegate over the same method and target compares equal, so this removes the
        /// handler added in Loaded.
        /// </summary>
        public override void Unloaded(object sender, RoutedEventArgs e)
        {
            if (_myCloud != null)
                _myCloud.Notify -= new CloudNotifyEventHandler(_myCloud_Notify);
            base.Unloaded(sender, e);
        }
        #endregion
        /// <summary>
        /// Every command takes an object parameter and shares the same CanExcute guard; the command
        /// properties are only assigned here.
        /// </summary>
        private void InitCommands()
        {
            ToSignInPageCommand = new DelegateCommand<object>(OnToSignInPage, CanExcute);
            ToSignUpPageCommand = new DelegateCommand<object>(OnToSignUpPage, CanExcute);
            UserAgreementCommand = new DelegateCommand<object>(OnUserAgreement, CanExcute);
            LoginCloudCommand = new DelegateCommand<object>(OnLoginCloud, CanExcute);
            RegisterCloudCommand = new DelegateCommand<object>(OnRegisterCloud, CanExcute);
            ForGetPasswordCommand = new DelegateCommand<object>(OnForGetPassword, CanExcute);
            ForGetPasswordBackCommand = new DelegateCommand<object>(OnForGetPasswordBack, CanExcute);
            ResetPasswordCommand = new DelegateCommand<object>(OnResetPassword, CanExcute);
            OpenWebPortalCommand = new DelegateCommand<object>(OnOpenWebPortal, CanExcute);
            SignOutCommand = new DelegateCommand<object>(OnSignOut, CanExcute);
            UpgradeCommand = new DelegateCommand<object>(OnUpgrade, CanExcute);
            GoBackCommand = new DelegateCommand<object>(OnGoBack, CanExcute);
        }

        #region Properties
        /// <summary>
        /// Gets Email, this is shared by SignIn and SignUp pages, but we don't think someone will do them at the same time.
        /// </summary>
        public string EMail
        {
            get { return _eMail; }
            set
            {
                _eMail = value;
                if (!string.IsNullOrEmpty(_eMail))
                    _eMail = _eMail.Trim();
                RaisePropertyChanged("EMail");
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged("Password");
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                RaisePropertyChanged("ErrorMessage");
            }
        }

        public bool IsSignUpPage
        {
            get { return _isSignUpPage; }
            set
            {
                _isSignUpPage = value;
                RaisePropertyChanged("IsSignUpPage");
            }
        }

        public bool IsForGetPassword
        {
            get { return _isForGetPassword; }
            set
            {
                _isForGetPassword = value;
                RaisePropertyChanged("IsForGetPassword");
            }
        }

        public bool IsCreated
        {
            get { return _isCreated; }
            set
            {
                _isCreated = value;
                RaisePropertyChanged("IsCreated");
            }
        }

        /// <summary>
        /// If the user is accepted term policy in one time client tools sign in.
        /// </summary>
        public bool IsAgree
        {
            get { return _isAgree; }
            set
            {
                _isAgree = value;
                RaisePropertyChanged("IsAgree");
            }
        }

        /// <summary>
        /// There is no setter or backing field, so the view only sees a change when
        /// RaisePropertyChanged("IsBusy") is called explicitly, as Loaded, StartSignIn and the
        /// Notify handler do.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _myCloud.IsBusy;
            }
        }

        public string UseOfSpace
        {
            get { return _useOfSpace; }
            set
            {
                _useOfSpace = value;
                RaisePropertyChanged("UseOfSpace");
            }
        }

        public long UseOfSpacePercent
        {
            get { return _useOfSpacePercent; }
            set
            {
                _useOfSpacePercent = value;
                RaisePropertyChanged("UseOfSpacePercent");
            }
        }
        #endregion

        #region Fields
        private string _eMail;
        private string _password;
        private string _errorMessage;
        private bool _isSignUpPage;
        private bool _isForGetPassword;
        private bool _isCreated;
        private bool _isAgree;
        private string _useOfSpace;
        private long _useOfSpacePercent;

        #endregion

        #region Commands

        public ICommand ToSignInPageCommand { get; private set; }        
        public ICommand ToSignUpPageCommand { get; private set; }
        public ICommand UserAgreementCommand { get; private set; }
        public ICommand LoginCloudCommand { get; private set; }
        public ICommand RegisterCloudCommand { get; private set; }
        public ICommand ForGetPasswordCommand { get; private set; }
        public ICommand ForGetPasswordBackCommand { get; private set; }
        public ICommand ResetPasswordCommand { get; private set; }

        public ICommand OpenWebPortalCommand { get; private set; }
        public ICommand SignOutCommand { get; private set; }
        public ICommand UpgradeCommand { get; private set; }
        public ICommand GoBackCommand { get; private set; }

        #endregion

        #region Methods

        #region Command Method
        /// <summary>
        /// Leaves sign-up mode and clears any error left from the previous page.
        /// </summary>
        private void OnToSignInPage(object parameter)
        {
            IsSignUpPage = false;
            ErrorMessage = string.Empty;
        }

        /// <summary>
        /// Sign-up opens a web page in an external process; it does not set IsSignUpPage.
        /// </summary>
        private void OnToSignUpPage(object parameter)
        {
            Utility.OnStartProcess(CloudHelper.GetShortenerUrl(CloudHelper.ShortenerUrlKeyword.RegBackItUpHomeEmail, true, false));
        }

        private void OnUserAgreement(object parameter)
        {
        }

        /// <summary>
        /// Sign-in is dropped while a cloud operation runs or while IsSignUpPage is set; the result
        /// arrives later through _myCloud_Notify.
        /// </summary>
        private void OnLoginCloud(object parameter)
        {
            if (IsBusy || IsSignUpPage)
            {
                LogHelper.UILogger.Debug("Now the could service is busy, ignore this operation.");
                return;
            }
            StartSignIn();
        }

        private void OnRegisterCloud(object parameter)
        {
        }

        private void OnForGetPassword(object parameter)
        {
            AnalyticsHelper.TrackEvent("Account", "Forgot%20password");
            Utility.OnStartProcess(CloudHelper.GetShortenerUrl(CloudHelper.ShortenerUrlKeyword.ForgotPasswordFlow, true, false));
        }

        private void OnForGetPasswordBack(object parameter)
        {
            IsForGetPassword = false;
        }

        private void OnResetPassword(object parameter)
        {
        }

        private void OnOpenWebPortal(object parameter)
        {
        }

        /// <summary>
        /// The check runs before the dialog, so no confirmation is shown while a cloud operation is
        /// in progress.
        /// </summary>
        private void OnSignOut(object parameter)
        {
            if (IsBusy)
            {
                LogHelper.UILogger.Debug("Now the could service is busy, ignore this operation.");
                return;
            }
            // Confirm the operation of clicking Yes button
            if (TaskDialogHelper.ShowTaskDialog(string.Empty, ResourceProvider.LoadString("IDS_CLOUD_ARE_YOU_SURE_LOGOUT"), ResourceProvider.LoadString("IDS_YES"), ResourceProvider.LoadString("IDS_NO"), string.Empty) != true)
                return;
            ErrorMessage = null;
            _myCloud.SignOut();
        }

        private void OnUpgrade(object parameter)
        {
        }

        /// <summary>
        /// Steps back through the journal when it can. Otherwise, including when OnNavigatedTo
        /// never ran, it falls through to the home view, so the call always leaves this view.
        /// </summary>
        private void OnGoBack(object obj)
        {
            if (navigationJournal != null)
            {
                if (navigationJournal.CanGoBack)
                {
                    navigationJournal.GoBack();
                    return;
                }
                else 
                { 
                    LogHelper.UILogger.Debug("navigationJournal.CanGoBack is false");
                }
            }
            else
            {
                LogHelper.UILogger.Debug("navigationJournal is NULL");
            }
            ViewController.Instance.GotoHomeView(null);
        }
	
        #endregion

        #region Event Handlers
        /// <summary>
        /// The cloud instance may raise this on any thread, and results for other views arrive here
        /// too.
        /// </summary>
        private void _myCloud_Notify(object sender, CloudNotifyEventArgs e)
        {
            LogHelper.UILogger.Debug("SignInViewModel::_myCloud_Notify");
            //refresh button
            RaisePropertyChanged("IsBusy");
					
            // Without an application there is no dispatcher to marshal to, so the event is
            // dropped.
            if (Application.Current == null)
            {
                LogHelper.UILogger.Debug("null == Application.Current return");
                return;
            }
            // Re-queues this same handler with the same arguments on the UI thread and returns.
            // The body below therefore runs once, on the UI thread, while the IsBusy notification
            // above is raised on both passes.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object, CloudNotifyEventArgs>(_myCloud_Notify), sender, e);
                LogHelper.UILogger.Debug("Dispatcher to UI return");
                return;
            }
            //The operation happened belongs to other view.
            if (!this.Equals(ViewController.Instance.CurrentView))
            {
                LogHelper.UILogger.Debug("doesn't CurrentView return");
                return;
            } 
            // Only Login and RegAccount results are acted on; other operation types just refresh
            // IsBusy.
            switch (e.OptType)
            {
                case CloudOperationType.Login:
                    // A successful login leaves the view through OnGoBack. A failure stays here,
                    // resets IsCreated and shows the exception mapped to a localized message.
                    if (e.EvtArgs.IsSucceeded)
                    {
                        AnalyticsHelper.TrackEvent("Account", "successful%20logins");
                        OnGoBack(null);
                    }
                    else
                    {
                        IsCreated = false;
                        ErrorMessage = CloudErrorToLocalizedString.GetLocalizedLoginError(e.EvtArgs.Exception);
                    }
                    break;                
                case CloudOperationType.RegAccount:
                    if (e.EvtArgs.IsSucceeded)
                    {
                        // After a successful registration only the password is cleared; the e-mail
                        // stays for signing in.
                        Password = string.Empty;
                    }
                    break;
            }
            // Raised again after the switch because the handling above can change what the bound
            // buttons should show.
            RaisePropertyChanged("IsBusy");
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Validation stops at the first failure and leaves one message. For example, "name@" fails
        /// the e-mail check and the password is not looked at. Only when both pass is the error
        /// cleared and SignIn called.
        /// </summary>
        private void StartSignIn(bool retryAcceptPolice = false)
        {
            if (!RegexUtil.IsEmail(EMail))
            {
                ErrorMessage = ResourceProvider.LoadString("IDS_INVALID_EMAIL");
                return;
            }
            if (string.IsNullOrEmpty(Password))
            {
                ErrorMessage = ResourceProvider.LoadString("IDS_INPUT_PASSWORD");
                return;
            }
            ErrorMessage = string.Empty;
            // SignIn only starts the operation; its outcome comes back through the Notify event to
            // _myCloud_Notify.
            _myCloud.SignIn(EMail, Password);
            RaisePropertyChanged("IsBusy");
        }

        /// <summary>
        /// Marshals itself to the UI thread like the Notify handler, and returns quietly when there
        /// is no application.
        /// </summary>
        private void AskForTermsPolicy()
        {
            if (Application.Current == null)
                return;
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(AskForTermsPolicy));
                return;
            }            
            // Only an explicit true from the terms dialog retries sign-in, using the e-mail and
            // password still in the fields.
            if (TaskDialogHelper.ShowTaskDialog(ResourceProvider.LoadString("IDS_LEGAL_TERMS_UPDATED"), ResourceProvider.LoadString("IDS_LEGAL_TERMS_UPDATED_DESC"), ResourceProvider.LoadString("IDS_I_AGREE"), ResourceProvider.LoadString("IDS_CANCEL"), string.Empty) == true)
            {
                StartSignIn(true);
            }
        }
        #endregion
        #endregion

        #region IViewInfo Members

        public string ViewName
        {
            get { return "SignInView"; }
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

        #region INavigationAware 
        /// <summary>
        /// Returning true lets Prism reuse an existing instance of this view for any navigation
        /// request instead of creating another.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Removing the key first means a repeated exit replaces the exit flag instead of adding a
        /// second one for the same key.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.ComplexParamObject.Remove(StringConstant.PARAM_KEY_CLOUD_VIEWEXIT);
            this.ComplexParamObject.Add(StringConstant.PARAM_KEY_CLOUD_VIEWEXIT, true);
        }

        /// <summary>
        /// Must run before OnNavigatedFrom, which writes into the parameter object taken here.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.ComplexParamObject = navigationContext.GetNavigationParameters();
            // bool.Parse throws if the parameter is missing or not "True" or "False", so every
            // navigation to this view must pass it.
            this.IsNavigationVisibility = bool.Parse(navigationContext.Parameters["IsNavigationVisibility"]);
            navigationJournal = navigationContext.NavigationService.Journal;
            // Going back is always offered here, since OnGoBack falls back to the home view when
            // the journal cannot go back; going forward is never offered.
            this.CanGoBack = true;
            this.CanGoForward = false;
        }
        #endregion

        public bool CanGoBack
        {
            get { return canGoBack; }
            set
            {
                canGoBack = value;
                RaisePropertyChanged("CanGoBack");
            }
        }

        public bool CanGoForward
        {
            get { return canGoForward; }
            set
            {
                canGoForward = value;
                RaisePropertyChanged("CanGoForward");
            }
        }

        private bool canGoBack;
        private bool canGoForward;
       

    }
}
