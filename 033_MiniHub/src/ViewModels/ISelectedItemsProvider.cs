using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// A view model whose selected items the main view model's commands act on.
    /// </summary>
    public interface ISelectedItemsProvider : ISelectionProvider
    {
        /// <summary>
        /// Whether a command that takes one item may run on a single selected item.
        /// </summary>
        bool CanSingleSelect { get; }
    }
}
