// Stand-in for TMDbAPILib's cast member (The Movie Database web API, JSON read with snake_case names).
namespace TMDbAPILib.JsonObject.General
{
    public class Cast
    {
        public string Name { get; set; }
    }
}
