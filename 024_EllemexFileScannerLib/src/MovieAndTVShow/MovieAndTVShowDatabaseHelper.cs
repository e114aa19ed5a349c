/*
 * Reads TV show and movie records from the local media library and turns their stored season and
 * episode text into numbers. Each public method runs its query inside a LocalLibrary.Invoke
 * callback, stores the result in a local variable the callback captures, and returns that variable
 * afterwards. A file counts as a TV show or a movie by its place in the folder tree: its drive
 * name plus folder name must start with an indexed watch folder scanned for "video/tvshow" or
 * "video/movie". The NeedUpdate getters and the reset methods build on these two folder-based
 * lookups. The Find methods match TMDb season and episode numbers against the leading number of
 * stored season and episode text.
 */
namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.FolderManagement;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.Framework.SmmBasics.Extensions;
    using static Ellemex.MediaLibrary.MediaLibraries;
    using TMDbAPILib.JsonObject.Search;
    using TMDbAPILib.JsonObject.TvShows;

    /// <summary>
    /// 操作数据库的一些类
    /// </summary>
    public sealed class MovieAndTVShowDatabaseHelper
    {
        /// <summary>
        /// Private constructor, so the class is used only through its static methods.
        /// </summary>
        private MovieAndTVShowDatabaseHelper()
        {
        }

        [SuppressMessage(
            "Microsoft.Naming",
            "CA1704:IdentifiersShouldBeSpelledCorrectly",
            MessageId = "tv")]
        public static IList<int> GetSeasonsByTVShow(MovieAndTVShow tvShow)
        {
            // Filled inside the callback; it stays empty if the show has no file rows.
            var seasons = new List<int>();

            LocalLibrary.Invoke(mediaLibrary =>
            {
                var tvSeasons =
                    from tvFile in mediaLibrary.Entities.MovieAndTVShowFile
                    where tvShow.PKMovieAndTVShow == tvFile.FKMovieAndTVShow
                    select tvFile.Season;

                // Each file row carries season text such as "3", "3-4" or "3,5"; only the first
                // number is kept, so "3-4" yields 3.
                foreach (var season in tvSeasons.ToList())
                {
                    if (string.IsNullOrEmpty(season))
                    {
                        continue;
                    }

                    // A range or list goes straight through Convert.ToInt32, without the duplicate
                    // check and the try wrapper of the else branch. Two rows "3-4" therefore add 3
                    // twice, and a non-numeric first part such as "S1" throws FormatException.
                    if (season.Contains(',') || season.Contains('-'))
                    {
                        if (season.Contains(',') || season.Contains('-'))
                        {
                            var seasonNum = season.Split(new[] { ',', '-' }).ElementAt(0);

                            var intSeasonNum = Convert.ToInt32(seasonNum, CultureInfo.CurrentCulture);

                            seasons.Add(intSeasonNum);
                        }
                    }
                    else
                    {
                        int seasonNumber;

                        // A single value is added only when it parses and isn't already in the
                        // list; text such as "x" fails to parse and the row is skipped.
                        if (TryConverStringToInt(season, out seasonNumber) && !seasons.Contains(seasonNumber))
                        {
                            seasons.Add(seasonNumber);
                        }
                    }
                }
            });

            return seasons;
        }

        [SuppressMessage(
            "Microsoft.Naming",
            "CA1704:IdentifiersShouldBeSpelledCorrectly",
            MessageId = "tv")]
        public static IList<int> GetEpisodeByTVSeason(TVShowSeason tvSeason)
        {
            var episodes = new List<int>();

            LocalLibrary.Invoke(mediaLibrary =>
            {
                // Rows must match both the show key and the exact season text, so a file season
                // stored as "01" doesn't match a season stored as "1".
                var tvEpisodes =
                    from tvFile in mediaLibrary.Entities.MovieAndTVShowFile
                    where
                        tvSeason.FKMovieAndTVShow == tvFile.FKMovieAndTVShow
                        && tvFile.Season == tvSeason.Season
                    select tvFile.Episode;
                foreach (var episode in tvEpisodes.ToList())
                {
                    if (string.IsNullOrEmpty(episode))
                    {
                        continue;
                    }

                    // Uses the same first-number rule as seasons: "5-6" yields episode 5, which is
                    // added without the duplicate check.
                    if (episode.Contains(',') || episode.Contains('-'))
                    {
                        var episodeNum = episode.Split(new[] { ',', '-' }).ElementAt(0);

                        var intEpisodeNum = Convert.ToInt32(episodeNum, CultureInfo.CurrentCulture);

                        episodes.Add(intEpisodeNum);
                    }
                    else
                    {
                        int episodeNumber;

                        if (TryConverStringToInt(episode, out episodeNumber) && !episodes.Contains(episodeNumber))
                        {
                            episodes.Add(episodeNumber);
                        }
                    }
                }
            });

            return episodes;
        }

        [SuppressMessage(
            "Microsoft.Naming",
            "CA1704:IdentifiersShouldBeSpelledCorrectly",
            MessageId = "tv")]
        public static IList<int> GetEpisodeByTVShow(MovieAndTVShow tvShow)
        {
            var episodes = new List<int>();

            LocalLibrary.Invoke(mediaLibrary =>
            {
                // Unlike the season-based lookup, this pools episodes from every season, so
                // episode 1 of seasons 1 and 2 is listed once by the single-number branch.
                var tvEpisodes =
                    from tvFile in mediaLibrary.Entities.MovieAndTVShowFile
                    where tvShow.PKMovieAndTVShow == tvFile.FKMovieAndTVShow
                    select tvFile.Episode;
                foreach (var episode in tvEpisodes.ToList())
                {
                    if (string.IsNullOrEmpty(episode))
                    {
                        continue;
                    }

                    if (episode.Contains(',') || episode.Contains('-'))
                    {
                        var episodeNum = episode.Split(new[] { ',', '-' }).ElementAt(0);

                        var intEpisodeNum = Convert.ToInt32(episodeNum, CultureInfo.CurrentCulture);

                        episodes.Add(intEpisodeNum);
                    }
                    else
                    {
                        int episodeNumber;

                        if (TryConverStringToInt(episode, out episodeNumber) && !episodes.Contains(episodeNumber))
                        {
                            episodes.Add(episodeNumber);
                        }
                    }
                }
            });

            return episodes;
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool TryConverStringToInt(string numString, out int numInt)
        {
            // numInt stays 0 on the failure path; every caller tests the returned flag with &&
            // before it uses the number.
            numInt = 0;
            try
            {
                // Any exception, such as FormatException for "abc" or OverflowException for
                // "99999999999", is traced and turned into false.
                numInt = Convert.ToInt32(numString, CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return false;
            }

            return true;
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1024:UsePropertiesWhereAppropriate")]
        public static IList<MovieAndTVShowInfo> GetTVShowFromDatabase()
        {
            IList<MovieAndTVShowInfo> tvShows = new List<MovieAndTVShowInfo>();

            LocalLibrary.Invoke(mediaLibrary =>
            {
                // Paths of indexed folders whose scanned media kinds include TV shows; these serve
                // as the watch-folder roots.
                var tvShowWatchFolders = from folder in mediaLibrary.IndexedFolders
                                         where folder.ScannedMediaKindsStrings.Contains("video/tvshow")
                                         select folder.FolderPath;

                // Pairs each folder with its drive's name, so the full path can be built as
                // DriveName + FolderName.
                var joinFolderDriveFile =
                    from folder in mediaLibrary.Entities.Folder
                    from drive in mediaLibrary.Entities.Drive
                    where folder.FKDrive == drive.PKDrive
                    select new { folder, drive.DriveName };

                // Folders are pulled into memory and paired with every watch folder that is a
                // case-insensitive prefix of their full path. A folder under two nested watch
                // folders therefore gives two pairs. For example, drive "D:" and folder "\TV\Show"
                // form "D:\TV\Show", which matches the root "D:\TV".
                var folderToWatchFolder =
                      (from folder in joinFolderDriveFile.ToList()
                      from watchFolder in tvShowWatchFolders
                      where
                        (folder.DriveName + folder.folder.FolderName).StartsWith(watchFolder, StringComparison.OrdinalIgnoreCase)
                      select new { folder, watchFolder }).ToList();

                var tvShowFolders = (from item in folderToWatchFolder
                                    select item.folder).ToList();

                // The media kind is stored as the enum name string, so the filter compares against
                // the name of Video.
                var type = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Video.ToString();

                // Video files in paired folders are joined to their watch-folder pairs, their
                // show-file rows and the show itself. Because the first source is an in-memory
                // list, these joins run as LINQ to Objects over the entity sets. The query yields
                // one MovieAndTVShowInfo per file, per matching watch folder and per show-file
                // row, so a show appears once for each of its files.
                var tvShowFiles = from file in mediaLibrary.Entities.File.Where(item => item.MediaKindString == type).ToList().Where(item => tvShowFolders.Any(folder => folder.folder.PKFolder == item.FKFolder)).ToList()
                                  join temp in folderToWatchFolder on file.FKFolder equals temp.folder.folder.PKFolder
                                  join tvShowFile in mediaLibrary.Entities.MovieAndTVShowFile on file.PKFile equals tvShowFile.FKFile
                                  join tvShow in mediaLibrary.Entities.MovieAndTVShow on tvShowFile.FKMovieAndTVShow equals tvShow.PKMovieAndTVShow
                                  select new MovieAndTVShowInfo(tvShow, temp.folder.DriveName + temp.folder.folder.FolderName, temp.watchFolder, file.FileName);

                tvShows = tvShowFiles.ToList();
            });

            return tvShows;
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1024:UsePropertiesWhereAppropriate")]
        public static IList<MovieAndTVShow> GetMovieFromDatabaseNeedUpdate()
        {
            // Filters the movie list in memory after the full folder-based lookup has run.
            return GetMovieFromDatabase().Where(item => item.NeedUpdate).ToList();
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1024:UsePropertiesWhereAppropriate")]
        public static IList<MovieAndTVShow> GetMovieFromDatabase()
        {
            IList<MovieAndTVShow> movies = new List<MovieAndTVShow>();

            LocalLibrary.Invoke(mediaLibrary =>
            {
                var movieWatchFolders = from folder in mediaLibrary.IndexedFolders
                                        where folder.ScannedMediaKindsStrings.Contains("video/movie")
                                        select folder.FolderPath;

                var joinFolderDriveFile =
                    from folder in mediaLibrary.Entities.Folder
                    from drive in mediaLibrary.Entities.Drive
                    where folder.FKDrive == drive.PKDrive
                    select new { folder, drive.DriveName };

                // Unlike the TV lookup, each folder is kept once no matter how many watch folders
                // contain it.
                var movieFolders = (from folder in joinFolderDriveFile.ToList()
                                    where movieWatchFolders.Any(watchFolder => (folder.DriveName + folder.folder.FolderName).StartsWith(watchFolder, StringComparison.OrdinalIgnoreCase))
                                    select folder).ToList();

                var type = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Video.ToString();

                // Video files, show-file rows and show rows are each loaded in full, then narrowed
                // in memory, step by step, to shows that have at least one file in a movie folder;
                // each show appears once.
                var videoFiles = mediaLibrary.Entities.File.Where(item => item.MediaKindString == type).ToList();

                var movieFile = videoFiles.Where(item => movieFolders.Any(folder => folder.folder.PKFolder == item.FKFolder)).ToList();

                var tvShowFile = mediaLibrary.Entities.MovieAndTVShowFile.Select(item => item).ToList();

                var selectedFile = tvShowFile.Where(item => movieFile.Any(file => file.PKFile == item.FKFile)).ToList();

                var movieTVShow = mediaLibrary.Entities.MovieAndTVShow.Select(movieTv => movieTv).ToList();

                movies = movieTVShow.Where(item => selectedFile.Any(file => file.FKMovieAndTVShow == item.PKMovieAndTVShow)).ToList().OfType<MovieAndTVShow>().ToList();
            });

            return movies;
        }

        public static void ResetMovieNeedUpdate()
        {
            LocalLibrary.Invoke(mediaLibrary =>
            {
                // The lookup opens its own library callback. The flags are cleared on the entities
                // it returns, and then the outer library is saved with Save(true).
                var movies = GetMovieFromDatabase();

                foreach (var movie in movies)
                {
                    movie.NeedUpdate = false;
                }

                mediaLibrary.Save(true);
            });
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1024:UsePropertiesWhereAppropriate")]
        public static IList<MovieAndTVShow> GetTVShowFromDatabaseNeedUpdate()
        {
            // A show with several files appears once per file here, because the info list isn't
            // made distinct.
            return GetTVShowFromDatabase().Where(item => item.MovieAndTVShow.NeedUpdate).Select(item => item.MovieAndTVShow).ToList();
        }

        public static void ResetTVShowNeedUpdate()
        {
            LocalLibrary.Invoke(mediaLibrary =>
            {
                // Duplicate entries for the same show just clear the same flag again before the
                // single save.
                var tvShows = GetTVShowFromDatabase();

                foreach (var tvShow in tvShows)
                {
                    tvShow.MovieAndTVShow.NeedUpdate = false;
                }

                mediaLibrary.Save(true);
            });
        }

        [SuppressMessage(
            "Microsoft.Naming",
            "CA1704:IdentifiersShouldBeSpelledCorrectly",
            MessageId = "tv")]
        public static TVShowSeason FindSeason(TvSeason season, MovieAndTVShow tvShow)
        {
            TVShowSeason tvSeason = null;

            LocalLibrary.Invoke(mediaLibrary =>
            {
                // The TMDb season number as text, e.g. 2 becomes "2", for comparison with stored
                // season text.
                string seasonNum = season.SeasonNumber.ToString(CultureInfo.CurrentCulture);

                var seasons = mediaLibrary.Entities.TVShowSeason.Where(item => tvShow.PKMovieAndTVShow == item.FKMovieAndTVShow).ToList();

                // The stored text is cut to its first number and stripped of leading zeros, and
                // PadLeft turns an all-zero value back into "0". So "02-03" gives "02", then "2",
                // which matches 2; "00" gives "" and then "0", which matches season 0.
                seasons = seasons.Where(i => i.Season.Split(',', '-').ElementAt(0).TrimStart('0').PadLeft(1, '0') == seasonNum).ToList();

                if (seasons.Count <= 0)
                {
                    return;
                }

                // Returns the first match in storage order, or null when no match is found.
                tvSeason = seasons.FirstOrDefault();
            });

            return tvSeason;
        }

        [SuppressMessage(
            "Microsoft.Naming",
            "CA1704:IdentifiersShouldBeSpelledCorrectly",
            MessageId = "tv")]
        public static TVShowEpisode FindEpisode(TvSeasonEpisode episode, MovieAndTVShow tvShow)
        {
            TVShowEpisode tvEpisode = null;

            LocalLibrary.Invoke(mediaLibrary =>
            {
                string episodeSeasonNum = episode.SeasonNumber.ToString(CultureInfo.CurrentCulture);

                string episodeNum = episode.EpisodeNumber.ToString(CultureInfo.CurrentCulture);

                var episodes = mediaLibrary.Entities.TVShowEpisode.Where(item => tvShow.PKMovieAndTVShow == item.FKMovieAndTVShow).ToList();

                // When a row has season text, both its leading season number and its leading
                // episode number must match; when it has none, the episode number alone decides.
                // Episode text is stripped of leading zeros but not padded, so "05-06" matches
                // episode 5, while "0" trims to empty and matches no episode number.
                episodes = episodes.Where(i => !i.Season.IsNullOrEmpty() ?
                                        i.Season.Split(',', '-').ElementAt(0).TrimStart('0').PadLeft(1, '0') == episodeSeasonNum
                                            && episodeNum == i.Episode.Split(',', '-').ElementAt(0).TrimStart('0')
                                        : episodeNum == i.Episode.Split(',', '-').ElementAt(0).TrimStart('0')).ToList();

                if (episodes.Count <= 0)
                {
                    return;
                }

                // The first match is returned; tvEpisode stays null when no row matches.
                tvEpisode = episodes.FirstOrDefault();
            });

            return tvEpisode;
        }
    }
}
