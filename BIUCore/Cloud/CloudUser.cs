namespace BIUCore.Cloud
{
    /// <summary>
    /// A user of an online storage service: who it is and the space it has and uses, in bytes.
    /// </summary>
    public class CloudUser
    {
        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public long UsedSpace { get; set; }

        public long CapacitySpace { get; set; }
    }
}
