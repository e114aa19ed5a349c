/*
 * Turns per-category byte sizes into percentage shares and cumulative end positions for a stacked
 * storage-usage bar, and builds a label for each category. Changes to any size dependency property
 * or to IsIncludeContents, plus the Loaded event, run CalculateSizePecent. That method copies the
 * sizes into private fields, or zeroes them when contents are excluded. It then derives the
 * percentages, adjusts any share that reaches 100, and raises PropertyChanged for every derived
 * value. The derived values are plain properties, so bindings only see new values through
 * ReportPropertiesChanged. OtherSize is always read live from its dependency property and is never
 * cached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;

namespace BRWizard.Controls
{
    public partial class MediaFilesGraphicControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Snapshot of the five content sizes, written only by CalculateSizePecent. The text
        /// properties read these rather than the dependency properties, so the labels show the last
        /// computed values and show zero sizes while IsIncludeContents is false.
        /// </summary>
        private double imageSize;
        private double musicSize;
        private double videoSize;
        private double movieSize;
        private double tvShowSize;

        public MediaFilesGraphicControl()
        {
            InitializeComponent();
            // Computes once on load so sizes set before the control loads are drawn. Size
            // and IsIncludeContents changes recompute afterwards.
            Loaded += MediaFilesGraphicControl_Loaded;
        }

        void MediaFilesGraphicControl_Loaded(object sender, RoutedEventArgs e)
        {
            CalculateSizePecent();
        }

        public double ImageSize
        {
            get
            {
                return (double)GetValue(ImageSizeProperty);
            }
            set
            {
                SetValue(ImageSizeProperty, value);
            }
        }

        /// <summary>
        /// Backed by the field MusicSizeSizeProperty, which is registered under the name
        /// "MusicSize".
        /// </summary>
        public double MusicSize
        {
            get
            {
                return (double)GetValue(MusicSizeSizeProperty);
            }
            set
            {
                SetValue(MusicSizeSizeProperty, value);
            }
        }

        public double VideoSize
        {
            get
            {
                return (double)GetValue(VideoSizeProperty);
            }
            set
            {
                SetValue(VideoSizeProperty, value);
            }
        }

        public double MovieSize
        {
            get
            {
                return (double)GetValue(MovieSizeProperty);
            }
            set
            {
                SetValue(MovieSizeProperty, value);
            }
        }

        public double TVShowSize
        {
            get
            {
                return (double)GetValue(TVShowSizeProperty);
            }
            set
            {
                SetValue(TVShowSizeProperty, value);
            }
        }

        public double OtherSize
        {
            get
            {
                return (double)GetValue(OtherSizeProperty);
            }
            set
            {
                SetValue(OtherSizeProperty, value);
            }
        }

        /// <summary>
        /// Picks between the "my photos / my videos" and plain label variants. It has no change
        /// callback, so PhotoText and VideoText only pick up a new value the next time
        /// CalculateSizePecent raises their change notifications.
        /// </summary>
        public bool IsSupportMovieTVShow
        {
            get
            {
                return (bool)GetValue(IsSupportMovieTVShowProperty);
            }
            set
            {
                SetValue(IsSupportMovieTVShowProperty, value);
            }
        }

        /// <summary>
        /// Every size property registers this callback, so any size change recomputes the chart.
        /// </summary>
        private static void ValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The properties are registered as attached, so this callback can run for objects of
            // other types; the as-cast and null check ignore those.
            MediaFilesGraphicControl instance = obj as MediaFilesGraphicControl;
            if (instance != null)
            {
                instance.CalculateSizePecent();
            }
        }

        public bool IsIncludeContents
        {
            get
            {
                return (bool)GetValue(IsIncludeContentsProperty);
            }
            set
            {
                SetValue(IsIncludeContentsProperty, value);
            }
        }

        /// <summary>
        /// Not read anywhere in this class; it defaults to true.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return (bool)GetValue(IsLoadingProperty);
            }
            set
            {
                SetValue(IsLoadingProperty, value);
            }
        }

        private static void IsIncludeContentsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            MediaFilesGraphicControl instance = obj as MediaFilesGraphicControl;
            if (instance != null)
            {
                instance.CalculateSizePecent();
            }
        }

        /// <summary>
        /// Share of the total in the range 0 to 100. Like the other percent and end-position
        /// properties, it is set only by CalculateSizePecent and reported through
        /// ReportPropertiesChanged.
        /// </summary>
        public double ImageSizePecent
        {
            get;
            set;
        }

        public double MusicSizePecent
        {
            get;
            set;
        }

        public double VideoSizePecent
        {
            get;
            set;
        }

        public double MovieSizePecent
        {
            get;
            set;
        }

        public double TVShowSizePecent
        {
            get;
            set;
        }

        public double OtherSizePecent
        {
            get;
            set;
        }

        /// <summary>
        /// Cumulative boundaries along the bar, in the order Image, Music, Video, Movie, TVShow. A
        /// segment starts at the previous end and ends here. The Image segment starts at 0, and
        /// Other fills from TVShowSizePecentEndPos to about 100.
        /// </summary>
        public double MusicSizePencentEndPos
        {
            get;
            set;
        }

        public double VideoSizePecentEndPos
        {
            get;
            set;
        }

        public double MovieSizePecentEndPos
        {
            get;
            set;
        }

        public double TVShowSizePecentEndPos
        {
            get;
            set;
        }

        public string PhotoText
        {
            get
            {
                // The cast to long truncates fractional bytes. A result of zero or less shows only
                // the category name, with no size.
                long size = (long)imageSize;
                return size <= 0 ? (IsSupportMovieTVShow ? Strings.IDS_MY_PHOTOS : Strings.IDS_PHOTOS) : string.Format("{0} {1}", IsSupportMovieTVShow ? Strings.IDS_MY_PHOTOS : Strings.IDS_PHOTOS, FormatValueHelper.FormatFileSize(size));
            }
        }

        public string MusicText
        {
            get
            {
                // Same pattern as PhotoText: the name alone when the truncated size is zero or
                // less, otherwise the name followed by the formatted size.
                long size = (long)musicSize;
                return size <= 0 ? Strings.IDS_MEDIATYPE_AUDIO : string.Format("{0} {1}", Strings.IDS_MEDIATYPE_AUDIO, FormatValueHelper.FormatFileSize(size));
            }
        }

        public string VideoText
        {
            get
            {
                long size = (long)videoSize;
                return size <= 0 ? (IsSupportMovieTVShow ? Strings.IDS_MY_VIDEOS : Strings.IDS_VIDEOS) : string.Format("{0} {1}", IsSupportMovieTVShow ? Strings.IDS_MY_VIDEOS : Strings.IDS_VIDEOS, FormatValueHelper.FormatFileSize(size));
            }
        }

        public string MovieText
        {
            get
            {
                long size = (long)movieSize;
                return size <= 0 ? Strings.IDS_MOVIES : string.Format("{0} {1}", Strings.IDS_MOVIES, FormatValueHelper.FormatFileSize(size));
            }
        }

        public string TVShowText
        {
            get
            {
                long size = (long)tvShowSize;
                return size <= 0 ? Strings.IDS_TVSHOW : string.Format("{0} {1}", Strings.IDS_TVSHOW, FormatValueHelper.FormatFileSize(size));
            }
        }

        public string UserDataText
        {
            get
            {
                // Reads the OtherSize dependency property directly, so user data is labelled even
                // when IsIncludeContents is false.
                long size = (long)OtherSize;
                return size <= 0 ? Strings.IDS_USER_DATA : string.Format("{0} {1}", Strings.IDS_USER_DATA, FormatValueHelper.FormatFileSize(size));
            }
        }

        public string TotalSizeText
        {
            get
            {
                // Uses the cached content sizes plus the live OtherSize, matching the total used
                // for the percentages. It returns an empty string when the sum truncates to zero
                // or less.
                long size = (long)(imageSize + videoSize + musicSize + movieSize + tvShowSize + OtherSize);
                return size <= 0 ? "" : FormatValueHelper.FormatFileSize(size);
            }
        }

        private void CalculateSizePecent()
        {
            // When contents are excluded, only OtherSize counts toward the total, so user data
            // takes the whole bar.
            if (IsIncludeContents)
            {
                imageSize = ImageSize;
                musicSize = MusicSize;
                videoSize = VideoSize;
                movieSize = MovieSize;
                tvShowSize = TVShowSize;
            }
            else
            {
                imageSize = musicSize = videoSize = movieSize = tvShowSize = 0;
            }

            // Worked example: image 300, music 100, other 600, rest 0 gives a total of 1000, so
            // the shares are 30, 10 and 60.
            double totalSize = imageSize + musicSize + videoSize + movieSize + tvShowSize + OtherSize;

            // Guards against dividing by zero. With an empty total the bar is drawn as 100% user
            // data.
            if (totalSize > 0)
            {

                ImageSizePecent = imageSize / totalSize * 100;

                MusicSizePecent = musicSize / totalSize * 100;

                VideoSizePecent = videoSize / totalSize * 100;

                MovieSizePecent = movieSize / totalSize * 100;

                TVShowSizePecent = tvShowSize / totalSize * 100;

                OtherSizePecent = OtherSize / totalSize * 100;
            }
            else
            {
                VideoSizePecent = 0;
                MusicSizePecent = 0;
                ImageSizePecent = 0;
                MovieSizePecent = 0;
                TVShowSizePecent = 0;
                OtherSizePecent = 100;
            }

            // When a single share fills the bar, it is reduced by 0.001 and that sliver goes to
            // Other, or to Image when Other is the full one. Only the first matching branch runs,
            // and the assignment overwrites the receiving share. Example: with only music at 500,
            // Music becomes 99.999 and Other becomes 0.001.
            double space = 0.001;
            if (ImageSizePecent >= 100)
            {
                ImageSizePecent -= space;
                OtherSizePecent = space;
            }
            else if (MusicSizePecent >= 100)
            {
                MusicSizePecent -= space;
                OtherSizePecent = space;
            }
            else if (VideoSizePecent >= 100)
            {
                VideoSizePecent -= space;
                OtherSizePecent = space;
            }
            else if (MovieSizePecent >= 100)
            {
                MovieSizePecent -= space;
                OtherSizePecent = space;
            }
            else if (TVShowSizePecent >= 100)
            {
                TVShowSizePecent -= space;
                OtherSizePecent = space;
            }
            else if (OtherSizePecent >= 100)
            {
                OtherSizePecent -= space;
                ImageSizePecent = space;
            }

            // Continuing the worked example: the Music end is 30+10=40, and the Video, Movie and
            // TVShow ends all stay 40. Other then spans 40 to 100.
            MusicSizePencentEndPos = ImageSizePecent + MusicSizePecent;
            VideoSizePecentEndPos = MusicSizePencentEndPos + VideoSizePecent;
            MovieSizePecentEndPos = VideoSizePecentEndPos + MovieSizePecent;
            TVShowSizePecentEndPos = MovieSizePecentEndPos + TVShowSizePecent;

            // Raised only after every value has been recomputed, so bindings never read a mix of
            // old and new shares.
            ReportPropertiesChanged();
        }


        private void ReportPropertiesChanged()
        {
            // Copies the delegate to a local so an unsubscribe between the null check and the
            // calls cannot cause a null invocation.
            var handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("ImageSizePecent"));
                handler(this, new PropertyChangedEventArgs("MusicSizePecent"));
                handler(this, new PropertyChangedEventArgs("VideoSizePecent"));
                handler(this, new PropertyChangedEventArgs("MovieSizePecent"));
                handler(this, new PropertyChangedEventArgs("TVShowSizePecent"));
                handler(this, new PropertyChangedEventArgs("OtherSizePecent"));

                handler(this, new PropertyChangedEventArgs("MusicSizePencentEndPos"));
                handler(this, new PropertyChangedEventArgs("VideoSizePecentEndPos"));
                handler(this, new PropertyChangedEventArgs("MovieSizePecentEndPos"));
                handler(this, new PropertyChangedEventArgs("TVShowSizePecentEndPos"));
                // The text properties compute their values on each read, so they only refresh
                // through these notifications.
                handler(this, new PropertyChangedEventArgs("TotalSizeText"));

                handler(this, new PropertyChangedEventArgs("PhotoText"));
                handler(this, new PropertyChangedEventArgs("MusicText"));
                handler(this, new PropertyChangedEventArgs("VideoText"));
                handler(this, new PropertyChangedEventArgs("MovieText"));
                handler(this, new PropertyChangedEventArgs("TVShowText"));
                handler(this, new PropertyChangedEventArgs("UserDataText"));
            }
        }



        #region Dependency Properties

        /// <summary>
        /// The default must be a double (0.0D); WPF rejects a default value whose type differs from
        /// the registered property type. Every size property shares the ValueChanged callback.
        /// </summary>
        public static readonly DependencyProperty ImageSizeProperty =
            DependencyProperty.RegisterAttached("ImageSize", typeof(double), typeof(MediaFilesGraphicControl),
            new PropertyMetadata(0.0D, ValueChanged));

        public static readonly DependencyProperty MusicSizeSizeProperty =
            DependencyProperty.RegisterAttached("MusicSize", typeof(double), typeof(MediaFilesGraphicControl),
            new PropertyMetadata(0.0D, ValueChanged));

        public static readonly DependencyProperty VideoSizeProperty =
            DependencyProperty.RegisterAttached("VideoSize", typeof(double), typeof(MediaFilesGraphicControl),
            new PropertyMetadata(0.0D, ValueChanged));

        public static readonly DependencyProperty MovieSizeProperty =
            DependencyProperty.RegisterAttached("MovieSize", typeof(double), typeof(MediaFilesGraphicControl),
            new PropertyMetadata(0.0D, ValueChanged));

        public static readonly DependencyProperty TVShowSizeProperty =
            DependencyProperty.RegisterAttached("TVShowSize", typeof(double), typeof(MediaFilesGraphicControl),
            new PropertyMetadata(0.0D, ValueChanged));

        public static readonly DependencyProperty OtherSizeProperty =
            DependencyProperty.RegisterAttached("OtherSize", typeof(double), typeof(MediaFilesGraphicControl),
            new PropertyMetadata(0.0D, ValueChanged));

        /// <summary>
        /// Registered with no change callback and defaults to true.
        /// </summary>
        public static readonly DependencyProperty IsSupportMovieTVShowProperty =
            DependencyProperty.Register("IsSupportMovieTVShow", typeof(bool), typeof(MediaFilesGraphicControl),
            new PropertyMetadata(true));

        /// <summary>
        /// Defaults to true, so sizes are charted unless a caller turns this off. Changing it
        /// recomputes the chart through IsIncludeContentsChanged.
        /// </summary>
        public static readonly DependencyProperty IsIncludeContentsProperty =
            DependencyProperty.RegisterAttached("IsIncludeContents", typeof(bool), typeof(MediaFilesGraphicControl),
            new PropertyMetadata(true, IsIncludeContentsChanged));

        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.RegisterAttached("IsLoading", typeof(bool), typeof(MediaFilesGraphicControl),
            new PropertyMetadata(true));

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

    }
}
