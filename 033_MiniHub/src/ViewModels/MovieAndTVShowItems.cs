using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Turns the library items of movie and TV show files into their view models: an item whose
    /// file belongs to a TV show (a TV show file, or one with a season) becomes an
    /// EpisodeItemViewModel of that show, one that belongs to a movie a MovieItemViewModel with the
    /// movie's information; other items stay as they are. Runs on the library's thread.
    /// </summary>
    internal static class MovieAndTVShowItems
    {
        public static List<LibraryItemViewModel> Convert(MediaLibrary mediaLibrary, IEnumerable<LibraryItemViewModel> items)
        {
            var list = items.ToList();
            if (list.Count == 0)
            {
                return list;
            }

            var entities = mediaLibrary.Entities;
            var fileKeys = list.Select(item => item.FileKey).ToList();
            var links = entities.MovieAndTVShowFile.Where(link => fileKeys.Contains(link.FKFile)).ToList()
                .GroupBy(link => link.FKFile).ToDictionary(group => group.Key, group => group.First());
            if (links.Count == 0)
            {
                return list;
            }

            var showKeys = links.Values.Select(link => link.FKMovieAndTVShow).Distinct().ToList();
            var shows = entities.MovieAndTVShow.Where(show => showKeys.Contains(show.PKMovieAndTVShow)).ToList()
                .ToDictionary(show => show.PKMovieAndTVShow);
            var tvShowKind = MediaKind.TVShow.ToString();

            return list.Select(item =>
            {
                MovieAndTVShowFile link;
                if (!links.TryGetValue(item.FileKey, out link))
                {
                    return item;
                }

                MovieAndTVShow show;
                shows.TryGetValue(link.FKMovieAndTVShow, out show);
                if (item.MediaKindString == tvShowKind || !string.IsNullOrEmpty(link.Season))
                {
                    return (LibraryItemViewModel)new EpisodeItemViewModel(item)
                    {
                        TVShowKey = link.FKMovieAndTVShow,
                        Season = link.Season,
                        Episode = link.Episode,
                        TVShowTMDBId = show == null ? null : show.TMDBId
                    };
                }

                var movie = new MovieItemViewModel(item) { Movie = show };
                if (show != null)
                {
                    movie.Name = show.Name;
                    movie.Year = show.Year;
                    movie.DateReleased = show.DateReleased;
                    movie.Directors = show.Directors;
                    movie.Writers = show.Writers;
                    movie.Cast = show.Starts;
                    movie.Genres = show.Genres;
                    movie.Countries = show.Country;
                    movie.ContentRating = show.ContentRating;
                    movie.MovieRating = show.Rating;
                }

                return movie;
            }).ToList();
        }
    }
}
