/*
 * Read-mostly view of one volume; IsWritable and Status are its only settable members.
 */
namespace DeviceManage
{
    /// <summary>
    /// One volume of a device: letter, space figures and status.
    /// </summary>
    public interface IDevicePartitions
    {
        string DriveLetter { get; }
        long VolumeNumber { get; }
        string FileSystem { get; }
        /// <summary>
        /// The space figures are unsigned counts and are never negative.
        /// </summary>
        ulong TotalSpace { get; }
        ulong UsedSpace { get; }
        ulong FreeSpace { get; }
        bool IsWritable { get; set; }
        bool IsReadOnlySet { get; }
        VolumeStatus Status { get; set; }
        bool IsVolumeLowSpace { get; }
        bool IsVolumeFull { get; }
        string LowSpaceLimitString { get; }
        bool IsValid { get; }

        bool IsSame(IDevicePartitions compareOne);
    }
}
