namespace MiniHub.Views
{
    /// <summary>
    /// Base of the views of the TV show smart albums of recent files (added, modified, played): the items of the view model (its list view).
    /// </summary>
    public class TVShowRecentlySmartAlbumView : TVShowViewBase
    {
        public TVShowRecentlySmartAlbumView()
        {
            Content = new MediaItemTVShowOverView();
        }
    }
}
