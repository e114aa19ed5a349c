// Stand-in for TMDbAPILib's movie found by a search (The Movie Database web API, JSON read with snake_case names).
using System;

namespace TMDbAPILib.JsonObject.Search
{
    public class SearchMovie
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public DateTime? ReleaseDate { get; set; }

        /// <summary>The caller's ranking of this result (0 first); not part of the answer.</summary>
        public int Priority { get; set; }
    }
}
