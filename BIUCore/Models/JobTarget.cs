namespace BIUCore.Models
{
    /// <summary>
    /// Where a job writes its backup. A member set equal to another is that target under the name
    /// other callers use (the target step's controls and view model, the drive helpers, the
    /// option step).
    /// </summary>
    public enum JobTarget
    {
        Unknown,
        Null,
        Local,
        LocalDrive,
        LocalStorage,
        HardDisk,
        FixedDisk,
        ExtendDrive,
        ExtendedHardDisk,
        Adrive,
        Removable,
        RemovableDisk,
        Device,
        ToDisk,
        Network,
        NetworkShare,
        LocalNetwork,
        LOCAL_TARGET,
        BackupToNetwork,
        Remote,
        WebDAV,
        Online,
        OnlineDrive,
        OnlineStorage,
        Cloud,
        ONLINE_FOLDER,
        ONLINE_TARGET,
        Optical,
        OpticalDisc,
        OpticalDisk,
        OpticalDrive,
        OpticalMedia,
        OPTICAL_DISK,
        ODD,
        CD,
        ImageRecorder,
        Target_Harddisk,
        Target_ExternalHardDisk,
        Target_Network,
        Target_WeOnline,
        Target_Disc,
        TOCLOUD = Cloud,
        ONLINE_STORAGE = OnlineStorage,
        HardDisks = Local,
        InternalStorage = Local,
        HARD_DISK = Local,
        RemovableDevice = Removable,
        RemovableDevices = Removable,
        REMOVABLE_DISK = Removable,
        Net = Network,
        LOCAL_NETWORK = Network,
        NAS = Network
    }
}
