/*
 * Bindable model for one online storage target, wrapping an IMyCloud account object and exposing
 * its sign-in state, e-mail, space figures and display images. The constructors set Type, take a
 * cloud from the caller or from CreateCloud, then call Refresh, which copies e-mail, signed-in
 * flag and license limit into bindable properties. CreateCloud detaches any previous cloud, picks
 * or builds the one for the target and subscribes to its Notify event, whose handler reruns
 * Refresh while signed in. SignOut signs out, rebuilds the cloud and refreshes; Dispose detaches
 * the handler. Most members are virtual, and WebDavOnlineStorage overrides them to serve the same
 * bindings from a WebDAV cloud.
 */
using BackItUp.Infrastructure.Limitation;
using BIUCore.Cloud;
using BIUCore.Cloud.WebDav;
using BIUCore.Models;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using Utilities.Common;
using Utilities.Extensions;
using CloudStorageProvider = BackItUp.OnlineService.CloudStorageProvider;

namespace BackItUp.Modules.Backup.Model
{
    public class OnlineStorage : NotificationObject, Theme.Interface.IToggledCategory, IDisposable
    {
        /// <summary>
        /// Empty in this class; subclasses set it, and ToOnlineServiceInfo copies it out.
        /// </summary>
        public string RootDirectory { get; protected set; } = string.Empty;
        private string name = string.Empty;
        private string extraInfo = string.Empty;
        /// <summary>
        /// Protected so subclasses can set the wrapping directly without raising a change.
        /// </summary>
        protected TextWrapping textWrapping = TextWrapping.NoWrap;
        /// <summary>
        /// Default logo size is 104 by 64.
        /// </summary>
        private double imageWidth = 104d;
        private double imageHeight = 64d;
        private bool isChecked = true;
        /// <summary>
        /// Nullable flag that Refresh fills from the cloud's IsSignedIn; starts false.
        /// </summary>
        private bool? isLoged = false;

        private OnlineTarget type;
        private Uri loginUri;
        private Uri logoutUri;
        private IMyCloud cloud;
        private bool isLicenseLimited;
        private ImageSource image;
        private ImageSource imageChecked;
        private ImageSource imageHover;
        private ImageSource icon;

        public OnlineTarget Type
        {
            get { return type; }
            set
            {
                type = value;
                RaisePropertyChanged(() => Type);
            }
        }

        public Uri LoginUri
        {
            get { return loginUri; }
            set
            {
                loginUri = value;
                RaisePropertyChanged(() => LoginUri);
            }
        }

        public Uri LogoutUri
        {
            get { return logoutUri; }
            set
            {
                logoutUri = value;
                RaisePropertyChanged(() => LogoutUri);
            }
        }

        public IMyCloud Cloud
        {
            get { return this.cloud; }
            set
            {
                this.cloud = value;
                RaisePropertyChanged(() => Cloud);
            }
        }

        /// <summary>
        /// True only for a cloud that passes the IsNull check and reports IsSignedIn.
        /// </summary>
        public virtual bool IsLogedIn
        {
            get
            {
                return !this.Cloud.IsNull() && this.Cloud.IsSignedIn;
            }
        }
        public bool IsLicenseLimited
        {
            get { return isLicenseLimited; }
            set
            {
                isLicenseLimited = value;
                RaisePropertyChanged(() => IsLicenseLimited);
            }
        }

        /// <summary>
        /// The base class has no host or password; both stay empty unless a subclass overrides
        /// them.
        /// </summary>
        public virtual string Host
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string UserName
        {
            get
            {
                // Null when there is no cloud.
                return this.Cloud?.GetEmail();
            }
        }

        public virtual string Password
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual long UsedSpace
        {
            get
            {
                if (!this.Cloud.IsNull())
                {
                    // Both space queries pass false to the cloud; without a cloud they return 0.
                    return this.Cloud.GetUsedSpace(false);
                }
                return 0;
            }
        }

