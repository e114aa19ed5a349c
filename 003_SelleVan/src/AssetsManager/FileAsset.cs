/*
 * Base for media files in the library. It keeps the full path and the formats the detector filled
 * in through internal setters, and reads size and write time from a FileInfo created on first use.
 * The checksum is computed from the file on first read and then cached. A copy constructor
 * duplicates all of this for clones. The item is written to and read back from the XML form
 * through CloneToXMLFile and CloneFromXMLFile, and favorite state is set without writing back to
 * the favorites store.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// A media file of the library (video, picture, audio): its path, size and date, the formats
    /// found when it was detected, and how many timeline items use it.
    /// </summary>
    public abstract class FileAsset : Asset, IMediaAsset, IFavorite, IUndoableObject
    {
        /// <summary>
        /// Full path as given; Name holds only its file-name part.
        /// </summary>
        private string _fullName;
        private long _duration;
        private string _checkSum;
        private FileInfo _fileInfo;

        /// <summary>
        /// The asset name is the file name without its directory; a null path gives a null name.
        /// </summary>
        protected FileAsset(MediaTypes type, string fileName)
            : base(fileName == null ? null : Path.GetFileName(fileName), type)
        {
            _fullName = fileName;
            // All lists start empty, so the members that count them never meet null after
            // construction.
            AudioStreamIndexList = new List<int>();
            SlidesList = new Collection<AssetId>();
            ListAITags = new List<string>();
            ListFaceNames = new List<string>();
            ListPlaces = new List<string>();
        }

        /// <summary>
        /// ReferenceCount and the video, audio and image stream indexes are not copied, so a copy
        /// starts with 0 for each.
        /// </summary>
        protected FileAsset(FileAsset asset)
            : base(asset)
        {
            _fullName = asset._fullName;
            _duration = asset._duration;
            _checkSum = asset._checkSum;
            IsSampleFile = asset.IsSampleFile;
            Resolution = asset.Resolution;
            AspectRatio = asset.AspectRatio;
            SampleFormat = asset.SampleFormat;
            FrameRate = asset.FrameRate;
            SamplingRate = asset.SamplingRate;
            AudioChannel = asset.AudioChannel;
            FrameStruct = asset.FrameStruct;
            StreamFormat = asset.StreamFormat;
            AudioStreamFormat = asset.AudioStreamFormat;
            MimeType = asset.MimeType;
            VideoBitrate = asset.VideoBitrate;
            AudioBitrate = asset.AudioBitrate;
            Rotation = asset.Rotation;
            Orientation = asset.Orientation;
            ColorDepth = asset.ColorDepth;
            // The lists are copied into new ones, so changing a copy's lists leaves the source
            // untouched.
            AudioStreamIndexList = new List<int>(asset.AudioStreamIndexList);
            SlidesList = new Collection<AssetId>(new List<AssetId>(asset.SlidesList));
            ListAITags = new List<string>(asset.ListAITags);
            ListFaceNames = new List<string>(asset.ListFaceNames);
            ListPlaces = new List<string>(asset.ListPlaces);
            AITags = asset.AITags;
            Faces = asset.Faces;
            Place = asset.Place;
            Label2 = asset.Label2;
        }

        public string FullName
        {
            get { return _fullName; }
        }

        AssetId IMediaAsset.ID
        {
            get { return AssetID; }
        }

        public AssetType Type
        {
            // Converts MediaType to AssetType by numeric value.
            get { return (AssetType)MediaType; }
        }

        /// <summary>
        /// Size, date and content of the file: two files with the same checksum are the same media.
        /// </summary>
        public override string CheckSum
        {
            get
            {
                // Computed once on first read and then cached, so later changes to the file do not
                // refresh it; a null path gives null.
                if (_checkSum == null && _fullName != null)
                {
                    _checkSum = AssetHelper.GetFileAssetCheckSum(_fullName, false);
                }
                return _checkSum;
            }
            internal set { _checkSum = value; }
        }

        private FileInfo Info
        {
            get
            {
                // Created once and reused, so Exists, Length and LastWriteTime reflect the file as
                // first read unless the FileInfo is refreshed.
                if (_fileInfo == null && _fullName != null)
                {
                    _fileInfo = new FileInfo(_fullName);
                }
                return _fileInfo;
            }
        }

        public long Size
        {
            // A null path or a missing file gives 0.
            get { return Info != null && Info.Exists ? Info.Length : 0; }
        }

        public long FileSize
        {
            get { return Size; }
        }

        public DateTime LastWriteTime
        {
            // A missing file gives the default DateTime, not an error.
            get { return Info != null && Info.Exists ? Info.LastWriteTime : new DateTime(); }
        }

        public virtual long Duration
        {
            get { return _duration; }
            set
            {
                // PropertyChanged fires only when the value actually changes.
                if (_duration != value)
                {
                    _duration = value;
                    NotifyPropertyChanged("Duration");
                }
            }
        }

        long IMediaAsset.MediaDuration
        {
            get
            {
                AVFile avFile = this as AVFile;
                // AVFile supplies its own media duration; other files report Duration.
                return avFile != null ? avFile.MediaDuration : Duration;
            }
        }

        public virtual long VideoStreamDuration
        {
            get { return Duration; }
        }

        public virtual long AudioStreamDuration
        {
            get { return Duration; }
        }

        public int VideoStreamIndex { get; internal set; }

        public virtual int AudioStreamIndex { get; set; }

        public int ImageStreamIndex { get; internal set; }

        public bool HasAudioStream
        {
            // True as soon as one audio stream index is listed.
            get { return AudioStreamIndexList.Count > 0; }
        }

        public int AudioStreamCount
        {
            get { return AudioStreamIndexList.Count; }
        }

        public IList<int> AudioStreamIndexList { get; internal set; }

        public virtual bool IsSlideShow
        {
            get { return false; }
        }

        public Collection<AssetId> SlidesList { get; internal set; }

        public virtual long MarkIn
        {
            get { return 0; }
        }

        /// <summary>
        /// Together with MarkIn of 0, the default range is the whole file.
        /// </summary>
        public virtual long MarkOut
        {
            get { return Duration; }
        }

        public int Orientation { get; internal set; }

        public int ColorDepth { get; internal set; }

        public string AITags { get; set; }

        public string Faces { get; set; }

        public string Place { get; set; }

        public List<string> ListAITags { get; set; }

        public List<string> ListFaceNames { get; set; }

        public List<string> ListPlaces { get; set; }

        public LabelType Label2 { get; internal set; }

        /// <summary>
        /// How many timeline items use this file.
        /// </summary>
        public int ReferenceCount { get; set; }

        /// <summary>
        /// True for the sample files shipped with the program.
        /// </summary>
        public bool IsSampleFile { get; internal set; }

        public VMDResolution Resolution { get; internal set; }

        public VMDAspectRatio AspectRatio { get; internal set; }

        public VMDSampleFormat SampleFormat { get; internal set; }

        public VMDFrameRate FrameRate { get; internal set; }

        public VMDSamplingRate SamplingRate { get; internal set; }

        public VMDAudioChannel AudioChannel { get; internal set; }

        public VMDFrameStruct FrameStruct { get; internal set; }

        public VMDStreamFormat StreamFormat { get; internal set; }

        public VMDStreamFormat AudioStreamFormat { get; internal set; }

        public long VideoBitrate { get; internal set; }

        public long AudioBitrate { get; internal set; }

        public VMDMimeType MimeType { get; internal set; }

        public double Rotation { get; internal set; }

        /// <summary>
        /// Loads the thumbnail from the file when it is a picture; other files keep theirs.
        /// </summary>
        public virtual void LoadThumbnail()
        {
        }

        public override FavoriteData GetDataForSave()
        {
            FavoriteData data = new FavoriteData();
            // Pictures are saved as Picture favorites; every other media type, audio included, is
            // saved as Video.
            data.Type = MediaType == MediaTypes.Image ? FavoriteType.Picture : FavoriteType.Video;
            data.ID = FullName;
            data.IsSubClip = false;
            data.MarkIn = MarkIn;
            data.MarkOut = MarkOut;
            return data;
        }

        void IFavorite.SetFavoriteInternal(bool isFavorite)
        {
            SetFavoriteInternal(isFavorite);
        }

        /// <summary>
        /// Sets the flag without touching the favorites store (it is loaded from there).
        /// </summary>
        internal void SetFavoriteInternal(bool isFavorite)
        {
            // The event fires only on an actual change.
            if (_isFavorite != isFavorite)
            {
                _isFavorite = isFavorite;
                NotifyPropertyChanged("IsFavorite");
            }
        }

        internal virtual Serialization.MediaFile CloneToXMLFile()
        {
            Serialization.MediaFile file = new Serialization.MediaFile();
            CloneToXMLFile(file);
            return file;
        }

        internal virtual void CloneToXMLFile(Serialization.MediaFile xmlFile)
        {
            xmlFile.FullName = FullName;
            xmlFile.Name = Name;
            // The raw field is written, so saving never computes a checksum; it stays null if the
            // checksum was never read or set.
            xmlFile.CheckSum = _checkSum;
            xmlFile.Type = MediaType;
            xmlFile.Duration = Duration;
            xmlFile.IsFavorite = IsFavorite;
            xmlFile.ReferenceCount = ReferenceCount;
            xmlFile.AudioStreamIndex = AudioStreamIndex;
            // Read from disk at save time; a missing file writes the default DateTime.
            xmlFile.LastWriteTime = LastWriteTime;
        }

        internal virtual void CloneFromXMLFile(Serialization.MediaFile xmlFile)
        {
            // An empty stored name keeps the current one.
            if (!string.IsNullOrEmpty(xmlFile.Name))
            {
                Name = xmlFile.Name;
            }
            // The stored duration is used only when the asset has none yet, so a detected duration
            // is never overwritten.
            if (xmlFile.Duration > 0 && Duration <= 0)
            {
                Duration = xmlFile.Duration;
            }
            // Uses the internal setter so loading a favorite does not write it back to the
            // favorites store.
            SetFavoriteInternal(xmlFile.IsFavorite);
        }
    }
}
