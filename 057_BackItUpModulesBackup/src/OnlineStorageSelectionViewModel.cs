/*
 * Drives the backup wizard step where the user picks a signed-in online storage account as the
 * backup target. On each load it rebuilds the storage tiles from the cloud and WebDAV managers,
 * pre-checks the tile that matches the job carried in the navigation parameters, and makes that
 * tile the current storage. Checking a tile that is not signed in opens the matching sign-in flow:
 * a WebDAV dialog, a Google OAuth client, or a sign-in window. A tile's sign-in state decides
 * CanGoForward, and a running sign-in disables going back. Moving back or forward first writes the
 * choice into the shared navigation parameters, and a right-click signs an account out after
 * deleting its online jobs.
 */
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.CommonUtility;
using BackItUp.Infrastructure.Composition;
using BackItUp.Infrastructure.Extensions;
using BackItUp.Infrastructure.Interface;
using BackItUp.Infrastructure.Navigation;
using BackItUp.Infrastructure.ViewService;
using BackItUp.Modules.Backup.Controls;
using BackItUp.Modules.Backup.Model;
using BackItUp.Theme;
using BackItUp.Theme.CustomControl;
using BIUCore;
using BIUCore.Cloud;
using BIUCore.Job;
using BIUCore.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Utilities;
using Utilities.Common;

namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// MEF exports a new instance for every import (NonShared), so each navigation to this step can
    /// get its own tile list and sign-in state.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class OnlineStorageSelectionViewModel : ViewModelBase, IViewInfo, IEllemexGuideTracking, INavigationAware, ICleanup, INavigationExtension
    {
        /// <summary>
        /// Set in OnNavigatedTo from the region's navigation service, and used by OnGoBack to
        /// return to the previous wizard step.
        /// </summary>
        IRegionNavigationJournal _navigationJournal;
        private Infrastructure.Services.OnlineStorageHttpServer _httpServer;
        /// <summary>
        /// Non-null only while a Google sign-in started by GotoSignInWindow is being awaited. The
        /// stop command and Cleanup act on it only in that window.
        /// </summary>
        private GoogleOAuthClient googleOAuthClient;
        /// <summary>
        /// Guards Cleanup(bool) so that tiles are disposed at most once, whether Cleanup runs
        /// explicitly or from the finalizer.
        /// </summary>
        private bool _alreadyDisposed;
        private bool canGoBack;
        private bool canGoForward;

        [Import]
        public IRegionManager RegionManager { get; set; }
        /// <summary>
        /// Not imported by MEF. It is assigned from the importing constructor, which rejects null.
        /// </summary>
        public IEventAggregator EventAggregator { get; set; }
        private bool isInAuthorizing;
        /// <summary>
        /// Also drives CanGoBack: setting true disables the back button, and setting false enables
        /// it again, whatever CanGoBack was before.
        /// </summary>
        public bool IsInAuthorizing
        {
            get
            {
                return isInAuthorizing;
            }
            set
            {
                this.isInAuthorizing = value;
                this.CanGoBack = !isInAuthorizing;
                RaisePropertyChanged("IsInAuthorizing");
            }
        }

        private ObservableCollection<OnlineStorage> onlineStorage = new ObservableCollection<OnlineStorage>();

        public event Event.OnlineStorgeUINotificationEventHandler UINotification;

        public ObservableCollection<OnlineStorage> OnlineStorages
        {
            get { return onlineStorage; }
            set
            {
                onlineStorage = value;
                RaisePropertyChanged("OnlineStorages");
            }
        }

        private OnlineStorage currentStorage;
        /// <summary>
        /// The setter stores the tile and raises its change first, so a later failure in the
        /// notifications below does not undo the selection.
        /// </summary>
        public OnlineStorage CurrentStorage
        {
            get
            {
                return currentStorage;
            }

            set
            {
                try
                {
                    currentStorage = value;
                    RaisePropertyChanged("CurrentStorage");

                    // Keeps the HTTP server's storage type in step with the selected tile, when a
                    // server exists.
                    if (null != _httpServer && null != currentStorage)
                    {
                        _httpServer.StorageType = currentStorage.Type;
                    }

                    // Online with a tile that is not signed in, the view is told to start
                    // navigating to that tile's LoginUri. Offline, it is told the network is down,
                    // even when the new value is null.
                    if (Utility.IsConnectedToInternet())
                    {
                        if (null != UINotification && null != currentStorage && !currentStorage.IsLogedIn)
                        {
                            UINotification(this, new Backup.Event.OnlineStorgeUINotificationEventArgs()
                            {
                                Status = Event.OnlineStorgeUINotificationEventArgs.UIStatus.StartToNavigate,
                                NavigationUri = currentStorage.LoginUri,
                            });
                        }
                    }
                    else
                    {
                        if (null != UINotification)
                        {
                            UINotification(this, new Backup.Event.OnlineStorgeUINotificationEventArgs()
                            {
                                Status = Event.OnlineStorgeUINotificationEventArgs.UIStatus.NetworkDisconnected,
                            });
                        }
                    }
                   

                    // Only raises a change notification. The value itself is recomputed by
                    // RefreshGoForwardStatus, which callers run after setting this property.
                    RaisePropertyChanged("CanGoForward");
                }
                catch (System.Exception ex)
                {
                    // Exceptions from the connectivity check or from event handlers are logged and
                    // swallowed, so setting the property never throws.
                    NLogger.LogHelper.UILogger.Debug("Set property CurrentStorage exception: ", ex);
                }
            }
        }
        /// <summary>
        /// True only while a Google sign-in is in progress. Other providers use modal dialogs that
        /// carry their own cancel buttons.
        /// </summary>
        public bool IsShowCancelLogin
        {
            get
            {
                if (Utilities.Extensions.Extension.IsNull(CurrentStorage))
                    return false;

                return (CurrentStorage.Type == OnlineTarget.Google && IsInAuthorizing);
            }
        }
        public string CancelLoginString
        {
            get
            {
                if (!IsShowCancelLogin)
                    return string.Empty;

                // Fills the [PROVIDER] placeholder of the localized text. It is empty whenever the
                // cancel link is hidden.
                return ResourceProvider.LoadString("IDS_CANCEL_LOGIN").Replace("[PROVIDER]", "Google Drive");
            }
        }
        public ICommand CheckCategoryCommand { get; private set; }
        public ICommand GoBackCommand { get; private set; }
        public ICommand GoForwardCommand { get; private set; }
        public ICommand StorageRightClickCommand { get; private set; }
        public ICommand StopGoogleOAuthCommand { get; private set; }

        /// <summary>
        /// MEF calls this constructor. A missing aggregator throws DataEmptyException right away
        /// rather than failing later at Loaded.
        /// </summary>
        [ImportingConstructor]
        public OnlineStorageSelectionViewModel(IEventAggregator eventAggregator)
        {
            if (eventAggregator == null)
            {
                throw new Utilities.ExceptionHelper.DataEmptyException("eventAggregator");
            }

            EventAggregator = eventAggregator;

            // Most commands share the CanExcute predicate. Right-click uses a predicate that
            // always allows it.
            CheckCategoryCommand = new DelegateCommand<OnlineStorage>(OnCheckCategory, CanExcute);
            GoBackCommand = new DelegateCommand<object>(OnGoBack, CanExcute);
            GoForwardCommand = new DelegateCommand<object>(OnGoForward, CanExcute);
            StorageRightClickCommand = new DelegateCommand<OnlineStorage>(OnRightClick, StorageRightClickCanExcute);
            StopGoogleOAuthCommand = new DelegateCommand(OnStopGoogleOAuth, CanExcute);
        }

        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);

            // Tells listeners that this step is now the current view, before the tiles are built.
            this.EventAggregator.GetEvent<Infrastructure.Events.CurrentViewUpdatedEvent>().Publish(this);

            // The tiles are built here rather than in the constructor, because the job they are
            // matched against comes from navigation parameters set in OnNavigatedTo.
            ComposeUsageStorages();

            // At most one tile is pre-checked by ComposeUsageStorages. With no match,
            // CurrentStorage becomes null and going forward stays disabled.
            var s = this.OnlineStorages.FirstOrDefault(i => i.IsChecked);
            this.CurrentStorage = s;
            RefreshGoForwardStatus();
        }

        public override void Unloaded(object sender, RoutedEventArgs e)
        {
            base.Unloaded(sender, e);
        }

        /// <summary>
        /// Builds the tiles in a fixed order: the tile shown outside freemium, Google Drive,
        /// OneDrive, five fixed-host WebDAV tiles, each saved custom WebDAV account, then three
        /// tiles for adding ownCloud, Nextcloud or another WebDAV server. Only the tile whose type
        /// matches the job's online target is checked.
        /// </summary>
        private void ComposeUsageStorages()
        {
            // The job is null when the parameters lack this key or hold another type. The
            // defaulting below handles that case.
            BackupNaviInfo job = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;

            // With no job in the navigation parameters this defaults to Ellemex, which is never
            // pre-checked. So nothing starts selected.
            OnlineTarget currentType = OnlineTarget.Ellemex;
            if (null != job)
            {
                currentType = job.TempJob.ExtendJobTarget.OnlineTarget;
            }

            // The tiles of the last load leave the accounts they listen to (the maker's cloud is one for the process).
            foreach (var storage in OnlineStorages)
                storage.Dispose();
            OnlineStorages.Clear();

            // The list is rebuilt on every load. The Ellemex tile is left out in the freemium
            // version and is never pre-checked here.
            if (!AppSettings.Instance.IsFreemiumVersion)
            {
                OnlineStorages.Add(new OnlineStorage(OnlineTarget.Ellemex)
                {
                    IsChecked = false,
                    Name = ResourceProvider.LoadString("IDS_STORAGETYPE_ELLEMEX"),
                    ExtraInfo = OnlineStorageUtility.GetEmailByStorageType(OnlineTarget.Ellemex),
                    ImageChecked = ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_ELLEMEX") as ImageSource,
                    Image = ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_ELLEMEX") as ImageSource,
                    ImageHover = ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_ELLEMEX") as ImageSource,
                    LoginUri = OnlineStorageUtility.GetEllemexStorageLoginUri()
                });
            }

            // Google Drive
            var googleCloud = CloudManager.Instance.CloudList.FirstOrDefault(cloud => cloud.CloudProvider == OnlineService.CloudStorageProvider.Google);
            // googleCloud is null when no Google account is registered with CloudManager; the tile
            // then starts signed out.
            OnlineStorage googleDrive = new OnlineStorage(OnlineTarget.Google, googleCloud)
            {
                IsChecked = false,
                Name = ResourceProvider.LoadString("IDS_STORAGETYPE_GOOGLEDRIVE"),
                ImageChecked = ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_GOOGLEDRIVE") as ImageSource,
                Image = ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_GOOGLEDRIVE") as ImageSource,
                ImageHover = ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_GOOGLEDRIVE") as ImageSource,
                LoginUri = OnlineStorageUtility.GetGoogleDriveLoginUri()
            };
            // Only the Google Drive and OneDrive tiles are subscribed, so only their sign-in
            // changes refresh the forward state and end the authorizing mode.
            googleDrive.PropertyChanged += Storage_PropertyChanged;
            if (currentType == OnlineTarget.Google)
            {
                googleDrive.IsChecked = true;
            }
            OnlineStorages.Add(googleDrive);

            // OneDrive
            var msOneCloud = CloudManager.Instance.CloudList.FirstOrDefault(cloud => cloud.CloudProvider == OnlineService.CloudStorageProvider.OneDrive);
            OnlineStorage oneDrive = new OnlineStorage(OnlineTarget.OneDrive, msOneCloud)
            {
                IsChecked = false,
                Name = ResourceProvider.LoadString("IDS_U_STORAGETYPE_ONEDRIVE"),
                ImageChecked = ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_ONEDRIVE") as ImageSource,
                Image = ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_ONEDRIVE") as ImageSource,
                ImageHover = ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_ONEDRIVE") as ImageSource,
                LoginUri = OnlineStorageUtility.GetOneDriveLoginUri(),
                LogoutUri = OnlineStorageUtility.GetOneDriveLogoutUri()
            };
            oneDrive.PropertyChanged += Storage_PropertyChanged;
            if (currentType == OnlineTarget.OneDrive)
            {
                oneDrive.IsChecked = true;
            }
            OnlineStorages.Add(oneDrive);

            // MagentaCLOUD
            OnlineStorage magentacloud = new WebDavOnlineStorage(OnlineTarget.MagentaCLOUD, BIUCore.Cloud.WebDav.WebDavCloudManager.Instance.GetWebDavCloudList("magentacloud.de").FirstOrDefault())
            {
                IsChecked = false,
                Name = Utilities.Common.ResourceProvider.LoadString("IDS_U_STORAGETYPE_WEBDAV_MAGENTACLOUD"),
                ImageChecked = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_MAGENTACLOUD") as ImageSource,
                Image = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_MAGENTACLOUD") as ImageSource,
                ImageHover = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_MAGENTACLOUD") as ImageSource,
            };
            if (currentType == OnlineTarget.MagentaCLOUD)
            {
                magentacloud.IsChecked = true;
            }
            OnlineStorages.Add(magentacloud);

            // HiDrive
            OnlineStorage hidrive = new WebDavOnlineStorage(OnlineTarget.HiDrive, BIUCore.Cloud.WebDav.WebDavCloudManager.Instance.GetWebDavCloudList("webdav.hidrive.strato.com").FirstOrDefault())
            {
                IsChecked = false,
                Name = Utilities.Common.ResourceProvider.LoadString("IDS_U_STORAGETYPE_WEBDAV_HIDRIVE"),
                ImageChecked = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_HIDRIVE") as ImageSource,
                Image = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_HIDRIVE") as ImageSource,
                ImageHover = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_HIDRIVE") as ImageSource,
            };
            if (currentType == OnlineTarget.HiDrive)
            {
                hidrive.IsChecked = true;
            }
            OnlineStorages.Add(hidrive);

            // pCloud
            OnlineStorage pCloudCloud = new WebDavOnlineStorage(OnlineTarget.pCloud, BIUCore.Cloud.WebDav.WebDavCloudManager.Instance.GetWebDavCloudList("webdav.pcloud.com").FirstOrDefault()) 
            {
                IsChecked = false,
                Name = Utilities.Common.ResourceProvider.LoadString("IDS_U_STORAGETYPE_WEBDAV_PCLOUD"),
                ImageChecked = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_PCLOUD") as ImageSource,
                Image = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_PCLOUD") as ImageSource,
                ImageHover = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_PCLOUD") as ImageSource,
            };
            if (currentType == OnlineTarget.pCloud)
            {
                pCloudCloud.IsChecked = true;
            }
            OnlineStorages.Add(pCloudCloud);

            // Qloud
            OnlineStorage qloud = new WebDavOnlineStorage(OnlineTarget.Qloud, BIUCore.Cloud.WebDav.WebDavCloudManager.Instance.GetWebDavCloudList("efss.qloud.my").FirstOrDefault())
            {
                IsChecked = false,
                Name = Utilities.Common.ResourceProvider.LoadString("IDS_U_STORAGETYPE_WEBDAV_QLOUD"),
                ImageChecked = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_QLOUD") as ImageSource,
                Image = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_QLOUD") as ImageSource,
                ImageHover = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_QLOUD") as ImageSource,
            };
            if (currentType == OnlineTarget.Qloud)
            {
                qloud.IsChecked = true;
            }
            OnlineStorages.Add(qloud);

            // 1and1
            OnlineStorage OneAndOneCloud = new WebDavOnlineStorage(OnlineTarget.OneAndOne, BIUCore.Cloud.WebDav.WebDavCloudManager.Instance.GetWebDavCloudList("webdav.onlinestorage.1and1.com").FirstOrDefault())
            {
                IsChecked = false,
                Name = Utilities.Common.ResourceProvider.LoadString("IDS_U_STORAGETYPE_WEBDAV_1AND1"),
                ImageChecked = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_1AND1") as ImageSource,
                Image = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_1AND1") as ImageSource,
                ImageHover = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_1AND1") as ImageSource,
            };
            if (currentType == OnlineTarget.OneAndOne)
            {
                OneAndOneCloud.IsChecked = true;
            }
            OnlineStorages.Add(OneAndOneCloud);

            // other WebDav
            foreach (var item in BIUCore.Cloud.WebDav.WebDavCloudManager.Instance.WebDavCloudList)
            {
                if (item.OnlineTarget == OnlineTarget.WebDavCustom)
                {
                    string image = "IMG_BACKUP_ADDCLOUD_WEBDAV_CUSTOM";
                    switch (item.WebDavCustomType)
                    {
                        case WebDavCustomType.OwnCloud:
                            image = "IMG_BACKUP_ADDCLOUD_WEBDAV_OWNCLOUD";
                            break;
                        case WebDavCustomType.Nextcloud:
                            image = "IMG_BACKUP_ADDCLOUD_WEBDAV_NEXTCLOUD";
                            break;
                        default:
                            image = "IMG_BACKUP_ADDCLOUD_WEBDAV_CUSTOM";
                            break;
                    }

                    var storage = new WebDavOnlineStorage(OnlineTarget.WebDavCustom, item)
                    {
                        IsChecked = false,
                        Name = item.HostName,
                        ImageChecked = Utilities.Common.ResourceProvider.LoadImageSource(image) as ImageSource,
                        Image = Utilities.Common.ResourceProvider.LoadImageSource(image) as ImageSource,
                        ImageHover = Utilities.Common.ResourceProvider.LoadImageSource(image) as ImageSource,
                    };
                    if (currentType == OnlineTarget.WebDavCustom)
                    {
                        // Several custom accounts share one target type, so the saved job's host
                        // picks the one to check, ignoring case. For example, a job host of
                        // "Dav.Example.org" checks the tile named "dav.example.org".
                        if (string.Compare(job?.TempJob.ExtendJobTarget?.OnlineServiceInfo?.Host, item.HostName, true) == 0)
                        {
                            storage.IsChecked = true;
                        }
                    }
                    OnlineStorages.Add(storage);
                }
            }

            // add other ownCloud
            OnlineStorage otherOwnCloud = new WebDavOnlineStorage(OnlineTarget.WebDavCustom, null, WebDavCustomType.OwnCloud) 
            {
                IsChecked = false,
                Name = Utilities.Common.ResourceProvider.LoadString("IDS_U_STORAGETYPE_WEBDAV_OWNCLOUD"),
                ImageChecked = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_OWNCLOUD") as ImageSource,
                Image = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_OWNCLOUD") as ImageSource,
                ImageHover = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_OWNCLOUD") as ImageSource,
            };
            OnlineStorages.Add(otherOwnCloud);

            // add other Nextcloud
            OnlineStorage otherNextCloud = new WebDavOnlineStorage(OnlineTarget.WebDavCustom, null, WebDavCustomType.Nextcloud)
            {
                IsChecked = false,
                Name = Utilities.Common.ResourceProvider.LoadString("IDS_U_STORAGETYPE_WEBDAV_NEXTCLOUD"),
                ImageChecked = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_NEXTCLOUD") as ImageSource,
                Image = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_NEXTCLOUD") as ImageSource,
                ImageHover = Utilities.Common.ResourceProvider.LoadImageSource("IMG_BACKUP_ADDCLOUD_WEBDAV_NEXTCLOUD") as ImageSource,
            };
            OnlineStorages.Add(otherNextCloud);

            // add other WebDav
            OnlineStorage otherWebDav = new WebDavOnlineStorage(OnlineTarget.WebDavCustom, null)
            {
                IsChecked = false,
                Name = Utilities.Common.ResourceProvider.LoadString("IDS_ADD_OTHER_WEBDAV"),
                ImageChecked = Utilities.Common.ResourceProvider.LoadImageSource("IMG_ADD_CROSS") as ImageSource,
                Image = Utilities.Common.ResourceProvider.LoadImageSource("IMG_ADD_CROSS") as ImageSource,
                ImageHover = Utilities.Common.ResourceProvider.LoadImageSource("IMG_ADD_CROSS") as ImageSource,
                ImageWidth = 40,
                ImageHeight = 40,
                TextWrapping = TextWrapping.Wrap
            };
            OnlineStorages.Add(otherWebDav);

            // When the license does not allow WebDAV, every WebDAV-type tile gets the upgrade
            // icon. Such tiles are still added, and they stay selectable.
            foreach (var item in OnlineStorages)
            {
                if (item.Type.IsWebDavService() && false == Infrastructure.Limitation.LimitationController.Instance.IsWebDavAllowed)
                {
                    item.Icon = Utilities.Common.ResourceProvider.LoadImageSource("IMG_LICENSE_UPGRADE_NEW");
                }
            }
        }

        /// <summary>
        /// Reacts only to the "IsLoged" property name. Any sign-in change on a subscribed tile
        /// re-evaluates forward navigation and clears the authorizing state.
        /// </summary>
        private void Storage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (string.Compare(e.PropertyName, "IsLoged") == 0)
            {
                this.RefreshGoForwardStatus();

                IsInAuthorizing = false;
            }
        }

        /// <summary>
        /// Forward is allowed only for a selected tile that is signed in and not license limited.
        /// For example, a signed-in tile whose IsLicenseLimited is true keeps the button disabled.
        /// </summary>
        public void RefreshGoForwardStatus()
        {
            if ((null != CurrentStorage) && (true == CurrentStorage.IsLogedIn) && (false == currentStorage.IsLicenseLimited))
            {
                CanGoForward = true;
            }
            else
            {
                CanGoForward = false;
            }
        }

        /// <summary>
        /// Both values derive from IsInAuthorizing and CurrentStorage and have no setters, so their
        /// changes are raised here by hand.
        /// </summary>
        private void RefreshCancelLogin()
        {
            RaisePropertyChanged("IsShowCancelLogin");
            RaisePropertyChanged("CancelLoginString");
        }
        /// <summary>
        /// Acts like a radio group: only the given tile ends up checked. A tile that is not in the
        /// list unchecks them all and leaves CurrentStorage null.
        /// </summary>
        private void OnCheckCategory(OnlineStorage onlineStorage)
        {
            if (null == onlineStorage)
            {
                return;
            }

            foreach (var item in OnlineStorages)
            {
                if (onlineStorage == item)
                {
                    item.IsChecked = true;
                }
                else
                {
                    item.IsChecked = false;
                }
            }

            var c = OnlineStorages.FirstOrDefault(i => i.IsChecked);
            this.CurrentStorage = c;
            RefreshGoForwardStatus();

            // Any case that cannot go forward goes to sign-in: not signed in, license limited, or
            // no selection. GotoSignInWindow returns early on null.
            if (false == CanGoForward)
            {
                GotoSignInWindow(CurrentStorage);
            }
        }

        /// <summary>
        /// Runs only for a Google tile while an OAuth client exists, meaning during the await in
        /// GotoSignInWindow. A failure to stop is logged and swallowed.
        /// </summary>
        private void OnStopGoogleOAuth()
        {
            if (Utilities.Extensions.Extension.IsNull(CurrentStorage))
            {
                return;
            }

            if (OnlineTarget.Google != CurrentStorage.Type || Utilities.Extensions.Extension.IsNull(googleOAuthClient))
            {
                return;
            }

            try
            {
                googleOAuthClient?.Stop();
            }
            catch (System.Exception ex)
            {
                NLogger.LogHelper.OnlineLogger.DebugFormat("Stop Google OAuth exception", ex);
            }
        }

        /// <summary>
        /// async void, so callers such as OnCheckCategory go on before a Google sign-in ends.
        /// Authorizing mode and the cancel link bracket the whole sign-in flow.
        /// </summary>
        private async void GotoSignInWindow(OnlineStorage onlineStorage)
        {
            if (Utilities.Extensions.Extension.IsNull(onlineStorage))
            {
                return;
            }

            // A tile refused by the limitation check never enters authorizing mode, so the back
            // button stays as it was.
            if (false == Helper.CheckLimitation(onlineStorage))
            {
                return;
            }

            IsInAuthorizing = true;
            RefreshCancelLogin();

            if (onlineStorage.Type.IsWebDavService())
            {
                WebDavSignInWindow signIn = new WebDavSignInWindow(onlineStorage);
                // Modal. The WebDAV dialog blocks until the user closes it.
                signIn.ShowDialog();
            }
            else if (onlineStorage.Type == OnlineTarget.Google)
            {
                googleOAuthClient = new GoogleOAuthClient(onlineStorage);
                try
                {
                    // The app window may have lost focus to the browser during OAuth, so the main
                    // window is brought back to the front once the flow finishes.
                    await googleOAuthClient.StartAsync();

                    var app = Application.Current;
                    app?.MainWindow?.Activate();
                    Utilities.Common.Utility.BringWindowToTop(app?.MainWindow);
                }
                catch (System.Exception ex)
                {
                    NLogger.LogHelper.OnlineLogger.DebugFormat("Google OAuth exception", ex);
                }
                finally
                {
                    // Runs whether sign-in finished, failed or was stopped, so the client is
                    // always closed and the stop command has nothing left to act on.
                    googleOAuthClient?.Close();
                    googleOAuthClient = null;
                }
            }
            else
            {
                // The second argument true opens the window in sign-in mode. OnRightClick passes
                // false for sign-out.
                SignInOutWindow signIn = new SignInOutWindow(onlineStorage, true);
                signIn.ShowDialog();
                var result = signIn.ButtonType;
            }

            // Ending authorizing mode here also sets CanGoBack to true.
            IsInAuthorizing = false;
            RefreshCancelLogin();

            if (true == CanGoBack)
            {
                // A sign-in that ends logged in returns to the previous step through OnGoBack,
                // which first saves the choice, or goes home when there is no journal entry.
                if (null != onlineStorage && onlineStorage.IsLogedIn)
                {
                    OnGoBack(null);
                }
            }
        }

        private bool StorageRightClickCanExcute(OnlineStorage onlineStorage)
        {
            return true;
        }

        private void OnRightClick(OnlineStorage onlineStorage)
        {
            if (null == onlineStorage)
            {
                return;
            }

            // A right-click on a tile that is not signed in behaves like a left click: the tile is
            // selected and sign-in starts.
            if (false == onlineStorage.IsLogedIn)
            {
                CheckCategoryCommand.Execute(onlineStorage);
                return;
            }

            string title = "Ellemex BackItUp";
            string message = ResourceProvider.LoadString("IDS_ONLINESTORAGE_LOGOUT_ALERT");
            string trueButton = ResourceProvider.LoadString("IDS_YES");
            string falseButton = ResourceProvider.LoadString("IDS_NO");
            var r = TaskDialogHelper.ShowTaskDialog(title, message,
                trueButton,
                falseButton, null);
            // r is compared with true, so a No answer and a dialog that returns no result both
            // cancel the sign-out.
            if (true != r)
            {
                return;
            }

            try
            {
                if (onlineStorage.Type.IsWebDavService())
                {
                    // WebDAV accounts are identified by host and user name, so only jobs of that
                    // account are deleted, not those of other servers of the same type.
                    DataManager.UIJobManagerInstance.DeleteAllWebDavOnlineJobs(onlineStorage.Type, onlineStorage.Host, onlineStorage.UserName);
                }
                else
                {
                    // sign out OneDrive account via dialog
                    if (onlineStorage.Type == OnlineTarget.OneDrive)
                    {
                        SignInOutWindow signIn = new SignInOutWindow(onlineStorage, false);
                        signIn.ShowDialog();

                        // Cancelling the OneDrive dialog returns before any job is deleted, and
                        // the tile list is left unchanged.
                        if (signIn.ButtonType != CommonDialogButtonType.TrueButton)
                        {
                            return;
                        }
                    }

                    DataManager.UIJobManagerInstance.DeleteAllOnlineJobs(onlineStorage.Type, onlineStorage.UserName);
                }

                onlineStorage.SignOut();
            }
            catch (System.Exception ex)
            {
                // A failed delete or sign-out is logged and the list update below still runs.
                NLogger.LogHelper.UILogger.Debug(string.Format("Sign out {0} exception", onlineStorage.Type), ex);
            }

            if (onlineStorage.Type == OnlineTarget.WebDavCustom)
            {
                // A custom WebDAV tile stands for one saved account, so it leaves the list after
                // sign-out, and the last remaining tile becomes current.
                OnlineStorages.Remove(onlineStorage);
                CurrentStorage = OnlineStorages.LastOrDefault();
            }
            
            // CurrentStorage was reassigned for custom WebDAV tiles, so this branch only clears a
            // selection that pointed at a signed-out tile of another type.
            if (CurrentStorage == onlineStorage)
            {
                CurrentStorage.IsChecked = false;
                CurrentStorage = null;
            }

            this.RefreshGoForwardStatus();
        }

        /// <summary>
        /// Writes the selection into the shared navigation parameters. A signed-in selection
        /// targets the cloud root path with JobTarget.ExtendedHardDisk. Any other state clears the
        /// online email and service info.
        /// </summary>
        private void SaveData()
        {
            BackupNaviInfo backupInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
            if (null == backupInfo)
            {
                return;
            }

            if (null != CurrentStorage && CurrentStorage.IsLogedIn)
            {
                string rootPath = BIUCore.Cloud.CloudHelper.GetRootPath();
                backupInfo.TempJob.TargetPath = rootPath;
                backupInfo.TempJob.JobTarget = JobTarget.ExtendedHardDisk;
                // For an existing job only the path and target kind are written. The account and
                // provider details are set only when a new job is being created.
                if (backupInfo.IsCreateNew)
                {
                    if (null == backupInfo.TempJob.Option)
                    {
                        backupInfo.TempJob.Option = new BackupOption();
                    }
                    backupInfo.TempJob.Option.OnlineUserEmail = CurrentStorage.UserName;

                    backupInfo.TempJob.ExtendJobTarget.OnlineTarget = CurrentStorage.Type;
                    if (Utilities.Extensions.Extension.IsNull(backupInfo.TempJob.ExtendJobTarget.OnlineServiceInfo))
                    {
                        backupInfo.TempJob.ExtendJobTarget.OnlineServiceInfo = new OnlineServiceInfo();
                    }
                    backupInfo.TempJob.ExtendJobTarget.OnlineServiceInfo = CurrentStorage.ToOnlineServiceInfo();
                }
            }
            else
            {
                if (!Utilities.Extensions.Extension.IsNull(backupInfo.TempJob) && !Utilities.Extensions.Extension.IsNull(backupInfo.TempJob.Option))
                {
                    backupInfo.TempJob.Option.OnlineUserEmail = string.Empty;
                }
                if (!Utilities.Extensions.Extension.IsNull(backupInfo.TempJob) && !Utilities.Extensions.Extension.IsNull(backupInfo.TempJob.ExtendJobTarget))
                {
                    backupInfo.TempJob.ExtendJobTarget.OnlineServiceInfo = null;
                }                
            }
            // Stores the changed info back under the same key, so the next wizard step reads this
            // selection.
            base.ComplexParamObject.Update(StringConstant.PARAM_KEY_BACKUP_JOBUTILITY, backupInfo);
        }

        /// <summary>
        /// Saves the choice only when the journal can go back. The fallback to the home view skips
        /// saving.
        /// </summary>
        private void OnGoBack(object obj)
        {
            if (null != _navigationJournal)
            {
                if (_navigationJournal.CanGoBack)
                {
                    SaveData();

                    _navigationJournal.GoBack();
                    return;
                }
            }
            else
            {
                NLogger.LogHelper.UILogger.Debug("navigationJournal is NULL");
            }

            Infrastructure.ViewController.Instance.GotoHomeView(null);
        }

        private void OnGoForward(object obj)
        {
            // Runs before navigating, so the sources step sees the selected account in the
            // parameters it gets.
            SaveData();

            Infrastructure.ViewController.Instance.GotoBackupSourcesViewViaParameters(base.ComplexParamObject);
            var backupInfo = base.ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
            if (null != backupInfo)
            {
                BackupJob tempJob = backupInfo.TempJob;
                if (null != tempJob)
                {
                    // Only online jobs, which SaveData marks as ExtendedHardDisk, report the
                    // chosen provider to analytics.
                    if (tempJob.JobTarget == JobTarget.ExtendedHardDisk)
                    {
                        AnalyticsHelper.TrackEvent("FileBackupJob", AnalyticsHelper.Events.GetSelectOnlineStorageCopyJob(OnlineStorageUtility.OnlineTargetToGAEventName(tempJob.ExtendJobTarget.OnlineTarget)), "Backitup-PC");
                    }
                }
            }
        }

        /// <summary>
        /// Drops a selection whose account is not signed in, unchecking its tile so that no
        /// half-finished choice remains.
        /// </summary>
        public void CancelLogIn()
        {
            if (null != CurrentStorage)
            {
                if (true != CurrentStorage.IsLoged)
                {
                    CurrentStorage.IsChecked = false;
                    CurrentStorage = null;
                }
            }
        }

        #region IViewInfo implements
        public string ViewName
        {
            get
            {
                return "OnlineStorageSelectionView";
            }
        }

        public string ViewDescripton
        {
            get
            {
                return ResourceProvider.LoadString("IDS_ONLINESTORAGE_ADDACCOUNT");
            }
        }

        public ImageSource Icon
        {
            get
            {
                return ResourceProvider.LoadImageSource("IMG_BACKUP_STEPONLINE") as ImageSource;
            }
        }
        #endregion //IViewInfo implements

        #region IEllemexGuideTracking implements

        /// <summary>
        /// Fixed context codes for guide tracking. This step reports no operation detail beyond
        /// level one and no error.
        /// </summary>
        public int ContextOperationLevelOne
        {
            get { return (int)Home.HomepageControlClicked.LifeChangingPC; }
        }

        public int ContextOperationLevelTwo
        {
            get { return (int)Backup.BackupOperationLevelTwo.None; } // default setting
        }

        public int ContextOperationLevelThree
        {
            get { return (int)Backup.BackupOperationLevelThree.None; }
        }

        public int ContextOperationLevelFour
        {
            get { return (int)Backup.BackupOperationLevelFour.None; }
        }

        public int ContextScreen
        {
            get { return (int)Backup.BackupScreen.OnlineStorageSelectScreen; }
        }

        public int ContextError
        {
            get { return (int)Backup.BackupError.None; }
        }

        public string ExtraMessage
        {
            get { return string.Empty; }
        }

        public string ErrorMessage
        {
            get { return string.Empty; }
        }
        #endregion //IEllemexGuideTracking implements

        #region INavigationAware Members

        /// <summary>
        /// Returning true lets Prism reuse this instance for any navigation to the view.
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
            // Replaces the parameters on every arrival, so Loaded, SaveData and OnGoForward work
            // on the job passed in by the previous step.
            base.ComplexParamObject = navigationContext.GetNavigationParameters();
            _navigationJournal = navigationContext.NavigationService.Journal;

            // Back is enabled on arrival, and any pending authorizing state is not kept.
            CanGoBack = true;

            RefreshGoForwardStatus();
        }

        #endregion

        #region ICleanup implements

        /// <summary>
        /// Explicit cleanup: after it runs, the finalizer no longer needs to run.
        /// </summary>
        public void Cleanup()
        {
            Cleanup(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Cleanup(bool isCleanup)
        {
            if (_alreadyDisposed)
                return;

            // Managed objects are released only on the explicit path. From the finalizer they may
            // already be finalized, so only the flag is set.
            if (isCleanup)
            {
                googleOAuthClient?.Close();
                googleOAuthClient = null;

                foreach (var onlineStorage in OnlineStorages)
                {
                    // Removing a handler that was never added is a no-op, so tiles that were never
                    // subscribed are handled the same way.
                    onlineStorage.PropertyChanged -= Storage_PropertyChanged;
                    onlineStorage.Dispose();
                }

                OnlineStorages.Clear();
            }

            _alreadyDisposed = true;
        }

        ~OnlineStorageSelectionViewModel()
        {
            Cleanup(false);
        }
        #endregion

        #region INavigationExtension implements

        /// <summary>
        /// Each set raises a change even when the value is unchanged, so the bound back button is
        /// always re-evaluated.
        /// </summary>
        public bool CanGoBack
        {
            get
            {
                return canGoBack;
            }
            set
            {
                canGoBack = value;
                RaisePropertyChanged("CanGoBack");
            }
        }

        /// <summary>
        /// Set by RefreshGoForwardStatus, which holds the rule for when forward is allowed.
        /// </summary>
        public bool CanGoForward
        {
            get
            {
                return canGoForward;
            }
            set
            {
                canGoForward = value;
                RaisePropertyChanged("CanGoForward");
            }
        }
        #endregion
    }
}
