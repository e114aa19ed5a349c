#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Forms;

using Ellemex.Library;

using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Model;
using Elnolin.Sdk.Properties;
using Elnolin.Sdk.ViewModels;
using System.IO.Compression;
using System.Xml.Linq;

using Elnolin.Sdk.Resources;

using PInvoke = Elnolin.Sdk.Helper.NativeMethods;
#endregion


namespace Elnolin.Sdk.Controls
{
	/// <summary>
	/// provide ability to browser osm content
	/// </summary>
    [ComVisible(true)]
	public class OSMBrowser : WebBrowser
	{
		#region Private Members
		private Uri pageResource;
		private bool isLoaded = false;
		private bool hasDocumemt = false;
		private bool isEnsuring = false;

        private IHTMLResourceImagePlaceProvider thumbnailImagePlaceProvider;
        private IHTMLResourceVideoPlaceProvider thumbnailVideoPlaceProvider;
        private IMainViewModel mainViewModel;

        private IList<KeyValuePair<int, GPSCoordinate>> selectedAssets = new List<KeyValuePair<int, GPSCoordinate>>();

		private MarkersManager markerManager = new MarkersManager();
		#endregion

        #region Singleton
		public OSMBrowser()
		{
            this.WebBrowserShortcutsEnabled = false;
            this.IsWebBrowserContextMenuEnabled = false;
            this.AllowNavigation = false;
            this.ScrollBarsEnabled = false;
            this.AllowWebBrowserDrop = false;

            this.thumbnailImagePlaceProvider = CompositionHelper.Default.Container.GetExportedValue<IHTMLResourceImagePlaceProvider>();
            this.thumbnailVideoPlaceProvider = CompositionHelper.Default.Container.GetExportedValue<IHTMLResourceVideoPlaceProvider>();
            this.mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
        }
        private static OSMBrowser instance = null;
        #endregion

        #region Public Properties
        public static OSMBrowser Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new OSMBrowser();
                }

                return instance;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// the event raised once the map load completed. since it load dynamic resource , cannot use browser load completed
        /// </summary>
        public event EventHandler MapLoaded;

        /// <summary>
        /// the event raised when user select the Marker
        /// </summary>
        public event EventHandler<POISelectedEventArgs> POISelected;

        /// <summary>
        /// the event raised when user delete the marker
        /// </summary>
        public event EventHandler<POIRemovedEventArgs> POIRemoved;
        #endregion

