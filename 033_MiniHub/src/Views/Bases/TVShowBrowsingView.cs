namespace MiniHub.Views
{
    /// <summary>
    /// Base of the views of a list of TV shows (the TV show search view is one): the items of the view model (its list view).
    /// </summary>
    public class TVShowBrowsingView : TVShowViewBase
    {
        public TVShowBrowsingView()
        {
            Content = new MediaItemTVShowOverView();
        }
    }
}
