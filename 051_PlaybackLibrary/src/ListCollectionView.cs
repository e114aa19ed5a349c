/*
 * Exposes a List<T> as an ICollectionView that tracks a current position and nothing else. The
 * position runs from -1 (before the first item) to Count (after the last). Each MoveCurrent method
 * funnels into MoveCurrentToPosition, which range-checks the target. It raises CurrentChanging and
 * then CurrentChanged only when the position really changes. Filtering, sorting, grouping, refresh
 * and deferral are reported as unsupported or do nothing, and collection changes are never
 * announced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;

namespace PlaybackLibrary
{
    /// <summary>
    /// A plain view over the list of titles or angles a player reports: the list is the source
    /// collection and the current position is the one being played. No sorting, filtering or
    /// grouping.
    /// </summary>
    internal sealed class ListCollectionView<T> : ICollectionView
    {
        /// <summary>
        /// The list is held by reference, so changes the caller makes to it show through the view,
        /// yet no CollectionChanged event is raised for them.
        /// </summary>
        private readonly List<T> list;
        /// <summary>
        /// The constructor doesn't range-check the value it is given; only moves made later through
        /// MoveCurrentToPosition are checked.
        /// </summary>
        private int currentPosition;

        public ListCollectionView(List<T> list, int currentPosition)
        {
            this.list = list;
            this.currentPosition = currentPosition;
        }

        public event EventHandler CurrentChanged;

        public event CurrentChangingEventHandler CurrentChanging;

        /// <summary>
        /// The add and remove accessors discard the handler, so subscribers never receive a
        /// notification.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { }
            remove { }
        }

        public IEnumerable SourceCollection
        {
            get { return this.list; }
        }

        public int CurrentPosition
        {
            get { return this.currentPosition; }
        }

        public object CurrentItem
        {
            // A position of -1 or Count gives null instead of throwing, and so does a null element
            // at a valid position.
            get { return this.currentPosition >= 0 && this.currentPosition < this.list.Count ? (object)this.list[this.currentPosition] : null; }
        }

        public bool IsCurrentBeforeFirst
        {
            get { return this.currentPosition < 0; }
        }

        public bool IsCurrentAfterLast
        {
            get { return this.currentPosition >= this.list.Count; }
        }

        public bool IsEmpty
        {
            get { return this.list.Count == 0; }
        }

        public bool CanFilter
        {
            get { return false; }
        }

        public bool CanGroup
        {
            get { return false; }
        }

        public bool CanSort
        {
            get { return false; }
        }

        public CultureInfo Culture { get; set; }

        public Predicate<object> Filter
        {
            get { return null; }
            // Setting any value, null included, throws NotSupportedException, which is consistent
            // with CanFilter returning false.
            set { throw new NotSupportedException(); }
        }

        public ObservableCollection<GroupDescription> GroupDescriptions
        {
            get { return null; }
        }

        public ReadOnlyObservableCollection<object> Groups
        {
            get { return null; }
        }

        public SortDescriptionCollection SortDescriptions
        {
            // Returns the shared empty collection rather than null, so callers can enumerate it
            // without a null check.
            get { return SortDescriptionCollection.Empty; }
        }

        public bool Contains(object item)
        {
            // The type test comes first so that an item of another type returns false instead of
            // throwing from the cast; for example, Contains("1") on a view of ints is false.
            return item is T && this.list.Contains((T)item);
        }

        public IDisposable DeferRefresh()
        {
            // Refresh does nothing, so there is nothing to defer, and the returned object's
            // Dispose is empty.
            return new DeferHelper();
        }

        public void Refresh()
        {
        }

        public bool MoveCurrentTo(object item)
        {
            // An item that isn't a T, or isn't in the list, maps to -1, which moves before the
            // first item and returns false.
            return MoveCurrentToPosition(item is T ? this.list.IndexOf((T)item) : -1);
        }

        public bool MoveCurrentToFirst()
        {
            return MoveCurrentToPosition(0);
        }

        public bool MoveCurrentToLast()
        {
            // On an empty list this is -1, which moves before the first item and returns false.
            return MoveCurrentToPosition(this.list.Count - 1);
        }

        public bool MoveCurrentToNext()
        {
            // Clamping to Count keeps repeated calls at the end in range. With 3 items at position
            // 2, the first call moves to 3 and returns false; a second call stays at 3, raises no
            // events and returns false.
            return MoveCurrentToPosition(Math.Min(this.currentPosition + 1, this.list.Count));
        }

        public bool MoveCurrentToPrevious()
        {
            // Clamping to -1 mirrors MoveCurrentToNext, so stepping back from the first item stops
            // before the start instead of throwing.
            return MoveCurrentToPosition(Math.Max(this.currentPosition - 1, -1));
        }

        public bool MoveCurrentToPosition(int position)
        {
            // Both -1 and Count are legal positions meaning before the first and after the last;
            // any other out-of-range value throws.
            if (position < -1 || position > this.list.Count)
            {
                throw new ArgumentOutOfRangeException("position");
            }
            if (position != this.currentPosition)
            {
                CurrentChangingEventHandler changing = this.CurrentChanging;
                if (changing != null)
                {
                    // The args are created non-cancelable, so a CurrentChanging handler can't veto
                    // the move.
                    changing(this, new CurrentChangingEventArgs(false));
                }
                this.currentPosition = position;
                EventHandler changed = this.CurrentChanged;
                if (changed != null)
                {
                    changed(this, EventArgs.Empty);
                }
            }
            // The result is true only when the new position holds a non-null item, and this holds
            // even when the position didn't change and no events fired.
            return this.CurrentItem != null;
        }

        public IEnumerator GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        private sealed class DeferHelper : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
