namespace BIUCore.Models
{
    /// <summary>
    /// The details of a job's target beyond its kind: the online service and its protocol, the
    /// account data of a WebDAV service, and whether the job copies files rather than backing up.
    /// </summary>
    public class ExtendJobTarget
    {
        public OnlineTarget OnlineTarget { get; set; }

        public ServiceProtocol ServiceProtocol { get; set; }

        public bool IsCopyBackup { get; set; }

        public OnlineServiceInfo OnlineServiceInfo { get; set; }
    }
}
