// Stand-in for TMDbAPILib's creator of a TV show (The Movie Database web API, JSON read with snake_case names).
namespace TMDbAPILib.JsonObject.TvShows
{
    public class CreatedBy
    {
        public string Name { get; set; }
    }
}
