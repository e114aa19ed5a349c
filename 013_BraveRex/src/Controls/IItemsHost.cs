/*
 * Contract for a host of item containers. It reports containers, items, selection and item size,
 * and converts between containers, indices and data contexts. IndexFromContainer and
 * ContainerFromIndex are meant to be inverses.
 */
using System.Collections;
using System.Windows;
namespace BraveRex.Controls
{
    public interface IItemsHost
    {
        IList ItemContainers { get; }

        IList Items { get; }

        IList SelectedItems { get; }

        Size ItemSize { get; }

        bool ContainsItemContainer(object container);

        object ContainerFromIndex(int index);

        int IndexFromContainer(object container);

        object ContainerFromDataContext(object itemDataContext);

        void SetSelectIndex(int index);
    }
}
