// Stand-in for TMDbAPILib's episode of a season (The Movie Database web API, JSON read with snake_case names).
using System;
using System.Collections.Generic;
using TMDbAPILib.JsonObject.General;

namespace TMDbAPILib.JsonObject.TvShows
{
    public class TvSeasonEpisode
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int EpisodeNumber { get; set; }

        public int SeasonNumber { get; set; }

        public DateTime? AirDate { get; set; }

        public string StillPath { get; set; }

        public double VoteAverage { get; set; }

        public List<Crew> Crew { get; set; } = new List<Crew>();
    }
}
