namespace BIUCore.Models
{
    /// <summary>The side of a sync job whose device is watched.</summary>
    public enum MonitoredTarget
    {
        None,
        LeftPath,
        RightPath
    }
}
