namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Face Group sorting mode
    /// </summary>
    public enum FaceGroupSortingMode
    {
        /// <summary>
        /// Face Group sorting mode is Date
        /// </summary>
        Date,

        /// <summary>
        /// Face Group sorting mode is Person
        /// </summary>
        Person,

        /// <summary>
        /// Face Group sorting mode is PlaceDate
        /// </summary>
        PlaceDate,

        /// <summary>
        /// Face Group sorting mode is Place
        /// </summary>
        Place,

        /// <summary>
        /// Place groups sorted by city.
        /// </summary>
        City,

        /// <summary>
        /// Place groups sorted by country.
        /// </summary>
        Country
    }
}
