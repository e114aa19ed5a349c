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
        VideoPlace = 1
    }
}
