/*
 * Connects column headers to the sort descriptions of a collection view and keeps the chosen sort
 * in a ViewSetting. The indexer hands out a HeaderSort per header name, built from the header's
 * current position in the sort list and cached for later lookups. Setting that object's Direction
 * edits the sort list. On construction the saved SortingColumns string is replayed into the sort
 * list. From then on, every added sort description rewrites that string and raises
 * HeaderSortChanged with the added property name. Dispose detaches from the sort list.
 */
using Elnolin.Sdk.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Elnolin.Sdk.ViewModels
{
    public class CollectionSortBase : IDisposable
    {
        private const char PropertySplitter = ',';
        private ViewSetting viewSetting;
        private bool isSortingSupported;
        private ICollectionView collectionView;
        private SortDescriptionCollection sortDescriptions;
        /// <summary>
        /// Header sorts already handed out by the indexer, matched by property name ignoring case.
        /// </summary>
        private IList<HeaderSort> collectionViewSorts = new List<HeaderSort>();

        public event EventHandler<PropertyChangedEventArgs> HeaderSortChanged;

        public HeaderSort this[string header]
        {
            get
            {
                // When sorting is off or the view has no sort list, headers get a detached
                // HeaderSort whose Direction setter does nothing.
                if (this.sortDescriptions != null && this.isSortingSupported)
                {
                    IEnumerable<HeaderSort> collection = Enumerable.Where<HeaderSort>(this.collectionViewSorts, item => item.PropertyName.Equals(header, StringComparison.OrdinalIgnoreCase));
                    // A cached entry is reused only when exactly one matches the name; otherwise a
                    // new one is built and added.
                    if (Enumerable.Count<HeaderSort>(collection) == 1)
                        return Enumerable.First<HeaderSort>(collection);
                    int index = 0;
                    ListSortDirection? direction = new ListSortDirection?();
                    // The header's position in the sort list becomes its index. For a list [Title,
                    // Date], header "Date" gets index 1 and Date's direction; a header not in the
                    // list gets no direction and index -1.
                    foreach (SortDescription sortDescription in this.sortDescriptions)
                    {
                        if (sortDescription.PropertyName.Equals(header, StringComparison.OrdinalIgnoreCase))
                        {
                            direction = new ListSortDirection?(sortDescription.Direction);
                            break;
                        }
                        ++index;
                    }
                    ListSortDirection? headerDirection;
                    int headerIndex;
                    if (!direction.HasValue)
                    {
                        headerDirection = new ListSortDirection?();
                        headerIndex = -1;
                    }
                    else
                    {
                        headerDirection = direction;
                        headerIndex = index;
                    }
                    HeaderSort headerSort = new HeaderSort(this.sortDescriptions, header, headerDirection, headerIndex);
                    this.collectionViewSorts.Add(headerSort);
                    return headerSort;
                }
                // This branch does not consult the cache, so each lookup creates and stores a new
                // detached instance.
                HeaderSort unsortedHeaderSort = new HeaderSort(null, header, new ListSortDirection?(), -1);
                this.collectionViewSorts.Add(unsortedHeaderSort);
                return unsortedHeaderSort;
            }
        }

        public CollectionSortBase(
          ViewSetting viewSetting,
          ICollectionView collectionView,
          bool isSortingSupported)
        {
            if (collectionView == null)
                throw new ArgumentNullException("collectionView");
            this.viewSetting = viewSetting;
            this.isSortingSupported = isSortingSupported;
            this.collectionView = collectionView;
            this.sortDescriptions = SortDescriptionsHelper.GetSortDescriptionsFromCollectionView(collectionView);
            this.Initialize();
        }

        private void Initialize()
        {
            if (this.isSortingSupported && this.viewSetting != null)
            {
                if (!string.IsNullOrEmpty(this.viewSetting.SortingColumns))
                {
                    // The setting is a flat list of name and flag pairs, such as
                    // "Title,True,Date,False", where True means ascending.
                    string[] columns = this.viewSetting.SortingColumns.Split(',');
                    int entryCount = Enumerable.Count<string>(columns);
                    // A count that is odd or below two cannot be split into pairs, so no saved
                    // sort is restored.
                    if (columns != null && entryCount >= 2 && entryCount % 2 == 0)
                    {
                        // Pairs are replayed from last to first because each Direction assignment
                        // inserts at position 0. In the example, Date descending goes in first and
                        // Title ascending is then placed in front of it, giving the saved order
                        // [Title, Date]. A pair whose flag does not parse as a boolean is skipped.
                        for (int index = entryCount; index > 1; index -= 2)
                        {
                            bool isAscending;
                            if (bool.TryParse(columns[index - 1], out isAscending))
                                this[columns[index - 2]].Direction = new ListSortDirection?(!isAscending ? ListSortDirection.Descending : ListSortDirection.Ascending);
                        }
                    }
                }
                // Refresh re-sorts the view with the restored descriptions.
                if (this.collectionView != null)
                    this.collectionView.Refresh();
                // Subscribing only after the replay keeps the restore from rewriting the setting
                // while it is still being rebuilt. The subscription also exists only when
                // viewSetting is present, which the handler relies on.
                if (this.sortDescriptions != null)
                    ((INotifyCollectionChanged)this.sortDescriptions).CollectionChanged += new NotifyCollectionChangedEventHandler(this.INotifyCollectionChanged_OnSortDescriptionsChanged);
            }
        }

        private void INotifyCollectionChanged_OnSortDescriptionsChanged(
          object sender,
          NotifyCollectionChangedEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");
            // Only additions are handled, so a removal alone, such as clearing a header's
            // direction, does not rewrite the setting. A HeaderSort direction change ends with an
            // insert, so the setting follows each such change.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (this.sortDescriptions != null)
                {
                    string sortingColumns = string.Empty;
                    foreach (SortDescription sortDescription in this.sortDescriptions)
                    {
                        if (!string.IsNullOrEmpty(sortingColumns))
                            sortingColumns += ",";
                        // Each description contributes its name and whether it is ascending,
                        // giving "Title,True,Date,False" for Title ascending then Date descending.
                        sortingColumns = sortingColumns + sortDescription.PropertyName + "," + (sortDescription.Direction == ListSortDirection.Ascending).ToString();
                    }
                    this.viewSetting.SortingColumns = sortingColumns;
                }
                if (this.collectionView != null)
                    this.collectionView.Refresh();
                // The added description is read from the change's item list. When that list's sync
                // root is not a collection, no event is raised.
                if (!(e.NewItems.SyncRoot is System.Collections.ICollection syncRoot))
                    return;
                SortDescription newSortDescription = Enumerable.FirstOrDefault<SortDescription>(Enumerable.OfType<SortDescription>(syncRoot));
                EventHandler<PropertyChangedEventArgs> headerSortChanged = this.HeaderSortChanged;
                if (headerSortChanged == null)
                    return;
                headerSortChanged(this, new PropertyChangedEventArgs(newSortDescription.PropertyName));
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Detaching stops this instance from rewriting the setting or raising
            // HeaderSortChanged on later sort changes.
            if (!isDisposing || this.sortDescriptions == null)
                return;
            ((INotifyCollectionChanged)this.sortDescriptions).CollectionChanged -= new NotifyCollectionChangedEventHandler(this.INotifyCollectionChanged_OnSortDescriptionsChanged);
        }
    }
}
