/*
 * Project browsing: a default action, delete, non-generic selected items that can be read and set,
 * and header visibility.
 */
using System.Collections;

namespace Elnolin.Sdk.ViewModels
{
    public interface IProjectBrowsingViewModel
    {
        void DefaultAction();

        void Delete();

        void SetSelectedItems(IList items);

        IList SelectedItems { get; }

        bool ShowHeader { get; }
    }
}
