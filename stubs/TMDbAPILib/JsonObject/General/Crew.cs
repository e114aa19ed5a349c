// Stand-in for TMDbAPILib's crew member (The Movie Database web API, JSON read with snake_case names).
namespace TMDbAPILib.JsonObject.General
{
    public class Crew
    {
        public string Name { get; set; }

        public string Job { get; set; }
    }
}
