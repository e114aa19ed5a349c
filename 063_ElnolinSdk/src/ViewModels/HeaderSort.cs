/*
 * Tracks the sort state of one column header against a shared sort description list. Setting
 * Direction edits that list. The list's change events are what update the stored direction and
 * position, so the header stays in step when other headers change the list too. SortCommand
 * switches the header between ascending and descending. ShowIndicator is true only while this
 * header is the primary sort key.
 */
using Ellemex.Library;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
namespace Elnolin.Sdk.ViewModels
{
    public class HeaderSort : ViewModelBase
    {
        private SortDescriptionCollection sortDescriptions;
        /// <summary>
        /// Updated only by the sort list's change events, never directly by the Direction setter.
        /// </summary>
        private ListSortDirection? direction;
        /// <summary>
        /// Position of this header's description in the sort list, or -1 when it is not there.
        /// </summary>
        private int index;

        public string PropertyName { get; set; }

        public ListSortDirection? Direction
        {
            get
            {
                return this.direction;
            }
            set
            {
                // A detached header, built without a sort list, ignores direction changes.
                if (this.sortDescriptions == null)
                    return;
                // The old description for this property is removed first, matched
                // case-sensitively. That removal raises an event that clears direction and sets
                // index to -1.
                IEnumerable<SortDescription> collection = Enumerable.Where<SortDescription>(this.sortDescriptions, item => item.PropertyName.Equals(this.PropertyName, StringComparison.Ordinal));
                if (Enumerable.Count<SortDescription>(collection) == 1)
                {
                    SortDescription sortDescription = Enumerable.First<SortDescription>(collection);
                    this.sortDescriptions.Remove(sortDescription);
                }
                ListSortDirection? newDirection = value;
                // A null value stops after the removal, leaving the header unsorted.
                if (!newDirection.HasValue)
                    return;
                SortDescription newSortDescription = new SortDescription(this.PropertyName, newDirection.Value);
                // Inserting at 0 makes this header the primary sort key. The resulting event sets
                // its direction and index 0 and moves every other sorted header down one place.
                this.sortDescriptions.Insert(0, newSortDescription);
            }
        }

        public bool ShowIndicator
        {
            get
            {
                // Only the primary key shows an indicator; a header at index 1 is still sorted but
                // shows none.
                return this.direction.HasValue && this.index == 0;
            }
        }

        public HeaderSort(
          SortDescriptionCollection sortDescriptions,
          string propertyName,
          ListSortDirection? direction,
          int index)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException("propertyName");
            this.PropertyName = propertyName;
            this.direction = direction;
            this.index = index;
            if (sortDescriptions == null)
                return;
            this.sortDescriptions = sortDescriptions;
            ((INotifyCollectionChanged)this.sortDescriptions).CollectionChanged += new NotifyCollectionChangedEventHandler(this.sortDescriptions_CollectionChanged);
        }

        private void sortDescriptions_CollectionChanged(
          object sender,
          NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                SortDescription? addedSortDescription = new SortDescription?();
                // Only single-item changes are recognised as this header's own description; larger
                // batches only shift the index.
                if (e.NewItems.Count == 1)
                {
                    object newItem = e.NewItems[0];
                    addedSortDescription = newItem is SortDescription ? new SortDescription?((SortDescription)newItem) : new SortDescription?();
                }
                if (addedSortDescription.HasValue && addedSortDescription.Value.PropertyName.Equals(this.PropertyName, StringComparison.Ordinal))
                {
                    this.direction = new ListSortDirection?(addedSortDescription.Value.Direction);
                    this.index = e.NewStartingIndex;
                }
                else if (e.NewStartingIndex <= this.index && this.index >= 0)
                {
                    // Another description was inserted at or before this one, so this one moves
                    // one place down, for example from index 0 to 1.
                    ++this.index;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                SortDescription? removedSortDescription = new SortDescription?();
                if (e.OldItems.Count == 1)
                {
                    object oldItem = e.OldItems[0];
                    removedSortDescription = oldItem is SortDescription ? new SortDescription?((SortDescription)oldItem) : new SortDescription?();
                }
                if (removedSortDescription.HasValue && removedSortDescription.Value.PropertyName.Equals(this.PropertyName, StringComparison.Ordinal))
                {
                    this.direction = new ListSortDirection?();
                    this.index = -1;
                }
                else if (e.OldStartingIndex <= this.index && this.index >= 0)
                {
                    // A description at or before this one was removed, so its position moves up by
                    // one.
                    --this.index;
                }
            }
            // Both properties are announced after every change, including actions neither branch
            // handles.
            this.ReportPropertyChanged(new string[2]
            {
                nameof (Direction),
                nameof (ShowIndicator)
            });
        }

        public ICommand SortCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = parameter => true,
                    ExecuteCallback = parameter =>
                    {
                        // Ascending goes to descending, and descending or unsorted goes to
                        // ascending. A new command object is created on each read of this
                        // property.
                        ListSortDirection? direction = this.Direction;
                        if (direction.GetValueOrDefault() == ListSortDirection.Ascending && direction.HasValue)
                            this.Direction = new ListSortDirection?(ListSortDirection.Descending);
                        else
                            this.Direction = new ListSortDirection?(ListSortDirection.Ascending);
                    }
                };
            }
        }
    }
}
