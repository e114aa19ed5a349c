namespace Ellemex.License
{
    /// <summary>
    /// Ids of the web links in the licence data; callers also pass raw ids by cast. None and
    /// EllemexLicAdver_Web_None are other callers' names for NO_LINK.
    /// </summary>
    public enum WebLinkId
    {
        NO_LINK = 0,
        None = NO_LINK,
        EllemexLicAdver_Web_None = NO_LINK,
        EllemexStore = 1,
        AppStoreClassicTheme = 2,
        AppStoreModernTheme = 3,
        AppStoreSelfUpdate = 4,
        AppStoreTopCorner = 5,
        BackupRestoreImagesMdid = 6,
        DownloadEllemexExpressContent = 7,
        Ellemex_Start_Smart_Update_Url = 8,
        WEB_LINK_PRODUCT_GALLERY = 9,
    }
}