        public virtual long TotalSpace
        {
            get
            {
                if (!this.Cloud.IsNull())
                {
                    return this.Cloud.GetTotalSpace(false);
                }
                return 0;
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string ExtraInfo
        {
            get { return extraInfo; }
            set
            {
                extraInfo = value;
                RaisePropertyChanged(() => ExtraInfo);
            }
        }

        public TextWrapping TextWrapping
        {
            get { return textWrapping; }
            set
            {
                textWrapping = value;
                RaisePropertyChanged(() => TextWrapping);
            }
        }

        public ImageSource Image
        {
            get { return image; }
            set
            {
                image = value;
                RaisePropertyChanged(() => Image);
            }
        }

        public ImageSource ImageChecked
        {
            get { return imageChecked; }
            set
            {
                imageChecked = value;
                RaisePropertyChanged(() => ImageChecked);
            }
        }

        public ImageSource ImageHover
        {
            get { return imageHover; }
            set
            {
                imageHover = value;
                RaisePropertyChanged(() => ImageHover);
            }
        }

        public double ImageWidth
        {
            get { return imageWidth; }
            set
            {
                imageWidth = value;
                RaisePropertyChanged(() => ImageWidth);
            }
        }

        public double ImageHeight
        {
            get { return imageHeight; }
            set
            {
                imageHeight = value;
                RaisePropertyChanged(() => ImageHeight);
            }
        }

        public ImageSource Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                RaisePropertyChanged(() => Icon);
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }

        public bool? IsLoged
        {
            get { return isLoged; }
            set
            {
                isLoged = value;
                RaisePropertyChanged(() => IsLoged);
            }
        }

        /// <summary>
        /// For subclasses: it creates no cloud and does not refresh, so the subclass must set up
        /// its own state.
        /// </summary>
        protected OnlineStorage()
        { }

        public OnlineStorage(OnlineTarget type)
        {
            Type = type;
            // CreateCloud must come before Refresh, which reads Cloud.
            this.CreateCloud();
            Refresh();
        }

        public OnlineStorage(OnlineTarget type, IMyCloud cloud)
        {
            Type = type;
            // A caller-supplied cloud is used as is and is not subscribed to Notify, unlike those
            // made by CreateCloud, so its notifications do not trigger Refresh.
            if (cloud != null)
            {
                this.Cloud = cloud;
            }
            else
            {
                this.CreateCloud();
            }
            this.Refresh();
        }

        /// <summary>
        /// The old cloud is dropped first so that its Notify handler is detached. Targets other
        /// than Ellemex (the user's account), WindowsLive, GoogleStorage and DropBox return early and leave Cloud null.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public void CreateCloud()
        {
            this.DestoryCloud();
            CloudStorageProvider cloudType = CloudStorageProvider.Unknown;
            switch (Type)
            {
                case OnlineTarget.WindowsLive:
                    cloudType = CloudStorageProvider.Sky;
                    break;
                case OnlineTarget.GoogleStorage:
                    cloudType = CloudStorageProvider.G;
                    break;

                case OnlineTarget.DropBox:
                    cloudType = CloudStorageProvider.Dropbox;
                    break;

                case OnlineTarget.Ellemex:
                    // The account target reuses the shared MyCloudInstance instead of building a
                    // new cloud, and is subscribed the same way.
                    this.Cloud = BIUCore.DataManager.MyCloudInstance;
                    this.Cloud.Notify += new CloudNotifyEventHandler(this.ICloud_Notify);
                    return;

                default:
                    return;
            }
            if (cloudType != CloudStorageProvider.Unknown)
            {
                // Each of the three mapped targets gets a new MyCloud with an empty second
                // argument.
                this.Cloud = new MyCloud(cloudType, "");
                this.Cloud.Notify += new CloudNotifyEventHandler(this.ICloud_Notify);
            }
        }

        private void DestoryCloud()
        {
            if (this.Cloud == null)
            {
                return;
            }
            // A new delegate for the same method and instance compares equal, so this removes the
            // handler added in CreateCloud.
            this.Cloud.Notify -= new CloudNotifyEventHandler(this.ICloud_Notify);
            this.Cloud = null;
        }

        public virtual void Refresh()
        {
            // Reads Cloud without a null check, so a cloud must be present when this runs.
            ExtraInfo = Cloud.GetEmail();
            IsLoged = this.Cloud.IsSignedIn;
            // The license flag is the inverse of the online-storage permission.
            IsLicenseLimited = !LimitationController.Instance.IsOnlineStorageAllowed;
        }

        /// <summary>
        /// LoginUri must be set before this is called, because its AbsoluteUri is read; UsedSpace
        /// and TotalSpace may query the cloud.
        /// </summary>
        public virtual OnlineServiceInfo ToOnlineServiceInfo()
        {
            OnlineServiceInfo info = new OnlineServiceInfo
            {
                UserName = this.UserName,
                Host = this.Host,
                Password = this.Password,
                RootDirectory = this.RootDirectory,
                BaseAddressAbsoluteUri = this.LoginUri.AbsoluteUri,
                UsedSpace = this.UsedSpace,
                TotalSpace = TotalSpace
            };

            return info;
        }

        /// <summary>
        /// Login out and reinit the variable
        /// </summary>
        public virtual void SignOut()
        {
            // After signing out, the cloud is recreated and resubscribed, and Refresh republishes
            // the signed-out state.
            this.Cloud?.SignOut();
            this.CreateCloud();
            this.Refresh();
        }

        private void ICloud_Notify(object sender, CloudNotifyEventArgs e)
        {
            // Notifications arriving while signed out are ignored; after signing out, the UI is
            // updated by SignOut's own Refresh.
            if (this.Cloud != null && this.Cloud.IsSignedIn)
            {
                this.Refresh();
            }
        }

        #region IDisposable members

        ~OnlineStorage()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Makes repeated Dispose calls do nothing after the first.
        /// </summary>
        private bool _alreadyDisposed = false;

        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                // Only the explicit path detaches from the cloud; the finalizer path only marks
                // the object disposed.
                this.DestoryCloud();
            }

            _alreadyDisposed = true;
        }

        #endregion
    }
}
