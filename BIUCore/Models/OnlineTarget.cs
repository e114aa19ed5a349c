namespace BIUCore.Models
{
    /// <summary>
    /// The online storage service a job or account uses.
    /// </summary>
    public enum OnlineTarget
    {
        None,
        Default,
        EllemexCloud,
        Ellemex,
        EllemexOnlineStorage,
        BackItUp_Online,
        OneDrive,
        OneDriver,
        WindowsLive,
        GoogleDrive,
        GoogleDriver,
        Google,
        GoogleStorage,
        AmazonCloud,
        AmazonCloudDrive,
        AmazonDrive,
        AmazonDriver,
        Amazon,
        DropBox,
        Dropbox,
        BOXNET,
        YandexDisk,
        WebDav,
        WebDavCustom,
        WebDav_Other,
        WebDav1and1,
        OneAndOne,
        WebDavHiDrive,
        HiDrive,
        TCloudHiDrive,
        WebDavMagentaCLOUD,
        MagentaCLOUD,
        WebDavpCloud,
        pCloud,
        WebDavNextCloud,
        Qloud,
        OnlineTarget_EllemexCloud,
        OnlineTarget_OneDrive,
        OnlineTarget_GoogleDrive,
        OnlineTarget_AmazonCloud,
        OnlineTarget_WebDav_1and1,
        OnlineTarget_WebDav_HiDrive,
        OnlineTarget_WebDav_MagentaCloud,
        OnlineTarget_WebDav_PCloud,
        OnlineTarget_WebDav_Qloud
    }
}
