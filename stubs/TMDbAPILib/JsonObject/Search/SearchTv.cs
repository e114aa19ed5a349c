// Stand-in for TMDbAPILib's TV show found by a search (The Movie Database web API, JSON read with snake_case names).
using System;

namespace TMDbAPILib.JsonObject.Search
{
    public class SearchTv : SearchBase
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public DateTime? FirstAirDate { get; set; }
    }
}
