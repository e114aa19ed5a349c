// Stand-in for TMDbAPILib's production country (The Movie Database web API, JSON read with snake_case names).
namespace TMDbAPILib.JsonObject.Movies
{
    public class ProductionCountry
    {
        public string Iso_3166_1 { get; set; }

        public string Name { get; set; }
    }
}
