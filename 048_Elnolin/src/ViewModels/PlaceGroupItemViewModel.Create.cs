namespace Elnolin.ViewModels
{
    public partial class PlaceGroupItemViewModel
    {
        /// <summary>
        /// The group of a library place, shown by the places screen, under the place's name.
        /// </summary>
        public PlaceGroupItemViewModel(ImageVideoPlacesViewModel placesView, long placeKey, string name)
            : this()
        {
            PlacesView = placesView;
            PlaceKey = placeKey;
            Name = name;
            OriginalName = name;
        }
    }
}
