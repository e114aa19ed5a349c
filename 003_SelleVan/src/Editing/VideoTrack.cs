using SelleVan.Assets.Interface;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
    /// <summary>
    /// A picture track (video, images, text, composites). Each video track has its own audio track
    /// for the sound of the items on it; both share the timeline as parent and one undo history.
    /// Index numbers the video tracks from the bottom, starting at 1.
    /// </summary>
    public class VideoTrack : Track
    {
        private readonly AudioTrack _audioTrack;
        private int _index;
        private TrackVideoViewMode _viewMode;

        /// <summary>
        /// A video track with no name yet (040 makes one to move items to).
        /// </summary>
        public VideoTrack()
            : this(string.Empty)
        {
        }

        public VideoTrack(string name)
            : base(name)
        {
            _audioTrack = new AudioTrack(name);
        }

        public VideoTrack(string name, Timeline timeline)
            : this(name)
        {
            if (timeline != null)
            {
                Parent = timeline;
                _audioTrack.Parent = timeline;
                UndoHistory = timeline.UndoHistory;
                _audioTrack.UndoHistory = timeline.UndoHistory;
                FrameRate = timeline.FrameRate;
                _audioTrack.FrameRate = timeline.FrameRate;
            }
        }

        public AudioTrack AudioTrack
        {
            get { return _audioTrack; }
        }

        /// <summary>
        /// How the track shows its items: which thumbnails a clip shows.
        /// </summary>
        public TrackVideoViewMode ViewMode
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
            get { return TrackType.Video; }
        }

        public override AssetType SupportedItemAssetTypes
        {
            get { return AssetType.Video | AssetType.Image | AssetType.Text | AssetType.Scene | AssetType.Placeholder | AssetType.CompositeObject | AssetType.Graphics; }
        }

        internal int Index
        {
            get { return _index; }
            set
            {
                if (_index != value)
                {
                    _index = value;
                    NotifyPropertyChanged("Index");
                    NotifyPropertyChanged("Name");
                }
            }
        }
    }
}
