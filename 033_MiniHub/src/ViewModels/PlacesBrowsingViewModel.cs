using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Base of the places views: the library's places of the view's kind (photo or video places,
    /// by ContentType) as groups of the items that BaseFilter keeps, shown as a stack of groups;
    /// opening a group shows its items (PlaceViewMode.Detail) until the user goes back.
    /// </summary>
    public abstract class PlacesBrowsingViewModel : MainViewModelBase
    {
        private readonly ObservableCollection<PlaceGroupItemViewModel> placeGroups = new ObservableCollection<PlaceGroupItemViewModel>();
        private IList<object> selectedGroups = new List<object>();
        private PlaceViewMode placeViewMode = PlaceViewMode.Stack;
        private PlaceGroupItemViewModel currentGroup;

        public ObservableCollection<PlaceGroupItemViewModel> PlaceGroups
        {
            get { return placeGroups; }
        }

        public IList<object> SelectedGroups
        {
            get { return selectedGroups; }
        }

        public PlaceViewMode PlaceViewMode
        {
            get { return placeViewMode; }
            private set
            {
                if (placeViewMode != value)
                {
                    placeViewMode = value;
                    ReportPropertyChanged(nameof(PlaceViewMode), nameof(CanGoBack));
                }
            }
        }

        /// <summary>
        /// The place whose items the detail view shows.
        /// </summary>
        public PlaceGroupItemViewModel CurrentGroup
        {
            get { return currentGroup; }
            private set
            {
                currentGroup = value;
                ReportPropertyChanged(nameof(CurrentGroup));
            }
        }

        public override bool IsBrowsingView
        {
            get { return true; }
        }

        public override bool CanGoBack
        {
            get { return PlaceViewMode == PlaceViewMode.Detail; }
        }

        /// <summary>
        /// The items of the view's kind.
        /// </summary>
        protected abstract IQueryable<LibraryItemViewModel> BaseFilter(IQueryable<LibraryItemViewModel> items);

        public void SetSelectedGroups(IList<object> groups)
        {
            selectedGroups = groups ?? new List<object>();
            ReportPropertyChanged(nameof(SelectedGroups));
        }

        /// <summary>
        /// Shows the items of the place <paramref name="group"/>; anything else (nothing selected)
        /// leaves the stack as it is.
        /// </summary>
        public void GoToDetailView(object group)
        {
            var placeGroup = group as PlaceGroupItemViewModel;
            if (placeGroup == null)
            {
                return;
            }

            CurrentGroup = placeGroup;
            PlaceViewMode = PlaceViewMode.Detail;
        }

        public override void GoBack()
        {
            PlaceViewMode = PlaceViewMode.Stack;
            CurrentGroup = null;
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            LoadGroups();
        }

        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            LoadGroups();
        }

        /// <summary>
        /// Reads the places and their items on the library's thread and shows them in name order.
        /// </summary>
        private void LoadGroups()
        {
            var placeType = (long)(ContentType == "ContentType.Image" ? PlaceType.Photo : PlaceType.Video);
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                try
                {
                    QueryStarted();
                    var entities = mediaLibrary.Entities;
                    var items = BaseFilter(TimelineBrowsingViewModelBase.BaseQuery(entities)).ToList().ToDictionary(item => item.FileKey);
                    var places = entities.Place.Where(place => place.PlaceType == placeType).ToList();
                    var placeKeys = places.Select(place => place.PKPlace).ToList();
                    var filesByPlace = entities.PlaceFile.Where(placeFile => placeKeys.Contains(placeFile.FKPlace)).ToList()
                        .GroupBy(placeFile => placeFile.FKPlace)
                        .ToDictionary(group => group.Key, group => group.Select(placeFile => placeFile.FKFile).ToList());

                    var groups = new List<PlaceGroupItemViewModel>();
                    foreach (var place in places.OrderBy(place => place.DisplayName, StringComparer.CurrentCulture))
                    {
                        List<long> fileKeys;
                        if (!filesByPlace.TryGetValue(place.PKPlace, out fileKeys))
                        {
                            continue;
                        }

                        var groupItems = fileKeys.Where(items.ContainsKey).Select(key => items[key]).ToList();
                        if (groupItems.Count == 0)
                        {
                            continue;
                        }

                        var group = new PlaceGroupItemViewModel
                        {
                            PlaceKey = place.PKPlace,
                            Name = place.DisplayName,
                            Country = place.Country,
                            State = place.State,
                            City = place.City,
                            County = place.County,
                            Region = place.Region,
                            CountryCode = place.CountryCode
                        };
                        group.SetItems(groupItems);
                        groups.Add(group);
                    }

                    BeginInvoke(() =>
                    {
                        placeGroups.Clear();
                        foreach (var group in groups)
                        {
                            placeGroups.Add(group);
                        }

                        if (CurrentGroup != null)
                        {
                            CurrentGroup = groups.FirstOrDefault(group => group.PlaceKey == CurrentGroup.PlaceKey);
                            if (CurrentGroup == null)
                            {
                                GoBack();
                            }
                        }
                    });
                }
                finally
                {
                    QueryFinished();
                }
            });
        }
    }
}
