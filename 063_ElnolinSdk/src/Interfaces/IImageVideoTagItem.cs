namespace Elnolin.Sdk.Interfaces
{
    /// <summary>
    /// This interface is to use on the data source to provide
    /// image and video tags for viewing.
    /// </summary>
    public interface IImageVideoTagItem
    {
        /// <summary>
        /// Gets the name of the tag.
        /// </summary>
        string TagName { get; }
    }
}
