using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.DataModel;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;
using MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Publishing ("MainViewMode.Publish", with the items to publish as ItemContext): the items turned into publish
    /// entries by their content (slideshows; photos, or photos and videos, as one quick slideshow; videos; music), and
    /// the data model the publish operations render from them.
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.Publish")]
    public class PublishViewModel : MainViewModelBase
    {
        private readonly ObservableCollection<PublishItem> itemsSource = new ObservableCollection<PublishItem>();
        private string publishContentViewMode;

        public PublishViewModel()
        {
            Items = CollectionViewSource.GetDefaultView(itemsSource);
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.Closing += MainWindowClosing;
            }
        }

        /// <summary>
        /// The kind of content published ("PublishContentViewMode.Slideshow", ".Image", ".Image&amp;Video", ".Video",
        /// ".Music").
        /// </summary>
        public string PublishContentViewMode
        {
            get { return publishContentViewMode; }
            set
            {
                if (publishContentViewMode != value)
                {
                    publishContentViewMode = value;
                    ReportPropertyChanged(nameof(PublishContentViewMode));
                }
            }
        }

        public ObservableCollection<PublishItem> ItemsSource
        {
            get { return itemsSource; }
        }

        public ICollectionView Items { get; private set; }

        /// <summary>
        /// Whether the operations transcode without asking the user first.
        /// </summary>
        public bool ForceDialogFreeTranscoding { get; set; }

        /// <summary>
        /// Exports the slideshow entries (selected photos are one) to a video file: the save-as screen asks for the
        /// file's settings and runs the export to file (PublishFileOperation).
        /// </summary>
        public ICommand PublishToFileCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => itemsSource.OfType<PublishItemSlideshow>().Any(),
                    ExecuteCallback = parameter => CompositionHelper.Default.Container.GetExportedValue<SaveAsViewModel>()
                        .TryPublishFile(itemsSource.OfType<PublishItemSlideshow>().Select(item => item.SlideshowViewModel).ToList(), "PublishContentViewMode.Slideshow")
                };
            }
        }

        /// <summary>
        /// Uploads the items shown (the upload screen runs the upload, PublishUploadOperation).
        /// </summary>
        public ICommand UploadCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => ItemContext is IEnumerable && itemsSource.Count > 0,
                    ExecuteCallback = parameter => CompositionHelper.Default.Container.GetExportedValue<UploadViewModel>()
                        .TryUpload((IEnumerable)ItemContext, PublishContentViewMode)
                };
            }
        }

        /// <summary>
        /// Whether every entry can be published; the broken files (null for none) are the files known not to read.
        /// </summary>
        public virtual bool PreemptiveCheck(IEnumerable<string> brokenFiles)
        {
            var broken = brokenFiles ?? Enumerable.Empty<string>();
            bool dialogShown;
            return itemsSource.All(item => item.PreemptiveCheck(broken, out dialogShown, !ForceDialogFreeTranscoding));
        }

        /// <summary>
        /// The data model of the entries, as the publish engine renders it.
        /// </summary>
        public virtual PublishDataModel CreateDataModel(bool processRotationVideo)
        {
            var publishDataModel = CompositionHelper.Default.Container.GetExportedValue<PublishDataModel>();
            foreach (var item in itemsSource)
            {
                var slideshowItem = item as PublishItemSlideshow;
                var videoItem = item as PublishItemVideo;
                var musicItem = item as PublishItemMusic;
                if (slideshowItem != null)
                {
                    publishDataModel.AddSlideshow(CreateDataItem(slideshowItem));
                }
                else if (videoItem != null)
                {
                    publishDataModel.AddVideo(videoItem.PublishTitle, videoItem.Uri, videoItem.Duration,
                        videoItem.Thumbnail != videoItem.DefaultThumbnail ? videoItem.Thumbnail : videoItem.AutoSizeThumbnail);
                }
                else if (musicItem != null)
                {
                    publishDataModel.AddMusic(musicItem.Uri, musicItem.Artist, musicItem.Album, musicItem.PublishTitle, musicItem.Duration);
                }
            }

            return publishDataModel;
        }

        /// <summary>
        /// A slideshow entry as the data model's slideshow: a quick slideshow of selected photos takes the photo time of
        /// the slideshow; a slideshow of the library takes all its settings.
        /// </summary>
        private static PublishDataItemSlideshow CreateDataItem(PublishItemSlideshow item)
        {
            var slideshow = item.SlideshowViewModel;
            var dataItem = CompositionHelper.Default.Container.GetExportedValue<PublishDataItemSlideshow>();
            dataItem.Title = item.PublishTitle;
            dataItem.Description = item.PublishTitle;
            if (slideshow is PublishSlideshowViewModel)
            {
                dataItem.Theme = null;
                dataItem.AddRange(new QuickSlideshowSettings { SlideCoreDuration = slideshow.SlideDuration }, item.Items);
                return dataItem;
            }

            dataItem.SkipIntro = slideshow.SkipIntro;
            dataItem.SkipOutro = slideshow.SkipOutro;
            dataItem.OpeningTitle = slideshow.OpeningTitle;
            dataItem.ClosingTitle = slideshow.ClosingTitle;
            dataItem.SlideDuration = slideshow.SlideDuration;
            dataItem.TransitionDuration = TimeSpan.FromSeconds(1);
            dataItem.VolumeMix = slideshow.VolumeMix;
            dataItem.IsPanAndZoomEnabled = slideshow.IsPanAndZoomEnabled;
            dataItem.Theme = slideshow.Theme;
            dataItem.IsOwnMusicEnabled = slideshow.IsOwnMusicEnabled;
            dataItem.IsNoBackgroundMusic = slideshow.IsNoBackgroundMusic;
            dataItem.QuickSlideshowSettings = null;
            dataItem.AppendItems(slideshow.AllItems.ToList());
            return dataItem;
        }

        /// <summary>
        /// The content kind of the items: slideshows, photos, photos and videos, videos or music; null for anything else
        /// (nothing, or a mix that cannot be published together).
        /// </summary>
        protected static string GetViewModeFromContent(IEnumerable items)
        {
            var list = items == null ? new List<object>() : items.Cast<object>().ToList();
            if (list.Count == 0)
            {
                return null;
            }

            if (list.All(item => item is SlideshowViewModel))
            {
                return "PublishContentViewMode.Slideshow";
            }

            if (!list.All(item => item is LibraryItemViewModel))
            {
                return null;
            }

            var kinds = list.Cast<LibraryItemViewModel>().Select(item => item.MediaKind).Distinct().ToList();
            if (kinds.All(kind => kind == MediaKind.Image))
            {
                return "PublishContentViewMode.Image";
            }

            if (kinds.All(kind => kind == MediaKind.Image || kind == MediaKind.Video))
            {
                return kinds.Contains(MediaKind.Image) ? "PublishContentViewMode.Image&Video" : "PublishContentViewMode.Video";
            }

            return kinds.All(kind => kind == MediaKind.Audio) ? "PublishContentViewMode.Music" : null;
        }

        /// <summary>
        /// Turns the items into publish entries by the content view mode; false when none results.
        /// </summary>
        public bool SetItems(IEnumerable newItems)
        {
            var list = newItems == null ? new List<object>() : newItems.Cast<object>().ToList();
            int position = 0;
            switch (PublishContentViewMode)
            {
                case "PublishContentViewMode.Slideshow":
                    foreach (var slideshow in list.OfType<SlideshowViewModel>())
                    {
                        itemsSource.Add(new PublishItemSlideshow(position++, slideshow));
                    }

                    break;

                case "PublishContentViewMode.Image":
                case "PublishContentViewMode.Image&Video":
                    var slides = list.OfType<LibraryItemViewModel>().ToList();
                    if (slides.Count > 0)
                    {
                        itemsSource.Add(new PublishItemSlideshow(position, new PublishSlideshowViewModel(Strings.IDS_SLIDESHOW, slides)));
                    }

                    break;

                case "PublishContentViewMode.Video":
                    foreach (var video in list.OfType<LibraryItemViewModel>())
                    {
                        itemsSource.Add(new PublishItemVideo(position++, video) { PublishTitle = video.DisplayName });
                    }

                    break;

                case "PublishContentViewMode.Music":
                    foreach (var track in list.OfType<LibraryItemViewModel>())
                    {
                        itemsSource.Add(new PublishItemMusic(position++, track)
                        {
                            PublishTitle = track.DisplayName,
                            PublishArtist = track.Artist,
                            PublishAlbum = track.Album,
                            PublishDuration = track.Duration.TotalSeconds
                        });
                    }

                    break;
            }

            return itemsSource.Count > 0;
        }

        /// <summary>
        /// Shown with the items to publish as ItemContext, the view turns them into its entries.
        /// </summary>
        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);
            var items = newValue as IEnumerable;
            if (items == null || newValue is string)
            {
                return;
            }

            itemsSource.Clear();
            PublishContentViewMode = GetViewModeFromContent(items);
            if (PublishContentViewMode != null)
            {
                SetItems(items);
            }
        }

        /// <summary>
        /// Called when the main window is about to close; a view whose publishing runs may cancel the close.
        /// </summary>
        protected virtual void MainWindowClosing(object sender, CancelEventArgs e)
        {
        }
    }
}
