namespace BIUCore.Cloud
{
    /// <summary>
    /// A user of the maker's cloud: its user id and the affiliate it came through, besides what
    /// every cloud user has.
    /// </summary>
    public class EllemexUser : CloudUser
    {
        public string Uid { get; set; }

        public string Affiliate_Id { get; set; }
    }
}
