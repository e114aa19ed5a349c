namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// The sort orders of music lists.
    /// </summary>
    public enum MusicSortMode
    {
        Title,
        Artist,
        Album,
        Genre,
        Duration
    }
}
