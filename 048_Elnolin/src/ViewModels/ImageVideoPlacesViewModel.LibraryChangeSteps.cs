/*
 * Keeps a place-grouped view of images or videos in step with the media library. Change handlers
 * pass file keys on to the item and detail collections, or merge place groups into
 * groupCollection. QueryGroupItems builds the groups from the library's place and place-file
 * tables, caches them in allPlaceCache and, in folder browsing mode, narrows them with a
 * per-folder index of file keys. Collection updates are posted through the Dispatcher, which then
 * calls QueryItems. A query stops early when groupQueryId has moved past its own id or when
 * initialization is cancelled; on cancel the loading flags are cleared on the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Framework.MediaLibrary.MediaItems;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Core.Options;
using Elnolin.Properties;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ContentTypes;
using Elnolin.Sdk.Infrastructure.Interfaces;
using Elnolin.Sdk.ViewModels;
using File = Ellemex.Framework.MediaLibrary.File;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A class for the video, photo places' watch page.
    /// </summary>
    /// <seealso cref="MainViewModelBase" />
    /// <seealso cref="IPlacesTabViewModel" />
    /// <seealso cref="IItemInfoSupportingViewModel" />
    /// <seealso cref="IDropTargetExtension" />
    /// <seealso cref="IDragSource" />
    /// <seealso cref="ISelectionProvider" /> 
    /// <seealso cref="IBrowsingExtension" />
    public partial class ImageVideoPlacesViewModel : MainViewModelBase, IPlacesTabViewModel, IDropTargetExtension, IItemInfoSupportingViewModel, ISelectionProvider, IBrowsingExtension, IDragSource
    {
        private void ProcessOnLibraryFileAdded(MediaLibraryFilesChangedEventArgs e, List<File> relevantModifiedFiles)
        {
            // Added and relevant modified files are merged into one key list without removing
            // duplicates, so a file in both lists is passed twice.
            var addedOrModifiedFiles = e.Added.Select(f => f.PKFile).Concat(relevantModifiedFiles.Select(f => f.PKFile)).ToList();
            AddItemsToCollection(addedOrModifiedFiles, true);
        }

        private void AttachPlacesView(PlaceGroupItemViewModel group)
        {
            group.PlacesView = this;
        }

        private void ProcessOnLibraryFileDeleted(MediaLibraryFilesChangedEventArgs e, long[] deletedFileKeys)
        {
            RemoveItemsFromDetailCollection(deletedFileKeys);
        }

        private void ProcessOnPlaceFilesAdded(List<long> fileKeysOfCurrentGroup)
        {
            AddItemsToDetailCollection(fileKeysOfCurrentGroup);
        }

        /// <summary>
        /// Merges incoming groups into groupCollection by PlaceKey: known places get the new items,
        /// and new places are inserted at their name position.
        /// </summary>
        private void ProcessOnLibraryPlaceChanged(List<PlaceGroupItemViewModel> groups, MediaLibraryFilesChangedEventArgs e, List<File> relevantModifiedFiles, IEnumerable<long> fileKeysToDelete, List<File> stateChangedFiles)
        {
            // With no place groups loaded, nothing is merged and ItemCount is left unchanged.
            if (this.PlaceGroups == null)
            {
                return;
            }

            foreach (var p in groups)
            {
                var existingGroup = groupCollection.FirstOrDefault(g => g.PlaceKey == p.PlaceKey);
                if (existingGroup != null)
                {
                    // An existing group is kept as the same object, so the view sees a Changed
                    // report rather than a replacement.
                    existingGroup.AddItems(p.Items);
                    ReportItemsChanged(TagItemsChangedType.Changed, new List<ITagItem> { existingGroup });
                }
                else
                {
                    // A new group without items is not inserted. If the event carried any change
                    // the cache is reset, and the remaining groups are still processed.
                    if (p.Items.IsNullOrEmpty())
                    {
                        if (fileKeysToDelete.Any() || e.Added.Any() || relevantModifiedFiles.Any() || !stateChangedFiles.IsNullOrEmpty())
                        {
                            ResetCache();
                        }

                        continue;
                    }

                    // The index counts the groups whose name sorts at or before the new name in
                    // the current culture, so ties go after existing equal names. Example: with
                    // Berlin, Oslo and Rome, a new Paris counts 2 and is inserted before Rome.
                    // This keeps name order only if the collection is already sorted.
                    int index = groupCollection.Count(it => string.Compare(it.Name, p.Name, StringComparison.CurrentCulture) <= 0);
                    groupCollection.Insert(index, p);
                    ReportItemsChanged(TagItemsChangedType.Added, new List<ITagItem> { p });
                }
            }

            // ItemCount counts place groups, not files.
            this.ItemCount = groupCollection.Count;
            this.ReportPropertyChanged(nameof(ItemCount));
        }

        /// <summary>
        /// Retrieves the place groups of the current content type from the media library, limits them to the
        /// current folder in folder browsing mode and publishes them to the group collection together with the item count.
        /// </summary>
        /// <param name="mediaLibrary">The current media library object.</param>
        /// <param name="queryId">The id of this query; the query stops when a newer one has been started.</param>
        private void QueryGroupItems(MediaLibrary mediaLibrary, int queryId)
        {
            List<PlaceGroupItemViewModel> groups;
            IEnumerator<LibraryItemViewModel> query;

            // The cache is built only when it is empty. Later queries reuse it and differ only in
            // the folder filtering below.
            if (allPlaceCache.IsNullOrEmpty())
            {
                // Any content type other than the image one is treated as video.
                var placeType = ContentType == "ContentType.Image" ? PlaceType.StillImage : PlaceType.Video;
                groups = mediaLibrary.Entities.Place.Where(p => p.PlaceType == (long)placeType)
                           .Select(p => new PlaceGroupItemViewModel
                           {
                               PlaceKey = p.PKPlace,
                               PlaceType = p.PlaceType,
                               OriginalName = p.OriginalName,
                               Name = p.DisplayName,
                               Country = p.Country,
                               State = p.State,
                               City = p.City,
                               County = p.County,
                               Region = p.Region,
                               CountryCode = p.CountryCode,
                           }).ToList();
                groups.ForEach(group => group.PlacesView = this);

                // Maps each place key to the keys of its files. A place with no place-file rows
                // has no entry.
                var placesDictionary = mediaLibrary.Entities.PlaceFile.Select(pf => pf).GroupBy(pf => pf.FKPlace).ToDictionary(grp => grp.Key, grp => grp.Select(pf => pf.FKFile).ToList());
                // The distinct keys are sorted so that Array.BinarySearch below can test
                // membership.
                var allFileKeysWithPlace = placesDictionary.Select(pair => pair.Value).SelectMany(x => x).Distinct().OrderBy(key => key).ToArray();

                query = BaseFilter(mediaLibrary, BaseQuery(mediaLibrary.Entities, false)).GetEnumerator();
                var items = new List<LibraryItemViewModel>();
                // The loop also ends at the first null item, and any items after it are not
                // examined.
                while (query.MoveNext() && query.Current != null)
                {
                    // A newer query has started. The cache is filled only after this loop, so
                    // returning here leaves it empty for the next query.
                    if (queryId < groupQueryId)
                    {
                        // Any calculation from before should stop, because at this point a new action is in order.
                        return;
                    }

                    if (this.IsInitializeCanceled)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.IsLoading = false;
                            this.IsInitializeCanceled = false;
                        }));

                        return;
                    }

                    // Only files that belong to at least one place are kept.
                    if (Array.BinarySearch(allFileKeysWithPlace, query.Current.FileKey) >= 0)
                    {
                        items.Add(query.Current);
                    }
                }

                // Each group gets the kept items listed for its place. A file with two places ends
                // up in both groups.
                foreach (var item in groups)
                {
                    if (this.IsInitializeCanceled)
                    {
                        // The partly filled cache is cleared because a non-empty cache is taken as
                        // complete on the next query.
                        allPlaceCache.Clear();
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.IsLoading = false;
                            this.IsInitializeCanceled = false;
                        }));
                        return;
                    }

                    // A place without files gets an empty list. It is still cached but is dropped
                    // when the groups are published.
                    var fileKeys = placesDictionary.Where(pf => pf.Key == item.PlaceKey).SelectMany(p => p.Value).ToList();

                    var list = items.Where(pi => fileKeys.Contains(pi.FileKey)).Select(pi => pi).ToList();
                    item.SetItems(list);
                    allPlaceCache.Add(item);
                }
            }

            groups = new List<PlaceGroupItemViewModel>();
            if (IsFolderBrowsingMode)
            {
                // Get the keys of all files in current folder and its sub folders.
                if (!_folderPlaceIndex.TryGetValue(this.CurrentFolderPath, out var places))
                {
                    // The empty list is stored before it is filled, so the index for a path is
                    // built once and reused by later queries on the same path.
                    places = new List<long>();

                    _folderPlaceIndex[this.CurrentFolderPath] = places;

                    // Update _folderPlaceIndex
                    foreach (PlaceGroupItemViewModel item in allPlaceCache)
                    {
                        // Drive plus folder lies in CurrentFolderPath or under it, ignoring case,
                        // so files from sub folders are taken too.
                        var itemKeys = item.Items
                            .Where(i => (i.RawDriveName + i.RawFolderName).IsInsideFolder(this.CurrentFolderPath))
                            .Select(i => i.FileKey);

                        // A file found under several places adds its key more than once.
                        places.AddRange(itemKeys);
                    }
                }

                foreach (PlaceGroupItemViewModel placeGroup in allPlaceCache)
                {
                    if (this.IsInitializeCanceled)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.IsLoading = false;
                            this.IsInitializeCanceled = false;
                        }));
                        return;
                    }

                    // Only the cached group's items whose keys are in the folder index are kept.
                    var filteredItems = placeGroup.Items
                        .Where(i => places.Contains(i.FileKey))
                        .Select(i => i)
                        .ToList();

                    // Groups with no files in the folder are skipped. Matches go into a new group
                    // copying the place fields, so the cached group keeps its full item list.
                    if (!filteredItems.IsNullOrEmpty())
                    {
                        var group = new PlaceGroupItemViewModel()
                        {
                            PlaceKey = placeGroup.PlaceKey,
                            PlaceType = placeGroup.PlaceType,
                            OriginalName = placeGroup.OriginalName,
                            Name = placeGroup.Name,
                            Country = placeGroup.Country,
                            State = placeGroup.State,
                            City = placeGroup.City,
                            County = placeGroup.County,
                            Region = placeGroup.Region,
                            CountryCode = placeGroup.CountryCode,
                        };

                        group.SetItems(filteredItems);
                        groups.Add(group);
                    }
                }
            }
            else
            {
                // Outside folder mode the cached group objects themselves are published.
                groups.AddRange(allPlaceCache.Select(pgi => pgi));
            }

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Empty groups are filtered out and the rest are sorted by name. They are added
                // with AddInternalRange, and ReportReset then raises a single reset notification
                // instead of one per group.
                this.groupCollection.AddInternalRange(from g in groups where g.Items.IsNullOrEmpty() == false orderby g.Name select g);
                this.groupCollection.ReportReset();
                this.ItemCount = groupCollection.Count;
                this.ReportPropertyChanged(nameof(ItemCount));

                // Only the first completed query sets the initialized flags and schedules
                // RefreshCount on the local library.
                if (this.IsInitialized == false)
                {
                    this.IsLoading = false;
                    this.IsInitialized = true;
                    this.IsItemCountInitialized = true;
                    this.ReportPropertyChanged(nameof(this.IsInitialized), nameof(this.IsItemCountInitialized));
                    Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.BeginInvoke(new Action<MediaLibrary>(media => this.RefreshCount(media)));
                }

                // A cancel that arrives before this posted action runs leaves the groups in place
                // but skips QueryItems.
                if (this.IsInitializeCanceled)
                {
                    this.IsLoading = false;
                    this.IsInitializeCanceled = false;
                    return;
                }

                // QueryItems is called only after the groups and count have been published.
                QueryItems();
            }));
        }
    }
}
