// Stand-in for TMDbAPILib's TV show details (with credits, images and content ratings appended) (The Movie Database web API, JSON read with snake_case names).
using System;
using System.Collections.Generic;
using TMDbAPILib.JsonObject.General;

namespace TMDbAPILib.JsonObject.TvShows
{
    public class TvShow
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string OriginalName { get; set; }

        public string PosterPath { get; set; }

        public DateTime? FirstAirDate { get; set; }

        public double VoteAverage { get; set; }

        public List<string> OriginCountry { get; set; } = new List<string>();

        public List<string> Languages { get; set; } = new List<string>();

        public List<Genre> Genres { get; set; } = new List<Genre>();

        public List<CreatedBy> CreatedBy { get; set; } = new List<CreatedBy>();

        public List<TvSeasonSummary> Seasons { get; set; } = new List<TvSeasonSummary>();

        public Credits Credits { get; set; } = new Credits();

        public Images Images { get; set; } = new Images();

        public ContentRatings ContentRatings { get; set; } = new ContentRatings();
    }
}
