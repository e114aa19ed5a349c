using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// One candidate of the movie information a library movie or TV show may take (its own, an online
    /// match or the user's): id, title, year, original name, rating and cover.
    /// </summary>
    public abstract class MatchMovieItemViewModel : INotifyPropertyChanged, IDisposable
    {
        private int id;
        private string title;
        private string year;
        private string originalName;
        private string rating;
        private ImageSource coverImage;
        private Uri coverImageUri;
        private Stream coverImageStream;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The online (TMDb) id; 0 when the candidate has none.
        /// </summary>
        public virtual int Id
        {
            get { return id; }
            set { id = value; ReportPropertyChanged(nameof(Id)); }
        }

        public virtual string Title
        {
            get { return title; }
            set { title = value; ReportPropertyChanged(nameof(Title)); }
        }

        public virtual string Year
        {
            get { return year; }
            set { year = value; ReportPropertyChanged(nameof(Year)); }
        }

        public virtual string OriginalName
        {
            get { return originalName; }
            set { originalName = value; ReportPropertyChanged(nameof(OriginalName)); }
        }

        public virtual string Rating
        {
            get { return rating; }
            set { rating = value; ReportPropertyChanged(nameof(Rating)); }
        }

        public ImageSource CoverImage
        {
            get { return coverImage; }
            set { coverImage = value; ReportPropertyChanged(nameof(CoverImage)); }
        }

        /// <summary>
        /// Where the cover comes from (a web address or a local file); null when there is none.
        /// </summary>
        public Uri CoverImageUri
        {
            get { return coverImageUri; }
            set { coverImageUri = value; ReportPropertyChanged(nameof(CoverImageUri)); }
        }

        /// <summary>
        /// The local image file the user chose as cover; null otherwise.
        /// </summary>
        public string CoverImageFile { get; set; }

        /// <summary>
        /// The downloaded cover: setting it decodes it into CoverImage (a null or unreadable stream
        /// leaves no cover). The stream is kept until the candidate is disposed.
        /// </summary>
        public Stream CoverImageStream
        {
            get { return coverImageStream; }
            set
            {
                coverImageStream = value;
                if (value == null)
                {
                    return;
                }

                if (value.CanSeek)
                {
                    value.Seek(0, SeekOrigin.Begin);
                }

                var frame = BitmapFrame.Create(value, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                frame.Freeze();
                CoverImage = frame;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && coverImageStream != null)
            {
                coverImageStream.Dispose();
                coverImageStream = null;
            }
        }

        protected void ReportPropertyChanged(params string[] propertyNames)
        {
            var handler = PropertyChanged;
            if (handler == null)
            {
                return;
            }

            foreach (var propertyName in propertyNames)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
