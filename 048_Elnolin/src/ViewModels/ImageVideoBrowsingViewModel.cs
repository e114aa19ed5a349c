using System;
using System.ComponentModel;
using System.Windows.Input;
using Elnolin.Sdk.GroupingList;
using Elnolin.Sdk.ViewModels;
using Settings = Elnolin.Properties.Settings;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Base of the photo and video timelines (library and folder): the library's items of the subclass's media kinds,
    /// grouped by day and sorted by the subclass's saved sort mode, in the direction of the shared
    /// IsTimelineSortAscending setting.
    /// </summary>
    public abstract class ImageVideoBrowsingViewModel : TimelineBrowsingViewModelBase
    {
        private CalendarSortingMode sortingMode;

        protected ImageVideoBrowsingViewModel()
        {
            sortingMode = Settings.Default.IsTimelineSortAscending ? CalendarSortingMode.Ascending : CalendarSortingMode.Descending;
            // Settings.Default is shared, so a direction changed elsewhere also reaches this timeline.
            Settings.Default.PropertyChanged += Settings_PropertyChanged;
            CreateCollectionView();
        }

        /// <summary>
        /// The command that creates an album of the timeline's media kind.
        /// </summary>
        public abstract ICommand CreateVirtualAlbumCommand { get; }

        /// <summary>
        /// The sort mode of the items within a day, as the subclass keeps it.
        /// </summary>
        protected abstract ItemSortMode ItemSortMode { get; set; }

        public Elnolin.Sdk.GroupingList.CalendarGroupingMode GroupingMode
        {
            get { return Elnolin.Sdk.GroupingList.CalendarGroupingMode.Day; }
        }

        public CalendarSortingMode SortingMode
        {
            get { return sortingMode; }
            private set
            {
                if (sortingMode != value)
                {
                    sortingMode = value;
                    ReportPropertyChanged(nameof(SortingMode));
                    CreateCollectionView();
                }
            }
        }

        /// <summary>
        /// Descending order starts from the newest end of the timeline, ascending order from the oldest.
        /// </summary>
        protected override DateTime DefaultStartDateForCollectionView
        {
            get { return SortingMode == CalendarSortingMode.Descending ? DateTime.MaxValue : DateTime.MinValue; }
        }

        private void CreateCollectionView()
        {
            CreateCollectionView(DateBasedGroupDescriptionFactory.CreateGroupDescription(GroupingMode, SortingMode, ItemSortMode), DefaultStartDateForCollectionView);
        }

        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsTimelineSortAscending")
            {
                SortingMode = Settings.Default.IsTimelineSortAscending ? CalendarSortingMode.Ascending : CalendarSortingMode.Descending;
            }
        }
    }
}
