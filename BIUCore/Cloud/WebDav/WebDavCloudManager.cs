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

        /// <summary>
        /// The servers (lower-case host names) that may not be added as WebDAV accounts: the
        /// stored setting "RefusedWebDavHosts", names separated by commas.
        /// </summary>
        public List<string> RefusedWebDavHostList
        {
            get
            {
                return Utilities.AppSettings.Instance.GetString("RefusedWebDavHosts", string.Empty)
                    .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(h => h.Trim().ToLowerInvariant()).Where(h => h.Length > 0).ToList();
            }
        }

        /// <summary>The accounts at the host or at a server under its domain (any case).</summary>
        public List<IWebDavCloud> GetWebDavCloudList(string host)
        {
            if (string.IsNullOrEmpty(host))
                return new List<IWebDavCloud>();
            string name = host.Trim();
            lock (clouds)
                return clouds.Where(c => c.HostName != null &&
                    (string.Equals(c.HostName, name, StringComparison.OrdinalIgnoreCase) ||
                     c.HostName.EndsWith("." + name, StringComparison.OrdinalIgnoreCase))).ToList();
        }

        /// <summary>Adds the signed-in account to the list (once).</summary>
        public void AddCloud(IWebDavCloud cloud)
        {
            if (cloud == null)
                return;
            lock (clouds)
            {
                if (!clouds.Contains(cloud))
                    clouds.Add(cloud);
            }
        }

        /// <summary>Drops the account from the list.</summary>
        public void RemoveCloud(IWebDavCloud cloud)
        {
            if (cloud == null)
                return;
            lock (clouds)
                clouds.Remove(cloud);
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
