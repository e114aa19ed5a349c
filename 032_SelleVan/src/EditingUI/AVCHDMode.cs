namespace SelleVan.EditingUI
{
    /// <summary>
    /// Where an AVCHD import comes from (EditingViewManager.SetAVCHDType); None ends the import.
    /// </summary>
    public enum AVCHDMode
    {
        None = 0,
        Camera,
        Disc,
        HardDrive,
        File,
    }
}
