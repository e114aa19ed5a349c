using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Ellemex.MediaLibrary;

namespace Elnolin.Helper
{
    /// <summary>
    /// The list a playlist playback controller plays: its items (CollectionView, as handed in) and
    /// the item in play; moves to the next or previous item by the shuffle and repeat settings.
    /// </summary>
    public class PlaylistController
    {
        private readonly Random random = new Random();
        private IList<IUIMediaItem> items = new List<IUIMediaItem>();

        public ICollectionView CollectionView { get; private set; }

        public IList<IUIMediaItem> Items
        {
            get { return this.items; }
        }

        public int CurrentIndex { get; private set; } = -1;

        public IUIMediaItem Current
        {
            get { return this.CurrentIndex >= 0 && this.CurrentIndex < this.items.Count ? this.items[this.CurrentIndex] : null; }
        }

        /// <summary>
        /// Takes the items to play; the current one is currentItem, else the current item of a
        /// collection view, else the first.
        /// </summary>
        public void SetItems(IEnumerable items, IUIMediaItem currentItem)
        {
            this.CollectionView = items as ICollectionView ?? (items != null ? CollectionViewSource.GetDefaultView(items) : null);
            this.items = items != null ? items.OfType<IUIMediaItem>().ToList() : new List<IUIMediaItem>();

            var current = currentItem ?? (this.CollectionView != null ? this.CollectionView.CurrentItem as IUIMediaItem : null);
            int index = current != null ? this.items.IndexOf(current) : -1;
            this.CurrentIndex = index >= 0 ? index : (this.items.Count > 0 ? 0 : -1);
        }

        public bool HasNext(bool isShuffleActive, PlaylistRepeatMode repeatMode)
        {
            return this.items.Count > 0
                && (repeatMode != PlaylistRepeatMode.None || (isShuffleActive ? this.items.Count > 1 : this.CurrentIndex + 1 < this.items.Count));
        }

        public bool HasPrevious(PlaylistRepeatMode repeatMode)
        {
            return this.items.Count > 0 && (repeatMode == PlaylistRepeatMode.All || this.CurrentIndex > 0);
        }

        /// <summary>
        /// Moves to the item that follows: the same one again with SingleFile repeat, a random other
        /// one with shuffle, else the next one (the first again after the last with All repeat).
        /// False when nothing follows.
        /// </summary>
        public bool MoveNext(bool isShuffleActive, PlaylistRepeatMode repeatMode)
        {
            if (this.items.Count == 0)
            {
                return false;
            }

            if (repeatMode == PlaylistRepeatMode.SingleFile && this.CurrentIndex >= 0)
            {
                return true;
            }

            if (isShuffleActive && this.items.Count > 1)
            {
                int next;
                do
                {
                    next = this.random.Next(this.items.Count);
                }
                while (next == this.CurrentIndex);
                this.CurrentIndex = next;
                return true;
            }

            if (this.CurrentIndex + 1 < this.items.Count)
            {
                this.CurrentIndex++;
                return true;
            }

            if (repeatMode == PlaylistRepeatMode.All)
            {
                this.CurrentIndex = 0;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves to the item before (the last one from the first with All repeat).
        /// </summary>
        public bool MovePrevious(PlaylistRepeatMode repeatMode)
        {
            if (this.items.Count == 0)
            {
                return false;
            }

            if (this.CurrentIndex > 0)
            {
                this.CurrentIndex--;
                return true;
            }

            if (repeatMode == PlaylistRepeatMode.All)
            {
                this.CurrentIndex = this.items.Count - 1;
                return true;
            }

            return false;
        }
    }
}
