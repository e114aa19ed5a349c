using System;
using System.Collections;
using System.ComponentModel;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Provides common properties and events to access and notify changes for an
    /// selection.
    /// </summary>
    public interface ISelectionProvider
    {
        /// <summary>
        /// Gets the selected items.
        /// </summary>
        IEnumerable SelectedItems { get; }

        /// <summary>
        /// Gets a value indicating whether the selection contains only one item.
        /// </summary>
        bool IsSingleSelection { get; }

        /// <summary>
        /// Gets a value indicating whether the selection is empty.
        /// </summary>
        bool IsEmptySelection { get; }

        /// <summary>
        /// Gets a value indicating the source of the selection.
        /// </summary>
        SelectionSource SelectionSource { get; }

        /// <summary>
        /// Gets the items available for selection, which consists the selection.
        /// </summary>
        IEnumerable Items { get; }

        /// <summary>
        /// Gets the group description.
        /// </summary>
        GroupDescription Description { get; }

        /// <summary>
        /// Gets the sort description.
        /// </summary>
        SortDescription? SortDescription { get; }

        /// <summary>
        /// Occurs when the selected items has changed.
        /// </summary>
        event EventHandler SelectionChanged;
    }
}
