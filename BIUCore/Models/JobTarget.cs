namespace BIUCore.Models
{
    /// <summary>
    /// Where a job writes its backup. A member set equal to another is that target under the name
    /// other callers use (the target step's controls and view model, the drive helpers, the
    /// option step, the job list and home views).
    /// </summary>
    public enum JobTarget
    {
        Unknown,
        Local,
        LocalStorage,
        ExtendedHardDisk,
        Adrive,
        Removable,
        Device,
        ToDisk,
        Network,
        LOCAL_TARGET,
        BackupToNetwork,
        Remote,
        WebDAV,
        OnlineDrive,
        OnlineStorage,
        Cloud,
        ONLINE_FOLDER,
        Optical,
        OpticalDrive,
        CD,
        ImageRecorder,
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
        NAS = Network,
        Null = Unknown,
        HardDisk = Local,
        FixedDisk = Local,
        LocalDrive = Local,
        Target_Harddisk = Local,
        RemovableDisk = Removable,
        ExtendDrive = Removable,
        Target_ExternalHardDisk = Removable,
        NetworkShare = Network,
        LocalNetwork = Network,
        Target_Network = Network,
        Online = Cloud,
        ONLINE_TARGET = Cloud,
        Target_WeOnline = Cloud,
        OpticalDisc = Optical,
        OpticalDisk = Optical,
        OpticalMedia = Optical,
        OPTICAL_DISK = Optical,
        ODD = Optical,
        Target_Disc = Optical
    }
}
