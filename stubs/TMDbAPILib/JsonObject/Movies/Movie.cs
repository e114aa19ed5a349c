// Stand-in for TMDbAPILib's movie details (with credits and images appended) (The Movie Database web API, JSON read with snake_case names).
using System;
using System.Collections.Generic;
using TMDbAPILib.JsonObject.General;

namespace TMDbAPILib.JsonObject.Movies
{
    public class Movie
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string OriginalTitle { get; set; }

        public string PosterPath { get; set; }

        public DateTime? ReleaseDate { get; set; }

        public double VoteAverage { get; set; }

        public List<Genre> Genres { get; set; } = new List<Genre>();

        public List<ProductionCountry> ProductionCountries { get; set; } = new List<ProductionCountry>();

        public Credits Credits { get; set; } = new Credits();

        public Images Images { get; set; } = new Images();
    }
}
