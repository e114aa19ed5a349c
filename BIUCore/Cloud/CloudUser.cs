namespace BIUCore.Cloud
{
    /// <summary>
    /// A user of the maker's cloud.
    /// </summary>
    public class CloudUser
    {
        public string Email { get; set; }
    }
}
