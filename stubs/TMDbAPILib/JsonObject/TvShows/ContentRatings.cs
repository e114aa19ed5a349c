// Stand-in for TMDbAPILib's content ratings of a TV show (The Movie Database web API, JSON read with snake_case names).
using System.Collections.Generic;

namespace TMDbAPILib.JsonObject.TvShows
{
    public class ContentRatings
    {
        public List<ContentRating> Results { get; set; } = new List<ContentRating>();
    }
}
