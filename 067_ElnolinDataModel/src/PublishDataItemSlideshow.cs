/*
 * Holds a slideshow being prepared for publishing and turns it into a title or a timeline through
 * the injected factory. AddRange stores the quick-show settings before appending, so photo
 * durations come from those settings; otherwise photos take SlideDuration. The first appended item
 * that is not a GeoPhoto becomes the cover item, and its thumbnail feeds ThumbnailBitmap.
 * CreateTitle and CreateTimeline both build a video format from task settings and a TV format
 * before passing this object to the factory. CreateTitle also works out a range of seconds,
 * bounded by the theme's intro and outro, from which a video thumbnail may be taken.
 */
#define CODE_ANALYSIS

namespace Elnolin.DataModel {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Ellemex;
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.Library;
    using Ellemex.Library.Extensions;
    using Ellemex.MediaLibrary;

    using NEE;

    using NeTargetSettingsLib;

    using Elnolin.Sdk.Interfaces;
    using Elnolin.Sdk.ViewModels;

    using NAE;

    /// <summary>
    /// With a NonShared creation policy, MEF builds a new instance for every import, so no two
    /// consumers share item lists or settings.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PublishDataItemSlideshow : PublishDataItem, ISlideshow, INamedItem {
        /// <summary>
        /// Cover item, assigned only through the ConverItem property so that ThumbnailBitmap is
        /// updated along with it.
        /// </summary>
        private GenericSlideshowItem converItem;
        private readonly PublishSlideshowsFactory publishSlideshowsFactory;
        /// <summary>
        /// Every appended item, GeoPhoto items included; the views, FileEntries and AllItems all
        /// read from this one list.
        /// </summary>
        private readonly ObservableCollection<ISlideshowItem> itemsCollection = new ObservableCollection<ISlideshowItem>();
        /// <summary>
        /// Lazily built view that is cached here and returned by both Items and VisualItems.
        /// </summary>
        private ICollectionView items;

        [ImportingConstructor]
        public PublishDataItemSlideshow(PublishSlideshowsFactory publishSlideshowsFactory) {
            this.publishSlideshowsFactory = publishSlideshowsFactory;
            // Starts from the library's default video thumbnail URI.
            ThumbnailUri = ImageProvider.DefaultVideoThumbnailUri;
        }

        /// <summary>
        /// Settings must be stored before AppendItems runs, because AppendItems checks IsQuickShow
        /// and reads SlideCoreDuration from them.
        /// </summary>
        public void AddRange(QuickSlideshowSettings settings, IEnumerable<ISlideshowItem> slideshowItems) {
            if (settings == null) {
                throw new ArgumentNullException("settings");
            }
            QuickSlideshowSettings = settings;
            AppendItems(slideshowItems);
            // Cast is deferred, so the slides are read from the view, which holds no GeoPhoto
            // items, only when settings.Slides is enumerated.
            settings.Slides = Items.Cast<IUIMediaItem>();
        }

        /// <summary>
        /// A null sequence throws; an empty one adds nothing but still lets the cover be chosen
        /// from earlier items.
        /// </summary>
        public void AppendItems(IEnumerable<ISlideshowItem> itemsToAppend) {
            if (itemsToAppend == null) {
                throw new ArgumentNullException("itemsToAppend");
            }

            foreach (ISlideshowItem item in itemsToAppend) {
                GenericSlideshowItem slideshowItem = new GenericSlideshowItem(item);
                // Items of any MediaKind other than Photo or Video get no duration in either
                // branch.
                if (IsQuickShow) {
                    switch (item.MediaKind) {
                        case MediaKind.Photo:
                            // For example, with a SlideCoreDuration of 4 seconds, every photo in
                            // this batch is set to 4 seconds.
                            slideshowItem.SetDuration(QuickSlideshowSettings.SlideCoreDuration);
                            break;
                        case MediaKind.Video:
                            slideshowItem.SetDuration(item.Duration);
                            break;
                    }
                } else
                {
                    switch (item.MediaKind) {
                        case MediaKind.Photo:
                            slideshowItem.SetDuration(SlideDuration);
                            break;
                        // Videos keep whatever timing the wrapped item already carries.
                        case MediaKind.Video:
                            //don't set duration or trimming for video items
                            break;
                    }
                }

                itemsCollection.Add(slideshowItem);
            }

            // The cover is chosen only once. If an earlier batch held only GeoPhotos, the first
            // non-GeoPhoto item of a later batch is picked, because the search scans the whole
            // collection.
            if (ConverItem == null) {
                //the converter thumbnail hasn't been set yet
                ISlideshowItem converterItem =
                    itemsCollection.FirstOrDefault(item => item.MediaKind != MediaKind.GeoPhoto);
                if (converterItem != null) {
                    // Every element was added above as a GenericSlideshowItem, so the cast yields
                    // the same item.
                    ConverItem = converterItem as GenericSlideshowItem;
                }
            }
        }

