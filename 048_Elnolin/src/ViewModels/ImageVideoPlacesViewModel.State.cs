using System;
using System.Collections;
using System.Collections.Generic;
using Elnolin.Sdk;
using Elnolin.Sdk.Controls;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The fields the places screen's parts share (declared nowhere in its slices): the map, the
    /// items whose positions it shows, the query counters that let newer queries win, and the caches
    /// of places and of items without a place (all and per folder).
    /// </summary>
    public partial class ImageVideoPlacesViewModel
    {
        /// <summary>
        /// The file properties whose change moves a file to another place (its position and the
        /// place names read from it).
        /// </summary>
        private static readonly string[] careFileProperties = { "Latitude", "Longitude", "City", "Country", "CountryCode" };

        private readonly Lazy<RightSidebarViewModel> lazyRightSidebarViewModel = CompositionHelper.Default.Container.GetExport<RightSidebarViewModel>();

        // The map and what it shows: the analysed items, whether their marks are drawn, a found
        // point waiting for a map, and whether a place search runs.
        private OSMBrowser browser;
        private IEnumerable analyzedItems;
        private bool isItemsAnalyzed;
        private GPSCoordinate poi;
        private bool waitting;
        private long nextAnalyzeId;
        private long retrieveKey;
        private bool isEditingPlaces;
        private bool isGoingToDetail;

        // Map thumbnails: a file's thumbnail version goes up when its thumbnail is made again.
        private readonly Dictionary<long, long> keyToVersionMap = new Dictionary<long, long>();
        private bool isThumbnailChanged;

        // Queries: a newer id makes older results stale.
        private int currentQueryId;
        private int groupQueryId;

        // Caches: the place groups, the items without a place (by file key), and per folder path the
        // keys of each.
        private readonly List<PlaceGroupItemViewModel> allPlaceCache = new List<PlaceGroupItemViewModel>();
        private readonly Dictionary<long, LibraryItemViewModel> allNoPlaceCache = new Dictionary<long, LibraryItemViewModel>();
        private readonly Dictionary<string, List<long>> _folderPlaceIndex = new Dictionary<string, List<long>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<long>> _folderNoPlaceIndex = new Dictionary<string, List<long>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// False after a load of the place groups failed (set by LoadPlaceGroups; nothing else reads it).
        /// </summary>
        public bool IsMediaIdle { get; set; } = true;

        /// <summary>
        /// After a database error while loading: drops what was read so far, so the next load (the screen's
        /// next activation, IsInitialized being still false) reads the places from the library anew.
        /// </summary>
        private void RestartMedia()
        {
            ResetCache();
        }
    }
}
