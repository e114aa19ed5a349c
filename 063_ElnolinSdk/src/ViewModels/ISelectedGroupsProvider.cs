/*
 * Exposes the selected collection view groups and the current media item view mode string.
 */
using System.Collections.Generic;
using System.Windows.Data;

namespace Elnolin.Sdk.ViewModels
{
    public interface ISelectedGroupsProvider
    {
        IList<CollectionViewGroup> SelectedGroups { get; }

        string MediaItemViewMode { get; }
    }
}
