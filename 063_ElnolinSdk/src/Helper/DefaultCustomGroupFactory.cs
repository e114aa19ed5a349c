/*
 * Builds a grouping tree from a list of GroupDescriptions. The factory hands out one container
 * group per description level and a BottomGroup when the levels run out. Each
 * DefaultContainerCustomGroup computes an item's group name for its own level, finds or creates
 * the matching child group, and passes the item down. It also keeps a flat list of every item
 * below it. Child groups are kept ordered by name when a direction is set, and in insertion order
 * otherwise. CustomSort is an IComparer that orders items by chains of SortDescriptions read
 * through reflected property paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using Ellemex.Framework.SmmContracts;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.Helper
{
    public class DefaultCustomGroupFactory : ICustomGroupFactory
    {
        /// <summary>
        /// Entry i is the description used by the container at level i.
        /// </summary>
        private List<GroupDescription> groupDescriptions = new List<GroupDescription>();       
        // determine sort order for grouping, 'null' means Descending
        private bool? groupSortDirect;

        public DefaultCustomGroupFactory(params GroupDescription[] more)
            : this(null, more)
        {
        }

        public DefaultCustomGroupFactory(bool? groupSortDirect, params GroupDescription[] more)
        {
            // A null or empty array leaves no levels, so level 0 already yields a BottomGroup.
            if (!more.IsNullOrEmpty())
            {
                groupDescriptions.AddRange(more);
            }
            this.groupSortDirect = groupSortDirect;
        }

        /// <summary>
        /// With two descriptions, levels 0 and 1 get containers, level 2 gets a BottomGroup, and
        /// level 3 or more throws.
        /// </summary>
        public CustomGroup CreateCustomGroup(object name, int level)
        {
            if (level < groupDescriptions.Count())
            {
                return new DefaultContainerCustomGroup(groupDescriptions[level], level, this, groupSortDirect);
            }
            else if (level == groupDescriptions.Count())
            {
                return new BottomGroup(name, default(ThumbnailSize));
            }

            throw new ArgumentOutOfRangeException("level");
        }
    }

    public class DefaultContainerCustomGroup : CustomGroup
    {
        private GroupDescription groupDescription;
        private ICustomGroupFactory groupFactory;
        private int level;
        /// <summary>
        /// Flat list of every item added under this group, whichever child group holds it.
        /// </summary>
        private List<object> bottomItems = new List<object>();
        private bool? groupSortDirect;
        public DefaultContainerCustomGroup(GroupDescription groupDescription, int level, ICustomGroupFactory groupFactory, bool? groupSortDirect) : base(string.Empty)
        {
            if (groupDescription == null)
            {
                throw new ArgumentNullException("groupDescription");
            }

            if (groupFactory == null)
            {
                throw new ArgumentNullException("groupFactory");
            }

            this.groupDescription = groupDescription;
            this.groupFactory = groupFactory;
            this.level = level;
            this.groupSortDirect = groupSortDirect;
        }

        public override IList<object> BottomItems
        {
            get { return this.bottomItems; }
        }

        public override bool IsBottomLevel
        {
            get { return false; }
        }

        public override void AddItem(object newItem)
        {
            AddItem(newItem, null);
        }

        /// <summary>
        /// Returns a non-negative insert index when no child group has this name, and the bitwise
        /// complement of the match index when one does. For example, a match at 0 returns ~0 = -1,
        /// which keeps it apart from "insert at 0".
        /// </summary>
        private int Find(object  groupName, int start = 0)
        {
            IComparable compareGroupName = groupName as IComparable;      
            // Without a comparable name or a direction, the search is a linear scan by Equals on
            // Name, and a new group goes at the end.
            if (compareGroupName == null || !groupSortDirect.HasValue)
            {
                for( int i = 0; i< this.ProtectedItems.Count; i++)
                {
                    if (ProtectedItems[i] is CustomGroup && object.Equals(((CustomGroup)ProtectedItems[i]).Name, groupName))
                    {
                        // caller need to get bitwise inverse
                        return ~i;
                    }
                }
                return this.ProtectedItems.Count();
            }

            int end = this.ProtectedItems.Count;

            if (end == start)
            {
                return end;
            }

            // A direction of false reverses every comparison, so the children stay in descending
            // order of name.
            var dir = groupSortDirect == false ? -1 : 1;

            // Ascending example with children A, C, E and name D: pivot 1 holds C, and D > C gives
            // start=1. Pivot 2 holds E, and D < E gives end=2. The final check against C is
            // positive, so 2 is returned. Searching for A instead ends with a match at start 0 and
            // returns -1.
            while (end - start > 1)
            {
                int pivot = (start + end) / 2;
                CustomGroup subGroup = ProtectedItems[pivot] as CustomGroup;

                if (subGroup != null)
                {
                    int result = dir * compareGroupName.CompareTo(subGroup.Name);
                    if (result > 0)
                    {
                        start = pivot;
                    }
                    else if (result < 0)
                    {
                        end = pivot;
                    }
                    else
                    {
                        // caller need to get bitwise inverse
                        return ~pivot;
                    }
                }
            }

            if (start == end)
            {
                return end;
            }
            else
            {
                // One candidate remains at start: the name goes before it or after it, or that
                // group is the match.
                int startResult = dir * compareGroupName.CompareTo((ProtectedItems[start] as CustomGroup).Name);
                if (startResult < 0)
                {
                    return start;
                }
                else if (startResult > 0)
                {
                    return end;
                }
                else
                {
                    // caller need to get bitwise inverse
                    return ~start;
                }
            }
        }

        public override void AddItems(IEnumerable<object> items, IComparer sort)
        {
            /*To separate the items by 'category' */
            var categories = items.GroupBy(item => this.groupDescription.GroupNameFromItem(item, this.level, CultureInfo.CurrentCulture));

            foreach (var category in categories)
            {
                // A negative result means the group exists and the items go into it. Otherwise a
                // new group is built at that index.
                int index = Find(category.Key);
                if (index < 0)
                {
                    // caller need to convert to real index;
                    index = ~index;

                    CustomGroup existingGroup = this.ProtectedItems[index] as CustomGroup;
                    existingGroup.AddItems(category, sort);
                }
                else
                {                    
                    CustomGroup newSubgroup = this.groupFactory.CreateCustomGroup(category.Key, this.level + 1);
                    // A new subgroup gets the comparer just as existing subgroups do.
                    newSubgroup.AddItems(category, sort);
                    this.ProtectedItems.Insert(index, newSubgroup);
                    this.ProtectedItemCount = this.ProtectedItems.Count();
                }
            }
            // Every item is also recorded here, whichever child got it.
            bottomItems.AddRange(items);
        }

       
        public override void AddItem(object newItem, IComparer sort)
        {
            /* compute which sub-group should put it in for next group level */
            object groupName = this.groupDescription.GroupNameFromItem(newItem, this.level, CultureInfo.CurrentCulture);
            
            int index = Find(groupName);
                
            if (index < 0)
            {
                // caller need to convert to real index;
                index = ~index;

                CustomGroup existingGroup = this.ProtectedItems[index] as CustomGroup;
                existingGroup.AddItem(newItem,sort);
            }
            else
            {                    
                CustomGroup subGroup = this.groupFactory.CreateCustomGroup(groupName, this.level + 1);
                // A fresh subgroup holds nothing yet, so its first item is added without the
                // comparer.
                subGroup.AddItem(newItem);
                this.ProtectedItems.Insert(index, subGroup);
                this.ProtectedItemCount = this.ProtectedItems.Count();
            }            

            bottomItems.Add(newItem);
        }

        public override void RemoveItem(object oldItem)
        {
            // The item must still map to the group name it had when it was added. Otherwise no
            // child group is found and only bottomItems loses it.
            object groupName = this.groupDescription.GroupNameFromItem(oldItem, this.level, CultureInfo.CurrentCulture);
            CustomGroup existingGroup = this.ProtectedItems.OfType<CustomGroup>().FirstOrDefault(item => object.Equals(item.Name, groupName));
            if (existingGroup != null)
            {
                existingGroup.RemoveItem(oldItem);
                if (existingGroup.ItemCount == 0)
                {
                    // Empty child groups are dropped, so no child is left without items.
                    this.ProtectedItems.Remove(existingGroup);
                    this.ProtectedItemCount = this.ProtectedItems.Count();
                }
            }

            bottomItems.Remove(oldItem);
        }

        public override IEnumerable<object> RemoveUpdatedItems(IEnumerable<object> items)
        {         
            var removed = new List<object>();
            var target = items.ToList();
            // Iterates a snapshot, because ProtectedItems is changed inside the loop.
            foreach (var subItem in ProtectedItems.ToList())
            {
                CustomGroup subGroup = subItem as CustomGroup;
                if (subGroup != null)
                {
                    // A target equal to the child itself is removed whole, with no search inside
                    // it.
                    var shortCut = target.FirstOrDefault(i => subItem.Equals(i));
                    if (shortCut != null)
                    {                        
                        // save a search travel
                        ProtectedItems.Remove(shortCut);
                        ProtectedItemCount = this.ProtectedItems.Count;

                        removed.Add(shortCut);
                        target.Remove(shortCut);

                        if (!target.Any())
                        {
                            break;
                        }

                        continue;
                    }

                    // Otherwise the child removes whatever targets it holds. An empty result, null
                    // included, leaves this level untouched.
                    IEnumerable<object> removedItems = subGroup.RemoveUpdatedItems(target);
                    if (!removedItems.IsNullOrEmpty())
                    {
                        if (subGroup.ItemCount == 0)
                        {
                            this.ProtectedItems.Remove(subItem);
                            this.ProtectedItemCount = this.ProtectedItems.Count;
                        }
                        foreach (var removedItem in removedItems)
                        {
                            this.BottomItems.Remove(removedItem);
                        }
                        removed.AddRange(removedItems);
                        // The remaining targets shrink, so later children look only for what is
                        // still missing, and the loop stops once all are found.
                        target = target.Except(removedItems).ToList();
                        if (!target.Any())
                        {
                            break;
                        }
                    }
                }
            }

            // Never null; empty when no target was found.
            return removed;
        }
    }
   
    /// <summary>
    /// Compares by PrefixSortDescriptions, then SortDescriptions, then SuffixSortDescriptions, and
    /// the first non-zero result wins. Prefix and suffix may be null, and the single-argument
    /// constructor leaves them so; SortDescriptions itself is enumerated unconditionally.
    /// </summary>
    public class CustomSort : IComparer
    {
        public SortDescriptionCollection PrefixSortDescriptions { get; private set; }

        public SortDescriptionCollection SortDescriptions { get; private set; }

        public SortDescriptionCollection SuffixSortDescriptions { get; private set; }

        /// <summary>
        /// Caches each dotted property path split into its segments, keyed by the full path.
        /// </summary>
        private Dictionary<string, string[]> propMap = new Dictionary<string, string[]>();
        public CustomSort(SortDescriptionCollection sortDescriptions)
        {
            this.SortDescriptions = sortDescriptions;
        }
        public CustomSort(SortDescriptionCollection sortDescriptions, SortDescriptionCollection prefixSortDescriptions, SortDescriptionCollection suffixSortDescriptions)
        {
            this.PrefixSortDescriptions = prefixSortDescriptions;
            this.SortDescriptions = sortDescriptions;
            this.SuffixSortDescriptions = suffixSortDescriptions;
        }
        
        public virtual int Compare(object x, object y)
        {  
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }
            if (y == null)
            {
                throw new ArgumentNullException("y");
            }

            // The same instance is equal to itself without any property being read.
            if (object.ReferenceEquals(x, y))
            {
                return 0;
            }
            
            int result = 0;
            
            // sort prefix sort description first
            if (this.PrefixSortDescriptions != null)
            {
                foreach (SortDescription sortDesription in PrefixSortDescriptions)
                {
                    result = SortColumnInternal(sortDesription, x, y);
                    if (result != 0)
                        return result;
                }
            }

            // then sort normal descriptions
            foreach (SortDescription sortDesription in this.SortDescriptions)
            {
                result = SortColumnInternal(sortDesription, x, y);
                if (result != 0)
                    return result;
            }

            // after all, sort suffix descriptions
            if (this.SuffixSortDescriptions != null)
            {
                foreach (SortDescription sortDesription in this.SuffixSortDescriptions)
                {
                    result = SortColumnInternal(sortDesription, x, y);
                    if (result != 0)
                        return result;
                }
            }

            return result;
        }

        private int SortColumnInternal(SortDescription sortDescription, object x, object y)
        {
            string[] propList = null;
            if (!propMap.TryGetValue(sortDescription.PropertyName, out propList))
            {
                // For example, "Album.Title" becomes ["Album", "Title"], and later uses take the
                // cached array.
                propList = sortDescription.PropertyName.Split('.');
                propMap.Add(sortDescription.PropertyName, propList);
            }

            foreach (var prop in propList)
            {
                // Each segment is read from the previous value, so x.Album is read and then its
                // Title. Once a value is null it stays null for the remaining segments.
                x = x == null ? null : x.GetType().GetProperty(prop).GetValue(x, null);
                y = y == null ? null : y.GetType().GetProperty(prop).GetValue(y, null);
            }

            // The full path string, not its last segment, is passed as the property name.
            return SortColumn(sortDescription.PropertyName, sortDescription.Direction == ListSortDirection.Ascending, x, y);
        }

        /// <summary>
        /// Reads the named public property of both items; true when both values are of type T.
        /// </summary>
        protected static bool TryGetPropertyValue<T>(object x, object y, string propertyName, ref T leftValue, ref T rightValue)
        {
            var leftProperty = x == null ? null : x.GetType().GetProperty(propertyName);
            var rightProperty = y == null ? null : y.GetType().GetProperty(propertyName);
            if (leftProperty == null || rightProperty == null)
            {
                return false;
            }

            object left = leftProperty.GetValue(x, null);
            object right = rightProperty.GetValue(y, null);
            if (!(left is T) || !(right is T))
            {
                return false;
            }

            leftValue = (T)left;
            rightValue = (T)right;
            return true;
        }

        /// <summary>
        /// Orders by the named date property, the newest first; 0 when a date can't be read.
        /// </summary>
        protected static int CompareDate(object x, object y, string propertyName)
        {
            DateTime leftValue = DateTime.MinValue;
            DateTime rightValue = DateTime.MinValue;
            if (!TryGetPropertyValue(x, y, propertyName, ref leftValue, ref rightValue))
            {
                return 0;
            }

            return rightValue.CompareTo(leftValue);
        }

        /// <summary>
        /// Both values comparable: ordered by the direction. Only one comparable: ascending puts
        /// the non-comparable value (null, for instance) last, and descending puts it first.
        /// Neither comparable: equal.
        /// </summary>
        protected virtual int SortColumn(string propertyName, bool ascending, object leftValue, object rightValue)
        {
            IComparable comparableLeftValue = leftValue as IComparable;
            IComparable comparableRightValue = rightValue as IComparable;

            if (comparableLeftValue != null)
            {
                if (comparableRightValue != null)
                {
                    // Descending swaps the operands instead of negating the result.
                    return ascending ?
                        comparableLeftValue.CompareTo(rightValue) :
                        comparableRightValue.CompareTo(leftValue);
                }
                return ascending ? -1 : 1;
            }
            else if (comparableRightValue != null)
            {
                return ascending ? 1 : -1;
            }

            return 0;
        }
    }
}
