/*
 * View model for the mobile app installation page, exported as non-shared so each import gets its
 * own instance. It exposes two install links: a shortened address fetched from CloudHelper on
 * every read, and a fixed app-store link. OpenUrlCommand, GoBackCommand and GoForwardCommand are
 * all built in the constructor and share the CanExcute predicate. Opening a URL hands a string
 * parameter to Utility.OnStartProcess and logs any failure. Arriving through navigation enables
 * back and disables forward, with change notification for each. Back navigation goes to the mobile
 * backup view through ViewController.
 */
using System;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

using Utilities.Common;

using BackItUp.Infrastructure;
using BackItUp.Infrastructure.Interface;

namespace BackItUp.Modules.Home.SmartPhone
{
    /// <summary>
    /// NonShared means each import creates a fresh view model, so cleaning up one page's instance
    /// leaves others untouched.
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public class PageAppInstallationViewModel : ViewModelBase, IViewInfo, INavigationAware, INavigationExtension, ICleanup
    {
        #region Import
        [Import]
        public IRegionManager RegionManager { get; set; }
        /// <summary>
        /// Has no [Import]; it is set from the importing constructor instead.
        /// </summary>
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Fixed app-store link with campaign query parameters, returned unchanged by
        /// GooglePlayUrl.
        /// </summary>
        private const string _googlePlayUrl = "https://play.google.com/store/apps/details?id=com.ellemex.android.biu&referrer=utm_source=Ellemex+BackItUp+PC+client+mobile+backup+install+page&utm_medium=button&utm_term=Google+Play&utm_campaign=mobile+backup+install+page";
        #endregion

        #region Variable
        /// <summary>
        /// Backing fields for CanGoBack and CanGoForward; both stay false until OnNavigatedTo runs.
        /// </summary>
        private bool canGoBack = false;
        private bool canGoForward = false;
        #endregion

        #region Properties
        public string ApkInstallAddressString
        {
            get
            {
                // Not cached: every binding read calls CloudHelper again for the
                // MobileBackupInstall keyword, with the two flags passed as they stand.
                return (BIUCore.Cloud.CloudHelper.GetShortenerUrl(BIUCore.Cloud.CloudHelper.ShortenerUrlKeyword.MobileBackupInstall, true, false));
            }
        }

        public string GooglePlayUrl
        {
            get
            {
                return _googlePlayUrl;
            }
        }

        public ICommand OpenUrlCommand
        {
            get;
            private set;
        }
        public ICommand GoBackCommand
        {
            get;
            private set;
        }
        public ICommand GoForwardCommand
        {
            get;
            private set;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// MEF passes the aggregator here; null is rejected before any command exists, so a
        /// constructed instance always has its three commands.
        /// </summary>
        [ImportingConstructor]
        public PageAppInstallationViewModel(IEventAggregator eventAggregator)
        {
            if (eventAggregator == null)
            {
                throw new ArgumentNullException("eventAggregator");
            }

            EventAggregator = eventAggregator;
            InitCommands();
        }
        #endregion

        #region Functions
        private void InitCommands()
        {
            // The commands take object parameters; the three commands share one CanExcute
            // predicate, so they are enabled and disabled together.
            this.OpenUrlCommand = new DelegateCommand<object>(this.OnOpenUrl, this.CanExcute);
            this.GoBackCommand = new DelegateCommand<object>(this.OnGoBack, this.CanExcute);
            this.GoForwardCommand = new DelegateCommand<object>(this.OnGoForward, this.CanExcute);
        }
        private void OnOpenUrl(object parameter)
        {
            string urlStr = string.Empty;
            // Only a string parameter is accepted; null, a non-string such as an int, or "" leave
            // urlStr empty and the method returns without starting anything, while a bound
            // GooglePlayUrl string is launched.
            if (parameter is string)
            {
                urlStr = parameter as string;
            }
            if (string.IsNullOrEmpty(urlStr))
            {
                return;
            }

            // A failed launch is logged, not rethrown, so a bad URL or missing handler does not
            // escape the command.
            try
            {
                Utility.OnStartProcess(urlStr);
            }
            catch (Exception e)
            {
                BackItUp.NLogger.LogHelper.UILogger.Error("OnOpenUrl Failed", e);
            }
        }
        #endregion

        #region IViewInfo
        public string ViewName
        {
            get { return "PageAppInstallation"; }
        }
        public string ViewDescripton
        {
            get
            {
                // Localized title looked up on every read from the resource key.
                return ResourceProvider.LoadString("IDS_MOBILE_BACKUP_INSTALL_APP_TITLE");
            }
        }

        public System.Windows.Media.ImageSource Icon
        {
            get { return null; }
        }
        #endregion
        #region INavigationAware Members

        /// <summary>
        /// Returning true tells Prism to reuse this existing instance for any navigation request
        /// instead of creating a new view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Every arrival resets the state: back allowed, forward not.
            CanGoBack = true;
            CanGoForward = false;
        }

        public bool CanGoBack
        {
            get
            {
                return canGoBack;
            }
            set
            {
                // Raises the change notification even when the value is unchanged.
                canGoBack = value;
                this.RaisePropertyChanged("CanGoBack");
            }
        }

        public bool CanGoForward
        {
            get
            {
                return canGoForward;
            }
            set
            {
                canGoForward = value;
                this.RaisePropertyChanged("CanGoForward");
            }
        }

        private void OnGoBack(object obj)
        {
            // Back always leads to the mobile backup view, passing null as its argument.
            ViewController.Instance.GotoMobileBackupView(null);
        }

        private void OnGoForward(object obj)
        {
        }
        #endregion
        #region ICleanup

        private bool _alreadyDisposed = false;
        public void Cleanup()
        {
            this.Cleanup(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the flag; this class holds nothing else to release, and repeat calls return
        /// early.
        /// </summary>
        protected virtual void Cleanup(bool isCleanup)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            _alreadyDisposed = true;
        }

        /// <summary>
        /// The finalizer takes the false path, which only marks the instance as cleaned up.
        /// </summary>
        ~PageAppInstallationViewModel()
        {
            this.Cleanup(false);
        }
        #endregion
    }
}
