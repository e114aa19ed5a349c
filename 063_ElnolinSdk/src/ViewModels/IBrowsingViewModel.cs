using System.Collections.Generic;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Implemented by view models that provide a selection, which can changed.
    /// </summary>
    public interface IBrowsingViewModel : ISelectionProvider
    {
        /// <summary>
        /// Sets the selection as source.
        /// </summary>
        /// <param name="value">The new selections.</param>
        void SetSelectedItems(IList<IUIMediaItem> value);
    }
}
