// Stands in for the client of the maker's cloud service, which cannot be reached here: no one is
// signed in, so the account has no user and no space; signing in fails as with no connection.
using System.Net;
using BackItUp.OnlineService;

namespace BIUCore.Cloud
{
    /// <summary>
    /// The user's account at the maker's cloud.
    /// </summary>
    public class MyCloud : IMyCloud
    {
        private readonly CloudStorageProvider provider = CloudStorageProvider.Unknown;

        public MyCloud()
        {
        }

        /// <summary>An account at the provider's service, for the e-mail given (none when empty).</summary>
        public MyCloud(CloudStorageProvider provider, string email)
        {
            this.provider = provider;
            if (!string.IsNullOrEmpty(email))
                CachedUser = new CloudUser { Email = email };
        }

        public event CloudNotifyEventHandler Notify;

        public bool IsSignedIn
        {
            get { return User != null; }
        }

        public CloudUser User { get; private set; }

        public CloudUser CachedUser { get; private set; }

        public Subscription Subscription { get; private set; }

        public bool IsUnlimitedAccount
        {
            get { return false; }
        }

        public bool IsProFeatureEnable
        {
            get { return Subscription != null; }
        }

        /// <summary>Each operation ends at once here, so none is ever under way.</summary>
        public bool IsBusy
        {
            get { return false; }
        }

        public void SignIn(string email, string password)
        {
            Fail(CloudOperationType.Login);
        }

        public void SetToken(string token, string code)
        {
            Fail(CloudOperationType.SignIn);
        }

        public void SignOut()
        {
            if (User != null)
                CachedUser = User;
            User = null;
            Subscription = null;
            OnNotify(new CloudNotifyEventArgs(CloudOperationType.SignOut, new CloudOperationEventArgs(true, null)));
        }

        /// <summary>No one is signed in, so there is no subscription to read.</summary>
        public void RefreshSubscriptionASyncMode()
        {
        }

        private void Fail(CloudOperationType operation)
        {
            OnNotify(new CloudNotifyEventArgs(operation, new CloudOperationEventArgs(false, new WebException("The maker's cloud service cannot be reached."))));
        }

        public CloudStorageProvider CloudProvider
        {
            get { return provider; }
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
