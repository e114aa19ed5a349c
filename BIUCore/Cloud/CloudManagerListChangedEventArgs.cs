using System;

namespace BIUCore.Cloud
{
    /// <summary>
    /// An account added to or removed from the cloud manager's list.
    /// </summary>
    public class CloudManagerListChangedEventArgs : EventArgs
    {
        public enum ListChangedType
        {
            Added,
            Deleted,
            DELETE = Deleted
        }

        public CloudManagerListChangedEventArgs(ListChangedType type, ICloud cloud)
        {
            Type = type;
            Cloud = cloud;
        }

        public ListChangedType Type { get; private set; }

        public ICloud Cloud { get; private set; }

        /// <summary>The service of the account.</summary>
        public BackItUp.OnlineService.CloudStorageProvider Provider
        {
            get { return Cloud == null ? BackItUp.OnlineService.CloudStorageProvider.Unknown : Cloud.CloudProvider; }
        }

        /// <summary>The account's e-mail (its identification at the service).</summary>
        public string Email
        {
            get { return Cloud == null ? null : Cloud.GetAccountIdentification(false); }
        }
    }
}
