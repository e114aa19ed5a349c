namespace Elnolin.Sdk.Interfaces
{
    /// <summary>
    /// This interface is to operate with a name of an item.
    /// </summary>
    public interface INamedItem
    {
        /// <summary>
        /// Gets or sets the name of the item.
        /// </summary>
        string Name { get; set; }
    }
}
