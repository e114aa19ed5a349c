/*
 * A group that holds at most one real child, created through the factory with the stub's own name
 * one level down. Adds create that child on first use and forward to it. Removes forward to it and
 * drop it once it is empty. Each change also goes to NormalGroup's bookkeeping. BottomItems is
 * read from the child.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Elnolin.Sdk.Helper
{
    public class StubGroup : NormalGroup
    {
        /// <summary>
        /// Null until the first add, and null again after the child empties or Reset runs.
        /// </summary>
        CustomGroup realGroup;

        public StubGroup(object name, int level, ICustomGroupFactory factory) 
            : base(name, level, factory)
        {
        }

        public override void Reset()
        {
            base.Reset();
            realGroup = null;
        }

        public override void AddItem(object newItem)
        {
            AddItem(newItem, null);
        }

        public override void AddItem(object newItem, IComparer sort)
        {
            if (realGroup == null)
            {
                // Built lazily and listed as the only entry of ProtectedItems.
                realGroup = CreateSubgroup(Name);
                ProtectedItems.Add(realGroup);
                ProtectedItemCount = ProtectedItems.Count;                
            }
            // The real child gets the comparer; the base records the item without it.
            realGroup.AddItem(newItem, sort);
            base.AddItem(newItem);
        }

        public override void AddItems(IEnumerable<object> items, IComparer sort)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (realGroup == null)
            {
                realGroup = CreateSubgroup(Name);
                ProtectedItems.Add(realGroup);
                ProtectedItemCount = ProtectedItems.Count;                
            }
            realGroup.AddItems(items, sort);
            base.AddItems(items, sort);
        }

        public override void RemoveItem(object oldItem)
        {
            // With no real child, the call does nothing, not even in the base's list.
            if (realGroup != null)
            {
                realGroup.RemoveItem(oldItem);
                if (realGroup.ItemCount == 0)
                {
                    ProtectedItems.Remove(realGroup);
                    ProtectedItemCount = ProtectedItems.Count;
                    realGroup = null;
                }
                base.RemoveItem(oldItem);
            }
        }

        public override IEnumerable<object> RemoveUpdatedItems(IEnumerable<object> items)
        {
            if (realGroup != null)
            {
                IEnumerable<object> removed = realGroup.RemoveUpdatedItems(items);
                if (!removed.IsNullOrEmpty())
                {
                    // The empty child is removed so the next add builds a new one.
                    if (realGroup.ItemCount == 0)
                    {
                        ProtectedItems.Remove(realGroup);
                        ProtectedItemCount = ProtectedItems.Count;
                        realGroup = null;
                    }
                    return base.RemoveUpdatedItems(removed);
                }
            }
            // Returns an empty list, not null, when nothing was removed.
            return new List<object>();
        }

        public override IList<object> BottomItems
        {
            get
            {
                if (realGroup != null)
                {
                    return realGroup.BottomItems;
                }
                else
                {
                    // A new empty list on each call, when there is no real child yet.
                    return new List<object>();
                }
            }
        }
    }
}
