using System;
using System.Globalization;
using TMDbAPILib.JsonObject.Search;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A movie or TV show the online search (TMDb) found for a library item.
    /// </summary>
    public class OnlineMovieItemViewModel : MatchMovieItemViewModel
    {
        public OnlineMovieItemViewModel(SearchMovie movie)
        {
            if (movie == null)
            {
                throw new ArgumentNullException("movie");
            }

            Movie = movie;
            Id = movie.Id;
            Title = movie.Title;
            OriginalName = movie.Title;
            Year = YearOf(movie.ReleaseDate);
        }

        public OnlineMovieItemViewModel(SearchTv tvShow)
        {
            if (tvShow == null)
            {
                throw new ArgumentNullException("tvShow");
            }

            TVShow = tvShow;
            Id = tvShow.Id;
            Title = tvShow.Name;
            OriginalName = tvShow.Name;
            Year = YearOf(tvShow.FirstAirDate);
        }

        /// <summary>
        /// The movie found; null for a TV show.
        /// </summary>
        public SearchMovie Movie { get; private set; }

        /// <summary>
        /// The TV show found; null for a movie.
        /// </summary>
        public SearchTv TVShow { get; private set; }

        private static string YearOf(DateTime? date)
        {
            return date.HasValue ? date.Value.Year.ToString(CultureInfo.InvariantCulture) : null;
        }
    }
}
