// Stand-in for the view that WPF's CollectionViewSource makes (PresentationFramework): the source's items
// that pass Filter, in the order of SortDescriptions, with a current item. Grouping is not supported.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace System.Windows.Data
{
    internal sealed class SourceCollectionView : ICollectionView
    {
        private readonly IEnumerable source;
        private readonly SortDescriptionCollection sortDescriptions = new SortDescriptionCollection();
        private Predicate<object> filter;
        private List<object> items;
        private int position = -1;

        public SourceCollectionView(IEnumerable source)
        {
            this.source = source;
            var changing = source as INotifyCollectionChanged;
            if (changing != null)
            {
                // Every change to the source rebuilds the whole list and reports a Reset. WPF
                // reports single adds and removes as they happen.
                changing.CollectionChanged += (sender, e) => Refresh();
            }
            ((INotifyCollectionChanged)sortDescriptions).CollectionChanged += (sender, e) => Refresh();
            Refresh();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event EventHandler CurrentChanged;

        public event CurrentChangingEventHandler CurrentChanging;

        public bool CanFilter { get { return true; } }

        public bool CanGroup { get { return false; } }

        public bool CanSort { get { return true; } }

        public CultureInfo Culture { get; set; }

        public object CurrentItem { get { return position >= 0 && position < items.Count ? items[position] : null; } }

        public int CurrentPosition { get { return position; } }

        public Predicate<object> Filter
        {
            get { return filter; }
            set { filter = value; Refresh(); }
        }

        public ObservableCollection<GroupDescription> GroupDescriptions { get { return null; } }

        public ReadOnlyObservableCollection<object> Groups { get { return null; } }

        public bool IsCurrentAfterLast { get { return position >= items.Count; } }

        public bool IsCurrentBeforeFirst { get { return position < 0; } }

        public bool IsEmpty { get { return items.Count == 0; } }

        public SortDescriptionCollection SortDescriptions { get { return sortDescriptions; } }

        public IEnumerable SourceCollection { get { return source; } }

        public bool Contains(object item)
        {
            return IndexOf(item) >= 0;
        }

        /// <summary>
        /// Filter and sort changes still refresh at once while a deferral is open, and disposing it
        /// refreshes once more. WPF holds refreshes back until the last deferral is disposed.
        /// </summary>
        public IDisposable DeferRefresh()
        {
            return new Deferral(this);
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public bool MoveCurrentTo(object item)
        {
            return MoveCurrentToPosition(IndexOf(item));
        }

        public bool MoveCurrentToFirst()
        {
            return MoveCurrentToPosition(0);
        }

        public bool MoveCurrentToLast()
        {
            return MoveCurrentToPosition(items.Count - 1);
        }

        public bool MoveCurrentToNext()
        {
            return MoveCurrentToPosition(position + 1);
        }

        public bool MoveCurrentToPosition(int newPosition)
        {
            if (newPosition < -1 || newPosition > items.Count)
            {
                throw new ArgumentOutOfRangeException("newPosition");
            }
            if (CurrentChanging != null)
            {
                var e = new CurrentChangingEventArgs();
                CurrentChanging(this, e);
                if (e.Cancel)
                {
                    return false;
                }
            }
            position = newPosition;
            if (CurrentChanged != null)
            {
                CurrentChanged(this, EventArgs.Empty);
            }
            return CurrentItem != null;
        }

        public bool MoveCurrentToPrevious()
        {
            return MoveCurrentToPosition(position - 1);
        }

        public void Refresh()
        {
            IEnumerable<object> view = source.Cast<object>().Where(item => filter == null || filter(item));
            IOrderedEnumerable<object> sorted = null;
            foreach (SortDescription sort in sortDescriptions)
            {
                // Only a property declared directly on the item is read, and values are compared
                // by the default comparer with no culture. WPF also follows dotted property paths.
                Func<object, object> key = item => ValueOf(item, sort.PropertyName);
                bool ascending = sort.Direction == ListSortDirection.Ascending;
                sorted = sorted == null
                    ? (ascending ? view.OrderBy(key, Comparer<object>.Default) : view.OrderByDescending(key, Comparer<object>.Default))
                    : (ascending ? sorted.ThenBy(key, Comparer<object>.Default) : sorted.ThenByDescending(key, Comparer<object>.Default));
            }
            bool first = items == null;
            object current = first ? null : CurrentItem;
            items = (sorted ?? view).ToList();
            position = current != null ? IndexOf(current) : (first && items.Count > 0 ? 0 : -1);
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// By reference, as WPF compares items (Mono's DependencyObject has no Equals).
        /// </summary>
        private int IndexOf(object item)
        {
            return items.FindIndex(candidate => ReferenceEquals(candidate, item));
        }

        private static object ValueOf(object item, string propertyName)
        {
            PropertyInfo property = item == null ? null : item.GetType().GetProperty(propertyName);
            return property == null ? null : property.GetValue(item, null);
        }

        private sealed class Deferral : IDisposable
        {
            private readonly SourceCollectionView view;

            public Deferral(SourceCollectionView view)
            {
                this.view = view;
            }

            public void Dispose()
            {
                view.Refresh();
            }
        }
    }
}
