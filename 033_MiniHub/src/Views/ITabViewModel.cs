/*
 * Contract for a tab's view model: a collection view of entries plus activation hooks.
 */
using System.ComponentModel;

namespace MiniHub.Views;

public interface ITabViewModel
{
    ICollectionView TabEntries { get; }
    void OnActivated();
    void OnDeactivated();
}
