using SelleVan.Assets.Interface;
using SelleVan.Movie.Interface;

namespace SelleVan.Editing
{
    /// <summary>
    /// An audio file (or a video's sound) on an audio track.
    /// </summary>
    public class AudioItem : AVFileItem
    {
        private readonly BeatMarkerManager _beatMarkerManager = new BeatMarkerManager();
        private bool _isWaveFormVisible;

        public AudioItem(AssetId assetID, long startTime, double frameRate, long leftOffset, long rightOffset)
            : base(assetID, startTime, StreamFrames(assetID, frameRate), frameRate, leftOffset, rightOffset)
        {
            if (MediaAsset != null)
            {
                StreamIndex = MediaAsset.AudioStreamIndex;
            }
            LoadBasicEffects();
        }

        internal AudioItem(SelleVan.Common.DataNode parent, double frameRate)
        {
            Parent = parent;
            _frameRate = frameRate;
        }

        protected AudioItem(AudioItem item)
            : base(item)
        {
            IsSeamless = item.IsSeamless;
            foreach (Marker marker in item._beatMarkerManager.ReadOnlyMarkers)
            {
                _beatMarkerManager.Add(new Marker(marker.Position));
            }
        }

        public override ItemType ItemType
        {
            get { return ItemType.AudioItem; }
        }

        public override AssetType AssetType
        {
            get { return AssetType.Audio; }
        }

        internal override AssetType SupportedEffectType
        {
            get { return AssetType.AudioEffect; }
        }

        public override object Clone()
        {
            return new AudioItem(this);
        }

        /// <summary>
        /// The length of the asset's audio stream (0 without an asset).
        /// </summary>
        public long AudioStreamDuration
        {
            get { return MediaAsset != null ? MediaAsset.AudioStreamDuration : 0; }
        }

        /// <summary>
        /// Plays the asset's audio stream with the given index from now on.
        /// </summary>
        public void ChangeAudioStreamIndex(int streamIndex)
        {
            StreamIndex = streamIndex;
        }

        /// <summary>
        /// Whether the clip shows its waveform on the timeline.
        /// </summary>
        public bool IsWaveFormVisible
        {
            get { return _isWaveFormVisible; }
            set
            {
                if (_isWaveFormVisible != value)
                {
                    _isWaveFormVisible = value;
                    NotifyPropertyChanged("IsWaveFormVisible");
                }
            }
        }

        /// <summary>
        /// A seamless music clip is made to any length: its trims are bounded by no media.
        /// </summary>
        public bool IsSeamless { get; set; }

        public BeatMarkerManager BeatMarkerManager
        {
            get { return _beatMarkerManager; }
        }

        /// <summary>
        /// Turns the clip's level (its audio level effect) down to silence.
        /// </summary>
        public void MuteAudio()
        {
            foreach (EffectItem effect in BasicEffects)
            {
                if (effect.EffectType == EffectType.AudioLevel && effect.EffectProperty != null && effect.EffectProperty.Properties.Count > 0)
                {
                    FXPropertyDouble level = effect.EffectProperty.Properties[0] as FXPropertyDouble;
                    if (level != null)
                    {
                        level.Value = 0;
                    }
                }
            }
        }

        private static long StreamFrames(AssetId assetID, double frameRate)
        {
            IMediaAsset asset = assetID != null ? assetID.MediaAsset : null;
            if (asset == null)
            {
                return 1;
            }
            long duration = asset.AudioStreamDuration > 0 ? asset.AudioStreamDuration : asset.Duration;
            return ToFrames(duration, frameRate);
        }
    }
}
