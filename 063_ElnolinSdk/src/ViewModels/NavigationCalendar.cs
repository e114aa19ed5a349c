namespace Elnolin.Sdk.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Ellemex.MediaLibrary;

    using GroupingList;

    /// <summary>
    /// Central class providing all functionality for the calendar, i.e. creating all years and months
    /// </summary>
    public sealed class NavigationCalendar : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the NavigationCalendar class.
        /// </summary>
        ///<param name="itemsSource"></param>
        /// <param name="sortingMode"></param>
        public NavigationCalendar( GroupingCollectionView itemsSource, CalendarSortingMode sortingMode )
        {
            // SortingMode must be set before any year is created, since NavigationCalendarYear
            // reads it in its constructor.
            this.SortingMode = sortingMode;
            this.NavigationCalendarYears = new ObservableCollection<NavigationCalendarYear>( );
            this.ItemsSource = itemsSource;
            // With a null source the calendar stays empty and YearSelected always returns false.
            if( null != itemsSource )
                this.ItemsSource.CollectionChanged += this.ItemsSourceCollectionChanged;
        }

        /// <summary>
        /// Order in which years and months are arranged
        /// </summary>
        public CalendarSortingMode SortingMode { get; private set; }
        /// <summary>
        /// Contains all NavigationCalendarYear items
        /// </summary>
        public ObservableCollection<NavigationCalendarYear> NavigationCalendarYears { get; private set; }
        /// <summary>
        /// Additional information about the collection we are dealing with
        /// </summary>
        public GroupingCollectionView ItemsSource { get; private set; }

        /// <summary>
        /// Handler method for the CollectionChanged event of the itemsSource parameter passed in the constructor
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ItemsSourceCollectionChanged( object sender, CollectionChangedEventArgs e )
        {
            if ( null == e )
                throw new ArgumentNullException( "e" );

            switch ( e.Change )
            {
                case CollectionChange.GroupAdded:
                    AddGroup( e.Group );
                    break;

                case CollectionChange.GroupRemoved:
                    RemoveGroup( e.Group );
                    break;

                case CollectionChange.ItemAdded:
                    AddItem( e.Item );
                    break;

                case CollectionChange.ItemRemoved:
                    RemoveItem( e.Item );
                    break;

                // Other change kinds leave the counts untouched.
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds an item to the appropriate NavigationCalendarMonth
        /// </summary>
        /// <param name="item">item which has been added to the collection</param>
        private void AddItem( object item )
        {
            IUIMediaItem itemTochange = item as IUIMediaItem;
            if ( null == itemTochange )
                throw new ArgumentNullException( "item" );

            // SingleOrDefault throws if a year appears twice; AddGroup keeps years unique. Items
            // whose year has no entry yet are ignored, because only AddGroup creates years.
            NavigationCalendarYear existingYear = NavigationCalendarYears.SingleOrDefault( year => year.Year == itemTochange.ItemCreationTime.Year );
            if ( null == existingYear )
                return;

            existingYear.ChangeMonth( itemTochange.ItemCreationTime.Month, 1 ); // increase the appropriate month by one
        }

        /// <summary>
        /// Removes an item from the appropriate NavigationCalendarMonth
        /// </summary>
        /// <param name="item">item which was removed from the collection</param>
        private void RemoveItem( object item )
        {
            IUIMediaItem itemTochange = item as IUIMediaItem;
            if ( null == itemTochange )
                throw new ArgumentNullException( "item" );

            NavigationCalendarYear existingYear = NavigationCalendarYears.SingleOrDefault( year => year.Year == itemTochange.ItemCreationTime.Year );
            if ( null == existingYear )
                return;

            existingYear.ChangeMonth( itemTochange.ItemCreationTime.Month, -1 );
            // A year whose every pair drops to zero is removed right away, so no empty years stay
            // visible.
            if ( existingYear.IsEmpty )
                NavigationCalendarYears.Remove( existingYear );
        }

        /// <summary>
        /// Adds a Group to the calendar by updating all information related to needed NavigationCalendarMonths, and if needed NavigationCalendarYear
        /// </summary>
        /// <param name="group">group to be unpdated</param>
        private void AddGroup( Group group )
        {
            if ( null == group )
                throw new ArgumentNullException( "group" );

            DateBasedGroupName dateBased = group.Header as DateBasedGroupName;
            if ( null == dateBased )
                return; // Only works for date-based groups

            DateTime date = dateBased.Date;

            NavigationCalendarYear year;
           NavigationCalendarYear existingYear = NavigationCalendarYears.SingleOrDefault( curYear => curYear.Year == date.Year );
            if ( null == existingYear ) // need to add a year group
            {
                NavigationCalendarYear addedYear = new NavigationCalendarYear( date.Year, this );

                NavigationCalendarYear itemIndex;
                // The new year is inserted in front of the first year that belongs after it in the
                // current order; if there is none it is appended, which keeps the list sorted.
                if ( this.SortingMode == CalendarSortingMode.Ascending )
                    itemIndex = NavigationCalendarYears.FirstOrDefault( foundYear => foundYear.Year > date.Year );
                else if ( this.SortingMode == CalendarSortingMode.Descending )
                    itemIndex = NavigationCalendarYears.FirstOrDefault( foundYear => foundYear.Year < date.Year );
                else
                    throw new InvalidOperationException( "Unknown sorting mode!" );

                if ( null != itemIndex )
                    NavigationCalendarYears.Insert( NavigationCalendarYears.IndexOf( itemIndex ), addedYear );
                else
                    NavigationCalendarYears.Add( addedYear );

                year = addedYear;
            }
            else
            {
                year = existingYear;
            }

            if ( null == year )
                return;

            IUIMediaItem group_item_front = null;
            IUIMediaItem group_item_rear = null;

            // Fast path: if the first and last items share a month, the whole group is counted at
            // once. This assumes a group's items are ordered by date, so equal ends imply one
            // month.
            if ( 2 <= group.Items.Count )
            {
                group_item_front = group.Items[0] as IUIMediaItem;
                group_item_rear = group.Items[group.Items.Count - 1] as IUIMediaItem;
            }

            if ( null != group_item_front && null != group_item_rear )
            {
                if ( group_item_front.ItemCreationTime.Month == group_item_rear.ItemCreationTime.Month )
                {
                    year.ChangeMonth( group_item_front.ItemCreationTime.Month, group.Items.Count );
                    return;
                }
            }

            // Every item is cast directly, so a group item that is not an IUIMediaItem throws
            // here.
            foreach ( var item in group.Items )
                year.ChangeMonth( ( (IUIMediaItem)item ).ItemCreationTime.Month, 1 );
        }

        /// <summary>
        /// Removes a Group from the calendar by updating all information related to needed NavigationCalendarMonths, and if needed NavigationCalendarYear
        /// </summary>
        /// <param name="group">group to be unpdated</param>
        private void RemoveGroup( Group group )
        {
            if ( null == group )
                throw new ArgumentNullException( "group" );

            DateBasedGroupName dateBased = group.Header as DateBasedGroupName;
            if ( null == dateBased )
                return;

            DateTime date = dateBased.Date;

            NavigationCalendarYear year = NavigationCalendarYears.SingleOrDefault( curYear => curYear.Year == date.Year );

            if ( null != year )
            {
                // Counts are not lowered here; the year is only dropped if item removals have
                // already emptied it.
                if ( year.IsEmpty )
                    NavigationCalendarYears.Remove( year );
            }
        }

        /// <summary>
        /// Marks an NavigationCalendarMonth as being selected
        /// </summary>
        /// <param name="year">year of the selected item</param>
        /// <param name="month">value of the selected item</param>
        /// <returns>true on success, false on failure</returns>
        internal bool YearSelected( int year, int month )
        {
            if ( null != ItemsSource )
            {
                Group foundGroup;
                // When grouping is by year, or the whole year was picked, the first group of that
                // year is used; otherwise both year and month must match.
                if ( typeof( ByYearGroupDescription ) == ItemsSource.GroupDescription.GetType( ) || NavigationCalendarYear.UndefinedMonth == month )
                {
                    foundGroup = ItemsSource.Groups.FirstOrDefault( ( group ) =>
                    {
                        return ( null != group.Header as DateBasedGroupName && ( group.Header as DateBasedGroupName ).Date.Year == year );
                    } );
                }
                else
                {
                    foundGroup = ItemsSource.Groups.FirstOrDefault( ( group ) =>
                    {
                        return ( null != group.Header as DateBasedGroupName && ( group.Header as DateBasedGroupName ).Date.Year == year && ( group.Header as DateBasedGroupName ).Date.Month == month );
                    } );
                }

                if ( null != foundGroup )
                {
                    // Scrolls the list so the found group's first item is at the top.
                    ItemsSource.TopItem = new CompoundIndex( ItemsSource.Groups.IndexOf( foundGroup ), 0 );
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Releases all memory consumed by this class
        /// </summary>
        public void Dispose( )
        {
            // Unsubscribes so the source no longer keeps this calendar alive through its event
            // handler.
            if ( null != this.ItemsSource )
                this.ItemsSource.CollectionChanged -= this.ItemsSourceCollectionChanged;

            this.NavigationCalendarYears.Clear( );
        }
    }
}
