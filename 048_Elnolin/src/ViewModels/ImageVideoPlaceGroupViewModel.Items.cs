/*
 * Loads the items of the shown place group: the files of the screen's kind (photo or video) linked
 * to the group's places, ordered by creation time. A new ItemContext or a change in the library's
 * files starts a reload. Each reload queries the library through LibraryAdapter.BeginInvoke, then
 * applies the result through BeginInvoke. It applies the result only if the same group is still
 * shown.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The items of the place group shown (the ItemContext, a PlaceGroupViewModel): the files of the
    /// screen's kind at the places that are members of the group, by creation time.
    /// </summary>
    public abstract partial class ImageVideoPlaceGroupViewModel
    {
        /// <summary>
        /// Replaced, never changed in place, on each load; every swap raises Items changed so
        /// bindings re-read it.
        /// </summary>
        private ObservableCollection<IUIMediaItem> items = new ObservableCollection<IUIMediaItem>();

        public ObservableCollection<IUIMediaItem> Items
        {
            get { return items; }
        }

        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);
            LoadItems();
        }

        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            LoadItems();
        }

        private void LoadItems()
        {
            var group = ItemContext as PlaceGroupViewModel;
            if (group == null)
            {
                // With no place group as context, the screen shows an empty list right away,
                // without a query.
                items = new ObservableCollection<IUIMediaItem>();
                ReportPropertyChanged(nameof(Items));
                return;
            }

            var groupKey = group.GroupKey;
            // "ContentType.Image" selects photos; every other content type selects videos.
            var kind = ContentType == "ContentType.Image" ? Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Photo.ToString() : Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Video.ToString();
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                var entities = mediaLibrary.Entities;
                // The FKPerson values of the FaceGroupPerson rows whose FKGroup is this group key
                // are matched against PlaceFile.FKPlace. Distinct keeps a file linked to two of
                // these places from being listed twice.
                var placeKeys = entities.FaceGroupPerson.Where(member => member.FKGroup == groupKey).Select(member => member.FKPerson).ToList();
                var fileKeys = entities.PlaceFile.Where(placeFile => placeKeys.Contains(placeFile.FKPlace)).Select(placeFile => placeFile.FKFile).Distinct().ToList();
                // The list is sorted in memory after ToList; ThenBy on FileKey gives files with
                // equal creation times a fixed order.
                var groupItems = TimelineBrowsingViewModelBase.BaseQuery(entities)
                    .Where(item => fileKeys.Contains(item.FileKey) && item.MediaKindString == kind)
                    .ToList()
                    .OrderBy(item => item.ItemCreationTime).ThenBy(item => item.FileKey)
                    .Cast<IUIMediaItem>()
                    .ToList();

                BeginInvoke(() =>
                {
                    // If another context was set while the query ran, this result is stale and is
                    // dropped.
                    if (ItemContext != group)
                    {
                        return;
                    }

                    items = new ObservableCollection<IUIMediaItem>(groupItems);
                    // The old selection refers to items of the previous list, so it is cleared.
                    SetSelectedItems(EmptyItemsList);
                    ReportPropertyChanged(nameof(Items));
                });
            });
        }
    }
}
