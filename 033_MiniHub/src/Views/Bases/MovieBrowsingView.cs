namespace MiniHub.Views
{
    /// <summary>
    /// Base of the views of a list of movies (the movie search view is one): the items of the view model (its list view).
    /// </summary>
    public class MovieBrowsingView : MovieViewBase
    {
        public MovieBrowsingView()
        {
            Content = new MediaItemMovieDetailView();
        }
    }
}