        /// <summary>
        /// Requires taskSettings and throws on null. The format is taken from the task settings and
        /// tvFormat, not from this slideshow.
        /// </summary>
        public override AETitle CreateTitle(ITaskSettings taskSettings, ELLEMEX_TV_FORMAT tvFormat)
        {
            if (taskSettings == null)
            {
                throw new ArgumentNullException("taskSettings");
            }

            TimelineVideoFormat timelineVideoFormat = new TimelineVideoFormat
                                                          {
                                                              AspectRatio =
                                                                  taskSettings.AspectRatio.ToTLAspectRatio(),
                                                              Resolution =
                                                                  taskSettings.VideoResolution.ToSize(),
                                                              FrameDuration =
                                                                  tvFormat.ToFrameDuration(),
                                                          };

            // title.Duration is read below in ticks, after the factory has built the timeline.
            AETitleClass title = new AETitleClass
                                     {
                                         Name = Title,
                                         Timeline = publishSlideshowsFactory.Create(this, timelineVideoFormat),
                                         TaskSetting = taskSettings
                                     };

            // Worked example with a 120 s title, a 5 s intro and an 8 s outro: neither part
            // skipped gives [5, 112], SkipIntro gives [0, 112], SkipOutro gives [5, 120], and no
            // theme or both skipped gives [0, 120]. The int casts truncate fractional seconds.
            if (Theme != null && !SkipIntro && !SkipOutro) {
                var timeDiff = TimeSpan.FromTicks(title.Duration) - Theme.OutroDuration;
                title.VideoThumbnailRange = new int[] { (int)Theme.IntroDuration.TotalSeconds,
                (int)timeDiff.TotalSeconds };
            } else if (Theme != null && SkipIntro && !SkipOutro)
            {
                var timeDiff = TimeSpan.FromTicks(title.Duration) - Theme.OutroDuration;
                title.VideoThumbnailRange = new int[] { 0,
                (int)timeDiff.TotalSeconds };
            }
            else if (Theme != null && !SkipIntro && SkipOutro)
            {
                var timeDiff = TimeSpan.FromTicks(title.Duration);
                title.VideoThumbnailRange = new int[] { (int)Theme.IntroDuration.TotalSeconds,
                (int)timeDiff.TotalSeconds };
            }
            else
            {
                title.VideoThumbnailRange = new int[] { 0, (int)TimeSpan.FromTicks(title.Duration).TotalSeconds };
            }
            
            return title;
        }

        /// <summary>
        /// One entry per item, GeoPhotos included; videos report their trimmed duration, while
        /// every other kind reports Duration.
        /// </summary>
        public override IEnumerable<TargetSettingsFileEntry> FileEntries {
            get {
                return itemsCollection.Select(item => new TargetSettingsFileEntry(item.Uri.LocalPath,
                                                                                   item.MediaKind ==
                                                                                   MediaKind.Video
                                                                                       ? item.DurationAfterTrim
                                                                                       : item.Duration));
            }
        }

        /// <summary>
        /// A temporary target-settings project is analysed only to obtain aspect ratio and
        /// resolution. The format is read from task.Settings before the project is released and
        /// disposed, and the timeline is built afterwards.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "tv")]
        public NeTimeline CreateTimeline(ELLEMEX_PROJECT projectType, ELLEMEX_TV_FORMAT tvFormat)
        {
            var targetSettingsProject = new TargetSettingsProject(projectType, tvFormat);
            TargetSettingsTask task = targetSettingsProject.AppendTask(this);
            task.Analyze();

            var timelineVideoFormat = new TimelineVideoFormat
                                          {
                                              AspectRatio = task.Settings.AspectRatio.ToTLAspectRatio(),
                                              Resolution = task.Settings.VideoResolution.ToSize(),
                                              FrameDuration = tvFormat.ToFrameDuration(),
                                          };

            // Releases the runtime callable wrapper of the project settings when they are a COM
            // object, ahead of disposing the project.
            if (System.Runtime.InteropServices.Marshal.IsComObject(targetSettingsProject.ProjectSettings)) System.Runtime.InteropServices.Marshal.ReleaseComObject(targetSettingsProject.ProjectSettings);

            targetSettingsProject.Dispose();
            return publishSlideshowsFactory.Create(this, timelineVideoFormat);
        }

