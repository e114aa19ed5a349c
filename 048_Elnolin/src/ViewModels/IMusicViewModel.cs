using System.Collections.Generic;
using System.Windows.Data;
using Ellemex.MediaLibrary;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// What the music views ask of the music view model behind them: its selection, the default action,
    /// and that the album cover of a group was selected or deselected in the list.
    /// </summary>
    public interface IMusicViewModel
    {
        /// <summary>
        /// Gets the selected items (MediaItemMusicViewBase2 restores the list's selection from them).
        /// </summary>
        IList<IUIMediaItem> SelectedItems { get; }

        /// <summary>
        /// Sets the selected items (the list's selection, on every change).
        /// </summary>
        void SetSelectedItems(IList<IUIMediaItem> value);

        /// <summary>
        /// Runs the action of a double-click or Return in the list.
        /// </summary>
        void DefaultAction();

        void SetAlbumCoverSelected(bool isSelected, CollectionViewGroup group);
    }
}
