using static MotionTracker.EditingView.EditingViewSolution;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Holds the state of one drag: the selected items and tracks, the mouse-down point and the
    /// edge items of the selection.
    /// </summary>
    public sealed class MoveItem
    {
        private List<VisualItemViewModel> _selectItems;
        private List<TrackViewModel> _selectTracks;

        /// <summary>
        /// The getter never returns null: a missing list is replaced by an empty one. The setter
        /// may still store null, which the next get replaces.
        /// </summary>
        public List<VisualItemViewModel> SelectItems
        {
            get
            {
                if (_selectItems == null)
                {
                    _selectItems = new List<VisualItemViewModel>();
                }
                return _selectItems;
            }
            set
            {
                this._selectItems = value;
            }
        }

        public List<TrackViewModel> SelectTracks
        {
            get
            {
                if (_selectTracks == null)
                {
                    _selectTracks = new List<TrackViewModel>();
                }
                return _selectTracks;
            }
            set
            {
                this._selectTracks = value;
            }
        }

        public int StartTrackIndex { set; get; }

        /// <summary>
        /// Mouse down point.
        /// </summary>
        public double OriginalPoint { set; get; }

        /// <summary>
        ///  Record firstorlist move visualitem .
        /// </summary>
        public VisualItemViewModel StartItem { get; set; }
        /// <summary>
        /// left VisualItemViewModel in selectitems.
        /// </summary>
        public VisualItemViewModel LeftItem
        {
            // Earliest start wins; returns null when nothing is selected.
            get { return SelectItems.OrderBy(item => item.StartTime).FirstOrDefault(); }
        }

        /// <summary>
        /// Default left offset value when release mouse.
        /// </summary>
        public double DefaultLeftOffset { get; set; }

        /// <summary>
        /// right VisualItemViewModel in selectitems.
        /// </summary>
        public VisualItemViewModel RightItem
        {
            // Orders by end time (start plus duration), so the item that ends last wins even if it
            // starts earlier.
            get { return SelectItems.OrderBy(item => item.StartTime + item.Duration).LastOrDefault(); }
        }

        /// <summary>
        /// The VisualItemViewModel Track top in selectitems.
        /// </summary>
        public int TopTrackIndex
        {
            get
            {
                // Min throws InvalidOperationException when SelectItems is empty, so only read
                // this with at least one selected item.
                return SelectItems.Min(item => item.ParentTrack.GetTrackIndex());
            }
        }

        /// <summary>
        /// The VisualItemViewModel Track bottom in selectitems.
        /// </summary>
        public int BottomTrackIndex
        {
            get
            {
                return SelectItems.Max(item => item.ParentTrack.GetTrackIndex());
            }
        }
        /// <summary>
        /// The visualitem manymove lines.
        /// </summary>
        public int CrossTrackNumber
        {
            // Zero when all selected items sit on one track; e.g. tracks 2 to 5 give 3.
            get { return BottomTrackIndex - TopTrackIndex; }
        }
    }
}
