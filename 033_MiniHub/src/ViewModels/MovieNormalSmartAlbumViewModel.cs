/*
 * Registers the movie view of the normal smart album: it reports the movie content type and, each
 * time the collection is rebuilt, replaces any sort order with one ascending sort on NameLowCase.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace MiniHub.ViewModels
{
    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.ViewModels;

    [ExportViewModel("MainViewMode.MovieNormalSmartAlbum")]
    public class MovieNormalSmartAlbumViewModel : PhotoVideoNormalSmartAlbumViewModel
    {
        protected override string ContentType
        {
            get { return "ContentType.Movie"; }
        }

        protected override void ResetCollectionWithItems(IEnumerable<LibraryItemViewModel> newItems)
        {
            base.ResetCollectionWithItems(newItems);

            CurrentCollectionView.SortDescriptions.Clear();
            CurrentCollectionView.SortDescriptions.Add(new SortDescription("NameLowCase", ListSortDirection.Ascending));
        }
    }
}
