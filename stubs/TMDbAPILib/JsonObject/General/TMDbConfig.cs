// Stand-in for TMDbAPILib's API configuration (The Movie Database web API "configuration", JSON read with snake_case names).
namespace TMDbAPILib.JsonObject.General
{
    public class TMDbConfig
    {
        public ConfigImageTypes Images { get; set; } = new ConfigImageTypes();
    }
}
