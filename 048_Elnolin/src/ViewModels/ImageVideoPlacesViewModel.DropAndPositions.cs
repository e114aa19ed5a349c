/*
 * Decides whether dragged data may be dropped on the places view or on a place group, renders
 * stacked thumbnail PNGs and copies resource images into temp files, and writes GPS positions and
 * place-group membership to the local media library. Position and group changes first update the
 * loaded LibraryItemViewModel objects. They then queue work on MediaLibraries.LocalLibrary through
 * BeginInvoke, which walks an enumerator in chunks of 600 entities. Each chunk is saved, and the
 * work re-queues itself with the same enumerator until a chunk comes back short. Analytics and
 * live-guide events follow when a position is set or removed for loaded items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Elnolin.Helper;
using Elnolin.Properties;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Helper.MediaLibraryBrowsing;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Resources;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Elnolin.ViewModels
{
    public partial class ImageVideoPlacesViewModel : MainViewModelBase, IPlacesTabViewModel, IDropTargetExtension, IDropTarget, IItemInfoSupportingViewModel, ISelectionProvider, IBrowsingExtension, IDragSource
    {
        #region Properties
        /// <summary>Item has been initialized</summary>
        public bool IsInitialized { get; private set; }

        /// <summary>Number of items</summary>
        public int ItemCount { get; private set; }

        /// <summary>Item count has been initialized</summary>
        public bool IsItemCountInitialized { get; private set; }

        #region Place Group Height
        /// <summary>
        /// Gets the height of the place stack view
        /// </summary>
        public double PlaceGroupHeight { get; private set; }

        /// <summary>
        /// Gets or sets the maximal height of the place stack view
        /// </summary>
        public double PlaceGroupMaxHeight
        {
            // Backed by the dependency property PlaceGroupMaxHeightProperty, so it takes part in
            // WPF binding and property change handling.
            get { return (double)this.GetValue(PlaceGroupMaxHeightProperty); }
            set { this.SetValue(PlaceGroupMaxHeightProperty, value); }
        }
        #endregion

        #region Bindings
        /// <summary>
        /// If the items includes the unassigned items
        /// </summary>
        public bool HasUnassignedItems
        {
            // False both when the collection is null and when it is empty.
            get { return itemsCollection != null && itemsCollection.Count > 0; }
        }

        /// <summary>
        /// If the place group selections is not empty
        /// </summary>
        public bool IsPlaceGroupSelected
        {
            get { return !SelectedGroups.IsNullOrEmpty(); }
        }
        #endregion
        #endregion

        #region Methods
        #region Drag&drop

        /// <summary>Drop item(s) to the library view</summary>
        /// <param name="e">The drag event data</param>
        /// <param name="insertionIndex">The index item to insert at</param>
        /// <returns>
        /// The DragDropEffects associated with this action: 0 - None, 1 - Copy,
        /// 2 - Move, 4 - Link, 2147483648 - Scroll
        /// </returns>
        public int CanDrop(DragEventArgs e, int insertionIndex)
        {
            // Missing event data means nothing can be dropped; 0 is DragDropEffects.None.
            if (e == null || e.Data == null)
            {
                return 0;
            }

            // An expired trial blocks every drop, including drags from inside the application.
            if (LicenseHelper.IsTrialExpired())
            {
                return 0;
            }

            // Data dragged from inside the application arrives as a list stored under the
            // DragDropHelper type; any other data falls through to the main view at the end.
            var dragHelper = e.Data.GetData(typeof(DragDropHelper)) as IList;
            if (dragHelper != null)
            {
                // Any drag-source tag in the list is enough to accept a copy, before media kinds
                // are looked at.
                if (!dragHelper.OfType<IDragSourceTag>().IsNullOrEmpty())
                {
                    return (int)DragDropEffects.Copy;
                }

                var items = dragHelper.OfType<IUIMediaItem>();
                // Media items are accepted only if every one is in the library and matches this
                // view's content type, images for ContentType.Image and videos for
                // ContentType.Video; one mismatching item rejects the set at this step.
                if (items.Any() && items.All(item => ((item.MediaKind == MediaKind.Image && this.ContentType == "ContentType.Image") 
                        || (item.MediaKind == MediaKind.Video && this.ContentType == "ContentType.Video")) && item.IsInLibrary))
                {
                    return (int)DragDropEffects.Copy;
                }

                // Dragged place groups are accepted as a copy.
                if (dragHelper.OfType<PlaceGroupItemViewModel>().Any())
                {
                    return (int)DragDropEffects.Copy;
                }
                else
                {
                    // Otherwise the device-to-PC helper is asked separately for images and for
                    // videos, each gated on the matching content type.
                    if (DeviceToPCHelper.CanDrop(e, MediaKind.Image) > 0 && this.ContentType == "ContentType.Image")
                    {
                        return (int)DragDropEffects.Copy;
                    }

                    if (DeviceToPCHelper.CanDrop(e, MediaKind.Video) > 0 && this.ContentType == "ContentType.Video")
                    {
                        return (int)DragDropEffects.Copy;
                    }
                }

                // An internal drag that no check accepted is refused here instead of being passed
                // on to the main view.
                return (int)DragDropEffects.None;
            }

            // Data that is not an internal drag list is judged by the main view, with no insertion
            // index.
            return this.MainView.CanDrop(e, -1);
        }

        /// <summary>Drop to target item</summary>
        /// <param name="e">The drag event data</param>
        /// <param name="targetItem">The target item to drop on</param>
        /// <param name="data">Contextual data</param>
        /// <returns>If the drag and drop is enabled</returns>
        public bool CanDropToTargetItem(DragEventArgs e, object targetItem, int data)
        {
            // A place group target with data below 10000 is accepted before the event data is
            // checked, so this holds even when e is null.
            if ((targetItem is PlaceGroupItemViewModel) && (data < 10000))
            {
                return true;
            }

            if (e == null || e.Data == null)
            {
                return false;
            }

            var dragHelper = e.Data.GetData(typeof(DragDropHelper)) as IList;
            // Tagged drag sources may drop on any target.
            if (dragHelper != null && !dragHelper.OfType<IDragSourceTag>().IsNullOrEmpty())
            {
                return true;
            }

            // Everything else defers to the main view's rules for the same target.
            return this.MainView.CanDropToTargetItem(e, targetItem, data);
        }
        #endregion

        #region My Places Thumbnails
        /// <summary>
        /// Builds a stacked thumbnail PNG for up to three library items and returns its temp path,
        /// or an empty string when no item has a usable thumbnail. A null or empty key set lets
        /// every analyzed item qualify.
        /// </summary>
        public string GetThumbnail(IEnumerable<int> keys)
        {
            // Ends up holding the key of the last collected item, which together with that item's
            // version names the cached file.
            int firstItemKey = -1;

            IList<ImageSource> thumbnails = new List<ImageSource>();
            foreach (var item in analyzedItems.OfType<LibraryItemViewModel>())
            {
                // Only items whose auto-size thumbnail exists and differs from the default
                // thumbnail count, so items still showing the default image are skipped.
                if (keys.IsNullOrEmpty() || keys.Contains((int)item.FileKey))
                {
                    if (item.AutoSizeThumbnail != null && item.DefaultThumbnail != item.AutoSizeThumbnail)
                    {
                        firstItemKey = (int)item.FileKey;
                        thumbnails.Add(item.AutoSizeThumbnail);

                        // Stops after the third thumbnail, so at most three are stacked.
                        if (thumbnails.Count > 2)
                        {
                            break;
                        }
                    }
                }
            }

            if (thumbnails.Count > 0)
            {
                // Rendered thumbnails are cached under the user's temp folder.
                string thumbnailPath = Path.GetTempPath() + @"MediaHub\Thumbnails\";
                if (!Directory.Exists(thumbnailPath))
                {
                    Directory.CreateDirectory(thumbnailPath);
                }

                long version = 0;
                // A key with no recorded version leaves version at 0, so a name can still be
                // formed.
                this.keyToVersionMap.TryGetValue(firstItemKey, out version);

                // For example key 42, version 3 and two thumbnails give 423s.png; a new version
                // yields a new name, so an older file for the same key is not returned.
                thumbnailPath += firstItemKey.ToString() + version + (thumbnails.Count > 1 ? "s" : "") + ".png";

                // An existing file is returned as is, without rendering again.
                if (System.IO.File.Exists(thumbnailPath)) // File exists
                {
                    return thumbnailPath;
                }

                FileStream fs = new FileStream(thumbnailPath, FileMode.OpenOrCreate, FileAccess.Write);

                // Each extra thumbnail shrinks every frame by 2 pixels and offsets it. With three
                // thumbnails the frames are W-4 by H-4 and are drawn at (4,0), then (2,2), then
                // (0,4), back to front.
                double innerThumbnailWidth = HTMLThumbnailWidth - ((thumbnails.Count - 1) * 2);
                double innerThumbnailHeight = HTMLThumbnailHeight - ((thumbnails.Count - 1) * 2);
                double innerThumbnailX = (thumbnails.Count - 1) * 2;
                double innerThumbnailY = 0;

                DrawingVisual drawingVisual = new DrawingVisual();

                using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                {
                    for (int i = 0; i < thumbnails.Count; i++)
                    {
                        ImageSource thumbnail = thumbnails[i];
                        // The guideline sets snap the frame corners to device pixels so the
                        // 1-pixel border is drawn sharp.
                        drawingContext.PushGuidelineSet(new GuidelineSet(new double[] { innerThumbnailX - 0.5, innerThumbnailX + 0.5 }, new double[] { innerThumbnailY - 0.5, innerThumbnailY + 0.5 }));
                        drawingContext.PushGuidelineSet(new GuidelineSet(new double[] { innerThumbnailX + innerThumbnailWidth - 0.5, innerThumbnailX + innerThumbnailWidth + 0.5 }, new double[] { innerThumbnailY + innerThumbnailHeight - 0.5, innerThumbnailY + innerThumbnailHeight + 0.5 }));
                        drawingContext.DrawRoundedRectangle(Brushes.White, new Pen(new SolidColorBrush(Color.FromArgb(255, 88, 88, 88)), 1), new Rect(innerThumbnailX, innerThumbnailY, innerThumbnailWidth, innerThumbnailHeight), 1, 1);

                        // Only the front frame, drawn last, receives the image; the frames behind
                        // it stay white cards.
                        if (i == thumbnails.Count - 1)
                        {
                            double innerImageWidth = innerThumbnailWidth;
                            double innerImageHeight = innerThumbnailHeight;

                            // Fits the image in the frame keeping its aspect ratio. For a 100 by
                            // 80 frame and a 200 by 100 image, the wider image keeps width 100 and
                            // gets height 50; it is centred with a y offset of 15 and then inset
                            // by 2 on each side, giving 96 by 46 at offset (2, 17).
                            if ((thumbnail.Width / thumbnail.Height) > (innerThumbnailWidth / innerThumbnailHeight))
                            {
                                innerImageHeight = thumbnail.Height * innerThumbnailWidth / thumbnail.Width;
                            }
                            else if ((thumbnail.Width / thumbnail.Height) < (innerThumbnailWidth / innerThumbnailHeight))
                            {
                                innerImageWidth = thumbnail.Width * innerThumbnailHeight / thumbnail.Height;
                            }

                            drawingContext.DrawImage(thumbnail, new Rect(innerThumbnailX + (innerThumbnailWidth - innerImageWidth) / 2 + 2, innerThumbnailY + (innerThumbnailHeight - innerImageHeight) / 2 + 2, innerImageWidth - 4, innerImageHeight - 4));
                        }

                        innerThumbnailX -= 2;
                        innerThumbnailY += 2;
                    }
                }

                // One extra pixel in each direction keeps the right and bottom borders, which lie
                // on the nominal edge, inside the bitmap.
                RenderTargetBitmap bitmap = new RenderTargetBitmap((int)(HTMLThumbnailWidth) + 1, (int)(HTMLThumbnailHeight) + 1, 96, 96, PixelFormats.Pbgra32);
                bitmap.Render(drawingVisual);

                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                encoder.Save(fs);
                fs.Dispose();

                // Clears the stale-thumbnail flag once a fresh file has been written.
                this.isThumbnailChanged = false;

                return thumbnailPath;
            }
            return string.Empty;
        }

        /// <summary>
        /// Copies an application resource to a temp file named after the resource's file name and
        /// returns that path; later calls with the same file name return the cached copy without
        /// reading the resource.
        /// </summary>
        public string GetImage(string path)
        {
            string imagePath = Path.GetTempPath() + @"MediaHub\Images\";
            if (!Directory.Exists(imagePath))
            {
                Directory.CreateDirectory(imagePath);
            }

            string fileName = Path.GetFileName(path);
            imagePath += fileName;

            if (System.IO.File.Exists(imagePath)) // File exists
            {
                // Backslashes become forward slashes on both return paths, so callers always
                // receive the same form.
                imagePath = imagePath.Replace('\\', '/');
                return imagePath;
            }

            // same as Icon generation. needed to access resources from C++
            Stream stream = Application.GetResourceStream(new Uri(path)).Stream;
            byte[] buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);

            // CreateNew throws if the file appeared after the existence check, rather than
            // overwriting it.
            using (FileStream fs = new FileStream(imagePath, FileMode.CreateNew, FileAccess.Write))
            {
                fs.Write(buffer, 0, buffer.Length);
            }
            imagePath = imagePath.Replace('\\', '/');

            return imagePath;
        }

        #endregion

        #region Save Changes
        /// <summary>
        /// Sets one coordinate on the listed files. Loaded view models change immediately; the
        /// library update is queued with place key -1, which marks the files as not place-analyzed.
        /// </summary>
        private void SaveNewPosition(GPSCoordinate p, IEnumerable<long> fileKeys)
        {
            List<LibraryItemViewModel> items = analyzedItems.OfType<LibraryItemViewModel>().ToList();
            if (items.Any())
            {
                IList<long> changedFileKeys = new List<long>();

                items.ForEach((it) =>
                {
                    if (fileKeys.Contains(it.FileKey))
                    {
                        it.Latitude = p.Latitude;
                        it.Longitude = p.Longitude;
                        // Raised explicitly so bindings on IsGPSInfoValid re-read it after the
                        // coordinates change.
                        it.ReportPropertyChanged("IsGPSInfoValid");
                        changedFileKeys.Add(it.FileKey);
                    }
                });

                // These defaults stay for any other content type; for images and videos the event
                // name also depends on folder or library browsing mode.
                string eventName = "Manage Photo";
                string catName = "Update Place info for photos";

                switch (ContentType)
                {
                    case "ContentType.Image":
                        if (this.IsFolderBrowsingMode)
                        {
                            eventName = "Manage Photo_Folders";
                        }
                        else
                        {
                            eventName = "Manage Photo_Library";
                        }
                        catName = "Update Place info for photos";
                        break;
                    case "ContentType.Video":
                        if (this.IsFolderBrowsingMode)
                        {
                            eventName = "Manage Video_Folders";
                        }
                        else
                        {
                            eventName = "Manage Video_Library";
                        }
                        catName = "Update Place info for Videos";
                        break;
                    default:
                        break;
                }
                // The library query uses fileKeys directly, so files not loaded in this view are
                // updated too, provided some item is loaded.
                this.BeginSetPosition(fileKeys, p, -1);
                GAnalyticsHelper.TrackLevelThreeEvent("Place View", new[] { eventName, catName });

                var contextScreen = LiveGuideHelper.GetContextScreen();
                var level3 = LevelThree.GA_PlacePubTo;
                // The live-guide level switches to its back-off variant when the player screen is
                // the current context.
                if (contextScreen == ContextScreen.PubPlayer)
                    level3 = LevelThree.GA_PlacePubToBackOff;

                LiveGuideHelper.Instance.Select(2, 5,
                              (int)level3, 0, (int)contextScreen, 0, "Location", string.Empty);
            }
        }

        /// <summary>
        /// Clears the position of the listed files: view models get NaN coordinates, and the null
        /// coordinate passed to BeginSetPosition makes the library store no GPS values.
        /// </summary>
        private void RemovePosition(IEnumerable<long> fileKeys)
        {
            List<LibraryItemViewModel> items = analyzedItems.OfType<LibraryItemViewModel>().ToList();
            if (items.Any())
            {
                IList<long> changedFileKeys = new List<long>();

                items.ForEach((it) =>
                {
                    if (fileKeys.Contains(it.FileKey))
                    {
                        it.Latitude = double.NaN;
                        it.Longitude = double.NaN;
                        it.ReportPropertyChanged("IsGPSInfoValid");
                        changedFileKeys.Add(it.FileKey);
                    }
                });

                this.BeginSetPosition(fileKeys, null, -1);

                string eventName = "Manage Photo";
                string catName = "Update Place info for photos";

                switch (ContentType)
                {
                    case "ContentType.Image":
                        if (this.IsFolderBrowsingMode)
                        {
                            eventName = "Manage Photo_Folders";
                        }
                        else
                        {
                            eventName = "Manage Photo_Library";
                        }
                        catName = "Update Place info for photos";
                        break;
                    case "ContentType.Video":
                        if (this.IsFolderBrowsingMode)
                        {
                            eventName = "Manage Video_Folders";
                        }
                        else
                        {
                            eventName = "Manage Video_Library";
                        }
                        catName = "Update Place info for Videos";
                        break;
                    default:
                        break;
                }
                GAnalyticsHelper.TrackLevelThreeEvent("Place View", new[] { eventName, catName });

                var contextScreen = LiveGuideHelper.GetContextScreen();
                var level3 = LevelThree.GA_PlacePubTo;
                if (contextScreen == ContextScreen.PubPlayer)
                    level3 = LevelThree.GA_PlacePubToBackOff;
                LiveGuideHelper.Instance.Select(2, 5,
                              (int)level3, 0, (int)contextScreen, 0, "Location", string.Empty);
            }
        }

        /// <summary>
        /// Checks fileKeys at the call, so a null fails here and not inside the queued action.
        /// </summary>
        private void BeginSetPosition(IEnumerable<long> fileKeys, GPSCoordinate p, long placeKey)
        {
            if (fileKeys == null)
            {
                throw new ArgumentNullException("fileKeys");
            }
            MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
            {
                // The query is lazy; its single enumerator is carried through every following
                // chunk.
                IEnumerable<Ellemex.Framework.MediaLibrary.File> files = mediaLibrary.Entities.File.Where(file => fileKeys.Contains(file.PKFile));
                SetPositionInChunck(mediaLibrary, files.GetEnumerator(), 600, p, placeKey);
            });
        }

        /// <summary>
        /// Applies a position to at most cacheSize files, saves, and re-queues itself when the
        /// chunk was full. For 1300 files the chunks are 600, 600 and 100; with exactly 600 files a
        /// second call reads nothing, saves nothing and disposes the enumerator.
        /// </summary>
        private void SetPositionInChunck(MediaLibrary mediaLibrary, IEnumerator<Ellemex.Framework.MediaLibrary.File> files, int cacheSize, GPSCoordinate p, long placeKey)
        {
            IList<long> changedFiles = new List<long>();

            int count = 0;
            while (files.MoveNext())
            {
                // A file whose update throws InvalidOperationException is not recorded as changed
                // but still counts toward the chunk size.
                try
                {
                    if (p == null)
                    {
                        files.Current.SetGPSInformation(null, null);
                    }
                    else
                    {
                        files.Current.SetGPSInformation(p.Latitude, p.Longitude);
                    }

                    files.Current.IsMetadataNeededWriteBack = true;
                    // Only a positive place key marks the file as analyzed; the -1 passed by the
                    // callers here clears the flag.
                    if (placeKey > 0)
                    {
                        files.Current.IsPlaceAnalyzed = true;
                    }
                    else
                    {
                        files.Current.IsPlaceAnalyzed = false;
                    }

                    changedFiles.Add(files.Current.PKFile);
                }
                catch (System.InvalidOperationException)
                {
                }

                count++;
                if (count >= cacheSize)
                {
                    break;
                }
            }

            if (count > 0)
            {
                if (changedFiles.Count > 0)
                {
                    // Every place link of a changed file is deleted, so a new position detaches
                    // the file from its old places.
                    foreach (PlaceFile placeFile in mediaLibrary.Entities.PlaceFile
                        .Where(pf => changedFiles.Contains(pf.FKFile)).ToList())
                    {
                        mediaLibrary.Entities.DeleteObject(placeFile);
                    }

                    // With a positive place key the changed files are then attached to that place.
                    if (placeKey > 0)
                    {
                        Place targetPlace = mediaLibrary.Entities.Place.Where(place => place.PKPlace == placeKey).FirstOrDefault();
                        foreach (var key in changedFiles)
                        {
                            targetPlace.AddFile(key);
                        }
                    }
                }

                // One save per chunk limits each save to at most cacheSize files and starts
                // metadata write-back for the explicit change.
                mediaLibrary.SaveAndStartWriteBack(StartWriteBack.WriteBackExplicitChange);
            }

            // A full chunk may mean more files remain, so the rest is queued as a new action
            // rather than handled in this loop.
            if (count >= cacheSize)
            {
                MediaLibraries.LocalLibrary.BeginInvoke(library =>
                {
                    SetPositionInChunck(library, files, cacheSize, p, placeKey);
                });
            }
            else
            {
                // The enumerator is disposed only after the final, short chunk.
                files.Dispose();
            }
        }

        /// <summary>
        /// Moves files into the place placeKey. With oldGroups, the files' existing place links are
        /// repointed and the old places are deleted after the last chunk; without it, a new link is
        /// created for each file key.
        /// </summary>
        private void BeginSetGroup(IEnumerable<long> fileKeys, long placeKey, IEnumerable<PlaceGroupItemViewModel> oldGroups)
        {
            if (oldGroups != null)
            {
                MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
                {
                    IEnumerable<PlaceFile> files = mediaLibrary.Entities.PlaceFile.Where(file => fileKeys.Contains(file.FKFile));
                    SetGroupInChunk1(files.GetEnumerator(), 600, placeKey, (library) =>
                    {
                        // Delete Old Group
                        List<long> placeKeys = oldGroups.Select(group => group.PlaceKey).ToList();
                        // Runs once, after the final chunk, and saves after each deleted place.
                        foreach (var oldPlace in library.Entities.Place.Where(place => placeKeys.Contains(place.PKPlace)).ToList())
                        {
                            library.Entities.DeleteObject(oldPlace);
                            library.Save(true);
                        }
                    });
                });
            }
            else
            {
                MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
                {
                    SetGroupInChunk2(fileKeys.GetEnumerator(), 600, placeKey);
                });
            }
        }

        /// <summary>
        /// Each call queues its own action on the local library, so a full chunk continues through
        /// a freshly queued action; finishedAction receives the library only after a short chunk
        /// ends the run.
        /// </summary>
        private void SetGroupInChunk1(IEnumerator<PlaceFile> files, int cacheSize, long placeKey, Action<MediaLibrary> finishedAction)
        {
            MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
            {
                int count = 0;
                while (files.MoveNext())
                {
                    files.Current.FKPlace = placeKey;
                    count++;
                    if (count >= cacheSize)
                    {
                        break;
                    }
                }

                if (count > 0)
                {
                    mediaLibrary.Save(true);
                }

                if (count >= cacheSize)
                {
                    SetGroupInChunk1(files, cacheSize, placeKey, finishedAction);
                }
                else
                {
                    if (finishedAction != null)
                    {
                        finishedAction(mediaLibrary);
                    }
                }
            });
        }

        /// <summary>
        /// Chunks like SetGroupInChunk1 but adds a new place link per key and has no completion
        /// callback; when the key count is a multiple of cacheSize, the last call reads nothing and
        /// stops.
        /// </summary>
        private void SetGroupInChunk2(IEnumerator<long> files, int cacheSize, long placeKey)
        {
            MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
            {
                int count = 0;
                while (files.MoveNext())
                {
                    var newPlaceFile = PlaceFile.CreatePlaceFile(0L, placeKey, files.Current, false);
                    mediaLibrary.Entities.AddToPlaceFile(newPlaceFile);
                    count++;
                    if (count >= cacheSize)
                    {
                        break;
                    }
                }

                if (count > 0)
                {
                    mediaLibrary.Save(true);
                }

                if (count >= cacheSize)
                {
                    this.SetGroupInChunk2(files, cacheSize, placeKey);
                }
            });
        }
        #endregion

        /// <summary>
        /// Stores the height on the view model and in user settings, saving the settings
        /// immediately so the value persists across runs.
        /// </summary>
        public void SetPlaceGroupHeight(double height)
        {
            this.PlaceGroupHeight = height;

            // Remember the stack view height
            Settings.Default.PlaceStackViewHeight = height;
            Settings.Default.Save();
        }
        #endregion

        #region MainViewModelBase Overrides
        /// <summary>Library view type</summary>
        public override bool IsBrowsingView
        {
            get { return true; }
        }

        /// <summary>Library typed adapter</summary>
        protected override LibraryAdapter LibraryAdapter
        {
            get { return Ellemex.MediaLibrary.MediaLibraries.LocalLibrary; }
        }

        /// <summary>Library title</summary>
        public override string Title
        {
            get
            {
                // Fills the browsing title template with the photos-and-videos label, formatted
                // with the current culture.
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, Strings.IDS_PHOTOS_AND_VIDEOS);
            }
        }

        /// <summary>Type of content for this view model</summary>
        protected override string ContentType
        {
            // The switch statements in SaveNewPosition and RemovePosition compare against this
            // value when choosing analytics names.
            get { return "ContentType.ImageVideo"; }
        }

        public string PlaceContentType
        {
            // Exposes the protected content type as a public read-only property.
            get { return ContentType; }
        }

        /// <summary>Export folder for this view if export queue</summary>
        protected virtual string ExportFolder
        {
            get { return "Places"; }
        }
        #endregion

        #region IMainTabViewModel Overrides
        /// <summary>Whether sidebar visibility should be locked to View button</summary>
        public override bool IsSidebarVisible
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region BrowsingViewModelBase Overrides
        /// <summary>Thumbnail size changed</summary>
        /// <param name="newValue">Changed size</param>
        protected override void OnThumbnailSizeChanged(int newValue)
        {
            // The view key Main.ImageVideoPlacesView tells the helper which view's thumbnail size
            // to set.
            KwikViewHelper.Value.SetThumbnailSize("Main.ImageVideoPlacesView", newValue);
        }
        #endregion
    }
}
