/*
 * Drives the places tab's map: it marks the selected media items on an OSMBrowser map, runs place
 * searches by name or typed coordinates, and saves or removes item positions when the map reports
 * marker changes. The AnalyzedItems setter, SearchPOIWithName and SearchPOIWithCoordinate all end
 * in SearchPOI. SearchPOI either marks coordinates straight on the browser or asks
 * OSMServices.FindPlace to geocode a name, which returns through FindPlaceCallback. Work that
 * arrives while no browser is attached is kept in the isItemsAnalyzed flag, the poi field and the
 * waitting flag, and the Browser setter replays it on attach. Two Interlocked counters,
 * retrieveKey and nextAnalyzeId, let newer requests make older asynchronous results stale.
 */
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Ellemex.MediaLibrary;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Controls;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Elnolin.ViewModels
{
    public partial class ImageVideoPlacesViewModel : MainViewModelBase, IPlacesTabViewModel, IDropTargetExtension, IItemInfoSupportingViewModel, ISelectionProvider, IBrowsingExtension, IDragSource
    {
        /// <summary>
        /// Only while the view is active does it clear IsExternalMediaLibraryChanged and queue a
        /// reload of the place groups; otherwise the flag is left untouched.
        /// </summary>
        protected override void OnExternalMediaLibraryChanged(object sender, EventArgs e)
        {
            base.OnExternalMediaLibraryChanged(sender, e);

            if (this.IsActive)
            {
                IsExternalMediaLibraryChanged = false;

                // force to load groups from new external media library in 'PLACES' tab
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.LoadPlaceGroups(false);
                }));
            }
        }

        /// <summary>
        /// Raised when tag items changed.
        /// </summary>
        public event EventHandler<TagItemsChangedEventArgs> ItemsChanged;

        private void ReportItemsChanged(TagItemsChangedType type, IEnumerable<ITagItem> items)
        {
            // Does nothing when no handler is subscribed.
            ItemsChanged?.Invoke(this, new TagItemsChangedEventArgs(type, items));
        }

        public IEnumerable<MatchedItemMetadata> MatchedPlaces { get; set; }

        /// <summary>
        /// Used to show matched places in the <see cref="ItemPropertyItemsEditBox"/>.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<MatchedItemMetadata> GenerateMatchedPlaces()
        {
            // Produces one icon-less entry per group name, in collection order with duplicates
            // kept; a null groupCollection gives an empty list.
            return (from item in (groupCollection != null? groupCollection.Select(g => g.Name).ToList() : new List<string>())
                    select new MatchedItemMetadata
                    {
                        Name = item,
                        HasIcon = false,
                        Icon = null,
                        ExtensionData = null,
                    }).ToList(); ;
        }

        public Action<string, Action<IEnumerable<MatchedItemMetadata>>> RetrieveMatchPlaces

        {
            get
            {
                // Each call takes a fresh key, and the callback compares it with the latest
                // retrieveKey. Only the newest search can deliver results: if "Pa" gets key 5 and
                // "Par" then gets key 6, a late reply for key 5 is dropped. Stale or empty replies
                // never invoke action.
                return (searchText, action) =>
                    {
                        var key = Interlocked.Increment(ref retrieveKey);
                        OSMServices.Instance.FindPlace(searchText, key, places =>
                        {
                            IList<MatchedItemMetadata> result = new List<MatchedItemMetadata>();
                            if (key == retrieveKey && !places.IsNullOrEmpty())
                            {
                                // At most ten suggestions are offered, in the order FindPlace
                                // returned them.
                                foreach (var place in places.Take(10))
                                {
                                    result.Add(new MatchedItemMetadata
                                    {
                                        Name = place.Value.DisplayName,
                                        HasIcon = false,
                                        Icon = null,
                                        ExtensionData = null,
                                    });
                                }

                                action(result);
                            }
                        });
                    };
            }
        }

        public bool IsEditingPlaces
        {
            get
            {
                return isEditingPlaces;
            }
            set
            {
                // Suggestions are rebuilt only when editing switches on; switching off leaves
                // MatchedPlaces as it was.
                if (isEditingPlaces != value)
                {
                    isEditingPlaces = value;
                    if (isEditingPlaces)
                    {
                        MatchedPlaces = GenerateMatchedPlaces();
                        this.ReportPropertyChanged("MatchedPlaces");
                    }
                }
            }
        }

        #region Analyze item logic for the POI selecting

        public IEnumerable AnalyzedItems
        {
            get { return analyzedItems; }
            // Marking happens at once only when the places tab is selected and a browser exists.
            // If the tab is not selected, the flag is reset so that ShowSelectedItemsMark or the
            // Browser setter marks the items later. Any pending searched coordinate is dropped on
            // every selection change.
            set
            {
                this.analyzedItems = value;
                if (this.lazyRightSidebarViewModel.Value.IsPlacesTabSelected)
                {
                    if (this.browser != null)
                    {
                        this.isItemsAnalyzed = true;
                        this.MarkPOIForSelectedFile();
                    }
                }
                else
                {
                    this.isItemsAnalyzed = false;
                }
                this.poi = null;
            }
        }

        public void ShowSelectedItemsMark()
        {
            // Marks the current selection at most once; later calls do nothing until AnalyzedItems
            // resets the flag.
            if (!isItemsAnalyzed)
            {
                if (this.browser != null)
                {
                    this.isItemsAnalyzed = true;
                    this.MarkPOIForSelectedFile();
                }
                else
                {
                    Trace.TraceWarning("No browser to use!!");
                }
            }
        }

        public bool HasItems
        {
            // Enumerates the whole sequence to count it, and elements of any type count, not only
            // library items.
            get { return this.analyzedItems != null && this.analyzedItems.OfType<object>().Count() > 0; }
        }

        private bool CheckItemsInLibrary()
        {
            // Returns true when the search may go ahead. It returns false after asking the edit or
            // playback view model to add the file, so the caller stops; any other view mode also
            // gets false.
            if (!HasItems)
            {
                return true;
            }

            // Only the first media item of the selection is checked for library membership.
            var firstItem = analyzedItems.OfType<IUIMediaItem>().FirstOrDefault();
            if (firstItem.IsMediaItemInLibrary())
            {
                return true;
            }

            // add item to library for all 'Image edit' and 'Video trim'
            if (this.MainView.ViewMode == "MainViewMode.ImageEdit")
            {
                CompositionHelper.Default.Container.GetExport<ImageEditViewModel>().Value.EnsureFileIsInLibrary();
            }
            else if (this.MainView.ViewMode == "MainViewMode.VideoPlayback")
            {
                CompositionHelper.Default.Container.GetExport<VideoPlaybackViewModel>().Value.EnsureFileIsInLibrary(firstItem);
            }


            return false;
        }

        #endregion

        #region Process places view

        public OSMBrowser Browser
        {
            get
            {
                return browser;
            }
            set
            {
                // Handlers are detached from the old browser before the swap, so its events can no
                // longer save or remove positions.
                if (this.browser != value)
                {
                    if (this.browser != null)
                    {
                        this.browser.POISelected -= browser_POISelected;
                        this.browser.POIRemoved -= browser_POIRemoved;
                    }

                    this.browser = value;

                    if (this.browser != null)
                    {
                        this.browser.POISelected += browser_POISelected;
                        this.browser.POIRemoved += browser_POIRemoved;

                        // The selection is marked before the pending poi because
                        // MarkPOIForSelectedFile clears all markers, which would also wipe a poi
                        // marker placed first.
                        if (!this.isItemsAnalyzed)
                        {
                            this.isItemsAnalyzed = true;
                            this.MarkPOIForSelectedFile();
                        }

                        if (this.poi != null)
                        {
                            // A replayed poi is never tied to a file, hence the -1 key; it is then
                            // cleared so it is shown only once.
                            this.browser.Mark(poi, -1);
                            poi = null;
                        }

                        // Replays a name search that is still waiting, so a browser attached
                        // mid-search shows the wait state.
                        this.browser.Wait(waitting);
                    }
                }
            }
        }

        public void SearchPOIWithName(string name)
        {
            // add item to library for 'Image edit' and 'Video trim'
            if (!CheckItemsInLibrary())
            {
                return;
            }

            this.lazyRightSidebarViewModel.Value.SelectPlacesTab();

            string newName = name;

            // A true result means newName should be searched as text; false means the parser
            // already marked a coordinate or reported an invalid one.
            if (ParserPlaceName(name, out newName))
            {
                SearchPOI(new SearchGPSInfo { Name = newName, FileKey = -1 });
            }
        }

        public void SearchPOIWithCoordinate()
        {
            // add item to library for 'Image edit' and 'Video trim'
            if (!CheckItemsInLibrary())
            {
                return;
            }

            this.lazyRightSidebarViewModel.Value.SelectPlacesTab();

            // group by selecteditems
            IDictionary<SearchGPSInfo, List<long>> groupItems = GroupSelectedItem(this.analyzedItems);
            // Groups the selection by identical coordinates and searches the group holding the
            // most files. For example, three files at A and one at B search A.
            if (groupItems.Count > 0)
            {
                // descending by 'more keys' with same coordinate
                var sortList = (from v in groupItems.Values
                                orderby v.Count descending
                                select v);

                // get filekeys list for first one after orderby i.e. one with 'the most same keys'.
                if (sortList.Any())
                {
                    List<long> moreKeyList = sortList.First();
                    // Finds the key whose list has the largest count; on a tie, the first such key
                    // in dictionary enumeration order wins.
                    var result = (from i in groupItems
                                  where (i.Value.Count == moreKeyList.Count)
                                  select i.Key).FirstOrDefault();
                    if (result != null)
                    {
                        // Keys are new objects built by GroupSelectedItem, so changing them here
                        // affects nothing else; -1 leaves the marker unbound to any file.
                        result.UseCoordinate = true;
                        result.FileKey = -1;
                        SearchPOI(result);
                        return;
                    }
                }
            }
        }

        private long GenerateAnalyzeId()
        {
            // Acts as a generation number; anything that captured an older value treats itself as
            // cancelled.
            return Interlocked.Increment(ref nextAnalyzeId);
        }

        private void MarkPOIForSelectedFile()
        {
            // Bumping the generation first makes any earlier chunked pass stop before it can mark
            // stale items onto the freshly cleared map.
            GenerateAnalyzeId();
            ClearPOI();

            if (HasItems)
            {
                var chunkSize = int.MaxValue; // don't seem need limit for searching!
                // The chunked path runs only when the item count exceeds chunkSize; otherwise the
                // synchronous branch below marks everything at once.
                if (this.analyzedItems.OfType<object>().Count() > chunkSize)
                {
                    SimpleTaskThreadPool.QueueUserWorkItem(() =>
                    {
                        // Captures the generation this pass belongs to; a later
                        // MarkPOIForSelectedFile raises nextAnalyzeId and ends the loop.
                        var currentAnalyzeId = this.nextAnalyzeId;
                        var group = this.analyzedItems.OfType<object>();
                        while (!group.IsNullOrEmpty())
                        {
                            if (currentAnalyzeId < this.nextAnalyzeId)
                            {
                                // cancel process if analyze changed.
                                return;
                            }
                            var toProcessItems = group.Take(chunkSize);
                            // A chunk shorter than chunkSize is the last one, so group becomes
                            // null and the loop ends.
                            group = (toProcessItems.Count() == chunkSize) ? group.Skip(chunkSize) : null;
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // Checked again on the UI thread, because the generation can
                                // change between queueing and running.
                                if (currentAnalyzeId < this.nextAnalyzeId)
                                {
                                    // cancel process if analyze changed.
                                    return;
                                }
                                var chunkItems = (from item in toProcessItems.OfType<LibraryItemViewModel>()
                                                  where item.IsGPSInfoValid
                                                  select item).ToArray();
                                SearchPOI((from item in chunkItems
                                           select new SearchGPSInfo
                                           {
                                               UseCoordinate = true,
                                               Longitude = item.Longitude,
                                               Latitude = item.Latitude,
                                               FileKey = item.FileKey
                                           }).ToArray());
                            }));

                            // Spaces chunks one second apart on the worker thread.
                            Thread.Sleep(1000);
                        }

                        //If all item's GPSInfo are valid, then show all icon to selected them
                        SetFileKeys();
                    });
                }
                else
                {
                    // Only library items with valid GPS are marked. None gives an empty call that
                    // does nothing. Exactly one goes down SearchPOI's single-coordinate path, and
                    // several go through the batch Mark.
                    var validItems = (from item in analyzedItems.OfType<LibraryItemViewModel>()
                                      where item.IsGPSInfoValid
                                      select item).ToArray();
                    SearchPOI((from item in validItems
                               select new SearchGPSInfo
                               {
                                   UseCoordinate = true,
                                   Longitude = item.Longitude,
                                   Latitude = item.Latitude,
                                   FileKey = item.FileKey
                               }).ToArray());
                    // Runs after marking and also lists selected items without valid GPS, each
                    // with a null coordinate.
                    SetFileKeys();
                }
            }

            // Raised on every pass, even when the item count did not change, so bindings re-read
            // it after each selection change.
            this.ReportPropertyChanged("HasItems");
        }

        private IDictionary<SearchGPSInfo, List<long>> GroupSelectedItem(IEnumerable items)
        {
            // create a result list
            var resultGroupItems = new Dictionary<SearchGPSInfo, List<long>>();

            // The guard tests analyzedItems, not the items argument.
            if (this.HasItems)
            {
                var validItems = (from item in items.OfType<LibraryItemViewModel>()
                                  where item.IsGPSInfoValid
                                  select item);

                foreach (var item in validItems)
                {
                    // Each item is matched by exact double equality against the keys found so far.
                    // Lookup is a linear scan, because the keys are fresh objects and dictionary
                    // key equality would not group them.
                    var existItem = (from i in resultGroupItems
                                     where i.Key.Longitude == item.Longitude
                                     && i.Key.Latitude == item.Latitude
                                     select i).FirstOrDefault();

                    // With no match, FirstOrDefault yields a default pair whose Key is null.
                    if (existItem.Key != null)
                    {
                        existItem.Value.Add(item.FileKey);
                    }
                    else
                    {
                        SearchGPSInfo newInfo = new SearchGPSInfo { Longitude = item.Longitude, Latitude = item.Latitude };
                        List<long> filekeyList = new List<long> { item.FileKey };
                        resultGroupItems.Add(newInfo, filekeyList);
                    }
                }
            }

            return resultGroupItems;
        }

        public bool IsThumbnailChanged
        {
            get
            {
                return this.isThumbnailChanged;
            }
        }

        private bool ParserPlaceName(string name, out string newName)
        {
            // For "Paris, France", ParserNameString("Paris") finds no digits and returns null, so
            // "Paris" alone is searched as a name and true is returned.
            newName = name;

            // if no ',', search place name directly
            char oldValue = ',';
            // The <= 0 test sends both a missing comma (-1) and a leading comma (0) to a plain
            // name search.
            if (name.IndexOf(oldValue) <= 0)
            {
                return true;
            }
            // compatible with Latitude and Longitude, ',' may have 2 or 3
            else
            {
                string[] values = name.Split(oldValue);
                if (values.Count() <= 1)
                {
                    // no valid coordinate, search place name directly
                    return true;
                }

                // convert to NNjj'mmNNN°PP' with space format
                string firstPos = values.First();
                // The first part gives the latitude and its sign goes to ducTwo; the second part
                // gives the longitude and its sign goes to ducOne.
                string secondPos = values.Skip(1).First();

                int ducOne = 1;
                int ducTwo = 1;
                var degreeTwo = ParserNameString(firstPos, out ducTwo);
                if (string.IsNullOrEmpty(degreeTwo))
                {
                    newName = firstPos;
                    return true;
                }

                var degreeOne = ParserNameString(secondPos, out ducOne);
                if (string.IsNullOrEmpty(degreeOne))
                {
                    newName = firstPos;
                    return true;
                }

                // In the checks below, index 0 is treated as longitude and index 1 as latitude.
                // With fewer than two values, the first part is searched as a name.
                var degreePos = MediaInfoHelper.ConvertCoordinatesToDecimalDegree(ParserCoordinate(degreeOne), ParserCoordinate(degreeTwo));
                if (degreePos.Count <= 1)
                {
                    newName = firstPos;
                    return true;
                }

                // limit the 'Latitude' and 'Longitude' on map.
                // Longitude is between -180 and 180, Latitude is between -90 and 90.
                if ((degreePos[0] < 0 || degreePos[0] > 180) || (degreePos[1] < 0 || degreePos[1] > 90))
                {
                    UXMessageBox.Show(Strings.IDS_NOT_FOUND_PLACE);
                    return false;
                }

                double lo = degreePos[0] * ducOne;
                double la = degreePos[1] * ducTwo;
                // A coordinate typed this way is marked directly, and false tells the caller not
                // to search again by name.
                SearchPOI(new SearchGPSInfo { UseCoordinate = true, Longitude = lo, Latitude = la, FileKey = -1 });
            }

            return false;
        }

        private string ParserNameString(string name, out int direction)
        {
            // Returns the text from the first digit to the last digit, keeping everything in
            // between, such as spaces, dots and quotes. The character just before the first digit
            // sets the sign. For " S33.86", the first digit is at index 2 and is preceded by 'S',
            // so direction is -1 and "33.86" is returned.
            direction = 1;
            string defNum = "0123456789";
            var start = 0;
            var end = 0;
            var found = false;
            for (var i = 0; i < name.Count(); i++)
            {
                if (defNum.Contains(name[i]))
                {
                    if (!found)
                    {
                        start = i;
                        found = true;
                    }

                    if (end < i)
                    {
                        end = i;
                    }
                }
            }

            // When no digit is found, or only a single digit, the result is null and the caller
            // falls back to a name search.
            if (end == start || ((end - start) < 1))
            {
                return null;
            }

            // The letter must sit directly before the first digit: in "S 33" a space precedes the
            // digit, so the sign stays 1.
            if (start > 0)
            {
                char ch = name[start - 1];
                if (ch == 'N')
                {
                    direction = 1;
                }
                else if (ch == 'S')
                {
                    direction = -1;
                }
                else if (ch == 'E')
                {
                    direction = 1;
                }
                else if (ch == 'W')
                {
                    direction = -1;
                }
            }
            else
            {
                direction = 1;
            }

            return name.Substring(start, end - start + 1);
        }

        private IList<string> ParserCoordinate(string value)
        {
            // Splits a number string into parts for degree conversion. "33.86" stays whole as
            // ["33.86"], "48 51.4" becomes ["48","51.4"], and "48 51'24" becomes ["48","51","24"].
            // A digits-only string such as "48" yields an empty list.
            string defNum = "0123456789";
            List<string> lists = new List<string>();
            var start = 0;
            var end = 0;
            for (var i = 0; i < value.Count(); i++)
            {
                if (!defNum.Contains(value[i]))
                {
                    if (value[i] == '.')
                    {
                        // A dot before any separator means the whole value is one decimal number.
                        if (start <= 0)
                        {
                            lists.Add(value);
                            break;
                        }

                        string iJiao = value.Substring(start);
                        lists.Add(iJiao);
                        break;
                    }
                    else if (value[i] == '\'')
                    {
                        string fen = value.Substring(start, i - start);
                        lists.Add(fen);

                        end = i + 1;
                        string miao = value.Substring(end);
                        lists.Add(miao);
                        break;
                    }
                    else
                    {
                        // Only the first separator adds the leading digits; later separators just
                        // move start past themselves.
                        if (lists.Count <= 0)
                        {
                            string str = value.Substring(0, i);
                            lists.Add(str);
                        }

                        start = i + 1;
                    }
                }
            }

            return lists;
        }

        private void FreeBrowser()
        {
            // free 'Webkit'
            if (this.browser != null)
            {
                // Writes the field directly rather than through the Browser setter, so no handler
                // detaching or state replay happens here.
                this.browser.Dispose();
                this.browser = null;
            }
        }

        #endregion

        #region Browser

        private void browser_POISelected(object sender, POISelectedEventArgs e)
        {
            // Marker moves are ignored while nothing is selected; the map's int file keys are
            // widened to long.
            if (this.HasItems)
            {
                SaveNewPosition(e.Coordinate, e.FileKeys.Select(key => (long)key));
            }
        }

        private void browser_POIRemoved(object sender, POIRemovedEventArgs e)
        {
            if (this.HasItems)
            {
                // Removals are applied only while there is a selection.
                RemovePosition(e.FileKeys.Select(key => (long)key));
            }
        }

        private void SetFileKeys()
        {
            if (this.HasItems && this.browser != null)
            {
                // File keys must be unique within the selection, because ToDictionary throws on a
                // repeated key; keys are narrowed to int for the browser.
                this.browser.SetSelectedAssets(this.analyzedItems.OfType<LibraryItemViewModel>().ToDictionary(item => (int)item.FileKey, item => item.IsGPSInfoValid ? new GPSCoordinate(item.Latitude, item.Longitude) : null));
            }
        }

        private void SearchPOI(params SearchGPSInfo[] infos)
        {
            // Several infos are marked in one batch keyed by coordinate, so their coordinates must
            // be distinct; the batch is dropped when no browser exists.
            if (infos.Length > 1)
            {
                if (this.browser != null)
                {
                    this.browser.Mark(infos.ToDictionary(info => new GPSCoordinate(info.Latitude, info.Longitude), info => (int)info.FileKey));
                }
            }
            else if (infos.Length > 0)
            {
                var info = infos[0];
                if (!info.UseCoordinate)
                {
                    if (!string.IsNullOrEmpty(info.Name))
                    {
                        // The waiting state is stored as well as shown, so the Browser setter can
                        // replay it if the browser arrives before the reply.
                        waitting = true;
                        if (this.browser != null)
                        {
                            this.browser.Wait(waitting);
                        }
                        OSMServices.Instance.FindPlace(info.Name, info.FileKey, FindPlaceCallback);
                    }
                }
                else
                {
                    if (this.browser != null)
                    {
                        var coordinate = new GPSCoordinate(info.Latitude, info.Longitude);
                        // Keys of zero or below are normalised to -1, meaning the marker is not
                        // bound to a file.
                        this.browser.Mark(coordinate, info.FileKey > 0 ? (int)info.FileKey : -1);
                    }
                    else if (info.FileKey <= 0)
                    {
                        // With no browser, only a coordinate not tied to a file is kept for later;
                        // file-bound coordinates are dropped here.
                        this.poi = new GPSCoordinate(info.Latitude, info.Longitude);
                    }
                }
            }
        }

        /// <summary>
        /// Handle find place result.
        /// </summary>
        /// <param name="results">found results</param>
        private void FindPlaceCallback(IDictionary<GPSCoordinate, GPSPlace> results)
        {
            // The wait indicator is cleared first, so it goes away on every outcome, including
            // failure.
            waitting = false;
            if (this.browser != null)
            {
                this.browser.Wait(waitting);
            }

            if (results == null)
            {
                Trace.TraceInformation("FindPlace: Occur network issues!");
                return;
            }

            if (results.Count <= 0)
            {
                UXMessageBox.Show(Strings.IDS_NOT_FOUND_PLACE);
                return;
            }

            // Only the first returned place is used; its file key comes from the returned place.
            var result = results.First();
            long fileKey = result.Value.FileKey;
            if (this.browser != null)
            {
                this.browser.Mark(result.Key, fileKey > 0 ? (int)fileKey : -1);
            }
            else if (result.Value.FileKey <= 0)
            {
                this.poi = result.Key;
            }
        }

        private void ClearPOI()
        {
            // Removes the markers and the selected-asset set; poi is left as it is, and nothing
            // happens without a browser.
            if (this.browser != null)
            {
                this.browser.ClearMarkers();
                this.browser.SetSelectedAssets(null);
            }
        }

        #endregion
    }
}
