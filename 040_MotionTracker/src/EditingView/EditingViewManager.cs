/*
 * Gives the editing UI one set of view models per tracking method and a static entry point that
 * follows whichever method is active. EditingViewManager lazily creates and initialises one
 * EditViewModel for its tracking method and exposes that model's timeline, preview, tracker and
 * property view models. EditingViewSolution holds a Zone, a Segment and a Face manager, and picks
 * one on every access from SelleVan's EditingSolution.TrackingMethod. Because of that,
 * EditViewModel, PreivewView and MovieView switch along with that setting. The two change hooks
 * push updates to the active preview playback.
 */
using System.Windows.Interop;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Editing.Interface;
using SelleVan.Movie.Interface;
using SelleVan.Preview.Interface;
using DialogResult = System.Windows.Forms.DialogResult;
using EditingSolution = SelleVan.Editing.EditingSolution;

namespace MotionTracker.EditingView
{
    //Contains all items and class required for editing interface
    public class EditingViewManager
    {
        /// <summary>
        /// The Segment initialiser is replaced by the constructor argument in every construction.
        /// </summary>
        TrackingMethod _trackingMethod = TrackingMethod.Segment;
        public EditingViewManager(TrackingMethod trackingMethod)
        {
            _trackingMethod = trackingMethod;
        }

        EditViewModel _editViewModel;

        public EditViewModel EditViewModel
        {
            get
            {
                // The first read creates and initialises the view model. If the setter stores
                // null, the next read builds a fresh one.
                if (_editViewModel == null)
                {
                    _editViewModel = new EditViewModel(_trackingMethod);
                    _editViewModel.Init();
                }
                return _editViewModel;
            }
            set
            {
                _editViewModel = value;
            }
        }

        /// <summary>
        /// These accessors go through EditViewModel, so any of them triggers the lazy creation.
        /// </summary>
        public EditingUI.TimelineViewModel CurrentTimeline
        {
            get
            {
                return EditViewModel.CurrentTimeline;
            }
        }

        public EditingUI.PreviewViewModel PreviewViewModel
        {
            get
            {
                return EditViewModel.PreviewViewModel;
            }
        }

        public EditingUI.TrackerViewModel TrackerViewModel
        {
            get
            {
                return EditViewModel.TrackerViewModel;
            }
        }

        public EditingUI.PropertyViewModel PropertyViewModel
        {
            get
            {
                return EditViewModel.PropertyViewModel;
            }
        }

        public void ExitUI()
        {
        }
    }

    public static class EditingViewSolution
    {
        static EditingViewManager _manager = new EditingViewManager(TrackingMethod.Zone);
        static EditingViewManager _segmentManager = new EditingViewManager(TrackingMethod.Segment);
        static EditingViewManager _faceManager = new EditingViewManager(TrackingMethod.Face);

        public static EditingViewManager Manager
        {
            get
            {
                // Segment maps to _segmentManager and Face to _faceManager; any other method falls
                // back to the Zone manager. A missing manager is rebuilt with the current method.
                if (EditingSolution.TrackingMethod == TrackingMethod.Segment)
                {
                    if (_segmentManager == null)
                    {
                        _segmentManager = new EditingViewManager(EditingSolution.TrackingMethod);
                    }
                    return _segmentManager;
                }
                else if (EditingSolution.TrackingMethod == TrackingMethod.Face)
                {
                    if (_faceManager == null)
                    {
                        _faceManager = new EditingViewManager(EditingSolution.TrackingMethod);
                    }
                    return _faceManager;
                }
                else
                {
                    if (_manager == null)
                    {
                        _manager = new EditingViewManager(EditingSolution.TrackingMethod);
                    }
                    return _manager;
                }
            }
        }

        /// <summary>
        /// These three return a specific manager regardless of the active tracking method, unlike
        /// Manager.
        /// </summary>
        public static EditingViewManager SegmentManager
        {
            get
            {
                return _segmentManager;
            }
        }

        public static EditingViewManager ZoneManager
        {
            get
            {
                return _manager;
            }
        }

        public static EditingViewManager FaceManager
        {
            get
            {
                return _faceManager;
            }
        }
        /// <summary>
        /// Reading this creates the active manager's view model on first access.
        /// </summary>
        public static EditViewModel EditViewModel
        {
            get
            {
                return Manager.EditViewModel;
            }
        }

        //Interface for current edit item
        public static IEditItem Current
        {
            get
            {
                // EditingSolution here is SelleVan.Editing.EditingSolution, so this is SelleVan's
                // current item, not a member of this class.
                return EditingSolution.Manager.CurrentItem;
            }
        }

        public static IMovieView MovieView
        {
            get
            {
                // Returns null when there is no current edit item; otherwise it returns the active
                // timeline viewed as an IMovieView.
                if (Current == null)
                {
                    return null;
                }
                if (EditViewModel == null)
                {
                    return null;
                }
                return EditViewModel.CurrentTimeline;
            }
        }
        //This function is used when timeline is changed. Here call the preview function.
        internal static void OnTimelineChanged()
        {
            if (EditViewModel != null)
            {
                PreivewView.MainPlayback.UpdateCurrentTimeline(false,false);
            }
        }

        //Function when effect property is changed. Call the preview function.
        internal static void OnEffectPropertiesChanged(TimelineRange range)
        {
            // Every effect property change refreshes the active preview playback.
            PreivewView.MainPlayback.Refresh();
        }

        //Interface for preview.
        public static IPreviewView PreivewView
        {
            get
            {
                if (EditViewModel == null)
                {
                    return null;
                }
                // The active manager's PreviewViewModel serves as the preview interface.
                return EditViewModel.PreviewViewModel;
            }
        }
    }
}
