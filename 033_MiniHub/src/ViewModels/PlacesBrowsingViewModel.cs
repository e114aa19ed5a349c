using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Base of the places views: the library's places of the view's kind (photo or video places,
    /// by ContentType) as groups of the items that BaseFilter keeps, shown as a stack of groups;
    /// opening a group shows its items (PlaceViewMode.Detail) until the user goes back.
    /// </summary>
    public abstract class PlacesBrowsingViewModel : GroupBrowsingViewModelBase<PlaceGroupItemViewModel>
    {
        protected PlacesBrowsingViewModel()
            : base(nameof(PlaceViewMode))
        {
        }

        public ObservableCollection<PlaceGroupItemViewModel> PlaceGroups
        {
            get { return Groups; }
        }

        public PlaceViewMode PlaceViewMode
        {
            get { return IsDetailView ? PlaceViewMode.Detail : PlaceViewMode.Stack; }
        }

        protected override long GroupKey(PlaceGroupItemViewModel group)
        {
            return group.PlaceKey;
        }

        /// <summary>
        /// The places of the view's kind in name order.
        /// </summary>
        protected override List<PlaceGroupItemViewModel> ReadGroups(Entities entities, Dictionary<long, LibraryItemViewModel> items)
        {
            var placeType = (long)(ContentType == "ContentType.Image" ? PlaceType.Photo : PlaceType.Video);
            var places = entities.Place.Where(place => place.PlaceType == placeType).ToList();
            var placeKeys = places.Select(place => place.PKPlace).ToList();
            var filesByPlace = entities.PlaceFile.Where(placeFile => placeKeys.Contains(placeFile.FKPlace)).ToList()
                .GroupBy(placeFile => placeFile.FKPlace)
                .ToDictionary(group => group.Key, group => group.Select(placeFile => placeFile.FKFile).ToList());

            return ToGroups(places.OrderBy(place => place.DisplayName, StringComparer.CurrentCulture), place => place.PKPlace, filesByPlace, items, (place, groupItems) =>
            {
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
                return group;
            });
        }
    }
}
