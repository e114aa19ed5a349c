namespace SelleVan.Editing
{
    public delegate void ChapterRangeChangeHandler();

    /// <summary>
    /// Unknown is 0, and each marker's value equals its number, 1 to 7.
    /// </summary>
    public enum ClipMarkerType
    {
        Unknown = 0,
        Marker1 = 1,
        Marker2 = 2,
        Marker3 = 3,
        Marker4 = 4,
        Marker5 = 5,
        Marker6 = 6,
        Marker7 = 7,
        // A beat marker (040), not one of the numbered clip markers.
        Marker = 8,
    }
}
