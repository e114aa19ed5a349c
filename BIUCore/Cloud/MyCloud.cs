// Stands in for the client of the maker's cloud service, which cannot be reached here: no one is
// signed in, so the account has no user and no space.
using BackItUp.OnlineService;

namespace BIUCore.Cloud
{
    /// <summary>
    /// The user's account at the maker's cloud.
    /// </summary>
    public class MyCloud : IMyCloud
    {
        public event CloudNotifyEventHandler Notify;

        public bool IsSignedIn
        {
            get { return User != null; }
        }

        public CloudUser User { get; private set; }

        public CloudStorageProvider CloudProvider
        {
            get { return CloudStorageProvider.Unknown; }
        }

        public string GetEmail()
        {
            return User == null ? null : User.Email;
        }

        public string GetDisplayname()
        {
            return User == null ? null : (User.FirstName + " " + User.LastName).Trim();
        }

        public string GetAccountIdentification(bool refresh)
        {
            return GetEmail();
        }

        public string GetFirstName(bool refresh)
        {
            return User == null ? null : User.FirstName;
        }

        public string GetLastName(bool refresh)
        {
            return User == null ? null : User.LastName;
        }

        public long GetUsedSpace(bool refresh)
        {
            return User == null ? 0 : User.UsedSpace;
        }

        public long GetTotalSpace(bool refresh)
        {
            return User == null ? 0 : User.CapacitySpace;
        }

        protected void OnNotify(CloudNotifyEventArgs e)
        {
            var handler = Notify;
            if (handler != null)
                handler(this, e);
        }
    }
}
