using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using System.Windows.Threading;

namespace Elnolin.Sdk.GroupingList
{
	/// <summary>
	/// Transfer information.
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// Scroll direction is backward.
		/// </summary>
		Backward = -1,

		/// <summary>
		/// Undefined
		/// </summary>
		Undefined = 0,

		/// <summary>
		/// Scroll direction is forward.
		/// </summary>
		Forward = 1
	}


	/// <summary>
	/// A grouped, scrollable view over queried items.
	/// </summary>
	public interface IGroupingCollectionView
	{
		/// <summary>
		/// Returns the underlayin data structure.
		/// </summary>
		ReadOnlyCollection<Group> Groups { get; }

		/// <summary>
		/// Gets and sets the item beeing displayed as the first one at the left, top corner of the view.
		/// </summary>
		CompoundIndex TopItem { get; set; }

		/// <summary>
		/// Gets or sets the last item.
		/// </summary>
		CompoundIndex LastItem { get; set; }

		/// <summary>
		/// Gets the focused item.
		/// </summary>
		CompoundIndex FocusedItem { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is empty.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is empty; otherwise, <c>false</c>.
		/// </value>
		bool IsEmpty { get; }

		/// <summary>
		/// Gets the number of all items represented by this instance.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Gets all items contained by this collection.
		/// </summary>
		IEnumerable<object> Items { get; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is population canceled.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is population canceled; otherwise, <c>false</c>.
		/// </value>
		bool IsPopulationCanceled { get; set; }

		/// <summary>
		/// Gets or sets the description used to group the items.
		/// </summary>
		OrderedGroupDescription GroupDescription { get; set; }

		/// <summary>
		/// Gets the selected items.
		/// </summary>
		IEnumerable<object> SelectedItems
		{
			// Selected items. Use SelectItems and ClearSelection to change the selection.
			get;
		}

		/// <summary>
		/// Selects the given items, now!
		/// </summary>
		/// <param name="items">The items.</param>
		void SelectItems(IEnumerable<object> items);

		/// <summary>
		/// Clears the selection, now!
		/// </summary>
		void ClearSelection();

		/// <summary>
		/// Sent if the contents of the CollectionView have changed.
		/// </summary>
		event EventHandler<CollectionChangedEventArgs> CollectionChanged;

		/// <summary>
		/// Occurs, when the selected items are being changed.
		/// </summary>
		event EventHandler SelectedItemsChanged;

		/// <summary>
		/// Occurs, when the view needs to have its items repainted.
		/// </summary>
		event EventHandler RedrawRequired;

		/// <summary>
		/// Sent, when data is being delivered to the listing, but not yet completed.
		/// </summary>
		event EventHandler NewDataAvailable;

		/// <summary>
		/// Sent, when all data has been delivered to the listing.
		/// </summary>
		event EventHandler PopulationFinished;

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Fills the views with items.
		/// </summary>
		/// <param name="itemsPerRow">The items per row.</param>
		/// <param name="visibleRows">The visible rows.</param>
		void EnsureViewIsFilled(int itemsPerRow, int visibleRows);

		/// <summary>
		/// Scrolls this instance.
		/// </summary>
		/// <param name="direction">The direction.</param>
		/// <param name="itemsPerRow">The items per row.</param>
		/// <param name="visibleRows">The visible rows.</param>
		/// <returns>return true if Scrolling is possible.</returns>
		bool Scroll(Direction direction, int itemsPerRow, int visibleRows);

		/// <summary>
		/// Tests if the given direction is valid.
		/// </summary>
		/// <param name="direction">The direction.</param>
		/// <param name="itemsPerRow">The items per row.</param>
		/// <param name="visibleRows">The visible rows.</param>
		/// <returns></returns>
		bool CanScroll(Direction direction, int itemsPerRow, int visibleRows);

		/// <summary>
		/// Cancels population to require less memory and cpu usage.
		/// </summary>
		void CancelPopulation();

		/// <summary>
		/// Populates the instance with the given data.
		/// </summary>
		/// <param name="feeds">The feeds.</param>
		void Populate(params IQueryable[] feeds);

		/// <summary>
		/// Used to update the list without reloading, when a small change has been passed.
		/// Updates the content.
		/// </summary>
		/// <param name="addedItems">The added items.</param>
		/// <param name="deletedItems">The deleted items.</param>
		/// <param name="modifiedItems">The modified items.</param>
		void UpdateContent(IEnumerable<object> addedItems, IEnumerable<object> deletedItems, IEnumerable<object> modifiedItems);

		/// <summary>
		/// Gets the top item as object.
		/// </summary>
		object TopItemAsObject { get; }

		/// <summary>
		/// Gets the dispatcher this instance is bound to.
		/// </summary>
		Dispatcher Dispatcher { get; }

		/// <summary>
		/// Determines whether the calling thread has access to this instance.
		/// </summary>
		bool CheckAccess();

		/// <summary>
		/// Ensures that the calling thread has access to this instance.
		/// </summary>
		void VerifyAccess();
	}
}
