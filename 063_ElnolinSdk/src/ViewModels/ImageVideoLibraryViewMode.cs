namespace Elnolin.Sdk.ViewModels
{
    #region Enums and Const string
    /// <summary>
    /// The media library view mode property enum
    /// </summary>
    public static class ImageVideoLibraryViewMode
    {
        /// <summary>
        /// The image view mode
        /// </summary>
        public const string ImageBrowsing = "ImageVideoLibraryViewMode.ImageBrowsing";

        /// <summary>
        /// The video view mode
        /// </summary>
        public const string VideoBrowsing = "ImageVideoLibraryViewMode.VideoBrowsing";

        /// <summary>
        /// The image video view mode
        /// </summary>
        public const string ImageVideoBrowsing = "ImageVideoLibraryViewMode.ImageVideoBrowsing";

        /// <summary>
        /// The folder image view mode
        /// </summary>
        public const string FolderImageBrowsing = "ImageVideoLibraryViewMode.FolderImageBrowsing";

        /// <summary>
        /// The folder video view mode
        /// </summary>
        public const string FolderVideoBrowsing = "ImageVideoLibraryViewMode.FolderVideoBrowsing";

        /// <summary>
        /// The image video tags view mode
        /// </summary>
        public const string ImageVideoTags = "ImageVideoLibraryViewMode.ImageVideoTags";
        /// <summary>
        /// Tag views for images only. Like the other modes, the value is a string constant compiled
        /// into callers, so changing the text breaks comparisons against values already stored or
        /// passed as strings.
        /// </summary>
        public const string ImageTags = "ImageVideoLibraryViewMode.ImageTags";
        /// <summary>
        /// Tag views for videos only; the prefix matches the class name so every mode string stays
        /// unique.
        /// </summary>
        public const string VideoTags = "ImageVideoLibraryViewMode.VideoTags";
    }
    #endregion
}
