// Stand-in for TMDbAPILib's season details (with credits and images appended) (The Movie Database web API, JSON read with snake_case names).
using System.Collections.Generic;
using TMDbAPILib.JsonObject.General;

namespace TMDbAPILib.JsonObject.TvShows
{
    public class TvSeason
    {
        /// <summary>Null when the answer names no season.</summary>
        public int? Id { get; set; }

        public string Name { get; set; }

        public string PosterPath { get; set; }

        public int SeasonNumber { get; set; }

        public List<TvSeasonEpisode> Episodes { get; set; }

        public Credits Credits { get; set; }

        public Images Images { get; set; } = new Images();
    }
}
