namespace MediaHub.Sdk.Helper
{
    /// <summary>
    /// The SDK's images that callers ask for by id (ImageResourceHelper.GetImageResource).
    /// </summary>
    public enum ImageResource
    {
        /// <summary>
        /// The sidebar entry of a group of places (048 PlaceGroupSidebarItem).
        /// </summary>
        SIDEBAR_ALBUMACTOR_ITEM_IMAGE,
    }
}
