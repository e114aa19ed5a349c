/*
 * Groups the editing screen's child view models around a single tracking method. The constructor
 * sets the method, and Init must run before the preview, timeline and tracker view models exist.
 * Init picks the movie from the manager that matches the method, wraps it in a TimelineViewModel,
 * creates the tracker and preview view models, and then hands the timeline to the property view
 * model. IsExporting and IsTracking are dependency properties, so bindings can observe them.
 */
using System.Windows;
using SelleVan.Common;
using SelleVan.Editing;

namespace MotionTracker.EditingView
{
    public class EditViewModel : ViewModelBase
    {
        #region ViewModel declaration
        private MotionTracker.EditingUI.PreviewViewModel _previewViewModel;
        private MotionTracker.EditingUI.TimelineViewModel _timelineViewModel;
        private MotionTracker.EditingUI.TrackerViewModel _trackerViewModel;
        /// <summary>
        /// The property, clip art and text view models are created with the instance, so their
        /// getters return objects even before Init.
        /// </summary>
        private MotionTracker.EditingUI.PropertyViewModel _propertyViewModel = new MotionTracker.EditingUI.PropertyViewModel();
        private MotionTracker.EditingUI.ClipArtPropertyViewModel _clipArtPropertyViewModel = new MotionTracker.EditingUI.ClipArtPropertyViewModel();
        private MotionTracker.EditingUI.TextPropertyViewModel _textPropertyViewModel = new MotionTracker.EditingUI.TextPropertyViewModel();
        /// <summary>
        /// This initializer reads EditingSolution.TrackingMethod, but the only constructor replaces
        /// that value with its argument.
        /// </summary>
        private TrackingMethod _trackingMethod = EditingSolution.TrackingMethod;
        #endregion

        #region Constructor
        public EditViewModel(TrackingMethod trackingMethod)
        {
            _trackingMethod = trackingMethod;
        }
        #endregion

        #region Property
        #region Is Exporting
        /// <summary>
        /// Gets or Sets the IsExporting.
        /// </summary>
        #region Define DP
        public static readonly DependencyProperty IsExportingProperty = DependencyProperty.Register("IsExporting", typeof(bool), typeof(EditViewModel),
                                                                                new UIPropertyMetadata(false));
        #endregion

        #region Property
        public bool IsExporting
        {
            // GetValue and SetValue keep the flag in the dependency-property store; until it is
            // set, the registered metadata makes it false.
            get { return (bool)GetValue(IsExportingProperty); }
            set { SetValue(IsExportingProperty, value); }
        }
        #endregion
        #endregion

        #region Is tracking
        /// <summary>
        /// Gets or Sets the IsTracking.
        /// </summary>
        #region Define DP
        public static readonly DependencyProperty IsTrackingProperty = DependencyProperty.Register("IsTracking", typeof(bool), typeof(EditViewModel), new UIPropertyMetadata(false));
        #endregion

        #region Property
        public bool IsTracking
        {
            get { return (bool)GetValue(IsTrackingProperty); }
            set { SetValue(IsTrackingProperty, value); }
        }
        #endregion
        #endregion
        #endregion

        #region Public Method
        public void Init()
        {
            if (_trackingMethod == TrackingMethod.ClipArt)
            {
                // Each branch reads CurrentItem.Movie from a different manager. The as cast passes
                // null to the timeline view model when the movie is not a Timeline, and a null
                // CurrentItem throws here.
                _timelineViewModel = new MotionTracker.EditingUI.TimelineViewModel(EditingSolution.SegmentManager.CurrentItem.Movie as SelleVan.Editing.Timeline, _trackingMethod);
            }
            else if (_trackingMethod == TrackingMethod.Face)
            {
                _timelineViewModel = new MotionTracker.EditingUI.TimelineViewModel(EditingSolution.FaceManager.CurrentItem.Movie as SelleVan.Editing.Timeline, _trackingMethod);
            }
            else
            {
                // Any tracking method other than ClipArt and Face uses the general EditingManager.
                _timelineViewModel = new MotionTracker.EditingUI.TimelineViewModel(EditingSolution.EditingManager.CurrentItem.Movie as SelleVan.Editing.Timeline, _trackingMethod);
            }

            _trackerViewModel = new MotionTracker.EditingUI.TrackerViewModel(_trackingMethod);
            _previewViewModel = new MotionTracker.EditingUI.PreviewViewModel(_trackingMethod);
            // This call must follow the timeline's creation. Calling Init again builds new
            // timeline, tracker and preview view models and points the property view model at the
            // new timeline.
            _propertyViewModel.SetDataSource(_timelineViewModel);
        }
        #endregion

        #region public property
        public MotionTracker.EditingUI.PreviewViewModel PreviewViewModel
        {
            get { return _previewViewModel; }
            set { _previewViewModel = value; }
        }

        public MotionTracker.EditingUI.TimelineViewModel CurrentTimeline
        {
            get { return _timelineViewModel; }
            // Assigning a timeline here only swaps the reference; PropertyViewModel keeps the data
            // source it was given in Init.
            set { _timelineViewModel = value; }
        }

        public MotionTracker.EditingUI.TrackerViewModel TrackerViewModel
        {
            get { return _trackerViewModel; }
            set { _trackerViewModel = value; }
        }

        public MotionTracker.EditingUI.PropertyViewModel PropertyViewModel
        {
            get { return _propertyViewModel; }
            set { _propertyViewModel = value; }
        }

        public MotionTracker.EditingUI.ClipArtPropertyViewModel ClipArtPropertyViewModel
        {
            get { return _clipArtPropertyViewModel; }
            set { _clipArtPropertyViewModel = value; }
        }

        public MotionTracker.EditingUI.TextPropertyViewModel TextPropertyViewModel
        {
            get { return _textPropertyViewModel; }
            set { _textPropertyViewModel = value; }
        }
        #endregion
        public void ExitUI()
        {

        }
    }
}
