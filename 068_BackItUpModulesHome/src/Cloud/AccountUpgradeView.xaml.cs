/*
 * Hosts an embedded browser overlay in a WPF user control to show an account-upgrade page.
 * Notifications from the view model switch the view between the browser area and a waiting mask.
 * On load the control builds the overlay if there is none, wires its browser events and subscribes
 * to the view model. On unload it unsubscribes and tears the overlay down, so the next load builds
 * a fresh one. Notifications and page completion are run on the application dispatcher before any
 * control is touched, and requests for a new browser window are cancelled and handed to the shell
 * for http/https addresses.
 */
using BackItUp.NLogger;
using BackItUp.Theme.CustomControl.WebBrowser;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Utilities.Common;

namespace BackItUp.Modules.Home.Cloud
{
    /// <summary>
    /// Interaction logic for AccountUpgradeView.xaml
    /// </summary>
    [Export("AccountUpgradeView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AccountUpgradeView : System.Windows.Controls.UserControl, IDisposable
    {
        /// <summary>
        /// Null before the first load and after unload or dispose; the next load recreates it and
        /// attaches its handlers.
        /// </summary>
        private WebBrowserOverlay wbo;
        /// <summary>
        /// Makes Dispose(bool) run its cleanup at most once, whether it is reached from Dispose()
        /// or from the finalizer.
        /// </summary>
        private bool _alreadyDisposed = false;

        /// <summary>
        /// The imported view model is stored as the DataContext, so setting it also sets the
        /// binding context; the getter returns null whenever the DataContext holds another type.
        /// </summary>
        [Import]
        public AccountUpgradeViewModel ViewModel
        {
            get { return this.DataContext as AccountUpgradeViewModel; }
            set { this.DataContext = value; }
        }

        public AccountUpgradeView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Both the browser area and the mask start collapsed; DocumentCompleted later reveals
            // the browser, and the mask appears only on a failure here or on a notification.
            BdBrowserAccountUpgrade.Visibility = System.Windows.Visibility.Collapsed;
            WaitingMask.Visibility = System.Windows.Visibility.Collapsed;

            try
            {
                // Only a load with no live overlay (first load, or after Unloaded cleared it)
                // builds one, so the handlers below are attached once per overlay.
                if (null == wbo)
                {
                    wbo = new WebBrowserOverlay(BdBrowserAccountUpgrade);

                    wbo.WebBrowser.BeforeNewWindow += new EventHandler(WebBrowser_BeforeNewWindow);
                    wbo.WebBrowser.Navigating += fwb_Navigating;
                    wbo.WebBrowser.Navigated += fwb_Navigated;
                    wbo.WebBrowser.DocumentCompleted += WebBrowser_DocumentCompleted;
                }

                wbo.IsEnabled = true;

                if (null != ViewModel)
                {
                    ViewModel.Loaded(sender, e);
                    // Paired with the removal in Unloaded; a new delegate for the same target and
                    // method compares equal, so it removes this subscription.
                    ViewModel.UINotification += new Event.AccountUpgradeUINotificationEventHandler(ViewModel_UINotification);
                }
            }
            catch (Exception ex)
            {
                // If building the overlay or the view model's Loaded throws, the mask is left
                // showing; the page view is still tracked below.
                LogHelper.UILogger.Debug("new WebBrowserOverlay exception", ex);

                WaitingMask.Visibility = System.Windows.Visibility.Visible;
            }

            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.WebUpgrade);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (null != ViewModel)
            {
                ViewModel.UINotification -= new Event.AccountUpgradeUINotificationEventHandler(ViewModel_UINotification);
                ViewModel.Unloaded(sender, e);
            }

            if (null != wbo)
            {
                wbo.WebBrowser.Navigating -= fwb_Navigating;
                wbo.WebBrowser.Navigated -= fwb_Navigated;
                wbo.WebBrowser.DocumentCompleted -= WebBrowser_DocumentCompleted;
                wbo.Dispose();
                wbo.Close();
                wbo = null;
            }
        }

        private void ViewModel_UINotification(object sender, Event.AccountUpgradeUINotificationEventArgs args)
        {
            // Invoke is synchronous: the notifying thread waits until the UI thread has run this
            // switch at Background priority.
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
            {
                switch (args.Status)
                {
                    case Event.AccountUpgradeUINotificationEventArgs.UIStatus.NetworkDisconnected:
                        {
                            BdBrowserAccountUpgrade.Visibility = System.Windows.Visibility.Collapsed;

                            WaitingMask.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        break;
                    case Event.AccountUpgradeUINotificationEventArgs.UIStatus.RefreshAccountInfo:
                        {
                            // Hides and disables the overlay while account info refreshes; the
                            // next load sets IsEnabled back to true.
                            wbo.Visibility = System.Windows.Visibility.Collapsed;
                            wbo.IsEnabled = false;

                            WaitingMask.Visibility = Visibility.Visible;
                        }
                        break;
                    case Event.AccountUpgradeUINotificationEventArgs.UIStatus.StartToNavigate:
                        {
                            WaitingMask.Visibility = System.Windows.Visibility.Visible;

                            try
                            {
                                // With no NavigationUri the mask stays visible and nothing is
                                // navigated.
                                if (null != args.NavigationUri)
                                {
                                    wbo.WebBrowser.Navigate(args.NavigationUri);
                                    LogHelper.UILogger.DebugFormat("Navigate to uri: {0}", args.NavigationUri.AbsoluteUri);
                                }
                            }
                            catch (Exception exe)
                            {
                                LogHelper.UILogger.Error("Failed", exe);
                            }
                        }
                        break;
                }
            }));
        }

