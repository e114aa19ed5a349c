/*
 * Groups GPS markers for display on a map. AddMarker merges keys at the same coordinate into one
 * Marker. UpdateExtension stores the visible bounds and the zoom, and when the bounds have moved
 * enough it rebuilds the groups through UpdateMarkerGroups. GroupMarker gives each marker a group
 * and chooses which new groups enter VisibleGroups. Bounds and zoom are shared state that all
 * grouping reads, and Clear resets them together with the groups and markers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Sdk.Helper
{
    public class MapLoadedEventArgs : EventArgs
    {
        public MapLoadedEventArgs(bool isConnected)
        {
            IsConnected = isConnected;
        }

        public bool IsConnected { get; private set; }
    }

    public class POISelectedEventArgs : EventArgs
    {
        public POISelectedEventArgs(GPSCoordinate coordinate, IEnumerable<int> fileKeys)
        {
            Coordinate = coordinate;
            FileKeys = fileKeys;
        }

        public GPSCoordinate Coordinate { get; private set; }
        public IEnumerable<int> FileKeys { get; private set; }
    }

    public class POIRemovedEventArgs : EventArgs
    {
        public POIRemovedEventArgs(IEnumerable<int> fileKeys)
        {
            FileKeys = fileKeys;
        }
        public IEnumerable<int> FileKeys { get; private set; }
    }

    /// <summary>
    /// Key and Coordinate are fixed at construction, while Subitems grows; the protected
    /// constructor means only derived types create it.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public class MarkerCollection<T>
    {
        public int Key { get; private set; }
        public GPSCoordinate Coordinate { get; private set; }
        public IList<T> Subitems { get { return subitems; } }

        private IList<T> subitems = new List<T>();
        protected MarkerCollection(int key, GPSCoordinate coordinate)
        {
            Key = key;
            Coordinate = coordinate;
        }
    }

    public class Marker : MarkerCollection<int>
    {
        public Marker(int key, GPSCoordinate coordinate) : base(key, coordinate) { }
    }

    public class MarkerGroup : MarkerCollection<Marker>
    {
        public bool IsVisible { get; set; }

        public MarkerGroup(int key, GPSCoordinate coordinate) : base(key, coordinate)
        {
            IsVisible = true;
        }
    }

    /// <summary>
    /// Groups are equal when their keys match, and the hash is the key itself, 0 for null, so equal
    /// groups always hash alike.
    /// </summary>
    public class MarkerGroupEqualityComparer : IEqualityComparer<MarkerGroup>
    {
        public bool Equals(MarkerGroup x, MarkerGroup y)
        {
            return (x == null && y == null) || (x != null && y != null && x.Key.Equals(y.Key));
        }

        public int GetHashCode(MarkerGroup obj)
        {
            if (obj != null)
                return obj.Key;

            return 0;
        }
    }

    public class MarkersManager
    {
        public IList<MarkerGroup> VisibleGroups { get { return visibleGroups; } }

        /// <summary>
        /// Does a linear scan, and coordinates within 1e-15 on both axes count as one place. The
        /// marker keeps the key of its first add, and every key including that one goes into
        /// Subitems: adding key 7 then key 9 at one point gives one Marker with Key 7 and Subitems
        /// {7, 9}.
        /// </summary>
        public void AddMarker(GPSCoordinate coordinate, int key)
        {
            if (coordinate == null) throw new ArgumentNullException("coordinate");

            Marker existedMarker = null;
            foreach (var marker in markers)
            {
                if (Math.Abs(marker.Coordinate.Latitude - coordinate.Latitude) < 1e-15 &&
                    Math.Abs(marker.Coordinate.Longitude - coordinate.Longitude) < 1e-15)
                {
                    existedMarker = marker;
                    break;
                }
            }

            if (existedMarker == null)
            {
                existedMarker = new Marker(key, coordinate);
                markers.Add(existedMarker);
            }

            existedMarker.Subitems.Add(key);
        }

        public void Clear()
        {
            extensionLeft = 0;
            extensionRight = 0;
            extensionBottom = 0;
            extensionTop = 0;
            zoomX = 0;
            zoomY = 0;
            groups.Clear();
            markers.Clear();
        }

        /// <summary>
        /// Rebuilds from scratch in marker insertion order, so the first marker close to nothing
        /// existing becomes a group's anchor.
        /// </summary>
        public void UpdateMarkerGroups(int key)
        {
            groups.Clear();
            visibleGroups.Clear();

            foreach (var marker in markers)
            {
                GroupMarker(marker, key);
            }
        }

        /// <summary>
        /// Each bound is replaced when it moved by more than 10% of the current span, or when the
        /// stored value is near zero, as after Clear. With left 10 and right 20 (span 10), a new
        /// left of 10.5 gives 0.05 and is kept, while 11.5 gives 0.15 and is replaced. Returns true
        /// only when something changed and the groups were rebuilt.
        /// </summary>
        public bool UpdateExtension(double left, double right, double bottom, double top, double width, double height, int key)
        {
            bool updated = false;

            var sizeX = extensionRight - extensionLeft;
            if (Math.Abs((left - extensionLeft) / sizeX) > 0.1 || Math.Abs(extensionLeft) < 1e-6)
            {
                extensionLeft = left;
                updated = true;
            }

            if (Math.Abs((right - extensionRight) / sizeX) > 0.1 || Math.Abs(extensionRight) < 1e-6)
            {
                extensionRight = right;
                updated = true;
            }

            var sizeY = extensionTop - extensionBottom;
            if (Math.Abs((bottom - extensionBottom) / sizeY) > 0.1 || Math.Abs(extensionBottom) < 1e-6)
            {
                extensionBottom = bottom;
                updated = true;
            }

            if (Math.Abs((top - extensionTop) / sizeY) > 0.1 || Math.Abs(extensionTop) < 1e-6)
            {
                extensionTop = top;
                updated = true;
            }

            if (updated)
            {
                // Zoom is width or height units per coordinate unit: a width of 800 over a
                // longitude span of 20 gives zoomX 40.
                zoomX = width / Math.Abs(extensionRight - extensionLeft);
                zoomY = height / Math.Abs(extensionTop - extensionBottom);
                UpdateMarkerGroups(key);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Scales each axis by its zoom, so the distance is in width/height units: differences of
        /// 0.1 on both axes at zoom 40 give sqrt(16 + 16), about 5.66.
        /// </summary>
        private double GetDistance(GPSCoordinate first, GPSCoordinate second)
        {
            return Math.Sqrt(Math.Pow((first.Latitude - second.Latitude) * zoomY, 2) +
                             Math.Pow((first.Longitude - second.Longitude) * zoomX, 2));

        }

        private void GroupMarker(Marker marker, int key)
        {
            bool grouping = false;
            // Grouping needs more than 100 markers, positive spans and positive zoom; otherwise
            // each marker gets its own group and all groups are visible.
            if (markers.Count > MinimumMarkersCountToGroup &&
                (extensionRight - extensionLeft) > 1e-6 && (extensionTop - extensionBottom) > 1e-6 &&
                zoomX > 1e-6 && zoomY > 1e-6)
            {
                grouping = true;
            }

            MarkerGroup groupForMarker = null;
            if (grouping)
            {
                // The first group within range wins, measured from the group's anchor coordinate
                // and not from its members' centre; 5.66 is not below 5, so such a marker starts
                // its own group.
                foreach (var group in groups)
                {
                    var distance = GetDistance(group.Coordinate, marker.Coordinate);

                    if (distance < DistanceToGroup)
                    {
                        groupForMarker = group;
                        break;
                    }
                }
            }

            if (groupForMarker == null)
            {
                groupForMarker = new MarkerGroup(marker.Key, marker.Coordinate);

                groups.Add(groupForMarker);

                // With grouping on, a new group is visible if it is anchored by the marker whose
                // key was passed in, or if IsInExtension accepts its coordinate against the bounds
                // widened by 10 width/height units on each side.
                if (!grouping ||
                    groupForMarker.Key == key ||
                    marker.Coordinate.IsInExtension(extensionLeft - 10 / zoomX, extensionRight + 10 / zoomX,
                                                    extensionBottom - 10 / zoomY, extensionTop + 10 / zoomY))
                {
                    visibleGroups.Add(groupForMarker);
                }
            }

            // A marker joins its group even when the group is not visible; the group's visibility
            // is decided only when the group is created.
            groupForMarker.Subitems.Add(marker);
        }

        private readonly IList<Marker> markers = new List<Marker>();
        private readonly IList<MarkerGroup> groups = new List<MarkerGroup>();
        private readonly IList<MarkerGroup> visibleGroups = new List<MarkerGroup>();
        private double extensionLeft;
        private double extensionRight;
        private double extensionBottom;
        private double extensionTop;
        private double zoomX;
        private double zoomY;

        private const int MinimumMarkersCountToGroup = 100;
        private const double DistanceToGroup = 5;
    }
}
