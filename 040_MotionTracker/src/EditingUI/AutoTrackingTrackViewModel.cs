/*
 * Wraps an AutoTrackingTrack model for the timeline, starting it at the large track height and
 * passing the IsMotionTracking flag straight through to the model.
 */
using SelleVan.Common;
using SelleVan.Editing;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// This class will encapsulate a instance of SelleVan.Editing.AutoTrackingTrack
    /// </summary>
    public class AutoTrackingTrackViewModel : TrackViewModel
    {

        public AutoTrackingTrackViewModel(AutoTrackingTrack track, TreeViewItemViewModel parent)
            : base(track, parent)
        {
            FinalTrackHeight = TimeLineConstant.LARGE_TRACK_HEIGHT;
        }

        public bool IsMotionTracking
        {
            get
            {
                return _model.IsMotionTracking;
            }
            set
            {
                // Raising the change notification lets bindings pick up the flag written to the
                // model.
                _model.IsMotionTracking = value;
                this.OnPropertyChanged("IsMotionTracking");
            }
        }
    }
}
