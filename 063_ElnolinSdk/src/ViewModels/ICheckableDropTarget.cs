/*
 * Adds to IDropTarget a count of the items in WPF drag data that it accepts.
 */
using Ellemex.Library;

namespace Elnolin.Sdk.ViewModels
{
    public interface ICheckableDropTarget : IDropTarget
    {
        int GetAcceptedItemsCount(System.Windows.IDataObject data);
    }
}
