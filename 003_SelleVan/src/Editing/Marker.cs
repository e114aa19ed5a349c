using SelleVan.Common;

namespace SelleVan.Editing
{
    /// <summary>
    /// A mark on a clip (a beat of its music, or a clip marker), at a position in frames from the
    /// clip's start.
    /// </summary>
    public class Marker : DataModel
    {
        private long _position;
        private bool _isEnabled = true;

        public Marker(long position)
            : this(position, ClipMarkerType.Unknown)
        {
        }

        public Marker(ClipMarkerType markerType, long position)
            : this(position, markerType)
        {
        }

        public Marker(long position, ClipMarkerType markerType)
        {
            _position = position;
            MarkerType = markerType;
        }

        public ClipMarkerType MarkerType { get; private set; }

        /// <summary>
        /// A marker that is switched off is kept but not used (for example to place clips on beats).
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    NotifyPropertyChanged("IsEnabled");
                }
            }
        }

        public long Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    NotifyPropertyChanged("Position");
                }
            }
        }
    }
}
