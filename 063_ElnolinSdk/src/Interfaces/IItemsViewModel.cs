using System;
using System.Collections;

namespace Elnolin.Sdk.Interfaces
{
    /// <summary>
    /// This is the abstract interface for the ViewLibrary section.
    /// </summary>
    public interface IItemsViewModel
    {
        /// <summary>
        /// Gets the items of the section.
        /// </summary>
        IList Items { get; }

        /// <summary>
        /// Gets the type of the item in the Items list.
        /// </summary>
        Type ItemType { get; }

        /// <summary>
        /// Performs the delete action for the items.
        /// </summary>
        /// <param name="items">The list of the items.</param>
        void Delete(IList items);

        /// <summary>
        /// Performs the default action for the items.
        /// </summary>
        /// <param name="items">The list of the items.</param>
        void DefaultAction(IList items);

        /// <summary>
        /// Determines whether the items can be edited in Ellemex Show Editor.
        /// </summary>
        /// <param name="items">The list of the items.</param>
        /// <returns>
        /// If the items can be edited, the function returns true. Otherwise the function
        /// returns false.
        /// </returns>
        bool CanEdit(IList items);

        /// <summary>
        /// Edits the items in the Ellemex Show Editor.
        /// </summary>
        /// <param name="items">The list of the items.</param>
        void Edit(IList items);

        /// <summary>
        /// Determines whether the items can be played.
        /// </summary>
        /// <param name="items">The list of the items.</param>
        /// <returns>
        /// If the items can be played, the function returns true. Otherwise the function
        /// returns false.
        /// </returns>
        bool CanPlay(IList items);

        /// <summary>
        /// Plays the items.
        /// </summary>
        /// <param name="items">The list of the items.</param>
        void Play(IList items);

        /// <summary>
        /// Determines whether the items can be ordered.
        /// </summary>
        /// <param name="items">The list of the items.</param>
        /// <returns>
        /// If the items can be ordered, the function returns true. Otherwise the function
        /// returns false.
        /// </returns>
        bool CanOrder(IList items);

        /// <summary>
        /// Orders the items.
        /// </summary>
        /// <param name="items">The list of the items.</param>
        void Order(IList items);

        /// <summary>
        /// Determines whether the items can be renamed.
        /// </summary>
        /// <param name="items">The list of the items.</param>
        /// <returns>
        /// If the items can be renamed, the function returns true. Otherwise the function
        /// returns false.
        /// </returns>
        bool CanRename(IList items);

        /// <summary>
        /// Renames the items.
        /// </summary>
        /// <param name="items">The list of the items.</param>
        void Rename(IList items);

        /// <summary>
        /// Determines whether the items can be saved as.
        /// </summary>
        /// <param name="items">The list of the items.</param>
        /// <returns>
        /// If the items can be saved as, the function returns true. Otherwise the function
        /// returns false.
        /// </returns>
        bool CanSaveAs(IList items);

        /// <summary>
        /// Saves the items.
        /// </summary>
        /// <param name="items">The list of the items.</param>
        void SaveAs(IList items);

        /// <summary>
        /// Determines whether the items can be shared.
        /// </summary>
        /// <param name="items">The list of the items.</param>
        /// <returns>
        /// If the items can be shared, the function returns true. Otherwise the function
        /// returns false.
        /// </returns>
        bool CanShare(IList items);

        /// <summary>
        /// Shares the items.
        /// </summary>
        /// <param name="items">The list of the items.</param>
        void Share(IList items);

        /// <summary>
        /// Sets the selected item in uncertain collection type.
        /// </summary>
        /// <param name="items">The any collection items.</param>
        void SetSelectedItems(IEnumerable items);
    }
}
