// Stand-in for TMDbAPILib's content rating in one country (The Movie Database web API, JSON read with snake_case names).
namespace TMDbAPILib.JsonObject.TvShows
{
    public class ContentRating
    {
        public string Iso_3166_1 { get; set; }

        public string Rating { get; set; }
    }
}
