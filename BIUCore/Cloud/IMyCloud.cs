namespace BIUCore.Cloud
{
    /// <summary>
    /// The user's account at the maker's cloud.
    /// </summary>
    public interface IMyCloud : ICloud
    {
        /// <summary>The signed-in user; null when no one is signed in.</summary>
        CloudUser User { get; }

        string GetEmail();

        string GetDisplayname();

        /// <summary>The user last signed in, kept after signing out to fill in the sign-in form.</summary>
        CloudUser CachedUser { get; }

        /// <summary>The signed-in user's subscription; null when there is none.</summary>
        BackItUp.OnlineService.Subscription Subscription { get; }

        bool IsUnlimitedAccount { get; }

        bool IsProFeatureEnable { get; }

        /// <summary>Whether an account operation is under way.</summary>
        bool IsBusy { get; }

        /// <summary>Signs in with e-mail and password; Notify reports Login.</summary>
        void SignIn(string email, string password);

        /// <summary>Signs in with the code of a browser sign-in; Notify reports SignIn.</summary>
        void SetToken(string token, string code);

        /// <summary>Signs out; Notify reports SignOut.</summary>
        void SignOut();

        /// <summary>Reads the subscription again in the background.</summary>
        void RefreshSubscriptionASyncMode();
    }
}
