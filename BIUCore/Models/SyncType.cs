namespace BIUCore.Models
{
    /// <summary>
    /// The direction and kind of a sync job.
    /// </summary>
    public enum SyncType
    {
        SyncLeftToRight,
        SyncRightToLeft,
        SyncMirror,
        TwoWay,
        TwoWayMerge,
        MirrorRight,
        LeftToRight_Mirror,
        RightToLeft,
        RightToLeft_Mirror,
        OneWayPrimaryToBackup,
        Oto_Synchronize,
        Sync11,
        StoramgeDevice
    }
}
