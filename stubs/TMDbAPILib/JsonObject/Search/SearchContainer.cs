// Stand-in for TMDbAPILib's page of search results (The Movie Database web API, JSON read with snake_case names).
using System.Collections.Generic;

namespace TMDbAPILib.JsonObject.Search
{
    public class SearchContainer<T>
    {
        public List<T> Results { get; set; } = new List<T>();
    }
}