        /// <summary>
        /// Checked on each AppendItems call, so assigning or clearing the settings affects only
        /// items appended afterwards.
        /// </summary>
        public bool IsQuickShow {
            get { return QuickSlideshowSettings != null; }
        }

        public QuickSlideshowSettings QuickSlideshowSettings { get; set; }
        public TimeSpan TransitionDuration { get; set; }
        public bool IsBackgroundAudioEnabled { get; set; }
        public SlideshowTheme Theme { get; set; }
        public Uri ThemeThumbnailUri { get; set; }
        public string ThemeName { get; set; }

        /// <summary>
        /// Built on first access and then cached; GeoPhoto items are filtered out.
        /// </summary>
        public ICollectionView Items {
            get { return items ?? (items = itemsCollection.Where(item => item.MediaKind != MediaKind.GeoPhoto).CreateView()); }
        }

        /// <summary>
        /// Shares the items field with Items, so whichever property is read first creates the view
        /// that both return.
        /// </summary>
        public ICollectionView VisualItems {
            get { return items ?? (items = itemsCollection.Where(item => item.MediaKind != MediaKind.GeoPhoto).CreateView()); }
        }

        /// <summary>
        /// The setter acts only when the value changes. A null value clears ThumbnailBitmap;
        /// otherwise the item's own Thumbnail is used unless it is the DefaultThumbnail, in which
        /// case AutoSizeThumbnail is used instead.
        /// </summary>
        private GenericSlideshowItem ConverItem {
            get { return converItem; }
            set {
                if (converItem != value) {
                    converItem = value;
                    if (value == null) {
                        ThumbnailBitmap = null;
                    } else {
                        ThumbnailBitmap = converItem.Thumbnail != converItem.DefaultThumbnail ?
                                                                                                  converItem.Thumbnail :
                                                                                                  converItem.AutoSizeThumbnail;
                    }
                }
            }
        }

        #region Slideshow

        public bool SkipIntro { get; set; }
        public bool SkipOutro { get; set; }
        

        /// <summary>
        /// Returns -1 whatever the slideshow's state.
        /// </summary>
        public long PKSlideshow {
            get { return -1; }
        }

        /// <summary>
        /// Enumerates the view on every call and counts only entries that are ISlideshowItem.
        /// </summary>
        public int ItemsCount {
            get { return Items.OfType<ISlideshowItem>().Count(); }
        }

        /// <summary>
        /// Counts every entry of the view, whatever its type.
        /// </summary>
        public int VisualItemsCount {
            get { return VisualItems.OfType<object>().Count(); }
        }

        /// <summary>
        /// Both this property and InternalItems expose the full list, GeoPhoto items included,
        /// unlike the filtered views.
        /// </summary>
        public IEnumerable<ISlideshowItem> AllItems {
            get { return itemsCollection; }
        }

        public IEnumerable<object> InternalItems {
            get { return itemsCollection; }
        }

        public string Name { get; set; }

        public string OpeningTitle { get; set; }

        public string ClosingTitle { get; set; }

        public TimeSpan SlideDuration { get; set; }

        public int VolumeMix { get; set; }
        

        public bool IsPanAndZoomEnabled { get; set; }
        public bool IsOwnMusicEnabled { get; set; }
        public bool IsNoBackgroundMusic { get; set; }
        #endregion

        public void Delete() {
            throw new NotImplementedException();
        }

        public void RearrangeItems(IList movedItems, int insertionIndex, bool isCopy) {
            throw new NotImplementedException();
        }

        public void RemoveItems(IEnumerable<ISlideshowItem> itemsToRemove) {
            throw new NotImplementedException();
        }

        public void OnFilesChanged(MediaLibraryFilesChangedEventArgs e) {
            throw new NotImplementedException();
        }

        public void RefreshLocalization() {
            throw new NotImplementedException();
        }
    }
}
