namespace Ellemex.License
{
    /// <summary>Kind of an advertising message or limitation event.</summary>
    public enum AdvertisingType
    {
        AT_Demo = 1,
        AT_DemoPlusDownload = 2,
        AT_DemoExpired = 3,
        AT_RetailActivation = 4,
        AT_RetailActivationExpired = 5,
        kAdvertisingType_NonNagscreen = 6,
        EllemexLicAdver_Message_LimitMessageDlg = 7,
        CAT_AFTER_FINISH = 8,
    }
}
