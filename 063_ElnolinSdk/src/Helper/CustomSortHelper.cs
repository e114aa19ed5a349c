/*
 * Maps sort-column property names to MusicSortMode values and back, and reads or sets up sort
 * state on a CollectionSortBase that is indexed by property name. SortProperties fixes the five
 * recognised columns and the order in which they are searched. GetHeaderSortMode walks that list
 * to find the first header showing an indicator, then turns its name into a mode with
 * ConvertPropertyNameToMusicSortMode. SetHeaderSortDirection gives a header that has no direction
 * yet an ascending one.
 */
using Elnolin.Sdk.ViewModels;
using System.Collections.Generic;
using System.ComponentModel;

namespace Elnolin.Sdk.Helper
{
    public static class CustomSortHelper
    {
        /// <summary>
        /// A new list is built on every access. Its order matters, because GetHeaderSortMode takes
        /// the first matching header.
        /// </summary>
        public static IEnumerable<string> SortProperties => new List<string>()
        {
            "DisplayName",
            "Album",
            "Artist",
            "Genre",
            "Duration",
        };

        /// <summary>
        /// Matching is exact and case-sensitive, so an unknown or null name gives null; for example
        /// "duration" returns null while "Duration" returns Duration.
        /// </summary>
        public static MusicSortMode? ConvertPropertyNameToMusicSortMode(string propertyName)
        {
            switch (propertyName)
            {
                case "DisplayName":
                    return MusicSortMode.Title;

                case "Album":
                    return MusicSortMode.Album;

                case "Artist":
                    return MusicSortMode.Artist;

                case "Genre":
                    return MusicSortMode.Genre;

                case "Duration":
                    return MusicSortMode.Duration;
            }
            return null;
        }

        /// <summary>
        /// This reverses the name-to-mode mapping, except that a null or unmapped mode yields an
        /// empty string rather than null.
        /// </summary>
        public static string ConvertMusicSortModeToPropertyName(MusicSortMode? sortingMode)
        {
            switch (sortingMode)
            {
                case MusicSortMode.Title:
                    return "DisplayName";

                case MusicSortMode.Album:
                    return "Album";

                case MusicSortMode.Artist:
                    return "Artist";

                case MusicSortMode.Genre:
                    return "Genre";

                case MusicSortMode.Duration:
                    return "Duration";
            }
            return "";
        }

        /// <summary>
        /// Returns false when the name is null or empty, the collection is null, or the indexer
        /// yields no header, and true otherwise. Only a header without a direction gets the
        /// property name and Ascending; an existing direction keeps its value.
        /// </summary>
        public static bool SetHeaderSortDirection(CollectionSortBase sortCollection, string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || sortCollection == null) return false;
            var header = sortCollection[propertyName];
            if (header == null) return false;
            if (!header.Direction.HasValue)
            {
                header.PropertyName = propertyName;
                header.Direction = ListSortDirection.Ascending;
            }
            else
            {
                header.Direction = header.Direction;
            }
            return true;
        }

        /// <summary>
        /// Headers are checked in SortProperties order, so if both "Album" and "Genre" show an
        /// indicator, Album wins. The result is null when the collection is null or no header shows
        /// an indicator.
        /// </summary>
        public static MusicSortMode? GetHeaderSortMode(CollectionSortBase sortCollection)
        {
            var propertyName = string.Empty;
            if (sortCollection != null)
            {
                foreach (var property in SortProperties)
                {
                    var model = sortCollection[property];
                    if (model != null && model.ShowIndicator)
                    {
                        propertyName = property;
                        break;
                    }
                }
            }
            if (string.IsNullOrEmpty(propertyName)) return null;
            return ConvertPropertyNameToMusicSortMode(propertyName);
        }
    }
}
