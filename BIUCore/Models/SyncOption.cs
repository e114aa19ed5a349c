namespace BIUCore.Models
{
    /// <summary>
    /// How a sync job syncs: its direction, whether the other side is mirrored, and which side's
    /// device is watched for plug-in.
    /// </summary>
    public class SyncOption
    {
        public SyncType SyncType { get; set; }

        public SyncMode SyncMode { get; set; }

        public MonitoredTarget MonitoredTarget { get; set; }
    }
}
