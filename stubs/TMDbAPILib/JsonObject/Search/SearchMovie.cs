// Stand-in for TMDbAPILib's movie found by a search (The Movie Database web API, JSON read with snake_case names).
using System;

namespace TMDbAPILib.JsonObject.Search
{
    public class SearchMovie : SearchBase
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public DateTime? ReleaseDate { get; set; }
    }
}
