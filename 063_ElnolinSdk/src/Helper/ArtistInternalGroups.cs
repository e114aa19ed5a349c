/*
 * Sorts media items by artist into CustomGroup objects kept inside a caller-owned
 * ObservableCollection, in a run that starts at the startIndex each call receives. Within that run
 * the artist groups come first in name order, then one shared various group, then one unknown
 * group for items with neither album artist nor contributed artist. An artist gets its own group
 * once a second item of that name arrives. Until then its single item waits in the various group,
 * and RemoveItem moves an artist's last item back there. Subclasses decide how an item's group
 * name is built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.Helper
{
    public abstract class ArtistInternalGroups
    {
        /// <summary>
        /// Artist groups in ascending name order, placed at the same offsets in groups; AddItem and
        /// RemoveItem rely on this order to find positions and stop scanning early.
        /// </summary>
        private IList<CustomGroup> otherGroups = new Collection<CustomGroup>();

        private CustomGroup unknownGroup;
        private CustomGroup variousGroup;
        private ICustomGroupFactory factory;        
        private int level;        
        /// <summary>
        /// Shared with the caller; every call must pass the same startIndex for this run, or
        /// inserts and RemoveAt land on other entries.
        /// </summary>
        private ObservableCollection<object> groups;

        protected ArtistInternalGroups(ICustomGroupFactory factory, int level, ObservableCollection<object> groups)
        {
            this.factory = factory;      
            this.level = level;
            this.groups = groups;
        }

        /// <summary>
        /// The returned name's CompareTo must give 0 and its Equals true for items of the same
        /// artist, since AddItem matches artist groups with the first and various-group items with
        /// the second.
        /// </summary>
        protected abstract BaseArtistGroupName CreateGroupName(IUIMediaItem mediaItem);

        /// <summary>
        /// Counts the artist groups, plus one each for the various and unknown groups when they
        /// exist.
        /// </summary>
        public int GroupsCount
        {
            get
            {
                int count = this.otherGroups.Count;
                if (this.unknownGroup != null)
                {
                    count++;
                }

                if (this.variousGroup != null)
                {
                    count++;
                }

                return count;
            }
        }

        /// <summary>
        /// Clears only the internal references; groups already inserted into the shared collection
        /// stay there.
        /// </summary>
        public void Reset()
        {
            this.unknownGroup = null;
            this.variousGroup = null;
            this.otherGroups.Clear();
        }

        /// <summary>
        /// An item with a known artist joins that artist's group, or else the various group, which
        /// is created if needed; finding an item of the same name already waiting there promotes
        /// both into a new artist group.
        /// </summary>
        public void AddItem(IUIMediaItem mediaItem, int startIndex)
        {
            BaseArtistGroupName newGroupName = this.CreateGroupName(mediaItem);

            int groupPosition;

            if (string.IsNullOrEmpty(newGroupName.AlbumArtist) && string.IsNullOrEmpty(newGroupName.ContributedArtist))
            {
                if (this.unknownGroup == null)
                {
                    this.unknownGroup = this.factory.CreateCustomGroup(newGroupName, this.level);
                    // Unknown goes last in the run, after the artist groups and after the various
                    // group when that exists.
                    groupPosition = otherGroups.Count + (this.variousGroup == null ? 0 : 1);                    
                    groups.Insert(startIndex + groupPosition, this.unknownGroup);
                }

                this.unknownGroup.AddItem(mediaItem);
                return;
            }

            // Scans from the end: position starts past the last group and drops by one for each
            // larger name. Example: groups B, D, F and new C; F and D are larger, B is smaller, so
            // position ends at 1.
            int position = this.otherGroups.Count;
            int comparison;

            foreach (CustomGroup group in this.otherGroups.Reverse())
            {
                comparison = newGroupName.CompareTo(group.Name);
                if (comparison < 0)
                {
                    position--;
                }
                else if (comparison == 0)
                {
                    group.AddItem(mediaItem);
                    return;
                }
                else
                {
                    break;
                }
            }

            // The first unmatched item creates the various group, named after that item and placed
            // right after the artist groups.
            if (this.variousGroup == null)
            {
                this.variousGroup = this.factory.CreateCustomGroup(newGroupName, this.level);
                this.variousGroup.AddItem(mediaItem);
                groupPosition = otherGroups.Count;
                groups.Insert(startIndex + groupPosition, this.variousGroup);
            }
            else
            {
                // Looks for an earlier item of the same name; if found, that item and the new one
                // leave for a new artist group at the position computed above.
                bool added = false;
                foreach (object item in this.variousGroup.BottomItems)
                {
                    BaseArtistGroupName groupName = this.CreateGroupName((IUIMediaItem)item);
                    if (newGroupName.Equals(groupName))
                    {
                        this.variousGroup.RemoveItem(item);

                        CustomGroup group = this.factory.CreateCustomGroup(newGroupName, this.level);
                        group.AddItem(item);
                        group.AddItem(mediaItem);

                        this.otherGroups.Insert(position, group);
                        // The same position offset by startIndex keeps groups lined up with
                        // otherGroups.
                        groups.Insert(startIndex + position, group);

                        added = true;
                        break;
                    }
                }

                if (!added)
                {
                    this.variousGroup.AddItem(mediaItem);
                }
            }

            // Resets the VariousArtist flag from the new item count, or removes the various group
            // if it is now empty.
            UpdateVariousGroup();
        }

        /// <summary>
        /// An item whose name matches no artist group is taken to be in the various group and
        /// removed from there.
        /// </summary>
        public void RemoveItem(IUIMediaItem mediaItem, int startIndex)
        {
            BaseArtistGroupName removedGroupName = this.CreateGroupName(mediaItem);
            if (string.IsNullOrEmpty(removedGroupName.AlbumArtist) && string.IsNullOrEmpty(removedGroupName.ContributedArtist))
            {
                if (this.unknownGroup != null)
                {
                    this.unknownGroup.RemoveItem(mediaItem);
                    if (this.unknownGroup.BottomItems.Count == 0)
                    {
                        groups.Remove(this.unknownGroup);
                        this.unknownGroup = null;
                    }
                }
                return;
            }

            // Counts smaller names to get the matching group's index; the loop stops at the first
            // larger name because the list is sorted.
            int position = 0;
            int comparison;

            foreach (CustomGroup group in this.otherGroups)
            {
                comparison = removedGroupName.CompareTo(group.Name);
                if (comparison > 0)
                {
                    position++;
                }
                else if (comparison == 0)
                {
                    group.RemoveItem(mediaItem);
                    // A group left with one item is dissolved and that item moves to the various
                    // group. The various group, when created, is inserted at otherGroups.Count,
                    // past the group still being removed, so startIndex + position still points at
                    // that group.
                    if (group.BottomItems.Count == 1)
                    {
                        var item = (IUIMediaItem)group.BottomItems[0];
                        if (this.variousGroup == null)
                        {
                            this.variousGroup = this.factory.CreateCustomGroup(this.CreateGroupName(item), this.level);
                            int groupPosition = otherGroups.Count;
                            groups.Insert(startIndex + groupPosition, this.variousGroup);
                        }

                        this.variousGroup.AddItem(item);

                        this.UpdateVariousGroup();

                        this.otherGroups.RemoveAt(position);
                        groups.RemoveAt(startIndex + position);
                    }
                    return;
                }
                else
                {
                    break;
                }
            }

            if (this.variousGroup != null)
            {
                this.variousGroup.RemoveItem(mediaItem);
                this.UpdateVariousGroup();
            }
        }

        /// <summary>
        /// Asks the various group, the unknown group, then each artist group in turn to give up the
        /// item, stops at the first that reports success, and removes an unknown or artist group
        /// left with no items.
        /// </summary>
        public bool RemoveUpdatedItem(object item)
        {
            if (this.variousGroup != null)
            {
                if (this.variousGroup.RemoveUpdatedItem(item))
                {
                    this.UpdateVariousGroup();
                    return true;
                }
            }

            if (this.unknownGroup != null)
            {
                if (this.unknownGroup.RemoveUpdatedItem(item))
                {
                    if (this.unknownGroup.ItemCount == 0)
                    {
                        groups.Remove(this.unknownGroup);
                        this.unknownGroup = null;
                    }
                    return true;
                }
            }

            foreach (CustomGroup group in this.otherGroups)
            {
                if (group.RemoveUpdatedItem(item))
                {
                    if (group.ItemCount == 0)
                    {
                        // Changing otherGroups inside its foreach works here only because the
                        // method returns right after.
                        this.otherGroups.Remove(group);
                        groups.Remove(group);
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Callers reach this only while variousGroup is set. No items removes the group, one
        /// bottom item clears VariousArtist, and two or more set it.
        /// </summary>
        private void UpdateVariousGroup()
        {
            if (this.variousGroup.ItemCount == 0)
            {
                this.groups.Remove(this.variousGroup);
                this.variousGroup = null;
            }
            else if (this.variousGroup.BottomItems.Count == 1)
            {
                ((BaseArtistGroupName)this.variousGroup.Name).VariousArtist = false;
            }
            else
            {
                ((BaseArtistGroupName)this.variousGroup.Name).VariousArtist = true;
            }
        }
    }

    public class AlbumArtistInternalGroups : ArtistInternalGroups
    {
        public AlbumArtistInternalGroups(ICustomGroupFactory factory, int level, ObservableCollection<object> groups)
            : base(factory, level, groups)
        {
        }

        /// <summary>
        /// Builds each item's group name as an AlbumArtistGroupName.
        /// </summary>
        protected override BaseArtistGroupName CreateGroupName(IUIMediaItem mediaItem)
        {
            return new AlbumArtistGroupName(mediaItem);
        }
    }
}
