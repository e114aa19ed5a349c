namespace BackItUp.Infrastructure.UPnP
{
    /// <summary>
    /// What NUPnPScan.dll reports through UPnPScan_Callback.
    /// </summary>
    public enum UPnPScanEvent
    {
        UPnPScanEvent_Start,
        UPnPScanEvent_FoundItem,
        UPnPScanEvent_End
    }
}
