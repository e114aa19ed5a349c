/*
 * Sorts the window's ListView when one of its column headers is clicked. Header_Click works out
 * the sort key and direction, then calls Sort, which replaces the sort on the default collection
 * view of the list's ItemsSource. The two fields carry the last header and direction from one
 * click to the next, so repeated clicks toggle the direction. The header template of the active
 * column is swapped to an ascending or descending template, and the template of the previously
 * sorted column is reset.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BackItUp.Theme.Extensions;

namespace BackItUp.Theme.CustomControl
{
    /// <summary>
    /// Interaction logic for NetworkShareConnectionWindow.xaml
    /// </summary>
    public partial class NetworkShareConnectionWindow
    {
        /// <summary>
        /// Header sorted by the previous click, or null before any click; compared by reference to
        /// detect a repeat click.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked;
        private ListSortDirection _lastDirection;

        private void Header_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            // Clicks on the filler padding header to the right of the last column carry no column
            // to sort by.
            if (headerClicked == null || headerClicked.Role == GridViewColumnHeaderRole.Padding)
                return;

            ListSortDirection direction;
            if (headerClicked != _lastHeaderClicked)
            {
                // A newly clicked column always starts descending; clicking it again gives
                // Ascending, then Descending, and so on.
                direction = ListSortDirection.Descending;
            }   
            else
            {
                switch (_lastDirection)
                {
                    case ListSortDirection.Ascending:
                        direction = ListSortDirection.Descending;
                        break;
                    default:
                        direction = ListSortDirection.Ascending;
                        break;
                }
            }

            var columnBinding = (headerClicked.Column.DisplayMemberBinding as Binding);
            // The sort key is the column's DisplayMemberBinding path; if there is none, the header
            // text is used when it is a string, otherwise the key is null.
            var sortBy = columnBinding?.Path.Path ?? headerClicked.Column.Header as string;
            Sort(sortBy, direction);

            if (direction == ListSortDirection.Ascending)
            {
                headerClicked.Column.HeaderTemplate = Resources["AscSortHeaderTemplate"] as DataTemplate;
            }
            else
            {
                headerClicked.Column.HeaderTemplate = Resources["DescSortHeaderTemplate"] as DataTemplate;
            }
            
            // Resets the old column's template so only one header shows a sort indicator.
            if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
            {
                _lastHeaderClicked.Column.HeaderTemplate = null;
            }

            _lastHeaderClicked = headerClicked;
            _lastDirection = direction;
        }

        private void Sort(string sortBy, System.ComponentModel.ListSortDirection direction)
        {
            // If no ListView is found inside ContentWrapper, the click has no effect.
            ListView listView = this.ContentWrapper.FindVisualChild<ListView>();

            if (listView == null)
                return;

            ICollectionView dataView = CollectionViewSource.GetDefaultView(listView.ItemsSource);
            // Clearing first keeps a single active sort key rather than stacking one per click.
            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sd);
            dataView.Refresh();
        }
    }
}
