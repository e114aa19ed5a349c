using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Plugin.FaceScannerLib;
using Elnolin.Sdk.Properties;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// A face of the face views: the library item of its photo with the face's row (key, state,
    /// person, match) and the face's own thumbnail, which a background thread reads from the face
    /// scanner's thumbnail store while the item is shown. Two items are equal when they stand for
    /// the same face (several faces share a photo).
    /// </summary>
    public class FaceItemViewModel : LibraryItemViewModel
    {
        /// <summary>
        /// The item of a person that has no face.
        /// </summary>
        public static readonly FaceItemViewModel Empty = new FaceItemViewModel { FaceKey = -1, PersonKey = -1, MatchedFaceKey = -1, PersonKeyFaceKey = -1 };

        private static readonly object cacheLock = new object();
        private static readonly Dictionary<long, ImageSource> thumbnailCache = new Dictionary<long, ImageSource>();
        private static readonly List<long> cacheOrder = new List<long>();
        private static BlockingCollection<FaceItemViewModel> thumbnailQueue = new BlockingCollection<FaceItemViewModel>();
        private static Thread thumbnailThread;
        private static ImageSource defaultFaceThumbnail;

        private bool isPhotoView;
        private FaceState faceKind;
        private string personName;
        private UnnamedFaceState unnamedFaceState = UnnamedFaceState.Undefined;
        private int renderingCount;

        public FaceItemViewModel()
        {
        }

        /// <summary>
        /// The item of a face cluster's picture (a face group's preview).
        /// </summary>
        public FaceItemViewModel(Picture picture, FaceTag tag)
        {
            if (picture == null)
            {
                throw new ArgumentNullException("picture");
            }

            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            FileKey = picture.Key;
            Tag = tag;
            FaceKey = tag.Cluster == null ? -1 : tag.Cluster.Key;
            PersonKey = -1;
            MatchedFaceKey = -1;
            PersonKeyFaceKey = -1;
        }

        /// <summary>
        /// Raised when the user did something with a face item (the sender).
        /// </summary>
        public static event EventHandler<FaceActionEventArgs> FaceChanged;

        /// <summary>
        /// Raised when a face item (the sender) was marked or unmarked.
        /// </summary>
        public static event EventHandler IsMarkedChanged;

        /// <summary>
        /// The image shown for a face whose thumbnail is not there (blank placeholder).
        /// </summary>
        public static ImageSource DefaultFaceThumbnail
        {
            get
            {
                if (defaultFaceThumbnail == null)
                {
                    var blank = BitmapSource.Create(1, 1, 96, 96, PixelFormats.Bgra32, null, new byte[4], 4);
                    blank.Freeze();
                    defaultFaceThumbnail = blank;
                }

                return defaultFaceThumbnail;
            }
        }

        public FaceTag Tag { get; private set; }

        public long FaceKey { get; set; }

        public string FaceGuid { get; set; }

        /// <summary>
        /// The face's place in its photo, as FaceLocation writes it.
        /// </summary>
        public string FaceLocation { get; set; }

        public FaceState FaceKind
        {
            get { return faceKind; }
            set
            {
                if (faceKind != value)
                {
                    faceKind = value;
                    ReportPropertyChanged("FaceKind", "IsConfirmed", "IsSuggested");
                }
            }
        }

        /// <summary>
        /// The face's state as stored (queries sort by it).
        /// </summary>
        public int FaceKindAsNumber { get; set; }

        public long PersonKey { get; set; }

        /// <summary>
        /// The person's key under the name of the person table's column.
        /// </summary>
        public long PKPerson
        {
            get { return PersonKey; }
        }

        public string PersonName
        {
            get { return personName; }
            set
            {
                if (personName != value)
                {
                    personName = value;
                    ReportPropertyChanged("PersonName");
                }
            }
        }

        /// <summary>
        /// The kind of the face's person as a number (queries sort by it).
        /// </summary>
        public int PersonKindAsNumber { get; set; }

        /// <summary>
        /// The key of the face that stands for the face's person.
        /// </summary>
        public long PersonKeyFaceKey { get; set; }

        public long PersonKeyFace
        {
            get { return PersonKeyFaceKey; }
            set { PersonKeyFaceKey = value; }
        }

        public FacesPersonViewModel Person { get; set; }

        public long MatchedFaceKey { get; set; }

        public double MatchingScore { get; set; }

        public bool IsEmptyFace
        {
            get { return ReferenceEquals(this, Empty); }
        }

        public bool IsConfirmed
        {
            get { return FaceKind == FaceState.Confirmed; }
        }

        public bool IsSuggested
        {
            get { return FaceKind == FaceState.Suggested; }
        }

        /// <summary>
        /// Whether the item shows its whole photo instead of the face.
        /// </summary>
        public bool IsPhotoView
        {
            get { return isPhotoView; }
            set
            {
                if (isPhotoView != value)
                {
                    isPhotoView = value;
                    ReportPropertyChanged("IsPhotoView");
                }
            }
        }

        public UnnamedFaceState UnnamedFaceState
        {
            get { return unnamedFaceState; }
            private set
            {
                if (unnamedFaceState != value)
                {
                    unnamedFaceState = value;
                    ReportPropertyChanged("UnnamedFaceState");
                }
            }
        }

        /// <summary>
        /// The face's own thumbnail, once read; the default image until then.
        /// </summary>
        public ImageSource FaceThumbnail
        {
            get
            {
                lock (cacheLock)
                {
                    ImageSource thumbnail;
                    if (thumbnailCache.TryGetValue(FaceKey, out thumbnail))
                    {
                        return thumbnail;
                    }
                }

                return DefaultFaceThumbnail;
            }
        }

        /// <summary>
        /// Works out how sure the face of an unnamed person is: the person's key face is
        /// confirmed, and so is a face matched at MinConfirmedScore or above to a confirmed face;
        /// any other face is suggested.
        /// </summary>
        public void CalculateUnnamedFaceState(bool isKeyFace, FaceItemViewModel matchedFace = null)
        {
            if (isKeyFace)
            {
                UnnamedFaceState = UnnamedFaceState.Confirmed;
            }
            else if (matchedFace != null && matchedFace.UnnamedFaceState == UnnamedFaceState.Confirmed && MatchingScore >= CommonSettings.Instance.MinConfirmedScore)
            {
                UnnamedFaceState = UnnamedFaceState.Confirmed;
            }
            else
            {
                UnnamedFaceState = UnnamedFaceState.Suggested;
            }
        }

        public override void RenderingStarted(FrameworkElement itemContainer)
        {
            base.RenderingStarted(itemContainer);
            if (Interlocked.Increment(ref renderingCount) == 1 && !IsEmptyFace && !string.IsNullOrEmpty(FaceGuid))
            {
                RequestThumbnail(this);
            }
        }

        public override void RenderingStopped(FrameworkElement itemContainer)
        {
            base.RenderingStopped(itemContainer);
            Interlocked.Decrement(ref renderingCount);
        }

        /// <summary>
        /// The face left the views: its thumbnail is dropped from the cache.
        /// </summary>
        public void OnRemoved()
        {
            lock (cacheLock)
            {
                thumbnailCache.Remove(FaceKey);
                cacheOrder.Remove(FaceKey);
            }
        }

        /// <summary>
        /// Keeps the given percentage of the cached face thumbnails, the ones read last.
        /// </summary>
        public static void CutDownThumbnailCache(int reservedPercent)
        {
            lock (cacheLock)
            {
                int keep = cacheOrder.Count * Math.Max(0, Math.Min(100, reservedPercent)) / 100;
                foreach (var key in cacheOrder.Take(cacheOrder.Count - keep).ToList())
                {
                    thumbnailCache.Remove(key);
                    cacheOrder.Remove(key);
                }
            }
        }

        /// <summary>
        /// Ends the thread that reads face thumbnails (the main window closes).
        /// </summary>
        public static void CloseFaceThumbnailThread()
        {
            lock (cacheLock)
            {
                thumbnailQueue.CompleteAdding();
                thumbnailThread = null;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as FaceItemViewModel;
            if (other == null || FaceKey <= 0 || other.FaceKey <= 0)
            {
                return ReferenceEquals(this, obj);
            }

            return FaceKey == other.FaceKey;
        }

        public override int GetHashCode()
        {
            return FaceKey <= 0 ? base.GetHashCode() : FaceKey.GetHashCode();
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "IsMarked")
            {
                IsMarkedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private static void RequestThumbnail(FaceItemViewModel item)
        {
            lock (cacheLock)
            {
                if (thumbnailCache.ContainsKey(item.FaceKey) || thumbnailQueue.IsAddingCompleted)
                {
                    return;
                }

                if (thumbnailThread == null)
                {
                    thumbnailThread = new Thread(ReadThumbnails) { IsBackground = true, Name = "FaceThumbnailThread" };
                    thumbnailThread.Start(thumbnailQueue);
                }

                thumbnailQueue.Add(item);
            }
        }

        private static void ReadThumbnails(object queue)
        {
            foreach (var item in ((BlockingCollection<FaceItemViewModel>)queue).GetConsumingEnumerable())
            {
                ImageSource thumbnail = null;
                try
                {
                    using (var stream = FaceThumbnailProvider.Instance.GetThumbnailStream(item.FaceGuid))
                    {
                        if (stream != null)
                        {
                            var image = new BitmapImage();
                            image.BeginInit();
                            image.CacheOption = BitmapCacheOption.OnLoad;
                            image.StreamSource = stream;
                            image.EndInit();
                            image.Freeze();
                            thumbnail = image;
                        }
                    }
                }
                catch (Exception e)
                {
                    // A damaged thumbnail leaves the default image.
                    Trace.TraceError("FaceItemViewModel: " + e.Message);
                }

                if (thumbnail == null)
                {
                    continue;
                }

                lock (cacheLock)
                {
                    thumbnailCache[item.FaceKey] = thumbnail;
                    cacheOrder.Remove(item.FaceKey);
                    cacheOrder.Add(item.FaceKey);
                }

                item.ReportPropertyChanged("FaceThumbnail");
            }
        }
    }
}
