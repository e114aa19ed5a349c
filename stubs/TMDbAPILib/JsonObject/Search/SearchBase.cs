// Stand-in for TMDbAPILib's common part of a search result (The Movie Database web API, JSON read with snake_case names).
namespace TMDbAPILib.JsonObject.Search
{
    public class SearchBase
    {
        /// <summary>The path of the result's poster on the image server (may be replaced by the caller).</summary>
        public string PosterPath { get; set; }

        /// <summary>The caller's ranking of this result (0 first); not part of the answer.</summary>
        public int Priority { get; set; }
    }
}