        private void WebBrowser_BeforeNewWindow(object sender, EventArgs e)
        {
            LogHelper.UILogger.Debug("WebBrowser_BeforeNewWindow");

            // The event is declared with EventArgs, so the extended args are cast here to read Url
            // and set Cancel.
            WebBrowserExtendedNavigatingEventArgs external = e as WebBrowserExtendedNavigatingEventArgs;

            Uri target;
            // An absolute http or https address opens through the shell; a relative address fails
            // TryCreate and a non-web scheme such as mailto fails IsWebScheme, so both are only
            // logged.
            if (Uri.TryCreate(external.Url, UriKind.Absolute, out target) && IsWebScheme(target))
            {
                Utilities.WindowsAPI.ShellAPI.ShellExecute(
                    System.IntPtr.Zero, "open", target.AbsoluteUri, "", "", Utilities.WindowsAPI.ShellAPI.ShowCommands.SW_NORMAL);
            }
            else
            {
                LogHelper.UILogger.DebugFormat("New window not opened for uri: {0}", external.Url);
            }

            // Set on both branches, so the embedded browser never opens a window of its own.
            external.Cancel = true;
        }

        private static bool IsWebScheme(Uri uri)
        {
            return string.Equals(uri.Scheme, Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase)
                || string.Equals(uri.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase);
        }

        private void fwb_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
        }

        private void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                // Reveals the browser, fits the overlay to its host and hides the mask; wbo is
                // checked because unload may have cleared it before this queued action runs.
                System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    BdBrowserAccountUpgrade.Visibility = System.Windows.Visibility.Visible;

                    if (null != wbo)
                    {
                        wbo.AutoReSize();
                    }

                    WaitingMask.Visibility = System.Windows.Visibility.Collapsed;

                    LogHelper.UILogger.Debug("docEvents_onreadystatechange complete.");
                }));
            }
            catch (Exception)
            {
            }
        }

        private void fwb_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
        }

        #region Core Dispose Pattern
        /// <summary>
        /// Managed members are released only when called from Dispose(); the finalizer passes false
        /// and only sets the flag.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                //release all managed resources
                if (null != ViewModel)
                {
                    ViewModel.Dispose();
                }
                if (null != wbo)
                {
                    // Same teardown order as Unloaded; clearing the field makes a later Unloaded
                    // skip its overlay teardown.
                    wbo.Dispose();
                    wbo.Close();
                    wbo = null;
                }
            }

            _alreadyDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~AccountUpgradeView()
        {
            Dispose(false);
        }
        #endregion
    }
}
