/*
 * Shows and edits pictures in the hub's image view. ShowImage puts a single picture into the view
 * and switches the main view to it. EnsureFileIsInLibrary makes the folder of a picture opened
 * from outside the library a library folder and asks the indexer to pick it up. When the view is
 * activated it creates its own playback controller, once.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows.Data;
using Ellemex.MediaLibrary;
using Elnolin.Helper.PlayTo;
using Elnolin.IndexingManager;
using Elnolin.Resources;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The hub's image viewer and editor ("MainViewMode.ImageEdit").
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.ImageEdit")]
    public class ImageEditViewModel : ImageEditViewModelBase
    {
        public override string Title
        {
            get { return Strings.IDS_MAIN_VIEW_TITLE_VIEWIMAGE; }
        }

        /// <summary>
        /// Shows the one picture in the viewer.
        /// </summary>
        public void ShowImage(IUIMediaItem item)
        {
            if (item == null)
            {
                return;
            }

            // The single item is wrapped in a one-element list so that SetItems gets the
            // collection view it expects, and the view is switched only after the items are set.
            SetItems(CollectionViewSource.GetDefaultView(new List<IUIMediaItem> { item }), ImageEditMode.Normal);
            MainView.TrySelectView("MainViewMode.ImageEdit");
        }

        /// <summary>
        /// A picture shown from outside the library (opened or dropped) joins the library: its folder becomes a watched
        /// folder.
        /// </summary>
        public void EnsureFileIsInLibrary()
        {
            var item = SelectedItem;
            // Library items already belong to the library, and an item without a file URI has no
            // local folder to add, so both leave the library as it is.
            if (item == null || item is LibraryItemViewModel || item.Uri == null || !item.Uri.IsFile)
            {
                return;
            }

            // GetDirectoryName gives null for a root path such as "C:\", which the empty check
            // below stops.
            var folder = Path.GetDirectoryName(item.Uri.LocalPath);
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }

            var folders = new IndexedFolderCollectionViewModel(MediaLibraries.LocalLibrary);
            // Changes are saved and the indexer is told to look at changed folders only when
            // TryAdd reports that the folder was added.
            if (folders.TryAdd(folder))
            {
                folders.SaveChanges();
                MediaLibraryIndexingManager.Instance.UpdateChangedFolders();
            }
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            // A controller that is already set is kept, so activating the view again does not
            // replace it.
            if (LocalPlaybackController == null)
            {
                LocalPlaybackController = new ImagesPlaybackControllerViewModelAdapter("ImageEdit", this);
            }
        }
    }
}
