/*
 * Builds the data object for a drag from a list of items.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
namespace BraveRex.Controls
{
    public interface IDragDataProvider
    {
        DataObject Create(IList items);
    }
}
