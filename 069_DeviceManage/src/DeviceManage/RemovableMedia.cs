namespace DeviceManage
{
    /// <summary>
    /// A removable volume as Win32_LogicalDisk reports it. Size is null while no medium is in.
    /// </summary>
    public class RemovableMedia
    {
        public string Caption { get; set; }
        public string Description { get; set; }
        public string DeviceID { get; set; }
        public string DriveType { get; set; }
        public string FileSystem { get; set; }
        public long? Size { get; set; }
        public string Name { get; set; }
        public string PNPDeviceID { get; set; }
        public bool VolumeDirty { get; set; }
        public string VolumeName { get; set; }
        public string VolumeSerialNumber { get; set; }
    }
}
