namespace DeviceManage.Helper
{
    /// <summary>
    /// Which device list a change notification is about.
    /// </summary>
    public enum DeviceType
    {
        All,
        DiskDrive,
        CDRom
    }
}
