namespace SelleVan
{
    /// <summary>
    /// Adds exported files' folders to the media library's folders (GMDSProvider).
    /// </summary>
    public static class TagManager
    {
        /// <summary>
        /// Whether the folder is shared; with add, a folder that is not becomes shared.
        /// </summary>
        public static bool CheckSharedFolder(string directory, bool add)
        {
            if (GMDSProvider.Instance.CheckSharedFolder(directory))
                return true;
            if (add)
                GMDSProvider.Instance.AddSharedFolder(directory);
            return false;
        }
    }
}
