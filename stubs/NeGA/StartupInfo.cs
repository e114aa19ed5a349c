// Stand-in for NeGA.StartupInfo of the maker's analytics library: the session settings that a tracker starts with.
namespace NeGA
{
    public class StartupInfo
    {
        public string TrackingId { get; set; }
        public string ClientId { get; set; }
        public string Domain { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string AppID { get; set; }
        public int OneSessionCount { get; set; }
        public string Solution { get; set; }
        public string ProductName { get; set; }
        public int IntervalInMilliseconds { get; set; }
        public int ProductNameCdIndex { get; set; }
        public string Language { get; set; }
    }
}
