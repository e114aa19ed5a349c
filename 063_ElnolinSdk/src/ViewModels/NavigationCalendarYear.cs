namespace Elnolin.Sdk.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;

	using Ellemex.Library;
	
    using GroupingList;

    /// <summary>
    /// Representation of a year in NavigationCalendar
    /// </summary>
    public class NavigationCalendarYear : IComparable, IComparable<NavigationCalendarYear>, IEquatable<NavigationCalendarYear>
    {
        /// <summary>
        /// Sentinel passed to MonthSelected and YearSelected meaning "the whole year"; it is never
        /// a valid month, so it cannot collide with 1..12.
        /// </summary>
        public static readonly int UndefinedMonth = -1;
        private NavigationCalendar parentalControl;

        /// <summary>
        /// Constructor
        /// </summary>
        public NavigationCalendarYear( int year, NavigationCalendar parent )
        {
            if ( null == parent )
                throw new ArgumentNullException( "parent" );

            this.Year = year;
            this.parentalControl = parent;

            this.Months = new ObservableCollection<NavigationCalendarMonth>();
            // Six entries, each covering two calendar months; their order follows the parent's
            // sorting mode so the collection can be bound directly without re-sorting.
            if ( parent.SortingMode == CalendarSortingMode.Ascending )
            {
                for ( int i = 1; i <= 6; i++ ) // two months per collection item
                    Months.Add( new NavigationCalendarMonth( i, this ) );
            }
            else if ( parent.SortingMode == CalendarSortingMode.Descending )
            {
                // Descending mode stores the pairs in reverse, so pair 6 sits at index 0;
                // ChangeMonth mirrors this with 5 - month / 2.
                for ( int i = 6; 1 <= i; i-- ) // two months per collection item
                    Months.Add( new NavigationCalendarMonth( i, this ) );
            }
            else
            {
                // Any mode other than Ascending or Descending is rejected here, so ChangeMonth and
                // MonthSelected can rely on one of the two.
                throw new ArgumentException( "Unknown sorting mode given", "parent" );
            }
        }

        /// <summary>
        /// Year indicator e.g. 2014
        /// </summary>
        public int Year { get; set; }
        /// <summary>
        /// ObservableCollection containing all collapsable months
        /// </summary>
        public ObservableCollection<NavigationCalendarMonth> Months { get; private set; }
        /// <summary>
        /// A NavigationCalendarYear is empty if all of its months are empty
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // With no Months collection the year counts as empty, so the caller drops it from
                // the calendar.
                if ( null != Months )
                    return !Months.Any( month => false == month.IsEmpty );

                return true;
            }
        }

        #region API
        /// <summary>
        /// Increments the number of items associated with the given month by value
        /// </summary>
        /// <param name="month">number of the target NavigationCalendarMonth, valid range [1;12]</param>
        /// <param name="value">value to be changed by</param>
        public void ChangeMonth( int month, int value )
        {
            // Out-of-range months are ignored silently rather than thrown, so a bad creation time
            // cannot break collection updates.
            if ( 12 < month || 1 > month ) return; // invalid input
            // From here on month is zero-based: month / 2 picks the pair and month % 2 picks its
            // first or second half.
            --month; // index = month - 1

            int index = 0;
            // Worked example: May gives month 4, pair index 2 in ascending order and 5 - 2 = 3 in
            // descending order, with half 0.
            if ( this.parentalControl.SortingMode == CalendarSortingMode.Ascending )
                index = month / 2;
            else if ( this.parentalControl.SortingMode == CalendarSortingMode.Descending )
                index = 5 - ( month / 2 );
            else
                throw new InvalidOperationException( "Unknown sorting mode" );

            // A negative value decrements the count, which is how item removal is applied.
            Months[index].ChangeValue( value, month % 2 );
        }
        #endregion

        #region IComparable

        #region IComparable

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        public override int GetHashCode( )
        {
            // Hashes on Year only, matching equality, which compares Year alone; two instances of
            // the same year are equal even with different counts.
            return Year.GetHashCode( );
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public override bool Equals( object obj )
        {
            return this.Equals( obj as NavigationCalendarYear );
        }

        #endregion

        #region IEquatable<NavigationCalendarYear>

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="other">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public bool Equals( NavigationCalendarYear other )
        {
            // Equality goes through Compare, so a null argument compares as unequal unless this
            // instance is also null.
            if ( CompareTo( other ) == 0 )
                return true;

            return false;
        }

        #endregion

        #region IComparable

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns></returns>
        public int CompareTo( object obj )
        {
            return Compare( this, obj as NavigationCalendarYear );
        }

        #endregion

        #region IComparable<NavigationCalendarYear>

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        public int CompareTo( NavigationCalendarYear other )
        {
            return Compare( this, other );
        }

        #endregion

        #region internal
        private static int Compare( NavigationCalendarYear left, NavigationCalendarYear right )
        {
            // Null sorts before any year; two nulls, or the same reference, compare equal, so the
            // operators below never throw on null.
            if ( ReferenceEquals( left, right ) )
                return 0;
            else if ( ReferenceEquals( null, left ) )
                return -1;
            else if ( ReferenceEquals( null, right ) )
                return 1;

            if ( left.Year < right.Year )
                return -1;
            else if ( left.Year > right.Year )
                return 1;

            return 0;
        }
        #endregion

        #region operators
        public static bool operator ==( NavigationCalendarYear left, NavigationCalendarYear right )
        {
            return Compare( left, right ) == 0;
        }

        public static bool operator !=( NavigationCalendarYear left, NavigationCalendarYear right )
        {
            return Compare( left, right ) != 0;
        }

        public static bool operator >( NavigationCalendarYear left, NavigationCalendarYear right )
        {
            return Compare( left, right ) > 0;
        }

        public static bool operator <( NavigationCalendarYear left, NavigationCalendarYear right )
        {
            return Compare( left, right ) < 0;
        }

        public static bool operator >=( NavigationCalendarYear left, NavigationCalendarYear right )
        {
            return Compare( left, right ) >= 0;
        }

        public static bool operator <=( NavigationCalendarYear left, NavigationCalendarYear right )
        {
            return Compare( left, right ) <= 0;
        }
        #endregion
        #endregion

        /// <summary>
        /// Command which gets executed if a user taps on yearly button
        /// </summary>
        public ICommand YearSelectedCommand
        {
            get
            {
                // A new command object is built on every property read; it can always execute.
                return new GenericCommand
                {
                    CanExecuteCallback = ( arg ) => // always true
                    {
                        return true;
                    },
                    ExecuteCallback = ( arg ) => // select this year
                    {
                        MonthSelected( UndefinedMonth );
                    }
                };
            }
        }

        /// <summary>
        /// Selects a NavigationCalendarMonth
        /// </summary>
        /// <param name="month">value of the month which was selected</param>
        internal void MonthSelected( int month )
        {
            if ( null != this.parentalControl )
            {
                if ( this.parentalControl.SortingMode == CalendarSortingMode.Ascending )
                {
                    // The pair number maps back to its two calendar months (pair 3 covers months 5
                    // and 6); the earlier month is tried first, and the later one only if no group
                    // matched.
                    if ( false == this.parentalControl.YearSelected( this.Year, month == UndefinedMonth ? month : ( ( month * 2 ) - 1 ) ) )
                        this.parentalControl.YearSelected( this.Year, ( month == UndefinedMonth ? month : ( month * 2 ) ) );
                }
                else if ( this.parentalControl.SortingMode == CalendarSortingMode.Descending )
                {
                    // In descending order the later month of the pair is tried first, matching the
                    // display order.
                    if ( false == this.parentalControl.YearSelected( this.Year, month == UndefinedMonth ? month : ( month * 2 ) ) )
                        this.parentalControl.YearSelected( this.Year, month == UndefinedMonth ? month : ( ( month * 2 ) - 1 ) );
                }
            }
        }

    }
}
