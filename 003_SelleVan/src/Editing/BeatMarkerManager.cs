/*
 * Keeps beat markers in an observable list sorted by Position. The list is exposed only as a
 * read-only view, so every insertion goes through Add's ordered insert, and Remove and RemoveAll
 * are the only other changes.
 */
using System;
using System.Collections.ObjectModel;

namespace SelleVan.Editing
{
    /// <summary>
    /// The beats marked on an audio clip, kept in order of position.
    /// </summary>
    public class BeatMarkerManager
    {
        private readonly ObservableCollection<Marker> _markers = new ObservableCollection<Marker>();
        private readonly ReadOnlyObservableCollection<Marker> _readOnlyMarkers;

        public BeatMarkerManager()
        {
            _readOnlyMarkers = new ReadOnlyObservableCollection<Marker>(_markers);
        }

        public ReadOnlyObservableCollection<Marker> ReadOnlyMarkers
        {
            get { return _readOnlyMarkers; }
        }

        /// <summary>
        /// Whether there is a marker to remove.
        /// </summary>
        public bool CanRemoveAll()
        {
            return ReadOnlyMarkers.Count > 0;
        }

        public void Add(Marker marker)
        {
            if (marker == null)
            {
                throw new ArgumentNullException("marker");
            }
            // Walks past every marker at or before the new position, so markers with equal
            // positions keep their insertion order. For example, with positions 10, 20 and 20, a
            // new marker at 20 goes in at index 3.
            int index = 0;
            while (index < _markers.Count && _markers[index].Position <= marker.Position)
            {
                index++;
            }
            _markers.Insert(index, marker);
        }

        public void Remove(Marker marker)
        {
            // A marker that is not in the list is ignored.
            _markers.Remove(marker);
        }

        public void RemoveAll()
        {
            _markers.Clear();
        }
    }
}
