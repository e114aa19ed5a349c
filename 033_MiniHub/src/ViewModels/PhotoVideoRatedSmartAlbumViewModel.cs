/*
 * Builds a smart album of files filtered by star rating, serving as the base of the photo, video
 * and movie rated albums. The star-level choice is an ICollectionView over the SmartAlbumStarLevel
 * enum, exposed as CommonFilterCollectionView, and both moving its current item and setting Rating
 * call UpdateData. PrefixFilter keeps files by rating and media kind. RefreshItems queries on the
 * library adapter and resets the collection on this view model's thread, and OnFilesChanged
 * appends new or changed items. Subclasses override SmartAlbumStarLevel and SmartAlbumRatedStars
 * to keep their choices in their own settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using MiniHub.Helper;
using Ellemex.Library.Extensions;

namespace MiniHub.ViewModels
{
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.Library.Extensions;
    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Resources;
    using Elnolin.Sdk.ViewModels;
    using File = Ellemex.Framework.MediaLibrary.File;

    [ExportViewModel("MainViewMode.PhotoVideoRatedSmartAlbum")]
    public class PhotoVideoRatedSmartAlbumViewModel : PhotoVideoSmartAlbumViewModelBase
    {
        private ICollectionView mediaItemsFilter;
        private double rating;
        /// <summary>
        /// When true, files must have exactly the chosen rating; when false, that rating or higher.
        /// It is recomputed before each query and count.
        /// </summary>
        private bool isOnly = true;
        private List<long> relatedFileList = new List<long>();

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public PhotoVideoRatedSmartAlbumViewModel()
        {
            // The overridden settings properties are read here, so a subclass's settings decide
            // the starting rating and level; at 5 stars the first enum entry is selected.
            mediaItemsFilter = typeof(SmartAlbumStarLevel).CreateViewFromEnum();
            rating = SmartAlbumRatedStars;

            if (rating == 5)
            {
                mediaItemsFilter.MoveCurrentToFirst();
            }
            else
            {
                mediaItemsFilter.MoveCurrentTo(SmartAlbumStarLevel);
            }

            // The handler is attached after the initial positioning, so setting the start position
            // neither saves a level nor refreshes data.
            mediaItemsFilter.CurrentChanged += mediaItemsFilter_CurrentChanged;
        }

        protected virtual SmartAlbumStarLevel SmartAlbumStarLevel
        {
            get { return Properties.Settings.Default.SmartAlbumStarLevel; }
            set
            {
                Properties.Settings.Default.SmartAlbumStarLevel = value;
                Properties.Settings.Default.Save();
            }
        }

        protected virtual int SmartAlbumRatedStars
        {
            get { return Properties.Settings.Default.SmartAlbumRatedStars; }
            set
            {
                Properties.Settings.Default.SmartAlbumRatedStars = value;
                Properties.Settings.Default.Save();
            }
        }

        public double Rating
        {
            get { return rating; }
            set
            {
                // The new rating is saved through SmartAlbumRatedStars, so each album kind keeps
                // the rating it reads back.
                if (rating != value)
                {
                    rating = value;
                    SmartAlbumRatedStars = (int)value;
                    Properties.Settings.Default.Save();

                    // Moving the current item raises CurrentChanged, whose handler calls
                    // UpdateData. When the item is already in place, no event fires, so UpdateData
                    // is called directly, giving one refresh either way.
                    if (value == 5)
                    {
                        if (mediaItemsFilter.CurrentPosition != 0)
                        {
                            mediaItemsFilter.MoveCurrentToFirst();
                        }
                        else
                        {
                            UpdateData();
                        }
                    }
                    else
                    {
                        if ((SmartAlbumStarLevel)mediaItemsFilter.CurrentItem != SmartAlbumStarLevel)
                        {
                            mediaItemsFilter.MoveCurrentTo(SmartAlbumStarLevel);
                        }
                        else
                        {
                            UpdateData();
                        }
                    }

                    ReportPropertyChanged(nameof(Rating));
                }
            }
        }

        public override ICollectionView CommonFilterCollectionView
        {
            get { return mediaItemsFilter; }
        }

        private void mediaItemsFilter_CurrentChanged(object sender, EventArgs e)
        {
            // At 5 stars the view is forced to the first entry, so that position is not saved as
            // the user's level.
            if (Rating != 5)
            {
                SmartAlbumStarLevel = (SmartAlbumStarLevel)mediaItemsFilter.CurrentItem;
            }

            UpdateData();
        }

        protected override IQueryable<File> PrefixFilter(IQueryable<File> files)
        {
            // Files with a null or empty FileName are dropped. With a rating of 3 and isOnly
            // false, files rated 3 or more pass; with isOnly true, only files rated exactly 3
            // pass.
            var baseFiles = files
                .Where(f => !string.IsNullOrEmpty(f.FileName) && (isOnly && f.Rating == rating || (!isOnly && f.Rating >= rating)));

            // Every media kind of the view is applied, so a view of several kinds shows each.
            var kinds = MediaKinds.Select(mediaKind => mediaKind.ToString()).ToList();

            IQueryable<File> filesWithKind = baseFiles.Where(file => kinds.Contains(file.MediaKindString));

            return filesWithKind;
        }

        protected override void RefreshItems()
        {
            // At 5 stars the match is exact whatever level is saved.
            isOnly = SmartAlbumStarLevel == SmartAlbumStarLevel.Only || rating == 5;
            // The query runs on the library adapter, and the try/finally reports QueryFinished
            // even when the query throws.
            this.LibraryAdapter.BeginInvoke( (Action<MediaLibrary>)( (mediaLibrary) =>
            {
                try
                {
                    this.QueryStarted();

                    // The smart album record is looked up once and cached on
                    // MiniHubSmartAlbum.SmartAlbum.
                    if (MiniHubSmartAlbum.SmartAlbum == null)
                    {
                        MiniHubSmartAlbum.SmartAlbum =
                            mediaLibrary.Entities.SmartAlbum.Where(
                                al => al.AlbumType == 3)
                                .FirstOrDefault();
                    }

                    IOrderedQueryable<LibraryItemViewModel> query = null;
                    // Only the Rated type builds a query, ordered by ascending creation time; any
                    // other type leaves the collection as it is.
                    switch (this.MiniHubSmartAlbum.SmartAlbumType)
                    {
                        case MiniHubSmartAlbumType.Rated:
                            query = BaseQuery(mediaLibrary).OrderBy(item => item.ItemCreationTime);
                            break;
                    }

                    if (query != null)
                    {
                        // Results are materialized on the library side, then the reset is sent
                        // back through this view model's BeginInvoke.
                        var items = query.ToList();
                        this.BeginInvoke(() => { this.ResetCollectionWithItems(items); });
                    }
                }
                finally
                {
                    this.QueryFinished();
                }
            } ));
        }

        public override int GetItemsCount(MediaLibrary mediaLibrary, object oldContext, object newContext)
        {
            if (mediaLibrary == null)
            {
                throw new ArgumentNullException(nameof(mediaLibrary));
            }

            // change SmartAlbum according to newContext earlier than other operations,
            // cause old SmartAlbum has been changed in BaseSmartAlbumViewModel
            MiniHubSmartAlbum = newContext as MiniHubSmartAlbum;

            int count = 0;
            isOnly = SmartAlbumStarLevel == SmartAlbumStarLevel.Only || rating == 5;

            // Only Rated albums can be counted; any other type throws InvalidOperationException.
            if (MiniHubSmartAlbum.SmartAlbumType == MiniHubSmartAlbumType.Rated)
            {
                count = base.GetItemsCount(mediaLibrary, oldContext, newContext);
            }
            else
            {
                throw new InvalidOperationException("Can't supported smart album operation");
            }

            // Restoring the old context means counting another album does not change which album
            // this view shows.
            MiniHubSmartAlbum = oldContext as MiniHubSmartAlbum;
            return count;
        }

        protected override void OnFilesChanged(IEnumerable<LibraryItemViewModel> addedItems, IEnumerable<LibraryItemViewModel> modifiedItems)
        {
            if (addedItems == null)
            {
                throw new ArgumentNullException(nameof(addedItems));
            }

            if (modifiedItems == null)
            {
                throw new ArgumentNullException(nameof(modifiedItems));
            }

            var items = AlbumItems;
            // Union drops duplicates, so an item both added and modified is handled once. Items
            // already in AlbumItems are skipped, and nothing is removed here.
            var newItems = addedItems.Union(modifiedItems);

            if (!newItems.IsNullOrEmpty())
            {
                var itemsToAdd = newItems.Where(item => !items.Contains(item)).ToList();
                foreach (var itemToAdd in itemsToAdd)
                {
                    items.Add(itemToAdd);
                }
            }
        }

        protected override void OnExternalMediaLibraryUpdated()
        {
            base.OnExternalMediaLibraryUpdated();

            // After the base handling, the whole album is queried again.
            RefreshItems();
        }
    }
}
