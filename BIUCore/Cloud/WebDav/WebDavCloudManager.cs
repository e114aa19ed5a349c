using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using BackItUp.OnlineService.WebDav;
using BIUCore.Models;

namespace BIUCore.Cloud.WebDav
{
    /// <summary>
    /// The WebDAV accounts signed in on this computer. They are kept in a file beside the jobs
    /// folder (server, folder, user, and the password protected for the Windows user), so they
    /// are listed again after a restart; an account read back is signed in once its space is read.
    /// </summary>
    public class WebDavCloudManager
    {
        private static readonly WebDavCloudManager instance = new WebDavCloudManager(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ellemex", "BackItUp", "WebDavAccounts.xml"));
        private readonly List<IWebDavCloud> clouds = new List<IWebDavCloud>();
        private readonly string filePath;

        /// <summary>Reads the accounts kept in the file; an unreadable file keeps none.</summary>
        public WebDavCloudManager(string filePath)
        {
            this.filePath = filePath;
            if (!File.Exists(filePath))
                return;
            try
            {
                foreach (XElement account in XDocument.Load(filePath).Root.Elements("Account"))
                {
                    string password = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String((string)account.Attribute("Password")), null, DataProtectionScope.CurrentUser));
                    clouds.Add(new WebDavCloud(new WebDavClientParams
                    {
                        BaseAddress = new Uri((string)account.Attribute("BaseAddress")),
                        Credentials = new NetworkCredential((string)account.Attribute("UserName"), password),
                        RootDirectory = (string)account.Attribute("RootDirectory"),
                        Timeout = WebDavConstant.DEFAULT_TIMEOUT
                    }, (OnlineTarget)Enum.Parse(typeof(OnlineTarget), (string)account.Attribute("OnlineTarget")),
                       (WebDavCustomType)Enum.Parse(typeof(WebDavCustomType), (string)account.Attribute("WebDavCustomType"))));
                }
            }
            catch (Exception ex)
            {
                BackItUp.NLogger.LogHelper.DefaultLogger.Error("WebDAV accounts cannot be read from " + filePath, ex);
            }
        }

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

        /// <summary>Adds the signed-in account to the list (once) and keeps it.</summary>
        public void AddCloud(IWebDavCloud cloud)
        {
            if (cloud == null)
                return;
            lock (clouds)
            {
                if (!clouds.Contains(cloud))
                    clouds.Add(cloud);
                Save();
            }
        }

        /// <summary>Drops the account from the list and from the file.</summary>
        public void RemoveCloud(IWebDavCloud cloud)
        {
            if (cloud == null)
                return;
            lock (clouds)
            {
                clouds.Remove(cloud);
                Save();
            }
        }

        private void Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                new XDocument(new XElement("WebDavAccounts", clouds.Select(c => new XElement("Account",
                    new XAttribute("OnlineTarget", c.OnlineTarget),
                    new XAttribute("WebDavCustomType", c.WebDavCustomType),
                    new XAttribute("BaseAddress", c.WebDavClient.ClientParams.BaseAddress.AbsoluteUri),
                    new XAttribute("RootDirectory", c.RootDirectory ?? "/"),
                    new XAttribute("UserName", c.UserName ?? string.Empty),
                    new XAttribute("Password", Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(c.Password ?? string.Empty), null, DataProtectionScope.CurrentUser)))))))
                    .Save(filePath);
            }
            catch (Exception ex)
            {
                BackItUp.NLogger.LogHelper.DefaultLogger.Error("WebDAV accounts cannot be written to " + filePath, ex);
            }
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
