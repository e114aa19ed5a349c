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
