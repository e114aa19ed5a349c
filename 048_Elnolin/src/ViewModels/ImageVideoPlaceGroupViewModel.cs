using System;
using System.Collections.Generic;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Base of the photo and video place group screens: the items of one place group, the user's
    /// selection among them, and opening the selection.
    /// </summary>
    public abstract partial class ImageVideoPlaceGroupViewModel : MainViewModelBase
    {
        private IList<IUIMediaItem> selectedItems = EmptyItemsList;

        /// <summary>
        /// The selected items of the group; never null.
        /// </summary>
        public IList<IUIMediaItem> SelectedItems
        {
            get { return selectedItems; }
        }

        public void SetSelectedItems(IList<IUIMediaItem> value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            selectedItems = value;
            ReportPropertyChanged("SelectedItems");
        }

        /// <summary>
        /// Opens the selection (double-click or Enter on an item). A single OneDrive file that is
        /// not on this computer is downloaded instead.
        /// </summary>
        public void DefaultAction()
        {
            if (selectedItems.Count == 1)
            {
                var item = selectedItems[0] as LibraryItemViewModel;
                if (item != null && item.IsOneDriveFileOffline)
                {
                    OneDriveDownloadProgressViewModel.Download(item, true);
                    return;
                }
            }

            var command = DefaultActionCommand;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
