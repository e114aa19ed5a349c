namespace MiniHub.Views
{
    /// <summary>
    /// Base of the views of the movie smart albums of recent files (added, modified/released, played): the items of the view model (its list view).
    /// </summary>
    public class MovieRecentlySmartAlbumView : MovieViewBase
    {
        public MovieRecentlySmartAlbumView()
        {
            Content = new MediaItemMovieDetailView();
        }
    }
}
