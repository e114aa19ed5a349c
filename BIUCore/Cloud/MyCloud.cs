// Stands in for the client of the maker's cloud service, which cannot be reached here: no one is
// signed in.
namespace BIUCore.Cloud
{
    /// <summary>
    /// The user's account at the maker's cloud.
    /// </summary>
    public class MyCloud : IMyCloud
    {
        public bool IsSignedIn
        {
            get { return User != null; }
        }

        public CloudUser User { get; private set; }
    }
}
