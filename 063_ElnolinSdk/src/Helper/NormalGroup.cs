/*
 * Abstract base for the inner groups of the tree. It records every item added or removed in a
 * private flat list and passes the call on to the base class. Subclasses decide the child groups
 * and obtain them from the factory one level down through CreateSubgroup. The thumbnail is
 * borrowed from a child group: GetNextThumbnailItem chooses the first child thumbnail group that
 * has a ThumbnailItem, and Thumbnail expects ThumbnailItem to be such a group and returns its
 * Thumbnail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.Helper
{
    public abstract class NormalGroup : CustomThumbnailGroup
    {
        private int level;
        private ICustomGroupFactory factory;

        public override bool IsBottomLevel
        {
            get { return false; }
        }

        public override IList<object> BottomItems
        {
            get { return bottomItems; }
        }

        public override ImageSource Thumbnail
        {
            get 
            {
                if (ThumbnailItem != null)
                {
                    return ((CustomThumbnailGroup)ThumbnailItem).Thumbnail;
                }
                else
                {
                    // With no child chosen, the group shows the default music thumbnail.
                    return ImageProvider.DefaultMusicThumbnail;
                }
            }
        }

        private IList<object> bottomItems = new List<object>();

        protected NormalGroup(object name, int level, ICustomGroupFactory factory) : base(name, default(ThumbnailSize))
        {
            this.level = level;
            this.factory = factory;
        }

        public override void Reset()
        {
            base.Reset();
            // Clears the flat list as well, so it does not outlive the items reset in the base
            // class.
            bottomItems.Clear();
        }

        public override void AddItem(object newItem)
        {
            bottomItems.Add(newItem);
            base.AddItem(newItem);
        }

        public override void AddItems(IEnumerable<object> items, IComparer sort)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            foreach (var item in items)
            {
                bottomItems.Add(item);
            }

            base.AddItems(items, sort);
        }

        public override void AddItem(object newItem, IComparer sort)
        {
            bottomItems.Add(newItem);
            // The comparer is not passed on; the base receives the item as in the one-argument
            // overload.
            base.AddItem(newItem);
        }

        public override void RemoveItem(object oldItem)
        {
            bottomItems.Remove(oldItem);
            base.RemoveItem(oldItem);
        }

        public override IEnumerable<object> RemoveUpdatedItems(IEnumerable<object> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            foreach (var item in items)
            {
                // Items missing from the flat list are ignored there and still passed to the base.
                bottomItems.Remove(item);
            }

            return base.RemoveUpdatedItems(items);
        }

        protected override object GetNextThumbnailItem(int startIndex)
        {
            if (startIndex >= ProtectedItems.Count)
            {
                return null;
            }

            return ProtectedItems.Skip(startIndex)
                .FirstOrDefault(item => HasThumbnail(item));
        }

        /// <summary>
        /// Only child groups that already have a ThumbnailItem qualify, so a thumbnail can come
        /// from a deeper level.
        /// </summary>
        private static bool HasThumbnail(object item)
        {
            CustomThumbnailGroup thumbGroup = item as CustomThumbnailGroup;
            return thumbGroup != null && thumbGroup.ThumbnailItem != null;
        }

        /// <summary>
        /// The new group is one level below this one, so the factory picks the description or
        /// bottom group for that depth.
        /// </summary>
        protected CustomGroup CreateSubgroup(object name)
        {
            return factory.CreateCustomGroup(name, this.level + 1);
        }
    }
}
