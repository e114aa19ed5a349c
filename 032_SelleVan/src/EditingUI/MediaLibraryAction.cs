namespace SelleVan.EditingUI
{
    /// <summary>
    /// What a MediaLibraryActionEvent asks of the editing view's media library.
    /// </summary>
    public enum MediaLibraryAction
    {
        /// <summary>Import the files and put them on the timeline.</summary>
        AddFilesToTl,
    }
}
