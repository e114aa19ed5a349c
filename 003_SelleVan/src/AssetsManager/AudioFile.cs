using System;
using System.Text;
using System.IO;
using MotionTracker.MTResources;
using SelleVan.Common;
using System.Collections.Concurrent;
using SelleVan.Assets.Interface;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Audio asset whose media length comes from its audio stream; it can be saved as a favorite
    /// through GetDataForSave.
    /// </summary>
    public class AudioFile : AVFile, IFavorite
    {
        private long _audioStreamDuration;
        private string _album;
        private string _artist;
        private string _genre;

        /// <summary>
        /// Gets or sets the name of album if this file belongs to music file.
        /// </summary>
        public string Album
        {
            get { return _album; }
            set { _album = value; }
        }

        /// <summary>
        /// Gets or sets the name of artist if this file belongs to music file.
        /// </summary>
        public string Artist
        {
            get { return _artist; }
            set { _artist = value; }
        }

        /// <summary>
        /// Gets or sets the name of genre if this file belongs to music file.
        /// </summary>
        public string Genre
        {
            get { return _genre; }
            set { _genre = value; }
        }

        /// <summary>
        /// Gets or sets the group name of file. 
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Gets or sets whether this file can be used.
        /// </summary>
        public bool CanUse { get; set; }

        /// <summary>
        /// Gets or sets the duration value of Audio Stream.
        /// </summary>
        public long AudioStreamDuration
        {
            get { return _audioStreamDuration; }
            set 
            {
                // Media duration and Duration both derive from this value, so all three
                // notifications are raised together and only on a real change.
                if (_audioStreamDuration != value)
                {
                    _audioStreamDuration = value;
                    NotifyPropertyChanged("AudioStreamDuration");
                    NotifyPropertyChanged("MediaDuration");
                    NotifyPropertyChanged("Duration");
                }
            }
        }

        /// <summary>
        /// Gets the index of audio stream.
        /// </summary>
        public int AudioStreamIndex
        {
            get { return _audioStreamIndex; }
            internal set
            {
                if (_audioStreamIndex != value)
                {
                    _audioStreamIndex = value;
                    NotifyPropertyChanged("AudioStreamIndex");
                }
            }
        }

        /// <summary>
        /// Gets or sets the audio format of the audio stream in the asset. It will be initialized in MediaDection.
        /// </summary>
        public AudioFormat AudioFormat
        {
            get
            {
                // Never returns null, even after the internal setter is given null.
                if (_audioFormat == null)
                {
                    _audioFormat = new AudioFormat();
                }
                return _audioFormat;
            }
            internal set
            {
                _audioFormat = value;
                NotifyPropertyChanged("AudioFormat");
            }
        }

        /// <summary>
        /// Audio length is the audio stream length, so AVFile.Duration falls back to the base
        /// duration while this is still zero.
        /// </summary>
        public override long MediaDuration
        {
            get { return AudioStreamDuration; }
        }

        /// <summary>
        /// One shared thumbnail serves every audio file, so the getter ignores any source assigned
        /// through the setter.
        /// </summary>
        private static FrameSource DefaultAudioThumbnail = new FrameSource(new Uri("pack://application:,,,/MTResources;component/Image/Edit_AudioThumbnail.png"));
        public override FrameSource ThumbnailSource
        {
            get
            {
                return DefaultAudioThumbnail;
            }
            internal set
            {
                base.ThumbnailSource = value;
            }
        }

        private AudioFormat _audioFormat = new AudioFormat();

        /// <summary>
        /// The value -1 marks an audio stream not yet chosen.
        /// </summary>
        private int _audioStreamIndex = -1;

        /// <summary>
        /// Initializes a new instance of AudioFile, with this audio file.
        /// </summary>
        /// <param name="audioFile">The asset which used to init new instance.</param>
        /// <exception cref="ArgumentNullException">
        /// The audio file is null.
        /// </exception>
        public AudioFile(AudioFile audioFile)
            : base(audioFile)
        {
            // Runs only after the base constructor has already received the argument, so the base
            // constructor meets a null first.
            if (audioFile == null)
            {
                throw new ArgumentNullException("audioFile");
            }
            // The format is copied into a new instance, so changing the copy's format does not
            // alter the source.
            _audioFormat = new AudioFormat(audioFile._audioFormat);
            _audioStreamDuration = audioFile._audioStreamDuration;
            _audioStreamIndex = audioFile._audioStreamIndex;

            _album = audioFile._album;
            _genre = audioFile._genre;
            _artist = audioFile._artist;
            this.GroupName = audioFile.GroupName;

            // Clone sub clip
            foreach (SubClip subClip in audioFile._subClips)
            {
                // Each sub clip is rebuilt against this instance, so the copies point to the new
                // file and not the source.
                SubClip newSubClip = new SubClip(this,subClip);
                _subClips.Add(newSubClip);

            }
            // Rebuilt here because the wrapper must sit over this instance's own collection.
            _readonlySubClips = new System.Collections.ObjectModel.ReadOnlyObservableCollection<SubClip>(_subClips);
            if (audioFile._innerClip != null)
            {
                _innerClip = new SubClip(this, audioFile._innerClip);
            }
        }

        /// <summary>
        /// Initializes a new instance of AudioFile.
        /// </summary>
        /// <param name="fileName">The full name
        /// of audio file.</param>
        public AudioFile(string fileName)
            : base(MediaTypes.Audio, fileName)
        {
        }

        /// <summary>
        /// Reading the album back reverses the hex encoding done on save; text that is not in that
        /// form is kept as it was read.
        /// </summary>
        internal override void CloneFromXMLFile(SelleVan.AssetsManager.Serialization.MediaFile xmlFile)
        {
            base.CloneFromXMLFile(xmlFile);

            SelleVan.AssetsManager.Serialization.AudioFile audio = xmlFile as SelleVan.AssetsManager.Serialization.AudioFile;
            if (audio != null)
            {
                this.GroupName = audio.GroupName;
                this.Artist = audio.Artist;
                this.Genre = audio.Genre;
                this.Album = DecodeAlbum(audio.Album);
            }
        }

        private static string DecodeAlbum(string text)
        {
            if (string.IsNullOrEmpty(text) || text.Length % 3 != 2) return text;
            byte[] bytes = new byte[(text.Length + 1) / 3];
            if (bytes.Length % 2 != 0) return text;
            for (int i = 0; i < bytes.Length; i++)
            {
                int p = i * 3;
                if (i > 0 && text[p - 1] != '-') return text;
                if (!Uri.IsHexDigit(text[p]) || !Uri.IsHexDigit(text[p + 1])) return text;
                bytes[i] = Convert.ToByte(text.Substring(p, 2), 16);
            }
            return Encoding.Unicode.GetString(bytes);
        }

        internal override SelleVan.AssetsManager.Serialization.MediaFile CloneToXMLFile()
        {
            SelleVan.AssetsManager.Serialization.MediaFile xmlFile = new SelleVan.AssetsManager.Serialization.AudioFile();
            base.CloneToXMLFile(xmlFile);

            //Save special info
            SelleVan.AssetsManager.Serialization.AudioFile audio = xmlFile as SelleVan.AssetsManager.Serialization.AudioFile;
            if (audio != null)
            {
                audio.GroupName = this.GroupName;

                audio.Artist = Artist;
                audio.Genre = Genre;
                // Encoded as UTF-16 bytes in dash-separated hex, e.g. "A" becomes "41-00", so the
                // saved text holds only hex digits and dashes.
                if (this.Album != null)
                {
                    //The old version saved it in the xml in unicode encode, but the full string will break the XML, even no warning or error.
                    //Now make it to a hex string to avoid such problem.
                    audio.Album = System.BitConverter.ToString(System.Text.Encoding.Unicode.GetBytes(this.Album));
                }
            }
            return audio;
        }

        /// <summary>
        /// Returns a copy of this instance.
        /// </summary>
        /// <returns>A copy of this instance, except the collection children are reinitialized.</returns>
        public override object Clone()
        {
            return new AudioFile(this);
        }

        /// <summary>
        /// A file with no inner clip is saved as a favorite covering the whole media, from 0 to
        /// MediaDuration.
        /// </summary>
        public override FavoriteData GetDataForSave()
        {
            FavoriteData data = new FavoriteData();
            data.Type = FavoriteType.Audio;
            data.ID = FullName;
            data.IsSubClip = false;
            if (_innerClip != null)
            {
                data.MarkIn = _innerClip.MarkIn;
                data.MarkOut = _innerClip.MarkOut;
            }
            else
            {
                data.MarkIn = 0;
                data.MarkOut = MediaDuration;
            }

            return data;
        }
    }
}
