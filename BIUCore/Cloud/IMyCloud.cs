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
    }
}
