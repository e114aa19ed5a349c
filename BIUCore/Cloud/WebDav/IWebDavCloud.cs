using BackItUp.OnlineService.WebDav;
using BIUCore.Models;

namespace BIUCore.Cloud.WebDav
{
    /// <summary>
    /// A WebDAV account: its server, user and folder.
    /// </summary>
    public interface IWebDavCloud : ICloud
    {
        OnlineTarget OnlineTarget { get; }

        WebDavCustomType WebDavCustomType { get; }

        WebDavClient WebDavClient { get; }

        string HostName { get; }

        string UserName { get; }

        string Password { get; }

        string RootDirectory { get; }

        string CloudName { get; }
    }
}
