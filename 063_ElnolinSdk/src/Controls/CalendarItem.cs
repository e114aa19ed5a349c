/*
 * Shows a filtered window of calendar months. Assigning MonthsInput takes the default collection
 * view of that source, attaches FilterCallback to it, publishes it through Months and records how
 * many months the source holds. VisibleMonths then picks the first or last months, and changing it
 * refreshes the view so the filter runs again. The filter reads VisibleMonths and monthCount for
 * every item, so the setter and the callback share both as state.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Controls
{
    public class CalendarItem : Control
    {
        /// <summary>
        /// Returns null when VisualOffset is exactly (0, 0), and otherwise the offset itself.
        /// </summary>
        public Vector? NullableVisualOffset
        {
            get
            {
                if (0 == VisualOffset.X)
                {
                    if (0 == VisualOffset.Y)
                    {
                        return null;
                    }
                }
                return new Vector?(VisualOffset);
            }
        }


        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new CustomAutomationPeer(this, AutomationControlType.ListItem);
        }

        #region DP
        public ICollectionView Months
        {
            get { return (ICollectionView)GetValue(CalendarItem.MonthsProperty); }
            set { SetValue(CalendarItem.MonthsProperty, value); }
        }
        public static readonly DependencyProperty MonthsProperty =
            DependencyProperty.Register("Months", typeof(ICollectionView),typeof(CalendarItem));


        public System.Collections.IEnumerable MonthsInput
        {
            get
            {
                return (System.Collections.IEnumerable)GetValue(MonthsInputProperty);
            }
            set
            {
                SetValue(MonthsInputProperty, value);
            }
        }
                        
        public static readonly DependencyProperty MonthsInputProperty = DependencyProperty.Register("MonthsInput",
            typeof(System.Collections.IEnumerable), typeof(CalendarItem), new UIPropertyMetadata(MonthsInputChanged));
        #endregion

        /// <summary>
        /// A null new value is ignored, which leaves the previous view in Months. WPF shares the
        /// default view with other bindings to the same source, so the filter set here applies to
        /// them too.
        /// </summary>
        private static void MonthsInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as CalendarItem;
            if ((item != null) && (e.NewValue != null))
            {
                if (e.NewValue is System.Collections.ICollection)
                {
                    var c = e.NewValue as System.Collections.ICollection;
                    item.monthCount = c.Count;
                }
                else
                {
                    // A source that is not an ICollection cannot report a count, so six months is
                    // assumed.
                    item.monthCount = 6;
                }
                var itemsView = CollectionViewSource.GetDefaultView(e.NewValue);
                itemsView.Filter = item.FilterCallback;
                item.Months = itemsView;
            }
        }

        /// <summary>
        /// Example with monthCount 12: VisibleMonths 3 keeps Month values up to 3, VisibleMonths -3
        /// keeps those above 9 (the last three), and VisibleMonths 0 hides every item. Items that
        /// are not NavigationCalendarMonth are always hidden.
        /// </summary>
        private bool FilterCallback(object item)
        {
            var month = item as NavigationCalendarMonth;
            if (month == null)
            {
                return false;
            }
            if (VisibleMonths > 0)
            {
                return month.Month <= VisibleMonths;
            }

            return (VisibleMonths < 0) && ((monthCount + VisibleMonths) < month.Month);
        }



        private int visibleMonths;
        /// <summary>
        /// This is a plain CLR property. A new value takes effect through Refresh once Months
        /// exists, and a value set earlier is picked up when MonthsInput later builds the view.
        /// </summary>
        public int VisibleMonths
        {
            get { return visibleMonths; }
            set
            {
                if (visibleMonths != value)
                {
                    visibleMonths = value;
                    if (Months != null)
                    {
                        Months.Refresh();
                    }
                }
            }
        }

        private int monthCount;
    }
}
