namespace BIUCore.Models
{
    /// <summary>
    /// When a job runs by itself. The upper-case and other spellings are the same values under
    /// the names other callers use.
    /// </summary>
    public enum JobScheduleType
    {
        None = 0,
        Manually = 1,
        OnlyOnce = 2,
        Daily = 3,
        Weekly = 4,
        Monthly = 5,
        Continuous = 6,
        USB = 7,
        RunImmediate = 8,
        UNKNOWN = 9,
        NoScheduling = None,
        MANUALLY = Manually,
        DAILY = Daily,
        WEEKLY = Weekly,
        MONTHLY = Monthly,
        Continously = Continuous,
        CONTINOUS = Continuous,
        USBCONNECTED = USB,
        WhenDeviceConnect = USB
    }
}
