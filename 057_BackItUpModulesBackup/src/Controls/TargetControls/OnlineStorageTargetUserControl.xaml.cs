/*
 * A target picker for backups to online storage. It builds OnlineStorages from the REST-style
 * cloud list and the WebDAV cloud list, and it tracks the chosen account in CurrentStorage. Each
 * assignment to CurrentStorage refreshes the icon, hover icon and caption, and publishes
 * BackupTargetSelectedEvent. Clicking the control passes a licence activation gate, reloads the
 * accounts and opens the popup. Picking an entry sets CurrentStorage and closes the popup. An
 * OnlineAccountSelectedEvent raised elsewhere reloads the list and reselects the matching account.
 * Logout asks for confirmation, deletes that account's online jobs, removes the cloud, and resets
 * the display when the account was the one shown.
 */
using BackItUp.Infrastructure.Limitation;
using BackItUp.Infrastructure.Models;
using BackItUp.Modules.Backup.Event;
using BIUCore;
using BIUCore.Cloud;
using BIUCore.Cloud.WebDav;
using static BIUCore.DataManager;
using BIUCore.Models;
using BIUCore.Native;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BackItUp.Infrastructure.Extensions;
using Utilities.Extensions;
using Utilities.Common;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using BackItUp.NLogger;
using BackItUp.Theme;
using BackItUp.Theme.CustomControl;

