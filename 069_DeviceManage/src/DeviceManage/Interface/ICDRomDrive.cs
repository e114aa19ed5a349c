namespace DeviceManage.Interface
{
    /// <summary>
    /// An optical drive read from Win32_CDROMDrive.
    /// </summary>
    public interface ICDRomDrive
    {
        string Id { get; }
        string Drive { get; }
        string Name { get; }
        string SerialNumber { get; }
        string PNPDeviceID { get; }
        bool IsSupportsWriting { get; }
        int PID { get; set; }
        int VID { get; set; }
    }
}
