using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    ///  Database file entry: one media file of an indexed folder.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="File")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
    public partial class File : EntityBase
    {
        #region Factory Method

        /// <summary>
        /// Create a new File object of a scanned file (not yet added to the context).
        /// </summary>
        public static File CreateFile(long fsItemType, long folderPK, string fileName, string extension, long fileSize,
            DateTime lastWriteTimeUtc, DateTime creationTimeUtc, string mediaKind, string eventName, string uniqueId, DateTime dateAdded)
        {
            File file = new File();
            file.FSItemType = fsItemType;
            file.FKFolder = folderPK;
            file.FileName = fileName;
            file.Extension = extension;
            file.FileSize = fileSize;
            file.FileModificationTime = lastWriteTimeUtc;
            file.FileCreationTime = creationTimeUtc;
            file.ItemCreationTime = creationTimeUtc;
            file.MediaKindString = mediaKind;
            file.EventName = eventName;
            file.UniqueId = uniqueId;
            file.ItemImportTime = dateAdded;
            return file;
        }

        #endregion
        #region Primitive Properties

        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKFile
        {
            get
            {
                return _PKFile;
            }
            set
            {
                if (_PKFile != value)
                {
                    this.ReportPropertyChanging("PKFile");
                    _PKFile = StructuralObject.SetValidValue(value, "PKFile");
                    this.ReportPropertyChanged("PKFile");
                }
            }
        }
        private long _PKFile;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FKFolder
        {
            get
            {
                return _FKFolder;
            }
            set
            {
                this.ReportPropertyChanging("FKFolder");
                _FKFolder = StructuralObject.SetValidValue(value, "FKFolder");
                this.ReportPropertyChanged("FKFolder");
            }
        }
        private long _FKFolder;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FSItemType
        {
            get
            {
                return _FSItemType;
            }
            set
            {
                this.ReportPropertyChanging("FSItemType");
                _FSItemType = StructuralObject.SetValidValue(value, "FSItemType");
                this.ReportPropertyChanged("FSItemType");
            }
        }
        private long _FSItemType;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                this.ReportPropertyChanging("FileName");
                _FileName = StructuralObject.SetValidValue(value, false, "FileName");
                this.ReportPropertyChanged("FileName");
            }
        }
        private string _FileName;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Extension
        {
            get
            {
                return _Extension;
            }
            set
            {
                this.ReportPropertyChanging("Extension");
                _Extension = StructuralObject.SetValidValue(value, false, "Extension");
                this.ReportPropertyChanged("Extension");
            }
        }
        private string _Extension;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FileSize
        {
            get
            {
                return _FileSize;
            }
            set
            {
                this.ReportPropertyChanging("FileSize");
                _FileSize = StructuralObject.SetValidValue(value, "FileSize");
                this.ReportPropertyChanged("FileSize");
            }
        }
        private long _FileSize;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public DateTime FileModificationTime
        {
            get
            {
                return _FileModificationTime;
            }
            set
            {
                this.ReportPropertyChanging("FileModificationTime");
                _FileModificationTime = StructuralObject.SetValidValue(value, "FileModificationTime");
                this.ReportPropertyChanged("FileModificationTime");
            }
        }
        private DateTime _FileModificationTime;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public DateTime FileCreationTime
        {
            get
            {
                return _FileCreationTime;
            }
            set
            {
                this.ReportPropertyChanging("FileCreationTime");
                _FileCreationTime = StructuralObject.SetValidValue(value, "FileCreationTime");
                this.ReportPropertyChanged("FileCreationTime");
            }
        }
        private DateTime _FileCreationTime;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string MediaKindString
        {
            get
            {
                return _MediaKindString;
            }
            set
            {
                this.ReportPropertyChanging("MediaKindString");
                _MediaKindString = StructuralObject.SetValidValue(value, true, "MediaKindString");
                this.ReportPropertyChanged("MediaKindString");
            }
        }
        private string _MediaKindString;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string MimeType
        {
            get
            {
                return _MimeType;
            }
            set
            {
                this.ReportPropertyChanging("MimeType");
                _MimeType = StructuralObject.SetValidValue(value, true, "MimeType");
                this.ReportPropertyChanged("MimeType");
            }
        }
        private string _MimeType;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string EventName
        {
            get
            {
                return _EventName;
            }
            set
            {
                this.ReportPropertyChanging("EventName");
                _EventName = StructuralObject.SetValidValue(value, true, "EventName");
                this.ReportPropertyChanged("EventName");
            }
        }
        private string _EventName;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string UniqueId
        {
            get
            {
                return _UniqueId;
            }
            set
            {
                this.ReportPropertyChanging("UniqueId");
                _UniqueId = StructuralObject.SetValidValue(value, true, "UniqueId");
                this.ReportPropertyChanged("UniqueId");
            }
        }
        private string _UniqueId;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public DateTime ItemImportTime
        {
            get
            {
                return _ItemImportTime;
            }
            set
            {
                this.ReportPropertyChanging("ItemImportTime");
                _ItemImportTime = StructuralObject.SetValidValue(value, "ItemImportTime");
                this.ReportPropertyChanged("ItemImportTime");
            }
        }
        private DateTime _ItemImportTime;

        /// <summary>
        /// When the record was added to the library: the database computes it from the import
        /// time, so queries can filter on it.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public DateTime RecordAddedTime
        {
            get
            {
                return _RecordAddedTime;
            }
            set
            {
                this.ReportPropertyChanging("RecordAddedTime");
                _RecordAddedTime = StructuralObject.SetValidValue(value, "RecordAddedTime");
                this.ReportPropertyChanged("RecordAddedTime");
            }
        }
        private DateTime _RecordAddedTime;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public DateTime ItemCreationTime
        {
            get
            {
                return _ItemCreationTime;
            }
            set
            {
                this.ReportPropertyChanging("ItemCreationTime");
                _ItemCreationTime = StructuralObject.SetValidValue(value, "ItemCreationTime");
                this.ReportPropertyChanged("ItemCreationTime");
            }
        }
        private DateTime _ItemCreationTime;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public byte ItemCreationTimeSource
        {
            get
            {
                return _ItemCreationTimeSource;
            }
            set
            {
                this.ReportPropertyChanging("ItemCreationTimeSource");
                _ItemCreationTimeSource = StructuralObject.SetValidValue(value, "ItemCreationTimeSource");
                this.ReportPropertyChanged("ItemCreationTimeSource");
            }
        }
        private byte _ItemCreationTimeSource;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                this.ReportPropertyChanging("Title");
                _Title = StructuralObject.SetValidValue(value, true, "Title");
                this.ReportPropertyChanged("Title");
            }
        }
        private string _Title;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Album
        {
            get
            {
                return _Album;
            }
            set
            {
                this.ReportPropertyChanging("Album");
                _Album = StructuralObject.SetValidValue(value, true, "Album");
                this.ReportPropertyChanged("Album");
            }
        }
        private string _Album;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Artist
        {
            get
            {
                return _Artist;
            }
            set
            {
                this.ReportPropertyChanging("Artist");
                _Artist = StructuralObject.SetValidValue(value, true, "Artist");
                this.ReportPropertyChanged("Artist");
            }
        }
        private string _Artist;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string AlbumArtist
        {
            get
            {
                return _AlbumArtist;
            }
            set
            {
                this.ReportPropertyChanging("AlbumArtist");
                _AlbumArtist = StructuralObject.SetValidValue(value, true, "AlbumArtist");
                this.ReportPropertyChanged("AlbumArtist");
            }
        }
        private string _AlbumArtist;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Genre
        {
            get
            {
                return _Genre;
            }
            set
            {
                this.ReportPropertyChanging("Genre");
                _Genre = StructuralObject.SetValidValue(value, true, "Genre");
                this.ReportPropertyChanged("Genre");
            }
        }
        private string _Genre;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Comment
        {
            get
            {
                return _Comment;
            }
            set
            {
                this.ReportPropertyChanging("Comment");
                _Comment = StructuralObject.SetValidValue(value, true, "Comment");
                this.ReportPropertyChanged("Comment");
            }
        }
        private string _Comment;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int Rating
        {
            get
            {
                return _Rating;
            }
            set
            {
                this.ReportPropertyChanging("Rating");
                _Rating = StructuralObject.SetValidValue(value, "Rating");
                this.ReportPropertyChanged("Rating");
            }
        }
        private int _Rating;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int TrackNumber
        {
            get
            {
                return _TrackNumber;
            }
            set
            {
                this.ReportPropertyChanging("TrackNumber");
                _TrackNumber = StructuralObject.SetValidValue(value, "TrackNumber");
                this.ReportPropertyChanged("TrackNumber");
            }
        }
        private int _TrackNumber;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int DiskNumber
        {
            get
            {
                return _DiskNumber;
            }
            set
            {
                this.ReportPropertyChanging("DiskNumber");
                _DiskNumber = StructuralObject.SetValidValue(value, "DiskNumber");
                this.ReportPropertyChanged("DiskNumber");
            }
        }
        private int _DiskNumber;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int ProductionYear
        {
            get
            {
                return _ProductionYear;
            }
            set
            {
                this.ReportPropertyChanging("ProductionYear");
                _ProductionYear = StructuralObject.SetValidValue(value, "ProductionYear");
                this.ReportPropertyChanged("ProductionYear");
            }
        }
        private int _ProductionYear;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long Duration
        {
            get
            {
                return _Duration;
            }
            set
            {
                this.ReportPropertyChanging("Duration");
                _Duration = StructuralObject.SetValidValue(value, "Duration");
                this.ReportPropertyChanged("Duration");
            }
        }
        private long _Duration;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int Width
        {
            get
            {
                return _Width;
            }
            set
            {
                this.ReportPropertyChanging("Width");
                _Width = StructuralObject.SetValidValue(value, "Width");
                this.ReportPropertyChanged("Width");
            }
        }
        private int _Width;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int Height
        {
            get
            {
                return _Height;
            }
            set
            {
                this.ReportPropertyChanging("Height");
                _Height = StructuralObject.SetValidValue(value, "Height");
                this.ReportPropertyChanged("Height");
            }
        }
        private int _Height;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public double AspectRatio
        {
            get
            {
                return _AspectRatio;
            }
            set
            {
                this.ReportPropertyChanging("AspectRatio");
                _AspectRatio = StructuralObject.SetValidValue(value, "AspectRatio");
                this.ReportPropertyChanged("AspectRatio");
            }
        }
        private double _AspectRatio;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public double? Latitude
        {
            get
            {
                return _Latitude;
            }
            set
            {
                this.ReportPropertyChanging("Latitude");
                _Latitude = StructuralObject.SetValidValue(value, "Latitude");
                this.ReportPropertyChanged("Latitude");
            }
        }
        private double? _Latitude;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public double? Longitude
        {
            get
            {
                return _Longitude;
            }
            set
            {
                this.ReportPropertyChanging("Longitude");
                _Longitude = StructuralObject.SetValidValue(value, "Longitude");
                this.ReportPropertyChanged("Longitude");
            }
        }
        private double? _Longitude;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string City
        {
            get
            {
                return _City;
            }
            set
            {
                this.ReportPropertyChanging("City");
                _City = StructuralObject.SetValidValue(value, true, "City");
                this.ReportPropertyChanged("City");
            }
        }
        private string _City;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Country
        {
            get
            {
                return _Country;
            }
            set
            {
                this.ReportPropertyChanging("Country");
                _Country = StructuralObject.SetValidValue(value, true, "Country");
                this.ReportPropertyChanged("Country");
            }
        }
        private string _Country;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string CountryCode
        {
            get
            {
                return _CountryCode;
            }
            set
            {
                this.ReportPropertyChanging("CountryCode");
                _CountryCode = StructuralObject.SetValidValue(value, true, "CountryCode");
                this.ReportPropertyChanged("CountryCode");
            }
        }
        private string _CountryCode;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Copyright
        {
            get
            {
                return _Copyright;
            }
            set
            {
                this.ReportPropertyChanging("Copyright");
                _Copyright = StructuralObject.SetValidValue(value, true, "Copyright");
                this.ReportPropertyChanged("Copyright");
            }
        }
        private string _Copyright;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Creator
        {
            get
            {
                return _Creator;
            }
            set
            {
                this.ReportPropertyChanging("Creator");
                _Creator = StructuralObject.SetValidValue(value, true, "Creator");
                this.ReportPropertyChanged("Creator");
            }
        }
        private string _Creator;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int FileAttributes
        {
            get
            {
                return _FileAttributes;
            }
            set
            {
                this.ReportPropertyChanging("FileAttributes");
                _FileAttributes = StructuralObject.SetValidValue(value, "FileAttributes");
                this.ReportPropertyChanged("FileAttributes");
            }
        }
        private int _FileAttributes;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int? StateInternal
        {
            get
            {
                return _StateInternal;
            }
            set
            {
                this.ReportPropertyChanging("StateInternal");
                _StateInternal = StructuralObject.SetValidValue(value, "StateInternal");
                this.ReportPropertyChanged("StateInternal");
            }
        }
        private int? _StateInternal;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int ThumbnailStateInternal
        {
            get
            {
                return _ThumbnailStateInternal;
            }
            set
            {
                this.ReportPropertyChanging("ThumbnailStateInternal");
                _ThumbnailStateInternal = StructuralObject.SetValidValue(value, "ThumbnailStateInternal");
                this.ReportPropertyChanged("ThumbnailStateInternal");
            }
        }
        private int _ThumbnailStateInternal;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool? IsHidden
        {
            get
            {
                return _IsHidden;
            }
            set
            {
                this.ReportPropertyChanging("IsHidden");
                _IsHidden = StructuralObject.SetValidValue(value, "IsHidden");
                this.ReportPropertyChanged("IsHidden");
            }
        }
        private bool? _IsHidden;

        /// <summary>
        /// The marked (favourite) flag of the file.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public bool? IsFavorite
        {
            get
            {
                return _IsFavorite;
            }
            set
            {
                this.ReportPropertyChanging("IsFavorite");
                _IsFavorite = StructuralObject.SetValidValue(value, "IsFavorite");
                this.ReportPropertyChanged("IsFavorite");
            }
        }
        private bool? _IsFavorite;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long IsEdited
        {
            get
            {
                return _IsEdited;
            }
            set
            {
                this.ReportPropertyChanging("IsEdited");
                _IsEdited = StructuralObject.SetValidValue(value, "IsEdited");
                this.ReportPropertyChanged("IsEdited");
            }
        }
        private long _IsEdited;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int PostProcessingRotation
        {
            get
            {
                return _PostProcessingRotation;
            }
            set
            {
                this.ReportPropertyChanging("PostProcessingRotation");
                _PostProcessingRotation = StructuralObject.SetValidValue(value, "PostProcessingRotation");
                this.ReportPropertyChanged("PostProcessingRotation");
            }
        }
        private int _PostProcessingRotation;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string HashValueAtImport
        {
            get
            {
                return _HashValueAtImport;
            }
            set
            {
                this.ReportPropertyChanging("HashValueAtImport");
                _HashValueAtImport = StructuralObject.SetValidValue(value, true, "HashValueAtImport");
                this.ReportPropertyChanged("HashValueAtImport");
            }
        }
        private string _HashValueAtImport;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public DateTime? LastPlayedTime
        {
            get
            {
                return _LastPlayedTime;
            }
            set
            {
                this.ReportPropertyChanging("LastPlayedTime");
                _LastPlayedTime = StructuralObject.SetValidValue(value, "LastPlayedTime");
                this.ReportPropertyChanged("LastPlayedTime");
            }
        }
        private DateTime? _LastPlayedTime;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public DateTime? RecordUpdatedTime
        {
            get
            {
                return _RecordUpdatedTime;
            }
            set
            {
                this.ReportPropertyChanging("RecordUpdatedTime");
                _RecordUpdatedTime = StructuralObject.SetValidValue(value, "RecordUpdatedTime");
                this.ReportPropertyChanged("RecordUpdatedTime");
            }
        }
        private DateTime? _RecordUpdatedTime;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int FileState
        {
            get
            {
                return _FileState;
            }
            set
            {
                this.ReportPropertyChanging("FileState");
                _FileState = StructuralObject.SetValidValue(value, "FileState");
                this.ReportPropertyChanged("FileState");
            }
        }
        private int _FileState;

        #endregion

        #region Typed views of the columns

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

        public FileStates State
        {
            get { return (FileStates)(StateInternal ?? 0); }
            set { StateInternal = (int)value; }
        }

        public ThumbnailState ThumbnailState
        {
            get { return (ThumbnailState)ThumbnailStateInternal; }
            set { ThumbnailStateInternal = (int)value; }
        }

        public bool IsFaceDetected
        {
            get { return HasState(FileStates.FaceDetected); }
            set { SetState(FileStates.FaceDetected, value); }
        }

        public bool IsMetadataNeededWriteBack
        {
            get { return HasState(FileStates.MetadataNeedWriteBack); }
            set { SetState(FileStates.MetadataNeedWriteBack, value); }
        }

        public bool OnlyWriteBackGmds
        {
            get { return HasState(FileStates.OnlyWriteBackGmds); }
            set { SetState(FileStates.OnlyWriteBackGmds, value); }
        }

        public bool IsMetadataWritingBack
        {
            get { return HasState(FileStates.MetadataWritingBack); }
            set { SetState(FileStates.MetadataWritingBack, value); }
        }

        public bool IsFileBackedUp
        {
            get { return HasState(FileStates.IsFileBackedUp); }
            set { SetState(FileStates.IsFileBackedUp, value); }
        }

        public bool IsRemoved
        {
            get { return HasState(FileStates.IsRemoved); }
            set { SetState(FileStates.IsRemoved, value); }
        }

        public bool IsMovieTVShowAnalyzed
        {
            get { return HasState(FileStates.IsMovieTVShowAnalyzed); }
            set { SetState(FileStates.IsMovieTVShowAnalyzed, value); }
        }

        public bool IsPlaceAnalyzed
        {
            get { return HasState(FileStates.PlaceAnalyzed); }
            set { SetState(FileStates.PlaceAnalyzed, value); }
        }

        public bool IsTagNeedParse
        {
            get { return HasState(FileStates.IsTagNeedParse); }
            set { SetState(FileStates.IsTagNeedParse, value); }
        }

        public bool IsIPTCInfoUpgraded
        {
            get { return HasState(FileStates.IPTCUpgraded); }
            set { SetState(FileStates.IPTCUpgraded, value); }
        }

        public bool IsOneDriveFileDownloading
        {
            get { return HasState(FileStates.OneDriveFileDownloading); }
            set { SetState(FileStates.OneDriveFileDownloading, value); }
        }

        /// <summary>
        /// The error found when the file was last read (stored in <see cref="FileState"/>); a file
        /// with an error also carries <see cref="StateValues.HasErrors"/> in its state.
        /// </summary>
        public Ellemex.Framework.MediaLibrary.FileState ErrorState
        {
            get { return (Ellemex.Framework.MediaLibrary.FileState)FileState; }
            set
            {
                FileState = (int)value;
                int state = StateInternal ?? 0;
                int newState = value == Ellemex.Framework.MediaLibrary.FileState.NoError ? state & ~(int)StateValues.HasErrors : state | (int)StateValues.HasErrors;
                if (newState != state)
                {
                    StateInternal = newState;
                }
            }
        }

        /// <summary>
        /// True between <see cref="SourceUpdating"/> and <see cref="SourceUpdated"/>: the file
        /// changed on disk and its entry is being brought up to date.
        /// </summary>
        public bool IsSourceUpdating { get; private set; }

        public void SourceUpdating()
        {
            IsSourceUpdating = true;
        }

        /// <summary>
        /// Ends an update of the file's content: the thumbnail kept for the old content is dropped,
        /// so the entry asks for a new one.
        /// </summary>
        public void SourceUpdated(MediaLibrary mediaLibrary, SourceUpdatedOptions options, IMediaObjectId oldMediaObjectId)
        {
            try
            {
                var thumbnailProvider = MediaLibrary.GlobalThumbnailProvider;
                if (oldMediaObjectId != null && thumbnailProvider != null)
                {
                    thumbnailProvider.Delete(oldMediaObjectId);
                }
            }
            finally
            {
                ThumbnailState = ThumbnailState.None;
                IsSourceUpdating = false;
            }
        }

        /// <summary>
        /// Has the global thumbnail provider make (or find) the file's thumbnail; the new thumbnail
        /// state of the entry.
        /// </summary>
        public ThumbnailState UpdateThumbnail(IMediaObjectId mediaObjectId, ThumbnailExtraction extractionMode)
        {
            if (mediaObjectId == null) throw new ArgumentNullException("mediaObjectId");
            var thumbnailProvider = MediaLibrary.GlobalThumbnailProvider;
            if (thumbnailProvider == null)
            {
                return ThumbnailState.ExtractionFailed;
            }
            var query = new ThumbnailQuery(mediaObjectId, FileModificationTime.ToUniversalTime(), ThumbnailSize.Large, GmdsUpdate.Lazy, extractionMode);
            using (var stream = thumbnailProvider.GetThumbnailStream(query))
            {
                return stream != null ? ThumbnailState.Valid : ThumbnailState.NoThumbnail;
            }
        }

        /// <summary>
        /// The names of the columns whose change the last report of the file (FilesChanged) holds.
        /// </summary>
        public string[] ChangedProperties
        {
            get { return changedProperties ?? (changedProperties = new string[0]); }
        }
        private string[] changedProperties;

        /// <summary>
        /// True when the last reported change set or cleared the removed mark.
        /// </summary>
        public bool IsRemovedChanged { get; private set; }

        internal void SetReportedChanges(IDictionary<string, Modification> modifications)
        {
            changedProperties = modifications != null ? modifications.Keys.ToArray() : new string[0];
            Modification stateChange;
            IsRemovedChanged = modifications != null && modifications.TryGetValue("StateInternal", out stateChange) &&
                (((stateChange.OldValue as int? ?? 0) ^ (stateChange.NewValue as int? ?? 0)) & (int)FileStates.IsRemoved) != 0;
        }

        bool HasState(FileStates flag)
        {
            return (State & flag) == flag;
        }

        void SetState(FileStates flag, bool value)
        {
            var newState = value ? State | flag : State & ~flag;
            if (newState != State)
            {
                State = newState;
            }
        }

        #endregion

        #region Navigation

        /// <summary>
        /// The folder of the file (loaded on first use).
        /// </summary>
        public Folder Folder
        {
            get
            {
                if (this.folder == null)
                {
                    this.folder = Folder.GetFolder(Context, FKFolder);
                }
                return this.folder;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Folder entity required.");
                }
                if (this.FKFolder != value.PKFolder)
                {
                    this.FKFolder = value.PKFolder;
                }
                this.folder = value;
                OnPropertyChanged("Folder");
            }
        }
        private Folder folder;

        /// <summary>
        /// Full location of the file: drive, folder, name and extension as stored.
        /// </summary>
        public Uri Uri
        {
            get
            {
                var f = Folder;
                if (f == null || f.Drive == null)
                {
                    return null;
                }
                return LibraryPathHelper.BuildUri(f.Drive.DriveName, f.FolderName, FileName + Extension);
            }
        }

        #endregion

        #region Queries

        private static QueryAdapter1<Entities, long, File> FileByKeyQuery = new
            QueryAdapter1<Entities, long, File>((entities, key) => entities.File.Where(item => item.PKFile == key).FirstOrDefault());

        public static File GetFile(Entities entities, long primaryKey)
        {
            if (entities == null) throw new ArgumentNullException("entities");
            return FileByKeyQuery.Invoke(entities, primaryKey);
        }

        /// <summary>
        /// The global object id of a file, from its folder's object id and its name.
        /// </summary>
        public static MediaObjectId GetMediaObjectId(File file, long mediaObjectFolderId, bool isNamePlainInDatabase)
        {
            if (file == null) throw new ArgumentNullException("file");
            var name = file.FileName + file.Extension;
            if (!isNamePlainInDatabase)
            {
                name = Uri.UnescapeDataString(name);
            }
            return MediaLibrary.ObjectIdPathMapper.GetObjectIdFromBaseName(mediaObjectFolderId, name, false);
        }

        #endregion

        #region Metadata

        /// <summary>
        /// Copies the metadata read from the file (or the global store) into the entry.
        /// </summary>
        public void UpdateMetadataFrom(MetadataProvider metadata)
        {
            if (metadata == null) throw new ArgumentNullException("metadata");
            MimeType = metadata.MimeType;
            MediaKind = metadata.MediaKind;
            ItemCreationTime = metadata.ItemCreationTime;
            ItemCreationTimeSource = (byte)metadata.ItemCreateTimeSource;
            if (!string.IsNullOrEmpty(metadata.Title))
            {
                Title = metadata.Title;
            }
            Album = metadata.Album;
            Artist = metadata.Artist;
            AlbumArtist = metadata.AlbumArtist;
            Comment = metadata.Comment;
            Genre = metadata.Genre;
            Rating = metadata.Rating;
            TrackNumber = metadata.TrackNumber;
            DiskNumber = metadata.DiskNumber;
            ProductionYear = metadata.ProductionYear;
            Duration = TimeSpan.FromSeconds(metadata.DurationEstimated).Ticks;
            Width = (int)metadata.Resolution.Width;
            Height = (int)metadata.Resolution.Height;
            AspectRatio = metadata.AspectRatio;
            if (metadata.Latitude != 0 || metadata.Longitude != 0)
            {
                Latitude = metadata.Latitude;
                Longitude = metadata.Longitude;
            }
        }

        #endregion

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}{1} FKFolder:{2}",
                                 StringOrNull(FileName), StringOrNull(Extension), StringOrNull(FKFolder));
        }
    }
}
