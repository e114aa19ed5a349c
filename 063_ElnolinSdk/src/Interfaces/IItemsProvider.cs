using System.Collections;

namespace Elnolin.Sdk.Interfaces
{
    /// <summary>
    /// Use this interface to provide obtain the items.
    /// </summary>
    public interface IItemsProvider
    {
        /// <summary>
        /// Gets the items which provided by this provider.
        /// </summary>
        IList Items { get; }
    }
}
