using System.ComponentModel;
using System.Windows.Input;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// One sort column of the similar view's list: the key it sorts by, its current direction, and
    /// whether its indicator shows (only the column sorted last). Command is the view's sort command,
    /// executed with this column as the parameter.
    /// </summary>
    public class ListViewSort : ModelBase
    {
        private ListSortDirection direction;
        private bool showIndicator;

        public ListViewSort(SortType sortType, ICommand command)
        {
            ListViewSortType = sortType;
            Command = command;
        }

        public SortType ListViewSortType { get; private set; }

        public ICommand Command { get; private set; }

        public ListSortDirection Direction
        {
            get { return direction; }
            set
            {
                if (direction != value)
                {
                    direction = value;
                    NotifyPropertyChanged("Direction");
                }
            }
        }

        public bool ShowIndicator
        {
            get { return showIndicator; }
            set
            {
                if (showIndicator != value)
                {
                    showIndicator = value;
                    NotifyPropertyChanged("ShowIndicator");
                }
            }
        }
    }
}
