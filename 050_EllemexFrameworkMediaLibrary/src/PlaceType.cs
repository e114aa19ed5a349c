namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Place type.
    /// </summary>
    public enum PlaceType
    {
        /// <summary>
        /// Photo place.
        /// </summary>
        PhotoPlace = 0,

        /// <summary>
        /// Video place.
        /// </summary>
        VideoPlace = 1,

        /// <summary>
        /// Places near where the user lives (analysed from many photos over time).
        /// </summary>
        LocalPlace = 2,

        /// <summary>
        /// Places of events and trips (photos taken within a short time away from home).
        /// </summary>
        EventPlace = 3,

        /// <summary>
        /// A place that stands for a city.
        /// </summary>
        City = 4,

        Photo = PhotoPlace,
        StillImage = PhotoPlace,
        Video = VideoPlace
    }
}
