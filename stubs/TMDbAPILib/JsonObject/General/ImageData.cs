// Stand-in for TMDbAPILib's image entry (The Movie Database web API, JSON read with snake_case names).
namespace TMDbAPILib.JsonObject.General
{
    public class ImageData
    {
        public string FilePath { get; set; }
    }
}