namespace BackItUp.Modules.Backup.Controls.TargetControls
{
    /// <summary>
    /// OnlineStorageTargetUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class OnlineStorageTargetUserControl : UserControl, INotifyPropertyChanged
    {
        #region Properties

        #region Dependency Properties

        //tell instance which type should be present
        public static readonly DependencyProperty TargetTypeProperty =
               DependencyProperty.Register("TargetType", typeof(JobTarget), typeof(OnlineStorageTargetUserControl));

        #region TargetType

        /// <summary>
        /// Use for save job model 
        /// </summary>
        public JobTarget TargetType
        {
            get => (JobTarget)GetValue(TargetTypeProperty);
            set => SetValue(TargetTypeProperty, value);
        }
        #endregion
        #endregion
        /// <summary>
        /// Resolved through the service locator in the constructor. When it is null, the control
        /// neither subscribes nor publishes.
        /// </summary>
        private IEventAggregator EventAggregator
        {
            get;
            set;
        }

        /// <summary>
        /// These defaults are static and shared by every instance, and both the normal and hover
        /// defaults load the same image resource.
        /// </summary>
        private static ImageSource defaultImage = ResourceProvider.LoadImageSource("IMG_CloudDefault");
        private static ImageSource defaultImageOver = ResourceProvider.LoadImageSource("IMG_CloudDefault");
        private static string defaultInfo = ResourceProvider.LoadString("IDS_BACKUP_ONLINE_COPY");

        #region Image

        ImageSource image = defaultImage;
        public ImageSource Image
        {
            get => image;
            set
            {
                image = value;
                OnPropertyChanged("Image");

            }
        }
        #endregion

        #region ImageOver

        ImageSource imageOver = defaultImageOver;
        public ImageSource ImageOver
        {
            get => imageOver;
            set
            {
                imageOver = value;
                OnPropertyChanged("ImageOver");

            }
        }
        #endregion

        #region Info

        string text = defaultInfo;
        public string Text
        {
            get => text;
            set
            {
                text = value;
                OnPropertyChanged("Text");

            }
        }
        #endregion

        #region CurrentStorage

        BackupTargetOnlineDeviceInfo currentStorage;
        public BackupTargetOnlineDeviceInfo CurrentStorage
        {
            get
            {
                return currentStorage;
            }
            set
            {
                currentStorage = value;
                OnPropertyChanged("CurrentDevice");

                // A null assignment restores the default icons and caption and clears the upgrade
                // flag. Otherwise the images are built from the account's paths, which may be
                // relative or absolute URIs.
                if (currentStorage == null)
                {
                    this.Image = defaultImage;
                    this.ImageOver = defaultImageOver;
                    this.Text = defaultInfo;
                    NeedToPurchaseUpgrade = false;
                }
                else
                {
                    this.Image = new BitmapImage(new Uri(currentStorage.ImagePath, UriKind.RelativeOrAbsolute));
                    this.ImageOver = new BitmapImage(new Uri(currentStorage.HoverImagePath, UriKind.RelativeOrAbsolute));
                    this.Text = currentStorage.DisplayDriveName;
                    NeedToPurchaseUpgrade = currentStorage.NeedToPurchaseUpgrade;
                }

                // Published on every assignment, including null and reassigning the same account,
                // so subscribers also learn about deselection.
                if(null != this.EventAggregator)
                {
                    Infrastructure.Events.BackupTargetSelectedEventArgs eventArgs = new Infrastructure.Events.BackupTargetSelectedEventArgs()
                    {
                        JobTarget = JobTarget.ONLINE_STORAGE,
                        BackupTargetDeviceInfo = currentStorage
                    };

                    this.EventAggregator.GetEvent<Infrastructure.Events.BackupTargetSelectedEvent>().Publish(eventArgs);
                }
            }
        }
        #endregion

        #region OnlineStorage

        ObservableCollection<BackupTargetOnlineDeviceInfo> onlineStorages = new ObservableCollection<BackupTargetOnlineDeviceInfo>();
        public ObservableCollection<BackupTargetOnlineDeviceInfo> OnlineStorages
        {
            get => onlineStorages;
            set
            {
                onlineStorages = value;

                OnPropertyChanged("OnlineStorages");
            }
        }
        #endregion

        #region IsCanAddOnlineAccount
        bool isCanAddOnlineAccount = true;
        public bool IsCanAddOnlineAccount
        {
            get => isCanAddOnlineAccount;
            set
            {
                isCanAddOnlineAccount = value;
                OnPropertyChanged("IsCanAddOnlineAccount");
            }
        }
        #endregion

        #region IsOpen
        bool isOpen = false;
        public bool IsOpen
        {
            get
            {
                return isOpen;
            }
            set
            {
                // While the licence is limited, any value is stored as false, so the popup cannot
                // open.
                if(this.IsLicenseLimited)
                {
                    isOpen = false;
                }
                else
                {
                    isOpen = value;
                }

                OnPropertyChanged("IsOpen");
            }
        }
        #endregion

        #region IsLicenseLimited
        /// <summary>
        /// Starts as true and is recomputed from the licence manager at the end of the constructor.
        /// </summary>
        bool isLicenseLimited = true;
        public bool IsLicenseLimited
        {
            get => isLicenseLimited;
            set
            {
                isLicenseLimited = value;

                OnPropertyChanged("IsLicenseLimited");
            }
        } 
        #endregion

        #region NeedToPurchaseUpgrade
        private const bool defaultNeedToPurchaseUpgrade = false;
        bool needToPurchaseUpgrade = false;
        public bool NeedToPurchaseUpgrade
        {
            get
            {
                return needToPurchaseUpgrade;
            }
            set
            {
                needToPurchaseUpgrade = value;
                OnPropertyChanged("NeedToPurchaseUpgrade");
            }
        }
        #endregion

        #endregion

        #region Command

        public ICommand ClickCommand
        {
            get;
            private set;
        }
        public ICommand DeviceSelectedCommand
        {
            get;
            private set;
        }
        public ICommand AddOnlineAccountCommand
        {
            get;
            private set;
        }

        public ICommand LogoutCommand
        {
            get;
            private set;
        }
        #endregion

        public OnlineStorageTargetUserControl()
        {
            InitializeComponent();

            this.EventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            if (null != this.EventAggregator)
            {
                // ThreadOption.UIThread makes the handler run on the UI thread, where it can
                // safely change the bound collection and properties.
                this.EventAggregator.GetEvent<OnlineAccountSelectedEvent>().Subscribe(OnOnlineAccountSelected, ThreadOption.UIThread);
            }

            //create command
            this.ClickCommand = new DelegateCommand(OnClick);
            this.DeviceSelectedCommand = new DelegateCommand<BackupTargetOnlineDeviceInfo>(OnDeviceSelected);
            this.LogoutCommand = new DelegateCommand<BackupTargetOnlineDeviceInfo>(OnLogout);
            this.AddOnlineAccountCommand = new DelegateCommand(OnAddOnlineAccount);
            this.TargetType = JobTarget.ONLINE_STORAGE;

            this.DataContext = this;

            // Checked once at construction, and only an outside assignment to this public property
            // changes it afterwards.
            this.IsLicenseLimited = !EllemexLicenseManager.Instance.IsEnabledForOnlineStorageFeature();
        }

        /// <summary>
        /// The finalizer removes the subscription made in the constructor, using the same
        /// aggregator instance.
        /// </summary>
        ~OnlineStorageTargetUserControl()
        {
            if (null != this.EventAggregator)
            {
                this.EventAggregator.GetEvent<OnlineAccountSelectedEvent>().Unsubscribe(OnOnlineAccountSelected);
            }
        }

        private void OnOnlineAccountSelected(OnlineAccountSelectedEventArgs obj)
        {
            // A null event argument leaves the list and the selection untouched.
            if(null == obj)
            {
                return;
            }

            // The list is reloaded first so that a newly added account is present before the
            // search for it.
            LoadOnlineAccounts();

            if (OnlineStorages.Count > 0)
            {
                BackupTargetOnlineDeviceInfo selectedDriveInfo = null;

                // WebDAV accounts match on target, user name and host with a case-sensitive
                // compare. Other accounts match on target and compare the entry's Text with the
                // email, ignoring case.
                if (JobExtension.IsWebDavService(obj.OnlineTarget))
                {
                    selectedDriveInfo = OnlineStorages.FirstOrDefault(storage => storage.OnlineTarget == obj.OnlineTarget
                                                                && (string.Compare(storage.UserName, obj.UserName) == 0)
                                                                && (string.Compare(storage.Host, obj.Host) == 0));
                }
                else
                {
                    selectedDriveInfo = OnlineStorages.FirstOrDefault(storage => storage.OnlineTarget == obj.OnlineTarget 
                                                                      && (string.Compare(storage.Text, obj.Email, true) == 0));
                }

                // When nothing matches, the first listed account is chosen, so a non-empty list
                // always ends with a selection.
                if (null == selectedDriveInfo)
                {
                    selectedDriveInfo = OnlineStorages.FirstOrDefault();
                }

                CurrentStorage = selectedDriveInfo;
            }
            else
            {
                // With no accounts left, the selection is cleared, which also publishes a null
                // target.
                CurrentStorage = null;
            }
        }

        private void OnAddOnlineAccount()
        {
            // Clearing the selection publishes a null target and shows the default caption, and
            // the popup closes.
            this.CurrentStorage = null;
            this.IsOpen = false;
        }

        private void OnDeviceSelected(BackupTargetOnlineDeviceInfo deviceInfo)
        {
            // A null entry leaves the popup open and the selection unchanged.
            if (null == deviceInfo)
            {
                return;
            }

            this.CurrentStorage = deviceInfo;
            this.IsOpen = false;
        }

        private void OnLogout(BackupTargetOnlineDeviceInfo deviceInfo)
        {
            if(deviceInfo.IsWebDav)
            {
                LogoutForWebDavService(deviceInfo);
            }
            else
            {
                LogoutForRESTfulService(deviceInfo);
            }
        }

        void LogoutForWebDavService(BackupTargetOnlineDeviceInfo deviceInfo)
        {
            // The as-cast yields null for entries that are not WebDAV entries, and the method then
            // returns without prompting.
            BackupTargetWebDavOnlineDeviceInfo webDavClient = deviceInfo as BackupTargetWebDavOnlineDeviceInfo;

            if (Utilities.Extensions.Extension.IsNull(webDavClient))
			{
				return;
			}

            string title = "Ellemex BackItUp";
            string text = ResourceProvider.LoadString("IDS_ONLINESTORAGE_LOGOUT_ALERT");
            string accept = ResourceProvider.LoadString("IDS_YES");
            string decline = ResourceProvider.LoadString("IDS_NO");

            // Anything other than an explicit true, including null, cancels the logout before
            // anything is deleted.
            var signoutResult = TaskDialogHelper.ShowTaskDialog(title, text, accept, decline, null);

            if (signoutResult != true)
            {
                return;
            }

            // Jobs are matched by target, host and user name, and they are deleted before the
            // cloud is signed out and removed.
            UIJobManagerInstance.DeleteAllWebDavOnlineJobs(deviceInfo.OnlineTarget, deviceInfo.Host, deviceInfo.UserName);
            webDavClient?.WebDavCloud?.Signout();

            WebDavCloudManager.Instance.RemoveCloud(webDavClient.WebDavCloud);

            // The display resets only when the logged-out account is the current one. The list is
            // cleared and not reloaded here.
            if (this.CurrentStorage is not null
                && this.CurrentStorage.IsEqual(deviceInfo))
            {
                this.CurrentStorage = null;
                this.Image = defaultImage;
                this.ImageOver = defaultImageOver;
                this.Text = defaultInfo;

                this.OnlineStorages.Clear();
            }
        }

        void LogoutForRESTfulService(BackupTargetOnlineDeviceInfo deviceInfo)
        {
            if (deviceInfo is null || deviceInfo.CloudEntity is null)
            {
                return;
            }

            string title = "Ellemex BackItUp";
            string text = ResourceProvider.LoadString("IDS_ONLINESTORAGE_LOGOUT_ALERT");
            string accept = ResourceProvider.LoadString("IDS_YES");
            string decline = ResourceProvider.LoadString("IDS_NO");

            var signoutResult = TaskDialogHelper.ShowTaskDialog(title, text, accept, decline, null);

            if (signoutResult != true)
            {
                return;
            }

            // OneDrive needs an extra sign-out window, and any result other than OK stops the
            // logout with its jobs and account kept.
            if(deviceInfo.OnlineTarget == OnlineTarget.OneDrive)
            {
                var signInOutWindow = new SignInOutWindow(deviceInfo.OnlineTarget, deviceInfo.CloudEntity, false);
                signInOutWindow.ShowDialog();
                var dialogResult = signInOutWindow.ButtonType;
                if(dialogResult != CommonDialogButtonType.OK)
                {
                    return;
                }
            }

            // Jobs are matched by target and the account's email.
            UIJobManagerInstance.DeleteAllOnlineJobs(deviceInfo.OnlineTarget, deviceInfo.CloudEntity.GetEmail(), false);

            CloudManager.Instance.RemoveCloud(deviceInfo.CloudEntity);

            // The current account is compared to the removed one with IsSimilarCloudAccount, using
            // caption text and target, and a match resets the icons, caption and list.
            if (this.CurrentStorage is not null)
            {
                if (CloudHelper.IsSimilarCloudAccount(new CloudHelper.CloudAccountComparedEntity
                {
                    Email = this.CurrentStorage.Text,
                    OnlineTarget = this.CurrentStorage.OnlineTarget,

                }, new CloudHelper.CloudAccountComparedEntity
                {
                    Email = deviceInfo.Text,
                    OnlineTarget = deviceInfo.OnlineTarget
                }))
                {
                    this.Image = defaultImage;
                    this.ImageOver = defaultImageOver;
                    this.Text = defaultInfo;

                    this.OnlineStorages.Clear();
                }
            }

            // The account entity is signed out last, after it has been removed from the cloud
            // manager.
            deviceInfo.CloudEntity.SignOut();
        }

        private void OnClick()
        {
            // If licence activation fails, nothing is loaded and the popup stays closed.
            bool bActivated = EllemexLicenseManager.Instance.ActivateLicenseLimitation(Ellemex.License.LicenseLimitationId.Ellemex12OnlineStorageLimitd);
            LogHelper.UILogger.DebugFormat("Activation result: {0}", bActivated.ToString());

            if (!bActivated)
            {
                return;
            }

            LoadOnlineAccounts();

            _ = OnlineStorages.FirstOrDefault(drive => drive.OnlineTarget == OnlineTarget.OneDrive);
            _ = OnlineStorages.FirstOrDefault(drive => drive.OnlineTarget == OnlineTarget.EllemexOnlineStorage);

            // Opening still goes through the IsOpen setter, which keeps the popup closed while the
            // licence is limited.
            this.IsCanAddOnlineAccount = true;
            this.IsOpen = true;


        }

        private void LoadOnlineAccounts()
        {
            // Rebuilds the same collection instance, REST-style clouds first and WebDAV clouds
            // after, so the list order follows that.
            this.OnlineStorages.Clear();


            foreach (IMyCloud cloud in CloudManager.Instance.CloudList)
            {
                if (cloud is null)
                {
                    continue;
                }

                // Create may return null, and such clouds are skipped.
                BackupTargetOnlineDeviceInfo OnlineStorageDriveInfo = BackupTargetOnlineDeviceInfo.Create(cloud);

                if (OnlineStorageDriveInfo is not null)
                {
                    this.OnlineStorages.Add(OnlineStorageDriveInfo);
                }
            }

            // Read once per reload. Each WebDAV entry is flagged as needing an upgrade exactly
            // when WebDAV is not allowed.
            bool isAllowed = LimitationController.Instance.IsWebDavAllowed;

            foreach(IWebDavCloud cloud in WebDavCloudManager.Instance.WebDavCloudList)
            {
                if(cloud.IsNull())
                {
                    continue;
                }

                var listItem = BackupTargetWebDavOnlineDeviceInfo.Create(cloud);

                if(listItem is not null)
                {
                    listItem.NeedToPurchaseUpgrade = isAllowed ? false : true;

                    this.OnlineStorages.Add(listItem);
                }
            }

            // Raised in addition to the collection's own change events, even though the instance
            // itself has not been replaced.
            OnPropertyChanged("OnlineStorages");
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
