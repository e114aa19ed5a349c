using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Builds the conditions of the movie views: movie files of the folders scanned for movies.
    /// </summary>
    public class ViewConditionsBuilder
    {
        public ViewConditions GetViewConditions()
        {
            return new ViewConditions(MediaKind.Movie.ToString(), "video/movie");
        }
    }
}
