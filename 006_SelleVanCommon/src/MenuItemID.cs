namespace SelleVan.Common
{
    /// <summary>
    /// The ids of the start page's menu items in the host's button table (UpdateExpressButtonStatus).
    /// None marks an item the host does not report on.
    /// </summary>
    public enum MenuItemID
    {
        None = 0,
        Capture,
        CaptureToHardDisk,
        Export,
        Save,
        SaveAs,
        EditAuthoringProject,
        BurnAgain,
        BlueRay,
        EditableDVD,
    }
}
