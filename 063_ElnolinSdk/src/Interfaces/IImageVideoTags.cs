namespace Elnolin.Sdk.Interfaces
{
    /// <summary>
    /// Use this interface to deliver all image and video tag relevant information.
    /// </summary>
    public interface IImageVideoTags
    {
        /// <summary>
        /// Applies the list of new tags which belongs to the image or video item.
        /// </summary>
        /// <param name="tagNames">The list of tag names.</param>
        void ApplyNewTags(string tagNames);

        /// <summary>
        /// Renames a tag item.
        /// </summary>
        /// <param name="oldValue">The old tag value.</param>
        /// <param name="newValue">The new tag value.</param>
        void RenameTagItem(string oldValue, string newValue);
    }
}
