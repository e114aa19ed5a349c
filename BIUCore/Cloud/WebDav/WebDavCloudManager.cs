using System;
using System.Collections.Generic;
using System.Linq;

namespace BIUCore.Cloud.WebDav
{
    /// <summary>
    /// The WebDAV accounts signed in on this computer.
    /// </summary>
    public class WebDavCloudManager
    {
        private static readonly WebDavCloudManager instance = new WebDavCloudManager();
        private readonly List<IWebDavCloud> clouds = new List<IWebDavCloud>();

        public static WebDavCloudManager Instance
        {
            get { return instance; }
        }

        public List<IWebDavCloud> WebDavCloudList
        {
            get { lock (clouds) return clouds.ToList(); }
        }

        /// <summary>The account of this user at this server; null when it is not signed in here.</summary>
        public IWebDavCloud GetWebDavCloud(string host, string userName)
        {
            if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(userName))
                return null;
            lock (clouds)
                return clouds.FirstOrDefault(c => string.Equals(c.HostName, host, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(c.UserName, userName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
