namespace Elnolin.Sdk.Interfaces
{
    /// <summary>
    /// This interface must implement by the viewmodel tag item
    /// in WrapPanel, Library, Tags and so on.
    /// </summary>
    public interface IDragSourceTag
    {
        /// <summary>
        /// Gets the name of the dragging tag.
        /// </summary>
        string ItemName { get; }
    }
}
