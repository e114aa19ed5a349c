// Stand-in for TMDbAPILib's season entry of a TV show (The Movie Database web API, JSON read with snake_case names).
namespace TMDbAPILib.JsonObject.TvShows
{
    public class TvSeasonSummary
    {
        public int Id { get; set; }

        public int SeasonNumber { get; set; }
    }
}
