/*
 * Takes a snapshot of the information a library movie or TV show holds now: id, title, original
 * name, year, rating and cover. A movie is checked first. A TV show is read only when its Metadata
 * is set, and any other item leaves every field at its default.
 */
using System;
using System.Globalization;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The information a library movie (MovieItemViewModel) or TV show (TVShowItemViewModel) holds now.
    /// </summary>
    public class OriginalMovieItemViewModel : MatchMovieItemViewModel
    {
        public OriginalMovieItemViewModel(object mediaItem)
        {
            if (mediaItem == null)
            {
                throw new ArgumentNullException("mediaItem");
            }

            MediaItem = mediaItem;
            // An item that is neither type, or a TV show without Metadata, keeps only MediaItem.
            var movie = mediaItem as MovieItemViewModel;
            var tvShow = mediaItem as TVShowItemViewModel;
            if (movie != null)
            {
                Id = ParseId(movie.TMDBId);
                // With no matched movie name, the file's own title is shown.
                Title = string.IsNullOrEmpty(movie.Name) ? movie.Title : movie.Name;
                OriginalName = movie.Name;
                Year = movie.Year;
                Rating = movie.MovieRating;
                CoverImage = movie.PosterImage;
            }
            else if (tvShow != null && tvShow.Metadata != null)
            {
                Id = ParseId(tvShow.Metadata.TMDBId);
                Title = tvShow.Metadata.Name;
                // With no original title, OriginalName falls back to the show's name.
                OriginalName = string.IsNullOrEmpty(tvShow.Metadata.OriginalTitle) ? tvShow.Metadata.Name : tvShow.Metadata.OriginalTitle;
                Year = tvShow.Metadata.Year;
                Rating = tvShow.Metadata.MovieRating;
                CoverImage = tvShow.PosterImage;
            }
        }

        /// <summary>
        /// The library item the information belongs to.
        /// </summary>
        public object MediaItem { get; private set; }

        private static int ParseId(string tmdbId)
        {
            int id;
            // Invariant culture with NumberStyles.Integer: "603" gives 603, while "0", "-5",
            // "abc", an empty string and null all give 0.
            return int.TryParse(tmdbId, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) && id > 0 ? id : 0;
        }
    }
}
