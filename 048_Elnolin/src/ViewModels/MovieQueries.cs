/*
 * Builds the queries that turn library files into MovieItemViewModel rows, with details from a
 * matched movie where one is linked. Movies covers every file, and AlbumMovies covers the files of
 * one playlist, each with its playlist entry. Both return IQueryable, so callers add filters
 * before the query runs, as the browsing screen does with the kind and offline tests. The two
 * projections are the same apart from PlaylistFile, so a field added to one has to be added to the
 * other.
 */
using System;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The library's files as movie item view models, with the movie's details where the file is matched
    /// to one (a file without a match keeps empty details), as the movie screens list them.
    /// </summary>
    internal static class MovieQueries
    {
        /// <summary>
        /// Every file of the library with its movie, if any.
        /// </summary>
        public static IQueryable<MovieItemViewModel> Movies(Entities entities)
        {
            // A null context fails at once, before a query is built.
            if (entities == null)
            {
                throw new ArgumentNullException("entities");
            }

            // Folder and drive are inner joins: a file whose folder or drive row is missing yields
            // no row. The MovieAndTVShowFile and MovieAndTVShow clauses are left joins through
            // DefaultIfEmpty: link is null when the file has no match, and the guard link != null
            // then leaves show null. A file with several link rows yields one row per link.
            return from file in entities.File
                   join folder in entities.Folder on file.FKFolder equals folder.PKFolder
                   join drive in entities.Drive on folder.FKDrive equals drive.PKDrive
                   from link in entities.MovieAndTVShowFile.Where(link => link.FKFile == file.PKFile).DefaultIfEmpty()
                   from show in entities.MovieAndTVShow.Where(show => link != null && show.PKMovieAndTVShow == link.FKMovieAndTVShow).DefaultIfEmpty()
                   select new MovieItemViewModel
                   {
                       // The file attributes are tested for the Offline bit (4096): 4097 (ReadOnly
                       // plus Offline) gives true, 32 (Archive) gives false. IsMarked is true for
                       // any nonzero IsEdited. The movie fields come from the left-joined show,
                       // and Cast is read from show.Starts.
                       FileKey = file.PKFile,
                       RawFileName = file.FileName,
                       RawFolderName = folder.FolderName,
                       RawDriveName = drive.DriveName,
                       Extension = file.Extension,
                       FileSize = file.FileSize,
                       FileCreationTime = file.FileCreationTime,
                       FileModificationTime = file.FileModificationTime,
                       MediaKindString = file.MediaKindString,
                       MimeType = file.MimeType,
                       ItemImportTime = file.ItemImportTime,
                       ItemCreationTime = file.ItemCreationTime,
                       Title = file.Title,
                       Genre = file.Genre,
                       Comment = file.Comment,
                       Rating = file.Rating,
                       ProductionYear = file.ProductionYear,
                       RawDuration = file.Duration,
                       Width = file.Width,
                       Height = file.Height,
                       FileAttributes = file.FileAttributes,
                       IsFileOffline = (file.FileAttributes & (int)System.IO.FileAttributes.Offline) != 0,
                       IsMarked = file.IsEdited != 0,
                       ThumbnailState = (ThumbnailState)file.ThumbnailStateInternal,
                       LastPlayedTime = file.LastPlayedTime,
                       Movie = show,
                       TMDBId = show.TMDBId,
                       Name = show.Name,
                       Year = show.Year,
                       DateReleased = show.DateReleased,
                       Directors = show.Directors,
                       Writers = show.Writers,
                       Cast = show.Starts,
                       Genres = show.Genres,
                       Countries = show.Country,
                       ContentRating = show.ContentRating,
                       MovieRating = show.Rating,
                   };
        }

        /// <summary>
        /// The files of one album (playlist), each with its album entry (its position in the album).
        /// </summary>
        public static IQueryable<MovieItemViewModel> AlbumMovies(Entities entities, long playlistKey)
        {
            // A null context fails at once, before a query is built.
            if (entities == null)
            {
                throw new ArgumentNullException("entities");
            }

            // The PlaylistFile inner join, filtered to playlistKey, keeps only the album's files.
            // A file entered twice in the album yields two rows, each with its own entry. Folder,
            // drive and movie are joined as in Movies.
            return from file in entities.File
                   join entry in entities.PlaylistFile on file.PKFile equals entry.FKFile
                   join folder in entities.Folder on file.FKFolder equals folder.PKFolder
                   join drive in entities.Drive on folder.FKDrive equals drive.PKDrive
                   where entry.FKPlaylist == playlistKey
                   from link in entities.MovieAndTVShowFile.Where(link => link.FKFile == file.PKFile).DefaultIfEmpty()
                   from show in entities.MovieAndTVShow.Where(show => link != null && show.PKMovieAndTVShow == link.FKMovieAndTVShow).DefaultIfEmpty()
                   select new MovieItemViewModel
                   {
                       // The same projection as in Movies, plus PlaylistFile, which carries the
                       // album entry.
                       FileKey = file.PKFile,
                       RawFileName = file.FileName,
                       RawFolderName = folder.FolderName,
                       RawDriveName = drive.DriveName,
                       Extension = file.Extension,
                       FileSize = file.FileSize,
                       FileCreationTime = file.FileCreationTime,
                       FileModificationTime = file.FileModificationTime,
                       MediaKindString = file.MediaKindString,
                       MimeType = file.MimeType,
                       ItemImportTime = file.ItemImportTime,
                       ItemCreationTime = file.ItemCreationTime,
                       Title = file.Title,
                       Genre = file.Genre,
                       Comment = file.Comment,
                       Rating = file.Rating,
                       ProductionYear = file.ProductionYear,
                       RawDuration = file.Duration,
                       Width = file.Width,
                       Height = file.Height,
                       FileAttributes = file.FileAttributes,
                       IsFileOffline = (file.FileAttributes & (int)System.IO.FileAttributes.Offline) != 0,
                       IsMarked = file.IsEdited != 0,
                       ThumbnailState = (ThumbnailState)file.ThumbnailStateInternal,
                       LastPlayedTime = file.LastPlayedTime,
                       PlaylistFile = entry,
                       Movie = show,
                       TMDBId = show.TMDBId,
                       Name = show.Name,
                       Year = show.Year,
                       DateReleased = show.DateReleased,
                       Directors = show.Directors,
                       Writers = show.Writers,
                       Cast = show.Starts,
                       Genres = show.Genres,
                       Countries = show.Country,
                       ContentRating = show.ContentRating,
                       MovieRating = show.Rating,
                   };
        }
    }
}
