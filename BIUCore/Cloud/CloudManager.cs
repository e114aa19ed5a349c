using System;
using System.Collections.Generic;
using System.Linq;
using BackItUp.OnlineService;
using BIUCore.Models;

namespace BIUCore.Cloud
{
    /// <summary>
    /// The online storage accounts signed in on this computer.
    /// </summary>
    public class CloudManager
    {
        private static readonly CloudManager instance = new CloudManager();
        private readonly List<IMyCloud> cloudList = new List<IMyCloud>();

        public static CloudManager Instance
        {
            get { return instance; }
        }

        public event EventHandler<CloudManagerListChangedEventArgs> CloudListChanged;

        public List<IMyCloud> CloudList
        {
            get { lock (cloudList) return cloudList.ToList(); }
        }

        /// <summary>Drops the account from the list and tells the listeners.</summary>
        public void RemoveCloud(IMyCloud cloud)
        {
            if (cloud == null)
                return;
            bool removed;
            lock (cloudList)
                removed = cloudList.Remove(cloud);
            var handler = CloudListChanged;
            if (removed && handler != null)
                handler(this, new CloudManagerListChangedEventArgs(CloudManagerListChangedEventArgs.ListChangedType.Deleted, cloud));
        }

        /// <summary>The account with this e-mail at the target's service; null when it is not signed in here.</summary>
        public IMyCloud FindCloudByEmail(OnlineTarget target, string email)
        {
            if (string.IsNullOrEmpty(email))
                return null;
            CloudStorageProvider provider = CloudHelper.GetCloudProvider(target);
            lock (cloudList)
                return cloudList.FirstOrDefault(c => c.CloudProvider == provider &&
                    string.Equals(c.GetAccountIdentification(false), email, StringComparison.OrdinalIgnoreCase));
        }
    }
}
