using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;

using MediaObjectId = Ellemex.Framework.SmmContracts.MediaObjectId;
using ThumbnailSize = Ellemex.Framework.SmmContracts.ThumbnailSize;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// A library file as the views show it. The values are a copy of the file's columns taken when
    /// the view model is made (from a <see cref="File"/>, from another view model, or set one by one
    /// by a query that projects the files into view models); the file itself is read again by its
    /// key when it is needed.
    /// </summary>
    public class LibraryItemViewModel : IUIMediaItem, IVirtualizingAware
    {
        private bool isMarked;
        private bool isHidden;
        private int rating;
        private int postProcessingRotation;
        private ErrorState errorState;
        private string tagString;
        private string personString;
        private ThumbnailState thumbnailState;
        private File fileEntity;

        public LibraryItemViewModel()
        {
        }

        public LibraryItemViewModel(File file)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            fileEntity = file;
            FileKey = file.PKFile;
            thumbnailState = file.ThumbnailState;
            RawFileName = file.FileName;
            Extension = file.Extension;
            FileSize = file.FileSize;
            FileCreationTime = file.FileCreationTime;
            FileModificationTime = file.FileModificationTime;
            MediaKindString = file.MediaKindString;
            MimeType = file.MimeType;
            EventName = file.EventName;
            ItemImportTime = file.ItemImportTime;
            ItemCreationTime = file.ItemCreationTime;
            Title = file.Title;
            Album = file.Album;
            Artist = file.Artist;
            AlbumArtist = file.AlbumArtist;
            Genre = file.Genre;
            Comment = file.Comment;
            rating = file.Rating;
            TrackNumber = file.TrackNumber;
            DiskNumber = file.DiskNumber;
            ProductionYear = file.ProductionYear;
            Duration = TimeSpan.FromTicks(file.Duration);
            Width = file.Width;
            Height = file.Height;
            AspectRatio = (float)file.AspectRatio;
            Latitude = file.Latitude ?? double.MinValue;
            Longitude = file.Longitude ?? double.MinValue;
            City = file.City;
            Country = file.Country;
            CountryCode = file.CountryCode;
            Copyright = file.Copyright;
            Creator = file.Creator;
            FileAttributes = file.FileAttributes;
            isHidden = file.IsHidden ?? false;
            isMarked = file.IsEdited != 0;
            postProcessingRotation = file.PostProcessingRotation;
            IsFileRemoved = file.IsRemoved;
            LastPlayedTime = file.LastPlayedTime;
            var folder = file.Folder;
            if (folder != null && folder.Drive != null)
            {
                RawDriveName = folder.Drive.DriveName;
                RawFolderName = folder.FolderName;
            }
            Uri = file.Uri;
        }

        public LibraryItemViewModel(LibraryItemViewModel source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            fileEntity = source.fileEntity;
            FileKey = source.FileKey;
            thumbnailState = source.thumbnailState;
            tagString = source.tagString;
            personString = source.personString;
            RawFileName = source.RawFileName;
            RawDriveName = source.RawDriveName;
            RawFolderName = source.RawFolderName;
            Extension = source.Extension;
            FileSize = source.FileSize;
            FileCreationTime = source.FileCreationTime;
            FileModificationTime = source.FileModificationTime;
            MediaKindString = source.MediaKindString;
            MimeType = source.MimeType;
            EventName = source.EventName;
            ItemImportTime = source.ItemImportTime;
            ItemCreationTime = source.ItemCreationTime;
            Title = source.Title;
            Album = source.Album;
            Artist = source.Artist;
            AlbumArtist = source.AlbumArtist;
            Genre = source.Genre;
            Comment = source.Comment;
            rating = source.rating;
            TrackNumber = source.TrackNumber;
            DiskNumber = source.DiskNumber;
            ProductionYear = source.ProductionYear;
            Duration = source.Duration;
            Width = source.Width;
            Height = source.Height;
            AspectRatio = source.AspectRatio;
            Latitude = source.Latitude;
            Longitude = source.Longitude;
            City = source.City;
            Country = source.Country;
            CountryCode = source.CountryCode;
            Copyright = source.Copyright;
            Creator = source.Creator;
            FileAttributes = source.FileAttributes;
            isHidden = source.isHidden;
            isMarked = source.isMarked;
            postProcessingRotation = source.postProcessingRotation;
            errorState = source.errorState;
            IsFileRemoved = source.IsFileRemoved;
            IsFileOffline = source.IsFileOffline;
            LastPlayedTime = source.LastPlayedTime;
            Uri = source.Uri;
        }

        /// <summary>
        /// The key of the file in the library (File.PKFile).
        /// </summary>
        public long FileKey { get; set; }

        /// <summary>
        /// The file name without its extension, as the library stores it.
        /// </summary>
        public string RawFileName { get; set; }

        /// <summary>
        /// The name of the drive the file's folder is on, as the library stores it (a URI).
        /// </summary>
        public string RawDriveName { get; set; }

        /// <summary>
        /// The folder column of the file (a query fills it with the drive name).
        /// </summary>
        public string RawFolderName { get; set; }

        /// <summary>
        /// The duration column (ticks), for queries.
        /// </summary>
        public long RawDuration
        {
            get { return Duration.Ticks; }
            set { Duration = TimeSpan.FromTicks(value); }
        }

        public string MediaKindString { get; set; }

        public int FileAttributes { get; set; }

        public DateTime? LastPlayedTime { get; set; }

        /// <summary>
        /// The library that holds the item (the local library).
        /// </summary>
        protected LibraryAdapter LibraryAdapter
        {
            get { return MediaLibraries.LocalLibrary; }
        }

        /// <summary>
        /// The library's file entity of the item, read on the library thread. Where the library
        /// holds no file of this key, InvalidOperationException is thrown.
        /// </summary>
        public File FileEntity
        {
            get
            {
                if (fileEntity == null)
                {
                    long key = FileKey;
                    fileEntity = LibraryAdapter.Invoke(mediaLibrary => File.GetFile(mediaLibrary.Entities, key));
                    if (fileEntity == null)
                    {
                        throw new InvalidOperationException("Need valid mapping");
                    }
                }

                return fileEntity;
            }
        }

        public ThumbnailState ThumbnailState
        {
            get
            {
                return thumbnailState;
            }

            set
            {
                if (thumbnailState != value)
                {
                    thumbnailState = value;
                    ReportPropertyChanged("ThumbnailState", "IsThumbnailRetrieved");
                }
            }
        }

        /// <summary>
        /// True once the thumbnail of the file is at hand (or known to be missing).
        /// </summary>
        public bool IsThumbnailRetrieved
        {
            get { return thumbnailState != ThumbnailState.ExtractAsynchronously; }
        }

        /// <summary>
        /// The names of the tags of the item, comma separated.
        /// </summary>
        public string TagString
        {
            get
            {
                return tagString;
            }

            set
            {
                if (tagString != value)
                {
                    tagString = value;
                    ReportPropertyChanged("TagString");
                }
            }
        }

        /// <summary>
        /// The names of the persons on the item, comma separated.
        /// </summary>
        public string PersonString
        {
            get
            {
                return personString;
            }

            set
            {
                if (personString != value)
                {
                    personString = value;
                    ReportPropertyChanged("PersonString");
                }
            }
        }

        /// <summary>
        /// True when the file is on a drive of this machine (a file URI).
        /// </summary>
        public bool IsLocalFile
        {
            get { return Uri != null && Uri.IsFile; }
        }

        /// <summary>
        /// Opens the Windows Explorer at the file, with the file selected.
        /// </summary>
        public void OpenInWindowsExplorer()
        {
            if (IsLocalFile)
            {
                Process.Start("explorer.exe", "/select,\"" + Uri.LocalPath + "\"");
            }
        }

        /// <summary>
        /// True when the file is a OneDrive placeholder whose content is not on this machine.
        /// </summary>
        public bool IsOneDriveFileOffline
        {
            get { return (FileAttributes & (int)FileAttributes_RecallOnDataAccess) != 0 || (FileAttributes & (int)System.IO.FileAttributes.Offline) != 0; }
        }

        // FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS: the content is fetched from the cloud when read.
        private const int FileAttributes_RecallOnDataAccess = 0x400000;

        #region IMediaItemBase

        public MediaKind MediaKind
        {
            get
            {
                MediaKind kind;
                return !string.IsNullOrEmpty(MediaKindString) && Enum.TryParse(MediaKindString, true, out kind) ? kind : MediaKind.None;
            }
            set
            {
                MediaKindString = value.ToString();
            }
        }

        /// <summary>
        /// The file's location; when not given, built from the drive, folder and file name columns.
        /// </summary>
        public Uri Uri
        {
            get
            {
                if (uri == null && RawDriveName != null && RawFileName != null)
                {
                    uri = Ellemex.Framework.MediaLibrary.Helper.LibraryPathHelper.BuildUri(RawDriveName, RawFolderName, RawFileName + Extension);
                }

                return uri;
            }

            set
            {
                uri = value;
            }
        }

        private Uri uri;

        #endregion

        #region IMediaItem

        public string Album { get; set; }

        public string AlbumArtist { get; set; }

        public string Artist { get; set; }

        public float AspectRatio { get; set; }

        public string City { get; set; }

        public string Comment { get; set; }

        public string Copyright { get; set; }

        public string Country { get; set; }

        public string CountryCode { get; set; }

        public string Creator { get; set; }

        public int DiskNumber { get; set; }

        /// <summary>
        /// The title, or the file name where there is none.
        /// </summary>
        public string DisplayName
        {
            get { return !string.IsNullOrEmpty(Title) ? Title : FileName; }
        }

        public TimeSpan Duration { get; set; }

        public ErrorState ErrorState
        {
            get { return errorState; }
        }

        public string EventName { get; set; }

        public string Extension { get; set; }

        public DateTime FileCreationTime { get; set; }

        public DateTime FileModificationTime { get; set; }

        public string FileName
        {
            get { return RawFileName == null ? null : Uri.UnescapeDataString(RawFileName); }
        }

        public long FileSize { get; set; }

        public string Genre { get; set; }

        public int Height { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsFileOffline { get; set; }

        public bool IsFileRemoved { get; set; }

        public bool IsHidden
        {
            get { return isHidden; }
            internal set { isHidden = value; }
        }

        public bool IsInLibrary
        {
            get { return FileKey != 0; }
        }

        public bool IsMarked
        {
            get { return isMarked; }
            set
            {
                if (isMarked != value)
                {
                    isMarked = value;
                    ReportPropertyChanged("IsMarked");
                }
            }
        }

        public DateTime ItemCreationTime { get; set; }

        public DateTime ItemImportTime { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// True when the item has a place: a file without GPS data is read with both coordinates at
        /// double.MinValue.
        /// </summary>
        public bool IsGPSInfoValid
        {
            get { return Latitude != double.MinValue && Longitude != double.MinValue; }
        }

        public string MimeType { get; set; }

        public int PostProcessingRotation
        {
            get { return postProcessingRotation; }
            internal set { postProcessingRotation = value; }
        }

        public int ProductionYear { get; set; }

        public int Rating
        {
            get { return rating; }
            set
            {
                if (rating != value)
                {
                    rating = value;
                    ReportPropertyChanged("Rating");
                }
            }
        }

        public string Title { get; set; }

        public int TrackNumber { get; set; }

        public int Width { get; set; }

        public void SetErrorState(ErrorState value)
        {
            if (errorState != value)
            {
                errorState = value;
                ReportPropertyChanged("ErrorState");
            }
        }

        public void SetIsHidden(bool value)
        {
            if (isHidden != value)
            {
                isHidden = value;
                ReportPropertyChanged("IsHidden");
            }
        }

        public void SetIsMarked(bool value)
        {
            if (isMarked != value)
            {
                isMarked = value;
                ReportPropertyChanged("IsMarked");
            }
        }

        public void SetLastPlayedTime(DateTime value)
        {
            if (LastPlayedTime != value)
            {
                LastPlayedTime = value;
                ReportPropertyChanged("LastPlayedTime");
            }
        }

        /// <summary>
        /// The file was changed (written at lastWriteTimeUtc): its cached thumbnails are dropped and
        /// the thumbnails are reported anew.
        /// </summary>
        public void RefreshThumbnail(DateTime lastWriteTimeUtc)
        {
            SourceUpdating();
            ReportPropertyChanged("Thumbnail", "SmallThumbnail", "RealThumbnail", "AutoSizeThumbnail");
        }

        public void SetPostProcessingRotation(int value)
        {
            if (postProcessingRotation != value)
            {
                postProcessingRotation = value;
                ReportPropertyChanged("PostProcessingRotation");
            }
        }

        /// <summary>
        /// The file is about to change: the cached thumbnails of the item are dropped.
        /// </summary>
        public void SourceUpdating()
        {
            foreach (ThumbnailSize size in new[] { ThumbnailSize.Small, ThumbnailSize.Large })
            {
                SmmThumbnailCache.Remove(true, FileKey, size);
            }
        }

        /// <summary>
        /// The file has changed: the thumbnails are reported anew.
        /// </summary>
        public void SourceUpdated(SourceUpdatedOptions options)
        {
            ReportPropertyChanged("Thumbnail", "SmallThumbnail", "RealThumbnail", "AutoSizeThumbnail");
        }

        #endregion

        #region IUIMediaItem

        /// <summary>
        /// The cached large thumbnail of the file, or the default thumbnail of its kind.
        /// </summary>
        public ImageSource Thumbnail
        {
            get { return SmmThumbnailCache.GetThumbnail(true, FileKey, ThumbnailSize.Large) ?? DefaultThumbnail; }
        }

        public ImageSource SmallThumbnail
        {
            get { return SmmThumbnailCache.GetThumbnail(true, FileKey, ThumbnailSize.Small) ?? Thumbnail; }
        }

        /// <summary>
        /// The file's own thumbnail: null while none is cached.
        /// </summary>
        public ImageSource RealThumbnail
        {
            get { return SmmThumbnailCache.GetThumbnail(true, FileKey, ThumbnailSize.Large); }
        }

        public virtual ImageSource DefaultThumbnail
        {
            get
            {
                switch (MediaKind)
                {
                    case MediaKind.Image:
                        return ImageProvider.DefaultPhotoThumbnail;
                    case MediaKind.Audio:
                        return ImageProvider.DefaultAudioThumbnail;
                    case MediaKind.Video:
                        return ImageProvider.DefaultVideoThumbnail;
                    default:
                        return ImageProvider.DefaultThumbnail;
                }
            }
        }

        public ImageSource AutoSizeThumbnail
        {
            get { return Thumbnail; }
        }

        public bool? IsProtectedContent
        {
            get { return null; }
        }

        public MediaObjectId ObjectId
        {
            get { return Uri == null ? null : MediaLibrary.ObjectIdPathMapper.GetObjectId(new Ellemex.Framework.SmmBasics.MediaPath(Uri, false)); }
        }

        #endregion

        #region IVirtualizingAware

        public virtual void RenderingStarted(FrameworkElement itemContainer)
        {
        }

        public virtual void RenderingStopped(FrameworkElement itemContainer)
        {
        }

        #endregion

        /// <summary>
        /// Two view models of the same library file are equal; one not in the library is equal
        /// only to itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as LibraryItemViewModel;
            if (other == null)
            {
                return false;
            }

            if (FileKey == 0 || other.FileKey == 0)
            {
                return ReferenceEquals(this, other);
            }

            return FileKey == other.FileKey;
        }

        public override int GetHashCode()
        {
            return FileKey == 0 ? base.GetHashCode() : FileKey.GetHashCode();
        }

        public override string ToString()
        {
            return DisplayName;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for each name, through <see cref="OnPropertyChanged"/>.
        /// </summary>
        public void ReportPropertyChanged(params string[] propertyNames)
        {
            if (propertyNames == null)
            {
                return;
            }

            foreach (var propertyName in propertyNames)
            {
                OnPropertyChanged(propertyName);
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
