/*
 * Represents one WebDAV account for the cloud layer, and the client built from the connection
 * parameters makes all requests. The user name and password are taken once, in the constructor,
 * from its Basic credentials. Space figures are known only after RefreshCloudInfoAsync succeeds,
 * which also marks the account signed in, and the synchronous space getters can refresh through
 * it. SaveCachedAccountAndServiceInfo and Signout store or clear a snapshot under a key built from
 * host and user.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BackItUp.OnlineService;
using BackItUp.OnlineService.WebDav;
using BIUCore.Models;
using Utilities;

namespace BIUCore.Cloud.WebDav
{
    /// <summary>
    /// A WebDAV account at a server: it is signed in once the server has answered for its folder,
    /// and its space is the quota the server reports.
    /// </summary>
    public class WebDavCloud : IWebDavCloud
    {
        /// <summary>
        /// Last quota read, in bytes; both stay 0 until a refresh succeeds.
        /// </summary>
        private long usedSpace;
        private long totalSpace;

        public WebDavCloud(WebDavClientParams clientParams, OnlineTarget onlineTarget, WebDavCustomType webDavCustomType)
        {
            WebDavClient = new WebDavClient(clientParams);
            OnlineTarget = onlineTarget;
            WebDavCustomType = webDavCustomType;
            // With no credentials, or none for Basic at the base address, the user name and
            // password stay null.
            var credential = clientParams.Credentials == null ? null : clientParams.Credentials.GetCredential(clientParams.BaseAddress, "Basic");
            UserName = credential == null ? null : credential.UserName;
            Password = credential == null ? null : credential.Password;
        }

        public event CloudNotifyEventHandler Notify;

        public OnlineTarget OnlineTarget { get; private set; }

        public WebDavCustomType WebDavCustomType { get; private set; }

        public WebDavClient WebDavClient { get; private set; }

        public string HostName
        {
            get { return WebDavClient.ClientParams.BaseAddress == null ? null : WebDavClient.ClientParams.BaseAddress.Host; }
        }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public string RootDirectory
        {
            get { return WebDavClient.ClientParams.RootDirectory; }
        }

        public string CloudName
        {
            get { return CloudHelper.GetCloudNameByOnlineTarget(OnlineTarget, HostName); }
        }

        public bool IsSignedIn { get; private set; }

        public CloudStorageProvider CloudProvider
        {
            get { return CloudStorageProvider.Unknown; }
        }

        /// <summary>The key the account's data is kept under for the session.</summary>
        private string CacheKey
        {
            // Host and user together keep accounts on one server apart; a null part becomes empty
            // text.
            get { return "WebDavAccount:" + HostName + ":" + UserName; }
        }

        public async Task<bool> RefreshCloudInfoAsync(CancellationTokenSource cancellation)
        {
            WebDavQuota quota = await WebDavClient.GetQuotaAsync(cancellation).ConfigureAwait(false);
            // A failed quota read leaves the space figures and the sign-in state as they were.
            if (quota == null)
                return false;
            usedSpace = Math.Max(0, quota.UsedBytes);
            // Total is used plus available: 3 GB used and 7 GB available give 10 GB. A negative
            // available amount gives 0, and a negative used amount counts as 0.
            totalSpace = quota.AvailableBytes < 0 ? 0 : usedSpace + quota.AvailableBytes;
            IsSignedIn = true;
            return true;
        }

        public void SaveCachedAccountAndServiceInfo()
        {
            AppSettings.Instance.SetCachedSetting(CacheKey, new OnlineServiceInfo
            {
                Host = HostName,
                UserName = UserName,
                RootDirectory = RootDirectory,
                BaseAddressAbsoluteUri = WebDavClient.ClientParams.BaseAddress == null ? null : WebDavClient.ClientParams.BaseAddress.AbsoluteUri,
                UsedSpace = usedSpace,
                TotalSpace = totalSpace,
                WebDavCustomTypeName = WebDavCustomType.ToString()
            });
        }

        public void Signout()
        {
            IsSignedIn = false;
            // Storing null clears the cached snapshot for this account.
            AppSettings.Instance.SetCachedSetting(CacheKey, null);
            // The handler is copied first, so a subscriber leaving between the check and the call
            // can't cause a null call.
            var handler = Notify;
            if (handler != null)
                handler(this, new CloudNotifyEventArgs(CloudOperationType.SignOut, new CloudOperationEventArgs(true, null)));
        }

        public string GetAccountIdentification(bool refresh)
        {
            return UserName;
        }

        /// <summary>
        /// The user name stands in for the first name, and the last name is empty.
        /// </summary>
        public string GetFirstName(bool refresh)
        {
            return UserName;
        }

        public string GetLastName(bool refresh)
        {
            return string.Empty;
        }

        public long GetUsedSpace(bool refresh)
        {
            // Refreshing blocks until the quota request ends.
            if (refresh)
                Refresh();
            return usedSpace;
        }

        public long GetTotalSpace(bool refresh)
        {
            if (refresh)
                Refresh();
            return totalSpace;
        }

        /// <summary>Ends the account's requests under way.</summary>
        public void Dispose()
        {
            WebDavClient.Cancel();
        }

        /// <summary>Reads the space again when signed in; a failed read keeps what was read last.</summary>
        private void Refresh()
        {
            if (!IsSignedIn)
                return;
            try
            {
                // The request runs on the thread pool and is waited on, so it doesn't need the
                // caller's context; any exception arrives wrapped in AggregateException.
                Task.Run(() => RefreshCloudInfoAsync(null)).Wait();
            }
            catch (AggregateException ex)
            {
                // Only exceptions are logged here; a quota read that merely returns nothing leaves
                // no log entry.
                BackItUp.NLogger.LogHelper.DefaultLogger.Error("WebDAV space of " + HostName, ex);
            }
        }
    }
}
