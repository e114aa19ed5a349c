/*
 * Picks the item-info inspector for a section and media kind from the composition container, adds
 * built-in inspectors for some photo and audio sections when none were exported, and maps selected
 * view models to their numeric keys and back. Both inspector lookups use the same precedence: a
 * specified inspector, then a preferential one, then the first found. If the chosen inspector is
 * ignored the result is null; otherwise it loads its extra data from the view model. The key
 * helpers check the untyped item collection for item types in a fixed order and answer from the
 * first type present. The remaining methods convert GPS positions between decimal degrees and
 * degree/minute/second strings and test view-mode names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper
{
    public static class MediaInfoHelper
    {
        /// <summary>
        /// Returns the inspector exported under sectionName whose metadata lists mediaKind, or null
        /// when none applies or the chosen one is ignored.
        /// </summary>
        public static ItemInfoInspector GetItemInfoInspector(string sectionName, MediaKind mediaKind)
        {
            // The query is materialised into a List so that CheckLazyExprotInspector can append
            // built-in inspectors to the same collection before selection.
            var itemInfoInspectorList = CompositionHelper.Default.Container
                .GetExports<ItemInfoInspector, IMultipleExportItemInfoInspectorMetadata>(sectionName)
                .Where(lazyItemInfoInspector => lazyItemInfoInspector.Metadata.MediaKind.Contains(mediaKind)).Select(lazyItemInfoInspector => lazyItemInfoInspector.Value).ToList();
            // Built-in inspectors are appended at the end, so one wins only if it is itself
            // specified or preferential, or if the list was otherwise empty.
            CheckLazyExprotInspector(itemInfoInspectorList, sectionName, mediaKind);
            // A specified inspector outranks a preferential one, which outranks list order; with
            // several at one level, the earliest in the list wins.
            var inspector = itemInfoInspectorList.Where(item => item.IsSpecifiedInspector).FirstOrDefault();
            if (inspector == null)
            {
                inspector = itemInfoInspectorList.Where(item => item.IsPreferentialInspector).FirstOrDefault();
                if (inspector == null)
                {
                    inspector = itemInfoInspectorList.FirstOrDefault();
                }
            }

            if (inspector != null)
            {
                // An ignored pick is not skipped in favour of the next candidate; the whole lookup
                // yields null.
                if (inspector.IsIgnoredInspector)
                {
                    return null;
                }

                // Extra data is loaded only for the inspector that is returned, not for every
                // candidate.
                inspector.GetExtraDataFromViewModel();
            }

            return inspector;
        }

        /// <summary>
        /// Adds the built-in inspector matching a section name when the list holds none of that
        /// type; other kinds and section names leave the list unchanged.
        /// </summary>
        private static void CheckLazyExprotInspector(IList<ItemInfoInspector> inspectors, string sectionName, MediaKind mediaKind)
        {
            // Both photo kinds share these rules, including the "VideoExtension" section.
            if (mediaKind == MediaKind.PhotoLocal || mediaKind == MediaKind.PhotoRemote)
            {
                if (sectionName == "GeneralInfo")
                {
                    // The check uses "is", so an exported subclass of PhotoVideoInfoInspector also
                    // stops the built-in one from being added.
                    if (inspectors.Any(s => s is PhotoVideoInfoInspector))
                    {
                    }
                    else
                    {
                        inspectors.Add(new PhotoVideoInfoInspector());
                    }
                }

                if (sectionName == "PhotoExtension")
                {
                    if (inspectors.Any(s => s is PhotoExtensionInspector))
                    {
                    }
                    else
                    {
                        inspectors.Add(new PhotoExtensionInspector());
                    }
                }

                if (sectionName == "VideoExtension")
                {
                    if (inspectors.Any(s => s is VideoExtensionInspector))
                    {
                    }
                    else
                    {
                        inspectors.Add(new VideoExtensionInspector());
                    }
                }
            }
            else if (mediaKind == MediaKind.AudioLocal)
            {
                // Only AudioLocal gets built-in music inspectors; other media kinds receive no
                // fallback.
                if (sectionName == "GeneralInfo")
                {
                    if (inspectors.Any(s => s is MusicInfoInspector))
                    {
                    }
                    else
                    {
                        inspectors.Add(new MusicInfoInspector());
                    }
                }

                if (sectionName == "MusicExtension")
                {
                    if (inspectors.Any(s => s is MusicExtensionInspector))
                    {
                    }
                    else
                    {
                        inspectors.Add(new MusicExtensionInspector());
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same precedence as GetItemInfoInspector but matches on MediaKindExtension
        /// metadata and adds no built-in fallback, so an empty export list returns null.
        /// </summary>
        public static ItemInfoInspector GetKindExtensionInspector(string itemInfoGroup, MediaKindExtension mediaKind)
        {
            var groupItemInfoInspectorList = CompositionHelper.Default.Container
                .GetExports<ItemInfoInspector, IMultipleExportItemInfoInspectorExtension>(itemInfoGroup)
                .Where(lazyItemInfoInspector => lazyItemInfoInspector.Metadata.MediaKindExtension.Contains(mediaKind)).Select(lazyItemInfoInspector => lazyItemInfoInspector.Value);

            // The query is not materialised, so each FirstOrDefault below enumerates the exports
            // again.
            var inspector = groupItemInfoInspectorList.Where(item => item.IsSpecifiedInspector).FirstOrDefault();
            if (inspector == null)
            {
                inspector = groupItemInfoInspectorList.Where(item => item.IsPreferentialInspector).FirstOrDefault();
                if (inspector == null)
                {
                    inspector = groupItemInfoInspectorList.FirstOrDefault();
                }
            }

            if (inspector != null)
            {
                if (inspector.IsIgnoredInspector)
                {
                    return null;
                }

                inspector.GetExtraDataFromViewModel();
            }

            return inspector;
        }

        /// <summary>
        /// get file key or movie and tv show key or season key
        /// </summary>
        public static IEnumerable<long> GetFileKeys(IEnumerable items)
        {
            // An empty key list, not null, is returned here and when no known item type is found.
            if (items.IsNullOrEmpty())
            {
                return new List<long>();
            }

            // The first item type present decides the result: TV shows, then seasons, then library
            // items, then slideshow items. Other types mixed into the same collection contribute
            // no keys.
            var tvShowItems = items.OfType<TVShowItemViewModel>();
            if (!tvShowItems.IsNullOrEmpty())
            {
                // TV show items are mapped to the PKMovieAndTVShow of their metadata item, not to
                // a file key.
                return tvShowItems.Select(item => (item.Metadata.Item as MovieAndTVShow).PKMovieAndTVShow).ToList();
            }

            var seasonItems = items.OfType<SeasonItemViewModel>();
            if (!seasonItems.IsNullOrEmpty())
            {
                return seasonItems.Select(item => item.PKSeason).ToList();
            }

            var libraryItems = items.OfType<LibraryItemViewModel>();
            if (!libraryItems.IsNullOrEmpty())
            {
                return libraryItems.Select(file => file.FileKey).ToList();
            }

            var slideShowItems = items.OfType<ISlideshowItemViewModel>();
            if (!slideShowItems.IsNullOrEmpty())
            {
                // Slideshow items without a FileEntity are dropped rather than yielding a key.
                return slideShowItems.Where(item => item.FileEntity != null)
                    .Select(item => item.FileEntity.PKFile).ToList();
            }

            return new List<long>();
        }

        /// <summary>
        /// Returns the library view models in items, filtered to those whose file key is in keys; a
        /// null keys means no filtering.
        /// </summary>
        public static IEnumerable<LibraryItemViewModel> GetLibraryItemViewModels(IEnumerable items, IEnumerable<long> keys)
        {
            if (items.IsNullOrEmpty())
            {
                // An empty or null input yields null, while input with no matching item types
                // yields an empty list.
                return null;
            }

            var libraryItems = items.OfType<LibraryItemViewModel>();
            if (!libraryItems.IsNullOrEmpty())
            {
                // The result is a deferred query, so keys and items are read when the caller
                // enumerates it, not at this call.
                return keys == null ? libraryItems : libraryItems.Where(item => keys.Contains(item.FileKey)).Select(item => item);
            }

            var slideShowItems = items.OfType<ISlideshowItemViewModel>();
            if (!slideShowItems.IsNullOrEmpty())
            {
                // Slideshow items are unwrapped to their LibraryItemViewModel, and only those with
                // a FileEntity are considered, since the key filter reads FileEntity.PKFile.
                return keys == null ? slideShowItems.Where(item => item.FileEntity != null).Select(item => item.LibraryItemViewModel) : slideShowItems.Where(item => item.FileEntity != null && keys.Contains(item.FileEntity.PKFile)).Select(item => item.LibraryItemViewModel);
            }

            return new List<LibraryItemViewModel>();
        }

        /// <summary>
        /// 将电子地图中的经纬度转换成照片中使用的经纬度格式
        /// </summary>
        public static IList<string> ConvertDegreeToCoordinates(double longitude,
            double latitude)
        {
            // Seconds are rounded to two decimals: multiplying by 100, rounding and dividing back.
            const double resolution = 100;
            // The sign is removed first so that the int casts truncate the magnitude; the
            // hemisphere letter carries the sign instead.
            double longitudeTemp = Math.Abs(longitude);
            int longDegree = (int)longitudeTemp;
            double tempLongMinute = (longitudeTemp - longDegree) * 60;
            int longMinute = (int)tempLongMinute;
            // Example: longitude -122.4194 gives 122 degrees, 0.4194*60 = 25.164 so 25 minutes,
            // 0.164*60 = 9.84 seconds, producing "W122;25;9.84".
            double longSec = Math.Round((tempLongMinute - longMinute) * 60 * resolution) / resolution;
            double latitudeTemp = Math.Abs(latitude);
            int latiDegree = (int)latitudeTemp;
            double tempLatiMinute = (latitudeTemp - latiDegree) * 60;
            int latiMinute = (int)tempLatiMinute;
            double latiSec = Math.Round((tempLatiMinute - latiMinute) * 60 * resolution) / resolution;

            // The list always holds two strings, longitude first, then latitude.
            List<string> coordinates = new List<string>();
            // Zero counts as east, and a zero latitude below counts as north.
            if (longitude >= 0)
            {
                // Concatenating a double formats it with the current culture, so the decimal
                // separator in the seconds part follows the thread culture.
                var longitudes = "E" + longDegree + ";" + longMinute + ";" + longSec;
                coordinates.Add(longitudes);
            }
            else
            {
                var longitudes = "W" + longDegree + ";" + longMinute + ";" + longSec;
                coordinates.Add(longitudes);
            }
            if (latitude >= 0)
            {
                var flat = "N" + latiDegree + ";" + latiMinute + ";" + latiSec;
                coordinates.Add(flat);
            }
            else
            {
                var flat = "S" + latiDegree + ";" + latiMinute + ";" + latiSec;
                coordinates.Add(flat);
            }

            return coordinates;
        }


        /// <summary>
        /// 将字符串格式的经度和纬度转换成double的float的double
        /// </summary>
        public static IList<double> ConvertCoordinatesToDecimalDegree(IList<string> longitude, IList<string> latitude)
        {
            List<double> convertedCoordinates = new List<double>();
            // A null list on either side yields an empty result.
            if (longitude == null || latitude == null)
            {
                return convertedCoordinates;
            }
            // Both lists must have the same count of 1, 2 or 3; any other count or a mismatch
            // returns an empty list.
            if (longitude.Count == 3 && latitude.Count == 3)
            {
                double longDegree = 0;
                double longMinute = 0;
                double longSencond = 0;
                // A part that fails to parse becomes 0 and is only traced, so the conversion still
                // yields a value. Parsing uses the current culture.
                if (!double.TryParse(longitude[0], out longDegree))
                {
                    Trace.TraceInformation("Can't take longDegree!");
                }
                if (!double.TryParse(longitude[1], out longMinute))
                {
                    Trace.TraceInformation("Can't take longMinute!");
                }
                if (!double.TryParse(longitude[2], out longSencond))
                {
                    Trace.TraceInformation("Can't take longSencond!");
                }
                // Example: "122", "25", "9.84" gives 122 + 25/60 + 9.84/3600, about 122.4194.
                double longitudenFloat = longDegree + longMinute / 60 + longSencond / 3600;
                convertedCoordinates.Add(longitudenFloat);
                double latiDegree = 0;
                double latiMinute = 0;
                double latiSencond = 0;
                if (!double.TryParse(latitude[0], out latiDegree))
                {
                    Trace.TraceInformation("Can't take latiDegree!");
                }
                if (!double.TryParse(latitude[1], out latiMinute))
                {
                    Trace.TraceInformation("Can't take latiMinute!");

                }
                if (!double.TryParse(latitude[2], out latiSencond))
                {
                    Trace.TraceInformation("Can't take latiSencond!");

                }
                double latiFloat = latiDegree + latiMinute / 60 + latiSencond / 3600;
                convertedCoordinates.Add(latiFloat);
            }
            else if (longitude.Count == 2 && latitude.Count == 2)
            {
                // With two parts the second is taken as minutes and no seconds are added.
                double longDegree = 0;
                double longMinute = 0;
                if (!double.TryParse(longitude[0], out longDegree))
                {
                    Trace.TraceInformation("Can't take longDegree!");
                }
                if (!double.TryParse(longitude[1], out longMinute))
                {
                    Trace.TraceInformation("Can't take longMinute!");

                }
                double longitudenFloat = longDegree + longMinute / 60;
                convertedCoordinates.Add(longitudenFloat);
                double latiDegree = 0;
                double latiMinute = 0;
                if (!double.TryParse(latitude[0], out latiDegree))
                {
                    Trace.TraceInformation("Can't take latiDegree!");
                }
                if (!double.TryParse(latitude[1], out latiMinute))
                {
                    Trace.TraceInformation("Can't take latiMinute!");

                }
                double latiFloat = latiDegree + latiMinute / 60;
                convertedCoordinates.Add(latiFloat);
            }
            else if (longitude.Count == 1 && latitude.Count == 1)
            {
                // With one part the value is used as decimal degrees unchanged.
                double longDegree = 0;
                if (!double.TryParse(longitude[0], out longDegree))
                {
                    Trace.TraceInformation("Can't take longDegree!");
                }
                double longitudenFloat = longDegree;
                convertedCoordinates.Add(longitudenFloat);
                double latiDegree = 0;
                if (!double.TryParse(latitude[0], out latiDegree))
                {
                    Trace.TraceInformation("Can't take latiDegree!");
                }
                double latiFloat = latiDegree;
                convertedCoordinates.Add(latiFloat);
            }
            // The result holds longitude then latitude, or is empty.
            return convertedCoordinates;
        }

        /// <summary>
        /// Only the exact string "MainViewMode.FaceBrowsing" returns true; any other value,
        /// including null, returns false.
        /// </summary>
        public static bool ForceViewModeUpdate(string viewMode)
        {
            switch (viewMode)
            {
                case "MainViewMode.FaceBrowsing":
                    return true;
            }
            return false;
        }
    }
}
