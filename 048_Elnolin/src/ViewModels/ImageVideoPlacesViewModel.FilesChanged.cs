/*
 * Reacts to media library change notifications for the places tab of images or videos. It first
 * merges added, modified and deleted files to discard cached thumbnails of analyzed items. It then
 * updates the place detail list when that view is shown, the main item collection, and the place
 * groups of files whose removed state flipped. Entity queries run on the calling thread, while
 * collection edits are queued on the Dispatcher with BeginInvoke, so they run later on the UI
 * thread in the order queued. The cache is reset whenever any handled change was seen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Windows;
using Ellemex.Library;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.Thumbnail;
using Elnolin.Helpers;
using Elnolin.Properties;
using Elnolin.Sdk;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ExtensionMethods;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Views;
using PBsoft.Wpf.WpfMap;
using File = Ellemex.Framework.MediaLibrary.File;

namespace Elnolin.ViewModels
{
    public partial class ImageVideoPlacesViewModel : MainViewModelBase, IPlacesTabViewModel, IDropTargetExtension, IDropTarget, IItemInfoSupportingViewModel, ISelectionProvider, IBrowsingExtension, IDragSource
    {
        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            if (sender == null || e == null)
            {
                return;
            }
            // Union drops entries that compare equal, so a file reported in two of the lists is
            // visited once in the thumbnail loop below.
            IList<File> changedFiles = new List<File>();
            if (e.Added != null)
            {
                changedFiles = changedFiles.Union(e.Added).ToList();
            }
            if (e.Modified != null)
            {
                changedFiles = changedFiles.Union(e.Modified).ToList();
            }
            if (e.Deleted != null)
            {
                changedFiles = changedFiles.Union(e.Deleted).ToList();
            }
            if (!changedFiles.IsNullOrEmpty())
            {
                // Only LibraryItemViewModel entries can be matched to files by FileKey; a null
                // result skips the whole thumbnail step.
                IEnumerable<LibraryItemViewModel> analyzedLibraryItems = (analyzedItems.IsNullOrEmpty() ? ((IEnumerable<LibraryItemViewModel>)null) : analyzedItems.OfType<LibraryItemViewModel>());
                if (!analyzedLibraryItems.IsNullOrEmpty())
                {
                    // Thumbnails live under the user temp folder, named by the file key followed
                    // directly by its version number with no separator.
                    string thumbnailFolder = Path.GetTempPath() + "Ellemex\\Thumbnails\\";
                    foreach (File changedFile in (IEnumerable<File>)changedFiles)
                    {
                        if (analyzedItems != null && analyzedLibraryItems.Any((LibraryItemViewModel item) => changedFile.PKFile == item.FileKey))
                        {
                            // A key missing from keyToVersionMap leaves version at 0. Example: key
                            // 42 with version 3 gives the paths 423.png and 423s.png.
                            long version = 0L;
                            keyToVersionMap.TryGetValue(changedFile.PKFile, out version);
                            bool thumbnailDeleted = false;
                            string thumbnailPath = thumbnailFolder + changedFile.PKFile + version + ".png";
                            if (System.IO.File.Exists(thumbnailPath))
                            {
                                System.IO.File.Delete(thumbnailPath);
                                thumbnailDeleted = true;
                            }
                            string smallThumbnailPath = thumbnailFolder + changedFile.PKFile + version + "s.png";
                            if (System.IO.File.Exists(smallThumbnailPath))
                            {
                                System.IO.File.Delete(smallThumbnailPath);
                                thumbnailDeleted = true;
                            }
                            // The version is bumped only when at least one thumbnail file was
                            // actually deleted, so the next thumbnail for key 42 is looked up as
                            // 424.png instead of the old name.
                            if (thumbnailDeleted)
                            {
                                version++;
                                keyToVersionMap[changedFile.PKFile] = version;
                            }
                        }
                        // The first analyzed item is tested against the batch: a batch made only
                        // of modifications that include it sets isThumbnailChanged. The test does
                        // not depend on changedFile, so every pass of the loop gives the same
                        // answer.
                        long fileKey = analyzedLibraryItems.First().FileKey;
                        if (e.Added.IsNullOrEmpty() && e.Deleted.IsNullOrEmpty() && e.Modified.Any((File file) => file.PKFile == fileKey))
                        {
                            isThumbnailChanged = true;
                        }
                    }
                }
            }
            // In the place detail view the cache is cleared at once, and the detail list is
            // updated separately from the main collection handled below.
            if (IsPlaceDetailView)
            {
                ResetCache();
                // A modification counts only if it touched a property in careFileProperties, or
                // changed StateInternal while also flipping the removed flag.
                List<File> modifiedFiles = (from file in e.Modified
                                            where file.ChangedProperties != null && (file.ChangedProperties.Intersect(careFileProperties).Any() || file.ChangedProperties.Contains("StateInternal") && file.IsRemovedChanged)
                                            select file).ToList();
                // Deleted files and modified files now marked removed leave the detail list; the
                // keys are captured as an array before the delegate is queued.
                long[] deletedFileKeys = e.Deleted.Concat(modifiedFiles.Where((File file) => file.IsRemoved)).Select((File file) => file.PKFile).ToArray();
                if (deletedFileKeys.Any())
                {
                    base.Dispatcher.BeginInvoke((Action)delegate
                    {
                        RemoveItemsFromDetailCollection(deletedFileKeys);
                    });
                }
                // Added files and modified files that are not removed are candidates for the
                // detail list, but only those linked to the current group's place are kept.
                long[] addedFileKeys = e.Added.Concat(modifiedFiles.Where((File file) => !file.IsRemoved)).Select((File file) => file.PKFile).ToArray();
                if (addedFileKeys.Any())
                {
                    // The join runs here through ToList on the calling thread; only the resulting
                    // file keys are handed to the UI thread.
                    long placeKey = CurrentGroup.PlaceKey;
                    IQueryable<long> fileKeysQuery = from pf in sender.Entities.PlaceFile
                                                     where addedFileKeys.Contains(pf.FKFile)
                                                     join p in sender.Entities.Place on pf.FKPlace equals p.PKPlace
                                                     where p.PKPlace == placeKey
                                                     select pf.FKFile;
                    List<long> fileKeysOfCurrentGroup = fileKeysQuery.ToList();
                    if (!fileKeysOfCurrentGroup.IsNullOrEmpty())
                    {
                        base.Dispatcher.BeginInvoke((Action)delegate
                        {
                            AddItemsToDetailCollection(fileKeysOfCurrentGroup);
                        });
                    }
                }
            }
            // Deleted files are removed from the main collection and from the place groups in a
            // single queued UI step.
            long[] fileKeysToDelete = e.Deleted.Select((File item) => item.PKFile).ToArray();
            if (fileKeysToDelete.Any())
            {
                base.Dispatcher.BeginInvoke((Action)delegate
                {
                    RemoveItemsFromCollection(fileKeysToDelete);
                    DeletePlaceFilesFromGroup(fileKeysToDelete);
                });
            }
            // The same relevance filter as in the detail branch is applied again, since that
            // branch runs only in the detail view.
            List<File> relevantModifiedFiles = e.Modified.Where((File file) => file.ChangedProperties != null && (file.ChangedProperties.Intersect(careFileProperties).Any() || file.ChangedProperties.Contains("StateInternal") && file.IsRemovedChanged)).ToList();
            if (e.Added.Any() || relevantModifiedFiles.Any())
            {
                base.Dispatcher.BeginInvoke((Action)delegate
                {
                    // The key list is built when the queued delegate runs, from the added files
                    // followed by the relevant modified ones; a file found in both lists appears
                    // twice.
                    List<long> fileKeysToAdd = e.Added.Select((File f) => f.PKFile).Concat(relevantModifiedFiles.Select((File f) => f.PKFile)).ToList();
                    AddItemsToCollection(fileKeysToAdd, isFilesChanged: true);
                });
            }
            // Files whose removed state flipped may have left or returned to some places, so their
            // place groups are rebuilt below.
            List<File> stateChangedFiles = e.Modified.Where((File file) => !file.ChangedProperties.IsNullOrEmpty() && file.ChangedProperties.Contains("StateInternal") && file.IsRemovedChanged).ToList();
            if (!stateChangedFiles.IsNullOrEmpty())
            {
                List<long> removedFileKeys = (from file in stateChangedFiles
                                              where file.IsRemoved
                                              select file.PKFile).ToList();
                if (!removedFileKeys.IsNullOrEmpty())
                {
                    // Unlike the queued deletions above, this call runs synchronously on the
                    // current thread.
                    DeletePlaceFilesFromGroup(removedFileKeys);
                }
                List<long> stateChangedFileKeys = (from file in stateChangedFiles
                                                   select file.PKFile).ToList();
                if (!stateChangedFileKeys.IsNullOrEmpty())
                {
                    // An empty result means none of these files appears in the filtered query;
                    // because stateChangedFiles is non-empty here, the cache is always reset
                    // before the early return, which skips the final reset.
                    List<LibraryItemViewModel> stateChangedItems = BaseFilter(sender, BaseQuery(sender.Entities, replaceFileWithAlbumResult: true)).Where((LibraryItemViewModel item) => stateChangedFileKeys.Contains(item.FileKey)).ToList();
                    if (stateChangedItems.IsNullOrEmpty())
                    {
                        if (fileKeysToDelete.Any() || e.Added.Any() || relevantModifiedFiles.Any() || !stateChangedFiles.IsNullOrEmpty())
                        {
                            ResetCache();
                        }
                        return;
                    }
                    // Maps each place key to the PlaceFile rows of the changed files, so each
                    // group can later pick out its own items.
                    Dictionary<long, List<PlaceFile>> placeFiles = (from placeFile in sender.Entities.PlaceFile
                                                                    where stateChangedFileKeys.Contains(placeFile.FKFile)
                                                                    group placeFile by placeFile.FKPlace).ToDictionary((IGrouping<long, PlaceFile> group) => group.Key, (IGrouping<long, PlaceFile> group) => group.ToList());
                    if (!placeFiles.IsNullOrEmpty())
                    {
                        // Any ContentType other than the image constant is treated as video.
                        PlaceType placeType = ((ContentType == "ContentType.Image") ? PlaceType.Photo : PlaceType.Video);
                        // Only places of the tab's type become groups; each is a new view model,
                        // not yet the instance held in PlaceGroups.
                        List<PlaceGroupItemViewModel> groups = (from p in sender.Entities.Place
                                                                where placeFiles.Keys.Contains(p.PKPlace) && p.PlaceType == (long)placeType
                                                                select new PlaceGroupItemViewModel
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
                                                                    CountryCode = p.CountryCode
                                                                }).ToList();
                        groups.ForEach(delegate(PlaceGroupItemViewModel group)
                        {
                            group.PlacesView = this;
                        });
                        groups.ForEach(delegate(PlaceGroupItemViewModel p)
                        {
                            // An item joins a group when that place has a PlaceFile row for its
                            // FileKey, so an item linked to two places lands in both groups.
                            List<LibraryItemViewModel> items = stateChangedItems.Where((LibraryItemViewModel item) => placeFiles[p.PlaceKey].Any((PlaceFile pf) => pf.FKFile == item.FileKey)).ToList();
                            p.SetItems(items);
                        });
                        base.Dispatcher.BeginInvoke((Action)delegate
                        {
                            if (PlaceGroups != null)
                            {
                                foreach (PlaceGroupItemViewModel changedGroup in groups)
                                {
                                    // Matching is by PlaceKey: a known place gets the new items
                                    // merged and an Update report, while an unknown one is
                                    // inserted as a new group.
                                    PlaceGroupItemViewModel existingGroup = PlaceGroups.FirstOrDefault((PlaceGroupItemViewModel g) => g.PlaceKey == changedGroup.PlaceKey);
                                    if (existingGroup != null)
                                    {
                                        existingGroup.AddItems(changedGroup.Items);
                                        ReportItemsChanged(TagItemsChangedType.Update, new List<ITagItem> { existingGroup });
                                    }
                                    else
                                    {
                                        // A new group without items is skipped, and the remaining
                                        // groups in the loop are still processed.
                                        if (changedGroup.Items.IsNullOrEmpty())
                                        {
                                            if (fileKeysToDelete.Any() || e.Added.Any() || relevantModifiedFiles.Any() || !stateChangedFiles.IsNullOrEmpty())
                                            {
                                                ResetCache();
                                            }
                                            continue;
                                        }
                                        // The insert index counts the groups whose name sorts at
                                        // or before the new name in the current culture. Example:
                                        // Berlin, Paris, Rome with new Oslo gives 1, placing it
                                        // between Berlin and Paris.
                                        int index = PlaceGroups.Count((PlaceGroupItemViewModel it) => string.Compare(it.Name, changedGroup.Name, StringComparison.CurrentCulture) <= 0);
                                        groupCollection.Insert(index, changedGroup);
                                        ReportItemsChanged(TagItemsChangedType.Add, new List<ITagItem> { changedGroup });
                                    }
                                }
                                // ItemCount follows the number of groups and is refreshed once
                                // after all inserts.
                                ItemCount = groupCollection.Count;
                                ReportPropertyChanged("ItemCount");
                            }
                        });
                    }
                }
            }
            // Any handled change clears the cache once more, after the UI work was queued but
            // possibly before it runs.
            if (fileKeysToDelete.Any() || e.Added.Any() || relevantModifiedFiles.Any() || !stateChangedFiles.IsNullOrEmpty())
            {
                ResetCache();
            }
        }
    }
}
