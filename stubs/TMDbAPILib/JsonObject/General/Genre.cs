// Stand-in for TMDbAPILib's genre (The Movie Database web API, JSON read with snake_case names).
namespace TMDbAPILib.JsonObject.General
{
    public class Genre
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
