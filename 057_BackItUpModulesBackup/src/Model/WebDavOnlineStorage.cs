/*
 * OnlineStorage variant backed by an IWebDavCloud instead of the base IMyCloud, overriding the
 * credential, sign-in and space members to read from it. Its constructors use the base
 * parameterless constructor, so no base Cloud is created, then set Type and WebdavCloud and call
 * Refresh. Refresh derives the login URI, root directory and license limit from the WebDAV cloud,
 * and SignOut signs out, removes the cloud from WebDavCloudManager and clears it.
 */
using BIUCore.Cloud;
using BIUCore.Cloud.WebDav;
using BIUCore.Models;
using System;
using Utilities.Common;
using Utilities.Extensions;

namespace BackItUp.Modules.Backup.Model
{
    public class WebDavOnlineStorage : OnlineStorage
    {
        public IWebDavCloud WebdavCloud { get; private set; }

        public override string Host
        {
            get
            {
                return WebdavCloud?.HostName;
            }
        }

        public override string UserName
        {
            get
            {
                return WebdavCloud?.UserName;
            }
        }

        public override string Password
        {
            get
            {
                return WebdavCloud?.Password;
            }
        }

        public override bool IsLogedIn
        {
            get
            {
                // Signed in simply means a WebDAV cloud is present; the cloud's own state is not
                // consulted.
                return !this.WebdavCloud.IsNull();
            }
        }

        public override long UsedSpace
        {
            get
            {
                if (!this.WebdavCloud.IsNull())
                {
                    return this.WebdavCloud.GetUsedSpace(false);
                }
                return 0;
            }
        }

        public override long TotalSpace
        {
            get
            {
                if (!this.WebdavCloud.IsNull())
                {
                    return this.WebdavCloud.GetTotalSpace(false);
                }
                return 0;
            }
        }

        public WebDavCustomType WebDavCustomType { get; private set; }

        public WebDavOnlineStorage(OnlineTarget type, IWebDavCloud webDavCloud)
        {
            Type = type;
            WebdavCloud = webDavCloud;
            Refresh();
        }

        public WebDavOnlineStorage(OnlineTarget type, IWebDavCloud webDavCloud, WebDavCustomType webDavCustomType)
        {
            Type = type;
            WebdavCloud = webDavCloud;
            WebDavCustomType = webDavCustomType;
            Refresh();
        }

        /// <summary>
        /// Swaps in another WebDAV cloud and republishes every derived property.
        /// </summary>
        public void SetWebDavCloud(IWebDavCloud webDavCloud)
        {
            WebdavCloud = webDavCloud;
            Refresh();
        }

        public override void Refresh()
        {
            ExtraInfo = WebdavCloud?.UserName;
            // Copies IsLogedIn, so it turns false once SignOut clears the cloud.
            IsLoged = IsLogedIn;
            // The null-conditional chain gives a null LoginUri when the cloud, its client or the
            // client parameters are missing.
            LoginUri = WebdavCloud?.WebDavClient?.ClientParams?.BaseAddress;
            RootDirectory = WebdavCloud?.RootDirectory;
            // Limited if either online storage or WebDAV is not allowed.
            IsLicenseLimited = !BackItUp.Infrastructure.Limitation.LimitationController.Instance.IsOnlineStorageAllowed || !BackItUp.Infrastructure.Limitation.LimitationController.Instance.IsWebDavAllowed;
        }

        public override void SignOut()
        {
            WebdavCloud?.Signout();
            // Removed from the manager before the reference is cleared; Refresh then republishes
            // the signed-out state with null values.
            WebDavCloudManager.Instance.RemoveCloud(WebdavCloud);
            WebdavCloud = null;
            Refresh();
        }
    }
}
