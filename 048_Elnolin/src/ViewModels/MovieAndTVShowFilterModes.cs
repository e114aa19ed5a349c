namespace Elnolin.ViewModels
{
    /// <summary>
    /// Which movies and TV shows a view lists: all, those with online information, or those
    /// without.
    /// </summary>
    public enum MovieAndTVShowFilterModes
    {
        All,
        WithOnline,
        WithoutOnline,
    }
}
