namespace DeviceManage
{
    /// <summary>
    /// State of a volume. Invalid (the default) means no state was set, so the partition derives
    /// one from its flags and free space.
    /// </summary>
    public enum VolumeStatus
    {
        Invalid = 0,
        Normal,
        Full,
        Formatted,
        Readonly,
        ReadDeny,
        Unreadable,
        NoFormat,
        NoMap,
        Failed
    }
}
