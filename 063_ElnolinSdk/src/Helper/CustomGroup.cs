/*
 * Defines the group nodes CustomCollectionView builds its tree from. CustomGroup is a
 * CollectionViewGroup whose equality and hash come from Name, and subclasses supply the add/remove
 * logic. CustomThumbnailGroup picks a thumbnail item by asking GetNextThumbnailItem for candidates
 * and listening to the current candidate's Thumbnail changes. It moves to the next item while the
 * thumbnail is still the default one, and fixes the choice once a real one appears. It also
 * watches CloudFileViewModel items for IsFileDownloaded changes, and counts rendering start/stop
 * calls so that the current candidate gets one start and one stop.
 */
using Ellemex.Framework.SmmContracts;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Elnolin.Sdk.Helper
{
    public abstract class CustomGroup : CollectionViewGroup
    {
        public abstract IList<object> BottomItems { get; }

        public abstract void AddItem(object newItem, IComparer sort);
        public abstract void AddItem(object newItem);
        public abstract void RemoveItem(object oldItem);
        public abstract IEnumerable<object> RemoveUpdatedItems(IEnumerable<object> items);

        /// <summary>
        /// Takes one updated item out of the group; true when the group held it.
        /// </summary>
        public bool RemoveUpdatedItem(object item)
        {
            // True when RemoveUpdatedItems yields anything. CustomThumbnailGroup returns its
            // input, so there the result is true for any item.
            return RemoveUpdatedItems(new[] { item }).Any();
        }
        public abstract void AddItems(IEnumerable<object> items, IComparer sort);

        protected CustomGroup(object name)
            : base(name)
        { }

        /// <summary>
        /// Raises one CollectionViewGroup PropertyChanged event per name, in the order given.
        /// </summary>
        protected void OnPropertyChanged(params string[] properties)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            foreach (string property in properties)
            {
                base.OnPropertyChanged(new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// Any CollectionViewGroup with an equal Name counts as equal, whatever its type; two null
        /// names are equal. GetHashCode matches this by returning 0 for a null name.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            CollectionViewGroup collectionViewGroup = obj as CollectionViewGroup;
            if (collectionViewGroup == null)
            {
                return false;
            }

            if (this.Name == null && collectionViewGroup.Name == null)
            {
                return true;
            }

            if (this.Name == null || collectionViewGroup.Name == null)
            {
                return false;
            }

            return this.Name.Equals(collectionViewGroup.Name);
        }

        public override int GetHashCode()
        {
            if (this.Name == null)
            {
                return 0;
            }

            return this.Name.GetHashCode();
        }

        /// <summary>
        /// Empties the base item list and its count; subclasses override this to release their own
        /// state first.
        /// </summary>
        public virtual void Reset()
        {
            this.ProtectedItems.Clear();
            this.ProtectedItemCount = 0;
        }
    }

    public abstract class CustomThumbnailGroup : CustomGroup, IVirtualizingAware
    {
        public abstract ImageSource Thumbnail { get; }
        protected abstract object GetNextThumbnailItem(int startIndex);

        /// <summary>
        /// With ThumbnailSize.None, an AutoSizeThumbnail change on the candidate re-raises
        /// Thumbnail.
        /// </summary>
        protected ThumbnailSize Size { get; private set; }

        /// <summary>
        /// Rendering starts minus stops. The thumbnail item is told only on the 0→1 and 1→0
        /// transitions.
        /// </summary>
        private int renderingVisualCount;

        /// <summary>
        /// Set once the candidate shows a non-default thumbnail. While it is set, AddItem and
        /// AddItems no longer re-pick the candidate.
        /// </summary>
        private object finalThumbnailItem;
        private object thumbnailItem;
        public object ThumbnailItem
        {
            get
            {
                return this.thumbnailItem;
            }
            protected set
            {
                //When the thumbnail item change, I found "DefaultMusicThumbnail" can be changed into MP3 tag album art,
                //So, it should not raise property changed from "dafaultMusicThumbnail" to MP3 tag album art.
                if (this.thumbnailItem != value)
                {

                    // While rendering is active, the old candidate gets a stop and the new one a
                    // start around the swap, so the count is unchanged afterwards. Subscriptions
                    // move from the old item to the new one in both branches.
                    if (this.renderingVisualCount > 0)
                    {
                        INotifyPropertyChanged inotify = this.thumbnailItem as INotifyPropertyChanged;
                        if (inotify != null)
                        {
                            inotify.PropertyChanged -= this.thumbnailItem_PropertyChanged;
                        }

                        this.RenderingStoppedInternal(null);
                        this.thumbnailItem = value;

                        inotify = this.thumbnailItem as INotifyPropertyChanged;
                        if (inotify != null)
                        {
                            inotify.PropertyChanged += this.thumbnailItem_PropertyChanged;
                        }

                        this.RenderingStartedInternal(null);
                    }
                    else
                    {
                        INotifyPropertyChanged inotify = this.thumbnailItem as INotifyPropertyChanged;
                        if (inotify != null)
                        {
                            inotify.PropertyChanged -= this.thumbnailItem_PropertyChanged;
                        }

                        this.thumbnailItem = value;
                        inotify = this.thumbnailItem as INotifyPropertyChanged;
                        if (inotify != null)
                        {
                            inotify.PropertyChanged += this.thumbnailItem_PropertyChanged;
                        }
                    }

                    if (this.Thumbnail != ImageProvider.DefaultMusicThumbnail)
                    {
                        this.OnPropertyChanged("Thumbnail");
                    }
                }
            }
        }

        public bool IsAnyDownloaded
        {
            get
            {
                // False for an empty or null item list; otherwise true when at least one
                // CloudFileViewModel is downloaded.
                if (this.BottomItems.IsNullOrEmpty())
                {
                    return false;
                }

                return this.BottomItems.OfType<CloudFileViewModel>().Count(item => item.IsFileDownloaded) > 0;
            }
        }

        public bool IsAllDownloaded
        {
            get
            {
                if (this.BottomItems.IsNullOrEmpty())
                {
                    return false;
                }

                // Counts downloaded cloud files against all bottom items, so any other item type
                // makes this false. Example: two downloaded cloud files and one other item give 2
                // ≠ 3.
                return this.BottomItems.OfType<CloudFileViewModel>().Count(item => item.IsFileDownloaded) == this.BottomItems.Count;
            }
        }

        protected CustomThumbnailGroup(object name, ThumbnailSize size)
            : base(name)
        {
            this.Size = size;
        }

        public override void Reset()
        {
            // Handlers are detached while ProtectedItems still lists the items; base.Reset clears
            // that list. Clearing ThumbnailItem through the setter also unsubscribes the
            // candidate.
            this.RemoveHandler(this.ProtectedItems.ToArray());

            base.Reset();
            this.ThumbnailItem = null;
            this.finalThumbnailItem = null;
        }

        public override void AddItems(IEnumerable<object> items, IComparer sort)
        {
            // Until a final thumbnail is known, the search restarts from index 0 each time items
            // are added.
            if (this.finalThumbnailItem == null)
            {
                this.ThumbnailItem = this.GetNextThumbnailItem(0);
            }

            this.AddHandler(items.ToArray());
        }

        public override void AddItem(object newItem)
        {
            if (this.finalThumbnailItem == null)
            {
                this.ThumbnailItem = this.GetNextThumbnailItem(0);
            }

            this.AddHandler(newItem);
        }

        public override void RemoveItem(object oldItem)
        {
            // Losing the final thumbnail item restarts the search from index 0 and clears the
            // final mark.
            if (oldItem == this.finalThumbnailItem)
            {
                this.ThumbnailItem = this.GetNextThumbnailItem(0);
                this.finalThumbnailItem = null;
            }

            this.RemoveHandler(oldItem);
        }

        public override IEnumerable<object> RemoveUpdatedItems(IEnumerable<object> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // Only the first match matters, since there is just one final item. The input is
            // returned unchanged, so callers treat every item passed in as removed.
            foreach (object item in items)
            {
                if (item == this.finalThumbnailItem)
                {
                    this.ThumbnailItem = this.GetNextThumbnailItem(0);
                    this.finalThumbnailItem = null;
                    break;
                }
            }

            this.RemoveHandler(items.ToArray());

            return items;
        }

        void thumbnailItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnItemPropertyChanged(sender, e.PropertyName);
        }

        protected virtual void OnItemPropertyChanged(object sender, string propertyName)
        {
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            // A non-default group thumbnail fixes the current candidate as final. If the thumbnail
            // is still default and the sender is not a LibraryItemViewModel or has finished
            // retrieving, the search moves to the item after the candidate. Example: with [a,b,c]
            // and candidate a retrieved but default, it asks for index 1. If IndexOf gives -1, the
            // search starts at 0.
            if (propertyName.Equals("Thumbnail", StringComparison.CurrentCultureIgnoreCase))
            {
                if (this.Thumbnail != ImageProvider.DefaultMusicThumbnail)
                {
                    //final thumbnail
                    this.finalThumbnailItem = this.ThumbnailItem;
                    this.OnPropertyChanged("Thumbnail");
                    return;
                }

                LibraryItemViewModel item = sender as LibraryItemViewModel;
                if (item == null || item.IsThumbnailRetrieved)
                {
                    this.ThumbnailItem = this.GetNextThumbnailItem(this.ProtectedItems.IndexOf(this.ThumbnailItem) + 1);
                    // A null candidate means nothing is left to try, so Thumbnail is raised to
                    // show the default.
                    if (this.ThumbnailItem == null)
                    {
                        this.OnPropertyChanged("Thumbnail");
                        return;
                    }
                }
            }
            else
                if (this.Size == ThumbnailSize.None && propertyName.Equals("AutoSizeThumbnail", StringComparison.CurrentCultureIgnoreCase))
                {
                    this.OnPropertyChanged("Thumbnail");
                }
        }

        /// <summary>
        /// Only CloudFileViewModel items are subscribed, but both download properties are raised
        /// for any call, even one with no cloud files.
        /// </summary>
        private void AddHandler(params object[] items)
        {
            foreach (object item in items)
            {
                CloudFileViewModel cloudFile = item as CloudFileViewModel;
                if (cloudFile != null)
                {
                    cloudFile.PropertyChanged += this.INotifyPropertyChanged_PropertyChanged;
                }
            }

            this.OnPropertyChanged("IsAnyDownloaded", "IsAllDownloaded");
        }

        /// <summary>
        /// Mirror of AddHandler; it must receive the same items so no subscription is left behind.
        /// </summary>
        private void RemoveHandler(params object[] items)
        {
            foreach (object item in items)
            {
                CloudFileViewModel cloudFile = item as CloudFileViewModel;
                if (cloudFile != null)
                {
                    cloudFile.PropertyChanged -= this.INotifyPropertyChanged_PropertyChanged;
                }
            }

            this.OnPropertyChanged("IsAnyDownloaded", "IsAllDownloaded");
        }

        private void INotifyPropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsFileDownloaded changes matter here, compared without regard to case.
            if (e.PropertyName.Equals("IsFileDownloaded", StringComparison.OrdinalIgnoreCase))
            {
                this.OnPropertyChanged("IsAnyDownloaded", "IsAllDownloaded");
            }
        }

        /// <summary>
        /// Call when rendering multiple times began or with Create method if only rendering once.
        /// </summary>
        /// <param name="itemContainer"></param>
        public virtual void RenderingStarted(FrameworkElement itemContainer)
        {
            this.RenderingStartedInternal(itemContainer);
        }

        /// <summary>
        /// Call when rendering multiple times ended or with Release method.
        /// </summary>
        /// <param name="itemContainer"></param>
        public virtual void RenderingStopped(FrameworkElement itemContainer)
        {
            this.RenderingStoppedInternal(itemContainer);
        }

        /// <summary>
        /// The candidate is told at the 0→1 transition; later starts only raise the count.
        /// </summary>
        private void RenderingStartedInternal(FrameworkElement itemContainer)
        {
            this.renderingVisualCount++;

            if (this.renderingVisualCount == 1)
            {
                IVirtualizingAware virtualizingAware = this.thumbnailItem as IVirtualizingAware;
                if (virtualizingAware != null)
                {
                    virtualizingAware.RenderingStarted(itemContainer);
                }
            }
        }

        /// <summary>
        /// The candidate is told at the 1→0 transition, so a matching start is needed before each
        /// stop.
        /// </summary>
        private void RenderingStoppedInternal(FrameworkElement itemContainer)
        {
            this.renderingVisualCount--;

            if (this.renderingVisualCount == 0)
            {
                IVirtualizingAware virtualizingAware = this.thumbnailItem as IVirtualizingAware;
                if (virtualizingAware != null)
                {
                    virtualizingAware.RenderingStopped(itemContainer);
                }
            }
        }
    }
}
