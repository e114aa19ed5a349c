using System;
using System.Threading;
using System.Threading.Tasks;
using BackItUp.OnlineService.WebDav;
using BIUCore.Models;

namespace BIUCore.Cloud.WebDav
{
    /// <summary>
    /// A WebDAV account: its server, user and folder.
    /// </summary>
    public interface IWebDavCloud : ICloud, IDisposable
    {
        OnlineTarget OnlineTarget { get; }

        WebDavCustomType WebDavCustomType { get; }

        WebDavClient WebDavClient { get; }

        string HostName { get; }

        string UserName { get; }

        string Password { get; }

        string RootDirectory { get; }

        string CloudName { get; }

        /// <summary>Reads the space of the account's folder from the server; false when the server refuses.</summary>
        Task<bool> RefreshCloudInfoAsync(CancellationTokenSource cancellation);

        /// <summary>Keeps the account's data (server, user, folder, space; no password) for the session.</summary>
        void SaveCachedAccountAndServiceInfo();

        /// <summary>Signs the account out: it is no longer signed in and its kept data is dropped.</summary>
        void Signout();
    }
}
