using System;
using SelleVan.Assets.Interface;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
    /// <summary>
    /// A sound track: the audio of a video track, or a music or narration track of its own.
    /// </summary>
    public class AudioTrack : Track
    {
        private TrackAudioViewMode _viewMode;
        private EffectItem _audioLevel;

        public AudioTrack(string name)
            : base(name)
        {
        }

        /// <summary>
        /// How the track shows its items: nothing, the waveform or the volume envelope.
        /// </summary>
        public TrackAudioViewMode ViewMode
        {
            get { return _viewMode; }
            set
            {
                if (_viewMode != value)
                {
                    ObjectUndoUnit.SetProperty(this, "ViewMode", _viewMode, value);
                    _viewMode = value;
                    NotifyPropertyChanged("ViewMode");
                }
            }
        }

        /// <summary>
        /// The level of the whole track: an audio level effect as each clip has, made on first use.
        /// </summary>
        public EffectItem AudioLevel
        {
            get
            {
                if (_audioLevel == null)
                {
                    Guid guid = SourceItem.BasicEffectGuid(EffectType.AudioLevel);
                    AssetId assetID = LibraryHelper.CreateEffectAsset(EffectType.AudioLevel.ToString(), AssetType.AudioEffect, guid);
                    _audioLevel = new BasicEffectItem(assetID, guid, 0, Duration, FrameRate, EffectType.AudioLevel.ToString(), EffectType.AudioLevel);
                    _audioLevel.Parent = this;
                }
                return _audioLevel;
            }
        }

        public override TrackType Type
        {
            get { return TrackType.Audio; }
        }

        public override AssetType SupportedItemAssetTypes
        {
            get { return AssetType.Audio | AssetType.Music; }
        }
    }
}
