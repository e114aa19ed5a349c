/*
 * Keeps the place groups on screen in step with library changes to files and place links. Library
 * reads go through LibraryAdapter.BeginInvoke, and their results reach groupCollection only
 * through Dispatcher.BeginInvoke callbacks. AddItemsToGroup and AddPlaceGroupsToCollection do no
 * dispatching of their own and are reached here from such callbacks. RemoveFilesFromGroups does
 * the removal for the delete and move paths: it drops groups left empty, resets ItemCount to the
 * group count and reports the changed and removed groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Keeping the place groups in step with the library: groups added in name order, files leaving or
    /// changing their place, items given a place, and the number of places of the screen's kind.
    /// </summary>
    public partial class ImageVideoPlacesViewModel
    {
        /// <summary>
        /// Adds the groups that the screen doesn't hold yet, each after the groups whose name sorts
        /// before or equal to its own.
        /// </summary>
        private void AddPlaceGroupsToCollection(IEnumerable<PlaceGroupItemViewModel> groups)
        {
            // With no groups given, or no group collection yet, there is nothing to insert into.
            if (groups == null || groupCollection == null)
            {
                return;
            }

            var added = new List<PlaceGroupItemViewModel>();
            foreach (var group in groups)
            {
                // The check runs against the live collection, so a second group with the same
                // place key in one call is also skipped.
                if (groupCollection.Any(existing => existing.PlaceKey == group.PlaceKey))
                {
                    continue;
                }

                AttachPlacesView(group);
                // The insert position is the number of names sorting at or before the new one,
                // which keeps the list ordered only if it already is. For "Berlin" and "Paris", a
                // new "Lyon" gets index 1; a group with an equal name goes after the existing one.
                int index = groupCollection.Count(existing => string.Compare(existing.Name, group.Name, StringComparison.CurrentCulture) <= 0);
                groupCollection.Insert(index, group);
                added.Add(group);
            }

            // Nothing is reported when every group was already present.
            if (added.Count > 0)
            {
                ItemCount = groupCollection.Count;
                ReportPropertyChanged(nameof(ItemCount));
                ReportItemsChanged(TagItemsChangedType.Added, added);
            }
        }

        /// <summary>
        /// Takes the files out of every place group; a group left without items goes away.
        /// </summary>
        private void DeletePlaceFilesFromGroup(IEnumerable<long> fileKeys)
        {
            // The set drops duplicate keys and gives fast lookups; a null or empty input queues
            // nothing.
            var keys = fileKeys == null ? new HashSet<long>() : new HashSet<long>(fileKeys);
            if (keys.Count == 0)
            {
                return;
            }

            // The predicate lets every group be searched for the files.
            Dispatcher.BeginInvoke(new Action(() => RemoveFilesFromGroups(group => true, keys)));
        }

        /// <summary>
        /// Takes each deleted place file's file out of the group of its place.
        /// </summary>
        private void DeletePlaceFilesFromGroup(IEnumerable<PlaceFile> placeFiles)
        {
            if (placeFiles == null)
            {
                return;
            }

            // The keys are grouped now, before dispatch. Links (place 5, file 10), (5, 11) and (7,
            // 10) give {5: {10, 11}, 7: {10}}, so file 10 leaves only the groups of places 5 and
            // 7.
            var byPlace = placeFiles.GroupBy(placeFile => placeFile.FKPlace).ToDictionary(group => group.Key, group => new HashSet<long>(group.Select(placeFile => placeFile.FKFile)));
            Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var entry in byPlace)
                {
                    var placeKey = entry.Key;
                    RemoveFilesFromGroups(group => group.PlaceKey == placeKey, entry.Value);
                }
            }));
        }

        /// <summary>
        /// Moves the items of place files that now point at another place into that place's group.
        /// </summary>
        private void ModifyPlaceFilesFromGroup(IEnumerable<EntityWithModifications<PlaceFile>> modified)
        {
            if (modified == null)
            {
                return;
            }

            // The file and place keys are copied into a list before dispatch; changes without an
            // entity are skipped.
            var moves = modified.Select(change => change.Entity).Where(placeFile => placeFile != null)
                .Select(placeFile => new { placeFile.FKFile, placeFile.FKPlace }).ToList();
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (groupCollection == null)
                {
                    return;
                }

                foreach (var move in moves)
                {
                    // The old group is the first group of another place that holds the file. A
                    // file found only in its target group gives no match and is skipped.
                    var oldGroup = groupCollection.FirstOrDefault(group => group.PlaceKey != move.FKPlace && group.Items.Any(item => item.FileKey == move.FKFile));
                    if (oldGroup == null)
                    {
                        continue;
                    }

                    // The items are captured before removal, because RemoveFilesFromGroups takes
                    // them out of the old group and may drop the group itself.
                    var items = oldGroup.Items.Where(item => item.FileKey == move.FKFile).ToList();
                    RemoveFilesFromGroups(group => group == oldGroup, new HashSet<long> { move.FKFile });
                    var newGroup = groupCollection.FirstOrDefault(group => group.PlaceKey == move.FKPlace);
                    // When the new place has no group on screen, the moved items are not added to
                    // any group here.
                    if (newGroup != null)
                    {
                        newGroup.AddItems(items);
                        ReportItemsChanged(TagItemsChangedType.RelatedFilesChanged, new List<ITagItem> { newGroup });
                    }
                }
            }));
        }

        /// <summary>
        /// Puts the items into the group of the place; a place without a group yet gets one (named as
        /// the library names the place).
        /// </summary>
        private void AddItemsToGroup(IList<LibraryItemViewModel> items, long placeKey)
        {
            if (items.IsNullOrEmpty() || groupCollection == null)
            {
                return;
            }

            // An existing group takes the items directly, with no library lookup.
            var group = groupCollection.FirstOrDefault(existing => existing.PlaceKey == placeKey);
            if (group != null)
            {
                group.AddItems(items);
                ReportItemsChanged(TagItemsChangedType.RelatedFilesChanged, new List<ITagItem> { group });
                return;
            }

            // The place type is fixed here, before the library call, from the view's content type.
            var placeType = ContentType == "ContentType.Image" ? PlaceType.Photo : PlaceType.Video;
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                // If the place is not in the library, the items are left out of every group.
                var place = mediaLibrary.Entities.Place.FirstOrDefault(p => p.PKPlace == placeKey);
                if (place == null)
                {
                    return;
                }

                var name = place.DisplayName;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    var newGroup = new PlaceGroupItemViewModel { PlaceKey = placeKey, PlaceType = (long)placeType, Name = name, OriginalName = name };
                    newGroup.SetItems(items.ToList());
                    // Going through AddPlaceGroupsToCollection keeps the name order and the check
                    // for an existing group of the same place.
                    AddPlaceGroupsToCollection(new[] { newGroup });
                }));
            });
        }

        /// <summary>
        /// Moves the files (per place key) out of the unassigned items into the groups of their places.
        /// </summary>
        private void AddPlaceFilesToGroup(List<KeyValuePair<long, List<long>>> placeFiles)
        {
            if (placeFiles.IsNullOrEmpty())
            {
                return;
            }

            // Distinct means a file listed under two places is looked up once.
            var allKeys = placeFiles.SelectMany(pair => pair.Value).Distinct().ToList();
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                // Only files that pass the view's base query and filter become items. All the
                // given keys still leave the item collection below.
                var items = BaseFilter(mediaLibrary, BaseQuery(mediaLibrary.Entities, false)).Where(item => allKeys.Contains(item.FileKey)).ToList();
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    RemoveItemsFromCollection(allKeys);
                    foreach (var pair in placeFiles)
                    {
                        // A file listed under two places is added to both groups.
                        var groupItems = items.Where(item => pair.Value.Contains(item.FileKey)).ToList();
                        if (groupItems.Count > 0)
                        {
                            AddItemsToGroup(groupItems, pair.Key);
                        }
                    }
                }));
            });
        }

        /// <summary>
        /// Counts the places of the screen's kind that hold files, as the number the screen shows.
        /// </summary>
        private void RefreshCount(MediaLibrary mediaLibrary)
        {
            var placeType = (long)(ContentType == "ContentType.Image" ? PlaceType.Photo : PlaceType.Video);
            var entities = mediaLibrary.Entities;
            // A place counts once it has any link to a file, whatever that file's state. Photo
            // places A with three links and B with none give a count of 1.
            int count = entities.Place.Count(place => place.PlaceType == placeType && entities.PlaceFile.Any(placeFile => placeFile.FKPlace == place.PKPlace));
            // The count is computed on the calling thread; only the assignment goes to the
            // Dispatcher.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ItemCount = count;
                ReportPropertyChanged(nameof(ItemCount));
            }));
        }

        /// <summary>
        /// Removes the given files from each group that the predicate selects. Groups that still
        /// hold items are reported as changed, and groups left empty leave the collection and are
        /// reported as removed.
        /// </summary>
        private void RemoveFilesFromGroups(Func<PlaceGroupItemViewModel, bool> which, ICollection<long> fileKeys)
        {
            if (groupCollection == null)
            {
                return;
            }

            var emptied = new List<PlaceGroupItemViewModel>();
            var changed = new List<ITagItem>();
            // The selection is copied first, because groups are removed from groupCollection
            // inside the loop.
            foreach (var group in groupCollection.Where(which).ToList())
            {
                var items = group.Items.Where(item => fileKeys.Contains(item.FileKey)).ToList();
                if (items.Count == 0)
                {
                    continue;
                }

                group.RemoveItems(items);
                if (group.Items.Count == 0)
                {
                    groupCollection.Remove(group);
                    emptied.Add(group);
                }
                else
                {
                    changed.Add(group);
                }
            }

            if (changed.Count > 0)
            {
                ReportItemsChanged(TagItemsChangedType.RelatedFilesChanged, changed);
            }

            // ItemCount changes only when groups were removed, since it counts groups and not
            // files.
            if (emptied.Count > 0)
            {
                ItemCount = groupCollection.Count;
                ReportPropertyChanged(nameof(ItemCount));
                ReportItemsChanged(TagItemsChangedType.Removed, emptied);
            }
        }
    }
}
