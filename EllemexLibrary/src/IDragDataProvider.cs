using System.Collections;
using System.Windows;

namespace Ellemex.Library
{
    /// <summary>
    /// Builds the drag payload from the list of items being dragged.
    /// </summary>
    public interface IDragDataProvider
    {
        DataObject Create(IList items);
    }
}
