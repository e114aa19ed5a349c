/*
 * Drives the in-app store view. It points an embedded browser at a store start page built from a
 * topic, generation, country and XML snippet, and turns store callbacks into license and download
 * actions. A purchase either activates its license key at once or hands the product to the
 * download view model; when the download completes, this class's handler activates the key and
 * starts installation, and when installation completes, its handler may offer a restart.
 * Activation and removal go through the license setup, with an external helper program as a
 * fallback for certain results, then reload licenses and raise events. Serials activated while no
 * user is signed in are queued and registered with the account service at the next sign-in.
 */
namespace Elnolin.Plugins.AppStore.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Ellemex.License;
    using Ellemex.Library;
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.Helper;

    using Elnolin.Sdk;
    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Dialogs;
    using Elnolin.Sdk.Features.LastView;
    using Elnolin.Sdk.Helper;
    using Elnolin.Sdk.ViewModels;
    using Elnolin.Plugins.AppStore.Dialogs;
    using Elnolin.Plugins.AppStore.Properties;
    using Elnolin.Plugins.AppStore.Resources;
    using File = System.IO.File;

    /// <summary>
    /// Exported both as the IAppStore service and, under ContractName, as a view model. The
    /// explicit IAppStore members below can only be called through that interface.
    /// </summary>
    [Export(typeof(IAppStore))]
    [ExportViewModel(AppStoreViewModel.ContractName)]
    public class AppStoreViewModel : MainViewModelBase, IAppStore, ILastViewSupport
    {
        public override string Title
        {
            get
            {
                return Strings.IDS_PLUGIN_APP_STORE_MAINVIEW_TITLE;
            }
        }

        public override string Subtitle
        {
            get
            {
                return Strings.IDS_PLUGIN_APP_STORE_SIDEBAR_TITLE;
            }
        }

        /// <summary>
        /// The getter has a side effect. On the first read with no PreviousView, it records this
        /// view as its own previous view and sets isFirstEnterWithLastview, which later changes the
        /// back button text and GoBack. It always returns false, so the sidebar stays hidden.
        /// </summary>
        public override bool IsSidebarVisible
        {
            get
            {
                if (PreviousView == null)
                {
                    isFirstEnterWithLastview = true;
                    PreviousView = new MainViewStatus(AppStoreViewModel.ContractName, this);
                }

                return false;
            }
        }

        public override bool IsBrowsingView
        {
            get
            {
                return false;
            }
        }

        public override string BackButtonText
        {
            get
            {
                if (isFirstEnterWithLastview)
                {
                    return Strings.IDS_PLUGIN_APP_STORE_BACK_BUTTON;
                }

                return base.BackButtonText;
            }
        }

        /// <summary>
        /// Reads IsSidebarVisible, which is always false, so going back is always offered; the read
        /// can also trigger the PreviousView setup above.
        /// </summary>
        public override bool CanGoBack
        {
            get
            {
                return !IsSidebarVisible;
            }
        }

        /// <summary>
        /// When the view was entered with its self-made PreviousView, going back clears that state
        /// and selects the image library view directly instead of using the base history.
        /// </summary>
        public override void GoBack()
        {
            if (isFirstEnterWithLastview)
            {
                PreviousView = null;
                isFirstEnterWithLastview = false;
                MainView.TrySelectView("MainViewMode.ImageLibrary");
            }
            else
            {
                base.GoBack();
            }
        }

        public override bool HasTaskbarCenterButtonCutout
        {
            get
            {
                return false;
            }
        }

        public override bool HasTaskbarMenuButtonCutout
        {
            get
            {
                return false;
            }
        }

        protected override LibraryAdapter LibraryAdapter
        {
            get
            {
                return null;
            }
        }

        public const string ContractName = "AppStore.AppStoreViewModel";

        /// <summary>
        /// Topic restored by OnDeactivated and used until a caller supplies another one.
        /// </summary>
        public const WebLinkId DefaultTopicId = WebLinkId.AppStoreSelfUpdate;

        /// <summary>
        /// Stays true until a sign-in finds at least one license serial and registers it.
        /// </summary>
        private bool isFirstLoggedOn = true;

        /// <summary>
        /// Serials activated while no user was authenticated. Access is guarded by locking the list
        /// itself; the list is flushed to RegisterProduct at the next sign-in and emptied on
        /// sign-out.
        /// </summary>
        private readonly IList<IAbstractSerialNumber> trackingSerialNumbers = new List<IAbstractSerialNumber>();

        /// <summary>
        /// Products activated since their notification was last cleared. Activate adds ids without
        /// duplicates, while Inactivate and RemoveProductNotification remove them; every access
        /// holds the list's own lock.
        /// </summary>
        private readonly IList<EllemexProductId> newlyInstalledProducts = new List<EllemexProductId>();

        /// <summary>
        /// Navigated to the shop logout address on sign-out or on a country change, and disposed
        /// together with the view model.
        /// </summary>
        private WebBrowser webbrowser = new WebBrowser();

        /// <summary>
        /// Maps a product id to the display name of a purchase whose license resolved to a serial.
        /// Purchase overwrites the name when the same product is bought again, and
        /// GetPurchaseProductName reads it.
        /// </summary>
        private IDictionary<EllemexProductId, string> purchaseProductInfo = new Dictionary<EllemexProductId, string>();

        /// <summary>
        /// Maps a full product to its trial product. When a serial for a key product here is
        /// activated and is not itself an app-store demo, every app-store demo serial of the mapped
        /// trial product is removed. For example, activating BluePrint removes an app-store
        /// BluePrintTrial demo.
        /// </summary>
        private static readonly IDictionary<EllemexProductId, EllemexProductId> Retail2Trial = new Dictionary<EllemexProductId, EllemexProductId>()
        {
            { EllemexProductId.BundleCreations, EllemexProductId.CreationsOemAssistTrial },
            { EllemexProductId.BundleTotalMedia, EllemexProductId.TotalDemoUdl },
            { EllemexProductId.ToastMic, EllemexProductId.DemoToastMic },
            { EllemexProductId.BluePrint, EllemexProductId.BluePrintTrial },
        };

        private const string AsknetLogoutUrl = "https://shopping.vendor.example/shopctx/logout";

        /// <summary>
        /// A relative file name, so the File.Exists checks resolve it against the current working
        /// directory before any launch is attempted.
        /// </summary>
        private const string SerialHelper = "SerialHelper.exe";

        /// <summary>
        /// The prefixes are joined to their argument with no space; for example, "/a" plus a serial
        /// ABC gives the command line "/aABC".
        /// </summary>
        private const string CommandPrefixAddSerialNumber = "/a";

        private const string CommandPrefixRemoveSerialNumber = "/r";

        private const string CommandPrefixShowBluePlayerShortcut = "/s";

        /// <summary>
        /// Stored topic. The TopicId getter returns it only when it is AppStoreTopCorner and
        /// otherwise derives a theme topic.
        /// </summary>
        private WebLinkId topicId = DefaultTopicId;

        /// <summary>
        /// Post-data input for NavigateToStartPage; OnDeactivated resets it to empty and
        /// generationId to -1.
        /// </summary>
        private string xmlSnip;

        private int generationId;

        /// <summary>
        /// Chooses between posting to the configured home page and opening a web link.
        /// NavigateToStartPage resets it to Default after each successful navigation, so an
        /// Internal link is used only once.
        /// </summary>
        private StoreLinkType linkType;

        /// <summary>
        /// Passed to WebLinkHelper.CreateWebLink, and used only for Internal links.
        /// </summary>
        private bool requiresRunningNumber;

        /// <summary>
        /// Set when this view made itself its own PreviousView. It switches the back button text
        /// and GoBack behaviour until GoBack clears it.
        /// </summary>
        private bool isFirstEnterWithLastview;

        /// <summary>
        /// Hides the update info banner 10 seconds after the most recent ShowUpdateInformation
        /// call.
        /// </summary>
        private DispatcherTimer updateInfoTimer;

        /// <summary>
        /// Subscribes to the authentication, download and installation events of services taken
        /// from the composition container. The authentication service is optional because it is
        /// fetched with GetExportedValueOrDefault. The two view models are fetched with
        /// GetExportedValue, which throws when no export is found.
        /// </summary>
        public AppStoreViewModel()
        {
            var iUserAuthentication = CompositionHelper.Default.Container.GetExportedValueOrDefault<IUserAuthentication>();
            if (iUserAuthentication != null)
            {
                iUserAuthentication.UserAuthenticated += IUserAuthentication_UserAuthenticated;
                iUserAuthentication.AccountDataChanged += IUserAuthentication_AccountDataChanged;
                lock (trackingSerialNumbers)
                {
                    if (iUserAuthentication.IsAuthenticated && isFirstLoggedOn)
                    {
                        foreach (var e in trackingSerialNumbers)
                        {
                            RegisterProduct(e);
                        }

                        trackingSerialNumbers.Clear();
                    }
                }
            }

            var ProductDownloadVM = CompositionHelper.Default.Container.GetExportedValue<ProductDownloadViewModel>();
            if (ProductDownloadVM != null)
            {
                ProductDownloadVM.ProductDownloaded += this.ProductDownloadViewModel_ProductDownloaded;
            }

            var ProductInstallVM = CompositionHelper.Default.Container.GetExportedValue<ProductInstallationViewModel>();
            if (ProductInstallVM != null)
            {
                ProductInstallVM.ProductInstalled += this.ProductInstallationViewModel_ProductInstalled;
            }

            // Created disabled on the current thread's dispatcher, so its callback runs on that
            // thread at background priority; ShowUpdateInformation starts it.
            updateInfoTimer = new DispatcherTimer(
                    TimeSpan.FromSeconds(10), DispatcherPriority.Background, UpdateInfoTimerCallback, Dispatcher.CurrentDispatcher)
            { IsEnabled = false };
        }

        protected override void OnActivated()
        {
            base.OnActivated();

            // Records a market-browsing analytics event each time the view becomes active.
            GAnalyticsHelper.TrackEvent(
                "Market View",
                new string[]
                {
                    "General",
                    "Market",
                    "Market Browsing"
                });
        }

        /// <summary>
        /// Resets the navigation inputs so that a later page load without NavigateTo or Load uses
        /// the default topic, no snippet and generation -1.
        /// </summary>
        protected override void OnDeactivated()
        {
            base.OnDeactivated();

            this.xmlSnip = string.Empty;
            this.generationId = -1;
            this.topicId = DefaultTopicId;
        }

        /// <summary>
        /// Disposes the helper browser after the base cleanup. Nulling the field makes a repeated
        /// Dispose skip it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (webbrowser != null)
            {
                webbrowser.Dispose();
                webbrowser = null;
            }
        }

        /// <summary>
        /// Raised by Activate after a successful store. newlyInstalledProducts is updated only when
        /// this event has a subscriber.
        /// </summary>
        public event EventHandler<ActivationEventArgs> SerialNumberActivated;

        public event EventHandler<ActivationEventArgs> SerialNumberInactivated;

        public event EventHandler<ProductEventArgs> ProductPurchased;

        public event EventHandler<ProductEventArgs> ProductDownloaded;

        public event EventHandler<ProductEventArgs> ProductInstalled;

        public event EventHandler<PhotobookPurchasedEventArgs> PhotobookPurchased;

        public event EventHandler PhotobookCountryMismatch;

        public WebLinkId TopicId
        {
            get
            {
                // Example: a stored AppStoreTopCorner is returned as is. Otherwise, a
                // PagesContainer with version 7 or higher, or no container at all, gives
                // AppStoreModernTheme, and version 6 or lower gives AppStoreClassicTheme.
                if (topicId == WebLinkId.AppStoreTopCorner)
                {
                    return topicId;
                }
                else if (PagesContainer == null || PagesContainer.Version.Major > 6)
                {
                    return WebLinkId.AppStoreModernTheme;
                }
                else
                {
                    return WebLinkId.AppStoreClassicTheme;
                }
            }

            // Raises the change notification only on a real change, but always reloads the start
            // page, so assigning the same topic again still navigates.
            private set
            {
                if (topicId != value)
                {
                    topicId = value;
                    ReportPropertyChanged("TopicId");
                }

                this.NavigateToStartPage();
            }
        }

        /// <summary>
        /// Stores every navigation input first because NavigateToStartPage reads these fields.
        /// While the view is active, the TopicId setter navigates at once; while it is inactive,
        /// only the field is set and no navigation happens here. The view is then selected.
        /// </summary>
        void IAppStore.NavigateTo(WebLinkId topic, int genId, string xmlSnippet, StoreLinkType storeLinkType, bool runningNumberRequired)
        {
            xmlSnip = xmlSnippet;
            generationId = genId;
            linkType = storeLinkType;
            requiresRunningNumber = runningNumberRequired;

            if (IsActive)
            {
                this.TopicId = topic;
            }
            else
            {
                topicId = topic;
            }

            MainView.TrySelectView(AppStoreViewModel.ContractName);
        }

        /// <summary>
        /// Unlike NavigateTo, resets the link type to Default, leaves requiresRunningNumber
        /// unchanged and does not select the view. The setter navigates whether or not the view is
        /// active.
        /// </summary>
        void IAppStore.Load(WebLinkId topic, int genId, string xmlSnippet)
        {
            xmlSnip = xmlSnippet;
            generationId = genId;
            linkType = StoreLinkType.Default;
            TopicId = topic;
        }

        /// <summary>
        /// Raises ProductPurchased first, then either activates the license in place, when there is
        /// no download path, or downloads the product. Update products show a notice before
        /// downloading. For other products, the license is parsed so the product name can be
        /// recorded per product id. The analytics event is tracked at the end unless the notice
        /// returns something other than OK.
        /// </summary>
        void IAppStore.Purchase(string productName, string pathForDownload, string license, bool needUpdated, bool isExtension, string cookies)
        {
            if (string.IsNullOrEmpty(pathForDownload))
            {
                pathForDownload = AppStoreViewModel.GetPathForDownload(license);
            }

            var productPurchased = ProductPurchased;
            if (productPurchased != null)
            {
                productPurchased(this, new ProductEventArgs(productName));
            }

            if (string.IsNullOrEmpty(pathForDownload))
            {
                // No download path: the license is applied directly, without reloading the store
                // page.
                this.Activate(license, false);
            }
            else
            {
                if (needUpdated)
                {
                    // Any result other than OK ends the purchase before the download and before
                    // the analytics event.
                    if (UXMessageBox.Show(
                            string.Format(CultureInfo.CurrentCulture, isExtension ? Strings.IDS_PLUGIN_APP_STORE_BUY_NOW_PROMPT_EXTENSIONS : Strings.IDS_PLUGIN_APP_STORE_BUY_NOW_PROMPT_THEME_PACKS, productName),
                            Strings.IDS_PLUGIN_APP_STORE_BUY_NOW_TITLE,
                            MessageBoxButton.OK) != MessageBoxResult.OK)
                    {
                        return;
                    }
                }
                else
                {
                    // The four product ids listed get the creative pack notice; every product
                    // whose license resolves to a serial has its name recorded.
                    var serialNumber = Global.GetAbstractSerialNumber(license);
                    if (serialNumber != null)
                    {
                        var productId = serialNumber.GetProduct();
                        if ((EllemexProductId.Blueray == productId) ||
                            (EllemexProductId.HarddiskCreation == productId) ||
                            (EllemexProductId.HarddiskCreationUpdate == productId) ||
                            (EllemexProductId.BluePrintUpdate == productId))
                        {
                            UXMessageBox.Show(
                                string.Format(CultureInfo.CurrentCulture, Strings.IDS_PLUGIN_APP_STORE_BUY_NOW_PROMPT_THEME_PACKS, Strings.IDS_PLUGIN_APP_STORE_BUY_NOW_PROMPT_CREATIVE_PACK),
                                Strings.IDS_PLUGIN_APP_STORE_BUY_NOW_TITLE,
                                MessageBoxButton.OK);
                        }

                        // Add-or-replace: a second purchase of the same product id overwrites the
                        // stored name.
                        if (!purchaseProductInfo.Any(item => item.Key == productId))
                        {
                            var info = new KeyValuePair<EllemexProductId, string>(productId, productName);
                            purchaseProductInfo.Add(info);
                        }
                        else
                        {
                            purchaseProductInfo[productId] = productName;
                        }
                    }
                }

                var productInstallationViewModel = CompositionHelper.Default.Container.GetExportedValue<ProductInstallationViewModel>();
                // Nothing is downloaded while a product of the same name is installing. When
                // Download returns false, the license is activated directly, so the key is still
                // applied.
                if ((productInstallationViewModel != null) && !productInstallationViewModel.IsInstalling(productName))
                {
                    if (!ProductDownloadViewModel.Download(
                        productName,
                        pathForDownload,
                        cookies,
                        new ProductInformation()
                        {
                            Name = productName,
                            License = license,
                            NeedUpdated = needUpdated,
                            IsExtension = isExtension
                        }))
                    {
                        this.Activate(license, false);
                    }
                }
            }

            GAnalyticsHelper.TrackLevelThreeEvent("Market View", new string[] { "Market Browsing", "Purchase product" });
        }

        /// <summary>
        /// Calls the same store operation as Activate with an extra OEM flag. It neither reloads
        /// licenses nor raises events. It returns true for Success, SerialNumberStored and the
        /// three other listed results, and false for any other result.
        /// </summary>
        bool IAppStore.CheckSerialNumber(string serialNumber)
        {
            using (var licenseSetup = Global.GetLicenseSetup(true))
            {
                var error = licenseSetup.StoreSerialNumber(
                    serialNumber,
                    ILicenseSetup.StoreSerialNumberInputFlags.SerialParsingFlag_ApplyAllChange | ILicenseSetup.StoreSerialNumberInputFlags.SerialParsingFlag_OemInPlatForm,
                    InstallerCategory.Default,
                    EllemexApplicationId.Default);

                Trace.TraceInformation(error.ToString());
                return (error == ILicenseSetup.Error.Success)
                        || (error == ILicenseSetup.Error.VarificationSerialNumberLimited)
                        || (error == ILicenseSetup.Error.StoreSerialStringNodifyTryToChange)
                        || (error == ILicenseSetup.Error.VarificationGlobalLicenseSystemFile)
                        || (error == ILicenseSetup.Error.SerialNumberStored);
            }
        }

        ILicenseSetup.Error IAppStore.Activate(string serialNumber)
        {
            return Activate(serialNumber, true);
        }

        /// <summary>
        /// Stores the serial and, on success, removes matching app-store trial serials, reloads
        /// licenses, optionally reloads the page, and registers or queues the serial. It then
        /// updates the notification list, raises SerialNumberActivated and may launch the shortcut
        /// helper. The returned error can come from the helper's exit code.
        /// </summary>
        private ILicenseSetup.Error Activate(string serialNumber, bool needReloading)
        {
            using (var licenseSetup = Global.GetLicenseSetup(true))
            {
                var error = licenseSetup.StoreSerialNumber(
                    serialNumber,
                    ILicenseSetup.StoreSerialNumberInputFlags.SerialParsingFlag_ApplyAllChange,
                    InstallerCategory.Default,
                    EllemexApplicationId.Default);

                Trace.TraceInformation(error.ToString());

                // Only the NodifyTryToChange result goes to the helper, and only when the helper
                // file exists and the serial passes IsSafeCommandArgument. The exit code is then
                // read as an ILicenseSetup.Error. If the launch throws, the original error is
                // kept.
                if ((error == ILicenseSetup.Error.StoreSerialStringNodifyTryToChange) && File.Exists(SerialHelper) && IsSafeCommandArgument(serialNumber))
                {
                    try
                    {
                        var process = Process.Start(SerialHelper, CommandPrefixAddSerialNumber + serialNumber);
                        if (process != null)
                        {
                            process.WaitForExit();
                            error = (ILicenseSetup.Error)process.ExitCode;
                        }
                    }
                    catch (Win32Exception ex)
                    {
                        Trace.TraceInformation(ex.Message);
                    }
                }

                if (error == ILicenseSetup.Error.Success)
                {
                    var iAbstractSerialNumber = Global.GetAbstractSerialNumber(serialNumber);
                    if (iAbstractSerialNumber != null)
                    {
                        // Any serial that is not an app-store demo can replace trials. For
                        // example, activating a retail BundleTotalMedia key removes app-store demo
                        // serials of TotalDemoUdl through Inactivate, which reloads licenses and
                        // raises SerialNumberInactivated for each one.
                        if (!iAbstractSerialNumber.IsAppStoreDistributon() || !iAbstractSerialNumber.IsDemo())
                        {
                            EllemexProductId trialprodId;
                            if (Retail2Trial.TryGetValue(iAbstractSerialNumber.GetProduct(), out trialprodId))
                            {
                                foreach (var se in LicenseHelper.AbstractSerialNumbers)
                                {
                                    if (se.IsAppStoreDistributon() && se.IsDemo() && (se.GetProduct() == trialprodId))
                                    {
                                        this.Inactivate(se);
                                    }
                                }
                            }
                        }

                        LicenseHelper.ReloadLicense();

                        // The public Activate path and the download handler pass true; Purchase
                        // passes false, so a key applied during purchase leaves the page as it is.
                        if (needReloading)
                        {
                            this.NavigateToStartPage();
                        }

                        // Registered with the account service now if a user is signed in;
                        // otherwise queued for the next sign-in.
                        lock (trackingSerialNumbers)
                        {
                            var iUserAuthentication = CompositionHelper.Default.Container.GetExportedValueOrDefault<IUserAuthentication>();
                            if ((iUserAuthentication != null) && iUserAuthentication.IsAuthenticated)
                            {
                                RegisterProduct(iAbstractSerialNumber);
                            }
                            else
                            {
                                trackingSerialNumbers.Add(iAbstractSerialNumber);
                            }
                        }

                        // Copying the handler to a local prevents an unsubscription between the
                        // null check and the call from causing a null call. The product is
                        // recorded before the event is raised, so handlers see it in the list.
                        var serialNumberActivated = this.SerialNumberActivated;
                        if (serialNumberActivated != null)
                        {
                            lock (newlyInstalledProducts)
                            {
                                if (!newlyInstalledProducts.Contains(iAbstractSerialNumber.GetProduct()))
                                {
                                    newlyInstalledProducts.Add(iAbstractSerialNumber.GetProduct());
                                }
                            }

                            serialNumberActivated(this, new ActivationEventArgs(iAbstractSerialNumber));
                        }

                        // The three limitations are read one after another into the shared
                        // StreamLimitValue. The shortcut helper runs only if all three reads
                        // succeed, all three states are above StateDisabled and the helper exists.
                        // WaitForExit blocks the calling thread until the helper ends.
                        int StreamLimitValue = -1;
                        Ellemex.License.EnumLicenseLimitationState StreamLimitState = Ellemex.License.EnumLicenseLimitationState.StateDisabled;
                        Ellemex.License.EnumLicenseLimitationState AppActiveLimitState = Ellemex.License.EnumLicenseLimitationState.StateDisabled;
                        Ellemex.License.EnumLicenseLimitationState BluePlayerActiveState = Ellemex.License.EnumLicenseLimitationState.StateDisabled;

                        if (iAbstractSerialNumber.InternalGetLimitation(Ellemex.License.LicenseLimitationId.StreamLimit, ref StreamLimitValue, ref StreamLimitState) == Ellemex.License.InternalGetLimitation_Error.Success
                            && iAbstractSerialNumber.InternalGetLimitation(Ellemex.License.LicenseLimitationId.BluePlayTransactedApplication, ref StreamLimitValue, ref AppActiveLimitState) == Ellemex.License.InternalGetLimitation_Error.Success
                            && iAbstractSerialNumber.InternalGetLimitation(Ellemex.License.LicenseLimitationId.BluePlayerLimitNCC1701SN073, ref StreamLimitValue, ref BluePlayerActiveState) == Ellemex.License.InternalGetLimitation_Error.Success)
                        {
                            if (StreamLimitState > Ellemex.License.EnumLicenseLimitationState.StateDisabled && AppActiveLimitState > Ellemex.License.EnumLicenseLimitationState.StateDisabled && BluePlayerActiveState > Ellemex.License.EnumLicenseLimitationState.StateDisabled && File.Exists(SerialHelper))
                            {
                                try
                                {
                                    var process = Process.Start(SerialHelper, CommandPrefixShowBluePlayerShortcut);
                                    if (process != null)
                                    {
                                        process.WaitForExit();
                                    }
                                }
                                catch (Win32Exception ex)
                                {
                                    Trace.TraceInformation(ex.Message);
                                }
                            }
                        }
                    }

                    // Makes WPF re-query CanExecute, so command-bound controls reflect the new
                    // license state.
                    CommandManager.InvalidateRequerySuggested();
                }

                return error;
            }
        }

        /// <summary>
        /// Returns false for null, empty, any whitespace or a double quote, so the serial stays a
        /// single token after the "/a" prefix. For example, "AB CD" returns false, and the helper
        /// is then skipped.
        /// </summary>
        private static bool IsSafeCommandArgument(string value)
        {
            return !string.IsNullOrEmpty(value) && value.All(c => !char.IsWhiteSpace(c) && c != '"');
        }

        void IAppStore.Inactivate(string serialNumber)
        {
            // A serial string that cannot be parsed is ignored silently.
            var iAbstractSerialNumber = Global.GetAbstractSerialNumber(serialNumber);
            if (iAbstractSerialNumber != null)
            {
                this.Inactivate(iAbstractSerialNumber);
            }
        }

        /// <summary>
        /// A negative RemoveSerialNumber result counts as failure. In that case the helper runs
        /// with "/r" and the password-encoded serial, and its exit code replaces the result. A
        /// non-negative result reloads licenses, refreshes commands and, if someone subscribed,
        /// clears the product's notification and raises SerialNumberInactivated.
        /// </summary>
        private void Inactivate(IAbstractSerialNumber serial)
        {
            using (var licenseSetup = Global.GetLicenseSetup(true))
            {
                var result = licenseSetup.RemoveSerialNumber(serial);
                if (result < 0)
                {
                    if (File.Exists(SerialHelper))
                    {
                        try
                        {
                            var process = Process.Start(SerialHelper, CommandPrefixRemoveSerialNumber + serial.GetFormattedSerialString(SerialFormat_Flag.PasswordEncoding));
                            if (process != null)
                            {
                                process.WaitForExit();
                                result = process.ExitCode;
                            }
                        }
                        catch (Win32Exception ex)
                        {
                            Trace.TraceInformation(ex.Message);
                        }
                    }
                }

                if (result >= 0)
                {
                    LicenseHelper.ReloadLicense();
                    CommandManager.InvalidateRequerySuggested();

                    var serialNumberInactivated = this.SerialNumberInactivated;
                    if (serialNumberInactivated != null)
                    {
                        lock (newlyInstalledProducts)
                        {
                            this.newlyInstalledProducts.Remove(serial.GetProduct());
                        }

                        serialNumberInactivated(this, new ActivationEventArgs(serial));
                    }
                }
            }
        }

        /// <summary>
        /// Throws for a null array and returns true when at least one id was in the list. Example:
        /// with the list {A}, a call with (A, B) removes A and returns true; a repeat returns
        /// false. Because List.Remove drops one occurrence, this relies on Activate never adding
        /// duplicates.
        /// </summary>
        bool IAppStore.RemoveProductNotification(params EllemexProductId[] productIds)
        {
            if (productIds == null)
            {
                throw new ArgumentNullException("productIds");
            }

            lock (newlyInstalledProducts)
            {
                bool result = false;
                foreach (var productId in productIds)
                {
                    if (newlyInstalledProducts.Remove(productId))
                    {
                        result = true;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Null or empty input raises nothing. For example, "12,34" raises the event with the ids
        /// "12" and "34". Split keeps empty entries, so "12,,34" yields an empty id in the middle.
        /// </summary>
        void IAppStore.OnPhotobookPurchased(string referenceIds)
        {
            if (string.IsNullOrEmpty(referenceIds))
            {
                return;
            }

            var photobookPurchased = this.PhotobookPurchased;
            if (photobookPurchased != null)
            {
                photobookPurchased(this, new PhotobookPurchasedEventArgs(referenceIds.Split(',').AsEnumerable()));
            }
        }

        void IAppStore.OnPhotobookCountryMismatch()
        {
            var photobookCountryMismatch = this.PhotobookCountryMismatch;
            if (photobookCountryMismatch != null)
            {
                photobookCountryMismatch(this, new EventArgs());
            }
        }

        /// <summary>
        /// Converts the serial's license fields to strings for the account service, with every
        /// number formatted in the current culture. It throws for a null serial and does nothing
        /// without an authentication service. It does not check the sign-in state itself; its
        /// callers do.
        /// </summary>
        private static void RegisterProduct(IAbstractSerialNumber serial)
        {
            if (serial == null)
            {
                throw new ArgumentNullException("serial");
            }

            var iUserAuthentication = CompositionHelper.Default.Container.GetExportedValueOrDefault<IUserAuthentication>();
            if (iUserAuthentication != null)
            {
                string generation = string.Empty;

                SerialNumberGenerationId generationID = serial.GetGeneration();

                // A serial with no generation falls back to the application's
                // "Ellemex.Global.Generation" resource string. Any other generation is sent as its
                // numeric value.
                if (SerialNumberGenerationId.None == generationID)
                {
                    generation = (string)System.Windows.Application.Current.Resources["Ellemex.Global.Generation"];
                }
                else
                {
                    generation = ((int)generationID).ToString(CultureInfo.CurrentCulture);
                }

                // The distribution text is "oem" for OEM serials, "retail" for retail serials and
                // "demo" for demo serials. A serial matching none of these keeps "oem".
                var distribution = "oem";
                if (serial.IsOEMDistribution())
                {
                    distribution = "oem";
                }
                else
                {
                    if (serial.IsRetailDistribution())
                    {
                        distribution = "retail";
                    }
                    else
                    {
                        if (serial.IsDemo())
                        {
                            distribution = "demo";
                        }
                    }
                }

                // The seventh argument packs the distribution into the bits above 16 and ORs in
                // the OEM value. For example, distribution 2 with OEM 5 gives (2 << 16) | 5 =
                // 131077.
                iUserAuthentication.RegisterProduct(
                    generation,
                    distribution,
                    ((int)serial.GetProductGroup()).ToString(CultureInfo.CurrentCulture),
                    ((int)serial.GetProduct()).ToString(CultureInfo.CurrentCulture),
                    ((int)serial.GetDistrib()).ToString(CultureInfo.CurrentCulture),
                    "4",
                    ((((int)serial.GetDistrib()) << 16) | serial.GetOEM()).ToString(CultureInfo.CurrentCulture),
                    null);
            }
        }

        /// <summary>
        /// On sign-in, the first license serial is registered once, then queued serials are
        /// flushed. isFirstLoggedOn stays true if no serial existed at that sign-in. On sign-out,
        /// the queue is dropped and the shop logout page is loaded, with browser errors traced
        /// rather than thrown.
        /// </summary>
        private void IUserAuthentication_UserAuthenticated(object sender, AuthenticationEventArgs e)
        {
            if (e.IsAuthenticated)
            {
                var serialNumber = LicenseHelper.AbstractSerialNumbers.FirstOrDefault();
                if (isFirstLoggedOn && serialNumber != null)
                {
                    RegisterProduct(serialNumber);
                    isFirstLoggedOn = false;
                }

                lock (trackingSerialNumbers)
                {
                    foreach (var serial in trackingSerialNumbers)
                    {
                        RegisterProduct(serial);
                    }

                    trackingSerialNumbers.Clear();
                }
            }
            else
            {
                lock (trackingSerialNumbers)
                {
                    trackingSerialNumbers.Clear();
                }

                try
                {
                    webbrowser.Navigate(new Uri(AsknetLogoutUrl));
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
        }

        /// <summary>
        /// Reacts only to Country changes. A State that is null, true or not a bool at all (the as
        /// cast yields null) reloads the start page, whose post data includes the country, and logs
        /// out of the shop session.
        /// </summary>
        private void IUserAuthentication_AccountDataChanged(object sender, AccountDataEventArgs e)
        {
            if (e.Properties.Contains("Country"))
            {
                var ok = e.State as bool?;
                if ((ok == null) || (ok == true))
                {
                    this.NavigateToStartPage();
                    try
                    {
                        webbrowser.Navigate(new Uri(AsknetLogoutUrl));
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Throws when the arguments or product information are missing. It raises
        /// ProductDownloaded, then activates a given license with a page reload, then installs from
        /// the local path. The install runs whatever the activation result.
        /// </summary>
        private void ProductDownloadViewModel_ProductDownloaded(object sender, ProductInformationEventArgs e)
        {
            if ((e == null) || (e.ProductInformation == null))
            {
                throw new ArgumentNullException("e");
            }

            var productDownloaded = this.ProductDownloaded;
            if (productDownloaded != null)
            {
                productDownloaded(this, new ProductEventArgs(e.ProductInformation.Name));
            }

            if (!string.IsNullOrEmpty(e.ProductInformation.License))
            {
                Activate(e.ProductInformation.License, true);
            }

            var productInstallationViewModel = CompositionHelper.Default.Container.GetExportedValue<ProductInstallationViewModel>();
            if (productInstallationViewModel != null)
            {
                productInstallationViewModel.Install(e.LocalPath, e.ProductInformation);
            }
        }

        /// <summary>
        /// Raises ProductInstalled with the license as SerialNumber. For products marked
        /// NeedUpdated, the restart dialog is queued on the dispatcher so it shows after this
        /// handler returns, and its closing sets IsUpdatesAvailable.
        /// </summary>
        private void ProductInstallationViewModel_ProductInstalled(object sender, ProductInformationEventArgs e)
        {
            var productInstalled = this.ProductInstalled;
            if (productInstalled != null)
            {
                productInstalled(this, new ProductEventArgs(e.ProductInformation.Name) { SerialNumber = e.ProductInformation.License });
            }

            Dispatcher.BeginInvoke(
                new Action(
                () =>
                            {
                                if (e.ProductInformation.NeedUpdated)
                                {
                                    RestartMediaHubDialog.ShowRestartDialog(OnCloseingRestartDialog);
                                }
                            }));
        }

        /// <summary>
        /// Does nothing without a PagesContainer. The country is empty unless a user is signed in.
        /// A non-Internal link type posts topic data to the configured home page, while Internal
        /// opens the URL of a web link built for the topic and disposes the link afterwards.
        /// Exceptions are traced, and in that case linkType is not reset.
        /// </summary>
        public void NavigateToStartPage()
        {
            if (PagesContainer != null)
            {
                try
                {
                    var country = string.Empty;
                    var authentication = CompositionHelper.Default.Container.GetExportedValueOrDefault<IUserAuthentication>();
                    if ((authentication != null) && authentication.IsAuthenticated)
                    {
                        country = authentication.AccountData.Country;
                    }

                    if (this.linkType != StoreLinkType.Internal)
                    {
                        var data = AppStoreTopicHelper.GetPostDataOfTopicId(TopicId, generationId, country, xmlSnip);
                        PagesContainer.Navigate(new Uri(Settings.Default.EllemexAppStoreHomePageUrl), string.Empty, data, string.Empty);
                    }
                    else
                    {
                        using (var webLink = WebLinkHelper.CreateWebLink(TopicId, requiresRunningNumber))
                        {
                            PagesContainer.Navigate(new Uri(webLink.GetURL()), string.Empty, null, string.Empty);
                        }
                    }

                    linkType = StoreLinkType.Default;
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
        }

        private static string GetPathForDownload(string license)
        {
            return string.Empty;
        }

        public WebBrowser PagesContainer { get; set; }

        /// <summary>
        /// Returns an empty string for any product not purchased through Purchase during this
        /// object's lifetime.
        /// </summary>
        public string GetPurchaseProductName(EllemexProductId id)
        {
            if (purchaseProductInfo.Any(item => item.Key == id))
            {
                return purchaseProductInfo[id];
            }

            return string.Empty;
        }

        public bool IsOffline
        {
            get
            {
                return isOffline;
            }

            set
            {
                if (isOffline != value)
                {
                    isOffline = value;
                    ReportPropertyChanged("IsOffline");
                }
            }
        }

        /// <summary>
        /// Resolves the last-view service exported under the contract name "AppStore" on each read.
        /// </summary>
        ILastView ILastViewSupport.LastView
        {
            get { return CompositionHelper.Default.Container.GetExportedValue<Elnolin.Sdk.Features.LastView.ILastView>("AppStore"); }
        }

        /// <summary>
        /// Set to true when the restart dialog closes; the change notification is raised only on a
        /// real change.
        /// </summary>
        public bool IsUpdatesAvailable
        {
            get
            {
                return isUpdatesAvailable;
            }

            set
            {
                if (isUpdatesAvailable != value)
                {
                    isUpdatesAvailable = value;
                    ReportPropertyChanged("IsUpdatesAvailable");
                }
            }
        }

        public static string RestartTitle
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_PLUGIN_APP_STORE_RESTART_TITLE, Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE);
            }
        }

        public static string RestartInstruction
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_PLUGIN_APP_STORE_RESTART_INSTRUCTION, Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE);
            }
        }

        public static string RestartOptionOne
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_PLUGIN_APP_STORE_RESTART_OPTION_ONE, Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE);
            }
        }

        public static string RestartOptionTwo
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_PLUGIN_APP_STORE_RESTART_OPTION_TWO, Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE);
            }
        }

        public static string RestartDescriptionTwo
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_PLUGIN_APP_STORE_RESTART_DESCRIPTION_TWO, Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE);
            }
        }

        public static string UpdatesAvailablePrompt
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_PLUGIN_APP_STORE_UPDATES_AVAILABLE_PROMPT, Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE);
            }
        }

        /// <summary>
        /// Each read builds a new command that can always execute. It hides the restart dialog and
        /// then shuts the application down.
        /// </summary>
        public static ICommand RestartNowCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (e) => true,
                    ExecuteCallback = (e) =>
                    {
                        RestartMediaHubDialog.HideRestartDialog();
                        System.Windows.Application.Current.Shutdown();
                    }
                };
            }
        }

        /// <summary>
        /// Each read builds a new command that only hides the restart dialog and leaves the
        /// application running.
        /// </summary>
        public static ICommand RestartLaterCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (e) => true,
                    ExecuteCallback = (e) =>
                    {
                        RestartMediaHubDialog.HideRestartDialog();
                    }
                };
            }
        }

        public bool IsShowUpdateInfo
        {
            get
            {
                return isShowUpdateInfo;
            }

            set
            {
                if (isShowUpdateInfo != value)
                {
                    isShowUpdateInfo = value;
                    ReportPropertyChanged("IsShowUpdateInfo");
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, this raises the change notification even when the value is
        /// unchanged.
        /// </summary>
        public string UpdateInfoContent
        {
            get
            {
                return updateInfoContent;
            }

            set
            {
                updateInfoContent = value;
                ReportPropertyChanged("UpdateInfoContent");
            }
        }

        /// <summary>
        /// Empty content is ignored. Stopping and then starting the timer restarts the 10-second
        /// countdown, so the banner stays up 10 seconds after the latest message: messages at 0 s
        /// and 6 s hide at 16 s.
        /// </summary>
        public void ShowUpdateInformation(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            if (updateInfoTimer != null)
            {
                updateInfoTimer.Stop();
                updateInfoTimer.Start();
            }

            UpdateInfoContent = content;
            IsShowUpdateInfo = true;
        }

        /// <summary>
        /// Each read builds a new command that hides the update banner immediately, ahead of the
        /// timer.
        /// </summary>
        public ICommand CloseUpdateInfoCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (e) => true,
                    ExecuteCallback = (e) =>
                    {
                        IsShowUpdateInfo = false;
                    }
                };
            }
        }

        /// <summary>
        /// Runs when the restart dialog is closing and flags updates as available whichever option
        /// was chosen; the cancel flag is left untouched.
        /// </summary>
        private void OnCloseingRestartDialog(object sender, CancelEventArgs e)
        {
            this.IsUpdatesAvailable = true;
        }

        /// <summary>
        /// Stops the timer so it fires once per ShowUpdateInformation call, then hides the banner.
        /// </summary>
        private void UpdateInfoTimerCallback(object sender, EventArgs e)
        {
            updateInfoTimer.Stop();
            this.IsShowUpdateInfo = false;
        }

        private bool isOffline;

        private bool isUpdatesAvailable;

        private bool isShowUpdateInfo;

        private string updateInfoContent;
    }
}
