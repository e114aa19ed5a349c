namespace BIUCore.Models
{
    /// <summary>
    /// The volume a sync job's folder lies on, by its serial number, so the job finds a removable
    /// disk again when it is plugged in.
    /// </summary>
    public class SyncSource
    {
        public string VolumeSerialNumber { get; set; }
    }
}