        #region Invoked by JavaScript
        /// <summary>
        /// Notification from JavaScript code that resources have been loaded
        /// </summary>
        public void Loaded()
        {
            // notify listeners that loading completed
            EventHandler handler = this.MapLoaded;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Notification from JavaScript code that error on loading
        /// </summary>
        /// <param name="message"></param>
        /// <param name="uri"></param>
        /// <param name="line"></param>
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "1#", Justification = "it is called from javascript")]
        public void OnError(string message, string uri, string line)
        {
            Trace.TraceInformation(string.Format(CultureInfo.CurrentCulture, "javascript error:message,{0};uri:{1},line{2}", message, uri, line));
        }
        #endregion

        #region IScriptBridge Members
        public string ReplacePlaceholder(string id, int arg, string placeholder)
        {
            return StringLoader.LoadString(id).Replace(placeholder, arg.ToString(CultureInfo.InvariantCulture));
        }

        public string GetStringById(string id)
        {
            return StringLoader.LoadString(id);
        }

        public string Format(string formatter, object arg)
        {
            return string.Format(CultureInfo.CurrentCulture, formatter, arg);
        }

        public IHTMLResourceProvider ThumbnailProvider
        {
            get
            {
                MainViewModelBase viewModel = this.mainViewModel.CurrentContentViewModel;
                if (viewModel != null)
                {
                    if (viewModel.CurrentContentType == ContentTypeIdentifier.Image)
                    {
                        return this.thumbnailImagePlaceProvider;
                    }
                    else
                    {
                        return this.thumbnailVideoPlaceProvider;
                    }
                }

                return this.thumbnailImagePlaceProvider;
            }
        }
        public bool IsThumbnailChanged
        {
            get
            {
                return (this.ThumbnailProvider != null) && (this.ThumbnailProvider.IsThumbnailChanged);
            }
        }

        public string GetThumbnailByFileKey(int assetKey)
        {
            if (this.ThumbnailProvider != null)
            {
                return this.ThumbnailProvider.GetThumbnail(this.GetChangedAssetKeys(assetKey));
            }

            return string.Empty;
        }

        public string GetImage(string path)
        {
            if (this.ThumbnailProvider != null)
            {
                return this.ThumbnailProvider.GetImage(path);
            }

            return string.Empty;
        }

        public void OnPOISelected(double latitude, double longitude, int key)
        {
            EventHandler<POISelectedEventArgs> handler = this.POISelected;
            if (handler != null)
            {
                handler(this, new POISelectedEventArgs(new GPSCoordinate(latitude, longitude), this.GetChangedAssetKeys(key)));

                if (key < 0)
                {
                    for (int i = 0; i < selectedAssets.Count; i++)
                    {
                        int assetKey = selectedAssets[i].Key;
                        selectedAssets.RemoveAt(i);
                        selectedAssets.Insert(i, new KeyValuePair<int, GPSCoordinate>(assetKey, new GPSCoordinate(latitude, longitude)));
                    }
                    this.ClearMarkers();
                    this.Mark(this.selectedAssets.ToDictionary(pair => pair.Value, pair => pair.Key));
                }
            }
        }

        public void OnPOIRemoved(int key)
        {
            EventHandler<POIRemovedEventArgs> handler = this.POIRemoved;
            if (handler != null)
            {
                handler(this, new POIRemovedEventArgs(this.GetChangedAssetKeys(key)));
            }
        }

        public int KeysCount
        {
            get
            {
                return this.selectedAssets.Count;
            }
        }

        public int GetKey(int index)
        {
            if (index >= this.selectedAssets.Count)
            {
                return -1;
            }

            return this.selectedAssets[index].Key;
        }

        public int MarkersCount
        {
            get
            {
                return this.markerManager.VisibleGroups.Count;
            }
        }

        public int GetMarkerKey(int index)
        {
            if (index >= this.markerManager.VisibleGroups.Count)
            {
                return -1;
            }

            return this.markerManager.VisibleGroups[index].Key;
        }

        public int AssetsCountRelateToMarker(int key)
        {
            return this.GetChangedAssetKeys(key).Count();
        }

        public int HorizontalMousePosition
        {
            get
            {
                System.Windows.Point point = PInvoke.GetCursorPos();
                PInvoke.RECT rect;
                PInvoke.GetWindowRect(this.Handle, out rect);
                if (point.X < rect.Left)
                {
                    return (int)((point.X - rect.Left) / 30) - 1;
                }
                else if (point.X > rect.Right)
                {
                    return (int)((point.X - rect.Right) / 30) + 1;
                }

                return 0;
            }
        }

        public int VerticalMousePosition
        {
            get
            {
                System.Windows.Point point = PInvoke.GetCursorPos();
                PInvoke.RECT rect;
                PInvoke.GetWindowRect(this.Handle, out rect);
                if (point.Y < rect.Top)
                {
                    return (int)((point.Y - rect.Top) / 30) - 1;
                }
                else if (point.Y > rect.Bottom)
                {
                    return (int)((point.Y - rect.Bottom) / 30) + 1;
                }

                return 0;
            }
        }

        public bool IsDebug
        {
            get
            {
#if DEBUG
            return true;
#else
				return false;
#endif
            }
        }

        public void OutputDebugString(string content)
        {
            Trace.TraceInformation(content);
        }

        public bool OnDragEnter()
        {
            if (DragDropHelper.Instance.IsDoingDrag)
            {
                if (this.selectedAssets.Any(item => item.Value == null))
                {
                    DragDropHelper.Instance.RemoveDraggedAdorner();
                    return true;
                }
            }

            return false;
        }

        public bool OnDragLeave()
        {
            return true;
        }

        #endregion Public Methods and Constructors

        #region Public Members
        public void OnVisibleExtendChanged(double left, double right, double bottom, double top, double width, double height)
        {
            IList<MarkerGroup> lastVisibleMarkers = this.markerManager.VisibleGroups.ToList();
            if (this.markerManager.UpdateExtension(left, right, bottom, top, width, height, this.GetDraggingFeatureInternal()))
            {
                IList<MarkerGroup> currentVisibleMarkers = this.markerManager.VisibleGroups.ToList();

                var unmarks = lastVisibleMarkers.Except(currentVisibleMarkers, new MarkerGroupEqualityComparer()).ToList();
                var marks = currentVisibleMarkers.Except(lastVisibleMarkers, new MarkerGroupEqualityComparer()).ToList();
                foreach (MarkerGroup group in unmarks)
                {
                    this.UnmarkInternal(group.Key);
                }
                foreach (MarkerGroup group in marks)
                {
                    this.MarkInternal(group.Coordinate, group.Key);
                }
            }
        }

        public string GetTileServer(int index)
        {
            if (index == 0)
            {
                return Settings.Default.OSMTileServerA;
            }
            else if (index == 1)
            {
                return Settings.Default.OSMTileServerB;
            }
            else
            {
                return Settings.Default.OSMTileServerC;
            }
        }

        public void OnAdvertising()
        {
            System.Diagnostics.Process.Start("http://www.openstreetmap.org/copyright");
        }

        public void EnsureFileIsInLibrary(object coordinate)
        {
            IMainViewModel vm = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
            if (vm != null)
            {
                IImageEditViewModel editVM = vm.CurrentViewModel as IImageEditViewModel;
                if (editVM != null)
                {
                    this.isEnsuring = true;
                    editVM.EnsureFileIsInLibrary(() =>
                        {
                            this.isEnsuring = false;
                            this.Document.InvokeScript("OnMapContextMenu_Coordinate", new object[] { coordinate });
                        });
                }
            }
        }

        #endregion Public Members

        #region Private Methods
        #region BrowserMethods
        private void ZoomToFeaturesInternal()
        {
            if ((this.Document != null) && (!this.isEnsuring))
            {
                this.Document.InvokeScript("ZoomToFeatures");
            }
        }

        private void MarkInternal(GPSCoordinate position, int key)
        {
            if (this.Document != null)
            {
                this.Document.InvokeScript("Mark", new object[] { position.Latitude, position.Longitude, key });
            }
        }

        private void UnmarkInternal(int key)
        {
            if (this.Document != null)
            {
                this.Document.InvokeScript("Unmark", new object[] { key });
            }
        }

        private void ClearMarkersInternal()
        {
            if (this.Document != null)
            {
                this.Document.InvokeScript("ClearMarkers");
            }
        }

        private int GetDraggingFeatureInternal()
        {
            if (this.Document != null)
            {
                return (int)this.Document.InvokeScript("GetDraggingFeature");
            }

            return -1;
        }

        private void WaitInternal(bool wait)
        {
            if (this.Document != null)
            {
                this.Document.InvokeScript("Wait", new object[] { wait });
            }
        }

        #endregion BrowserMethods

        public bool LoadMap(Uri page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            bool loaded = this.isLoaded;

            pageResource = page;
            if (!this.isLoaded)
            {
                OSMServices.Instance.ServerConnectionChanged += new EventHandler(this.OSMServices_ServerConnectionChanged);
                this.ChangeConnection();
                this.isLoaded = true;
            }

            OSMServices.Instance.TestServer();

            return loaded;
        }

        public void SetSelectedAssets(IDictionary<int, GPSCoordinate> assets)
        {
            this.selectedAssets.Clear();
            if (assets != null)
            {
                foreach (KeyValuePair<int, GPSCoordinate> location in assets)
                {
                    this.selectedAssets.Add(location);
                }
            }
        }

        public void Mark(GPSCoordinate coordinate, int key)
        {
            if (coordinate == null)
            {
                throw new ArgumentNullException("coordinate");
            }

            if (key > 0)
            {
                this.markerManager.AddMarker(coordinate, key);

                this.markerManager.UpdateMarkerGroups(-1);

                foreach (MarkerGroup group in this.markerManager.VisibleGroups)
                {
                    this.MarkInternal(group.Coordinate, group.Key);
                }

                this.ZoomToFeaturesInternal();
            }
            else
            {
                this.MarkInternal(coordinate, key);
            }
        }

        /// <summary>
        /// to mark multiple place
        /// </summary>
        /// <param name="coordinates">the point value is the asset key</param>
        public void Mark(IDictionary<GPSCoordinate, int> coordinates)
        {
            if (coordinates == null)
            {
                throw new ArgumentNullException("coordinates");
            }

            double minLong = 180;
            double maxLong = -180;
            double minLat = 90;
            double maxLat = -90;
            foreach (KeyValuePair<GPSCoordinate, int> pair in coordinates)
            {
                minLong = Math.Min(minLong, pair.Key.Longitude);
                maxLong = Math.Max(maxLong, pair.Key.Longitude);
                minLat = Math.Min(minLat, pair.Key.Latitude);
                maxLat = Math.Max(maxLat, pair.Key.Latitude);
                this.markerManager.AddMarker(pair.Key, pair.Value);
            }

            minLong = Math.Max(minLong, -180);
            maxLong = Math.Min(maxLong, 180);
            minLat = Math.Max(minLat, -90);
            maxLat = Math.Min(maxLat, 90);
            this.markerManager.UpdateExtension(minLong, maxLong, minLat, maxLat, this.Width, this.Height, this.GetDraggingFeatureInternal());
            foreach (MarkerGroup group in this.markerManager.VisibleGroups)
            {
                this.MarkInternal(group.Coordinate, group.Key);
            }
            this.ZoomToFeaturesInternal();
        }

        public void ClearMarkers()
        {
            this.markerManager.Clear();

            this.ClearMarkersInternal();
        }

        [SuppressMessage("Microsoft.Naming", "CA1719:ParameterNamesShouldNotMatchMemberNames", MessageId = "0#")]
        public void Wait(bool wait)
        {
            this.WaitInternal(wait);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion Private Methods

        private IEnumerable<int> GetChangedAssetKeys(int key)
        {
            List<int> assetKeys = null;
            if (key < 0)
            {
                assetKeys = this.selectedAssets.Select(pair => pair.Key).ToList();
            }
            else
            {
                MarkerGroup group = this.markerManager.VisibleGroups.FirstOrDefault(pGroup => pGroup.Key == key);
                if (group != null)
                {
                    assetKeys = new List<int>();
                    foreach (Marker marker in group.Subitems)
                    {
                        assetKeys.AddRange(marker.Subitems);
                    }
                }
            }

            return assetKeys;
        }

        private void OSMServices_ServerConnectionChanged(object sender, EventArgs e)
        {
            this.ChangeConnection();
        }

        private void ChangeConnection()
        {
            if (OSMServices.Instance.IsServerConnected && !this.hasDocumemt)
            {
                this.ObjectForScripting = this;
                this.DocumentStream = System.Windows.Application.GetResourceStream(this.pageResource).Stream;
                this.hasDocumemt = true;
            }
            else
            {
                EventHandler handler = this.MapLoaded;

                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }
    }
}
