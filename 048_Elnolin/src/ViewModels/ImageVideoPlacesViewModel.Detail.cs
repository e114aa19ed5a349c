using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Helper;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The place detail view: the items of one place group (CurrentGroup), in the screen's sort order,
    /// shown after a group is opened in the stack view until the user goes back.
    /// </summary>
    public partial class ImageVideoPlacesViewModel
    {
        public static readonly DependencyProperty CurrentCollectionViewProperty =
            DependencyPropertyFactory.Register<ImageVideoPlacesViewModel, ICollectionView>(o => o.CurrentCollectionView);

        public static readonly DependencyProperty DetailCollectionViewProperty =
            DependencyPropertyFactory.Register<ImageVideoPlacesViewModel, ICollectionView>(o => o.DetailCollectionView);

        private CustomObservableCollection<LibraryItemViewModel> detailCollection = new CustomObservableCollection<LibraryItemViewModel>();

        private PlaceGroupItemViewModel currentGroup;

        private object currentMainView;

        private Size detailMapSize;

        /// <summary>
        /// The place group whose items the detail view shows; null in the stack view.
        /// </summary>
        public PlaceGroupItemViewModel CurrentGroup
        {
            get { return currentGroup; }
            private set
            {
                if (currentGroup != value)
                {
                    currentGroup = value;
                    ReportPropertyChanged(nameof(CurrentGroup));
                }
            }
        }

        /// <summary>
        /// What the screen shows: null for the place groups, an ImageDetailView or VideoDetailView for
        /// the items of CurrentGroup.
        /// </summary>
        public object CurrentMainView
        {
            get { return currentMainView; }
            private set
            {
                if (currentMainView != value)
                {
                    currentMainView = value;
                    ReportPropertyChanged(nameof(CurrentMainView), nameof(IsPlaceDetailView), nameof(CanGoBack));
                }
            }
        }

        /// <summary>
        /// The items of the group shown in the detail view.
        /// </summary>
        public ICollectionView DetailCollectionView
        {
            get { return (ICollectionView)GetValue(DetailCollectionViewProperty); }
            private set { SetValue(DetailCollectionViewProperty, value); }
        }

        /// <summary>
        /// The size of the map area of the detail view (the map shows the group's place at that size).
        /// </summary>
        public Size DetailMapSize
        {
            get { return detailMapSize; }
        }

        public override bool CanGoBack
        {
            get { return IsPlaceDetailView; }
        }

        /// <summary>
        /// Opens the place group <paramref name="group"/> (a PlaceGroupItemViewModel; anything else, such as
        /// nothing selected, leaves the stack view as it is).
        /// </summary>
        public void GoToDetailView(object group)
        {
            var placeGroup = group as PlaceGroupItemViewModel;
            if (placeGroup == null)
            {
                return;
            }

            isGoingToDetail = true;
            CurrentGroup = placeGroup;
            detailCollection = new CustomObservableCollection<LibraryItemViewModel>(SortingMediaItems(placeGroup.Items.ToList()) ?? Enumerable.Empty<LibraryItemViewModel>());
            DetailCollectionView = CollectionViewSource.GetDefaultView(detailCollection);
            CurrentMainView = ContentType == "ContentType.Image" ? (object)new ImageDetailView() : new VideoDetailView();
            SetSelectedItems(EmptyItemsList);
        }

        public override void GoBack()
        {
            CurrentMainView = null;
            CurrentGroup = null;
            detailCollection = new CustomObservableCollection<LibraryItemViewModel>();
            DetailCollectionView = null;
            SetSelectedItems(EmptyItemsList);
        }

        /// <summary>
        /// Takes the size the detail view gives its map (the view asks again when it is resized).
        /// </summary>
        public void RetrieveClippedMap(double width, double height)
        {
            detailMapSize = new Size(Math.Max(0, width), Math.Max(0, height));
            ReportPropertyChanged(nameof(DetailMapSize));
        }

        /// <summary>
        /// Adds the library items of the files to the detail view (those it doesn't show yet), in the
        /// screen's sort order.
        /// </summary>
        private void AddItemsToDetailCollection(IList<long> fileKeys)
        {
            if (fileKeys.IsNullOrEmpty() || CurrentGroup == null)
            {
                return;
            }

            var newKeys = fileKeys.Where(key => !detailCollection.Any(item => item.FileKey == key)).ToList();
            if (newKeys.Count == 0)
            {
                return;
            }

            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                var items = BaseFilter(mediaLibrary, BaseQuery(mediaLibrary.Entities, false)).Where(item => newKeys.Contains(item.FileKey)).ToList();
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    var toAdd = items.Where(item => !detailCollection.Any(shown => shown.FileKey == item.FileKey)).ToList();
                    if (toAdd.Count > 0)
                    {
                        var sorted = SortingMediaItems(detailCollection.Concat(toAdd).ToList()).ToList();
                        detailCollection.ClearInternalItems();
                        detailCollection.AddInternalRange(sorted);
                        detailCollection.ReportReset();
                    }
                }));
            });
        }

        /// <summary>
        /// Takes the files out of the detail view and out of the selection.
        /// </summary>
        private void RemoveItemsFromDetailCollection(IList<long> fileKeys)
        {
            if (fileKeys.IsNullOrEmpty())
            {
                return;
            }

            var removed = detailCollection.Where(item => fileKeys.Contains(item.FileKey)).ToList();
            foreach (var item in removed)
            {
                detailCollection.Remove(item);
            }

            if (removed.Count > 0 && SelectedItems != null && SelectedItems.OfType<LibraryItemViewModel>().Any(item => fileKeys.Contains(item.FileKey)))
            {
                SetSelectedItems(SelectedItems.OfType<LibraryItemViewModel>().Where(item => !fileKeys.Contains(item.FileKey)).Cast<IUIMediaItem>().ToList());
            }
        }

        /// <summary>
        /// Sorts the detail view's items again by the screen's sort mode.
        /// </summary>
        private void ReSortDetailCollectionItems()
        {
            if (detailCollection.IsNullOrEmpty())
            {
                return;
            }

            var sorted = SortingMediaItems(detailCollection.ToList()).ToList();
            detailCollection.ClearInternalItems();
            detailCollection.AddInternalRange(sorted);
            detailCollection.ReportReset();
        }

        /// <summary>
        /// What a drag from the screen carries: the selected place groups, else the selected items.
        /// </summary>
        IList Ellemex.Library.IDragSource.Items
        {
            get
            {
                if (SelectedGroups != null && SelectedGroups.Any())
                {
                    return SelectedGroups.Cast<object>().ToList();
                }

                return SelectedItems == null ? new List<object>() : SelectedItems.Cast<object>().ToList();
            }
        }

        /// <summary>
        /// The library's files as item view models (the timeline's query).
        /// </summary>
        private static IQueryable<LibraryItemViewModel> BaseQuery(Entities entities, bool replaceFileWithAlbumResult)
        {
            return TimelineBrowsingViewModelBase.BaseQuery(entities, replaceFileWithAlbumResult);
        }
    }

    /// <summary>
    /// The places screen showing the photos of one place group.
    /// </summary>
    public sealed class ImageDetailView
    {
    }

    /// <summary>
    /// The places screen showing the videos of one place group.
    /// </summary>
    public sealed class VideoDetailView
    {
    }
}
