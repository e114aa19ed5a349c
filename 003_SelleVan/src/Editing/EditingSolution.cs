/*
 * Provides one static access point for editing state, and for most of its members simply passes
 * reads through to AppSolution, AppData or the stored fields. It holds three EditingManager
 * instances and picks one from the current TrackingMethod. CurrentEditId, GetEditingItem and
 * CurrentStatus all go through that selected Manager, so changing TrackingMethod changes which
 * manager they answer from. It also keeps plain, unsynchronized static fields for the tracker
 * option, the list of audios waiting to be parsed, MT paths, the parent process id and exit flags.
 */
using System.Collections.Generic;
using SelleVan.Editing.Interface;
using SelleVan.Common;

namespace SelleVan.Editing
{
    public static class EditingSolution
    {
        /// <summary>
        /// Returned by Manager only when TrackingMethod is neither Segment nor Face.
        /// </summary>
        private static EditingManager _editingManager = new EditingManager();
        private static EditingManager _segmentManager = new EditingManager();
        private static EditingManager _faceManager = new EditingManager();
        /// <summary>
        /// Starts as Segment, so Manager returns the segment manager until TrackingMethod is
        /// assigned.
        /// </summary>
        private static TrackingMethod _trackingMethod = TrackingMethod.Segment;

        private static EngineTimelineManager engineTimelineManager = new EngineTimelineManager();

        private static MotionTrackerOption trakcerOption = new MotionTrackerOption();

        /// <summary>
        /// Null until NeedParseAudios is first read, which creates it.
        /// </summary>
        private static List<KeyValuePair<string, int>> needParseAudios;


        /// <summary>
        /// Forwards to AppSolution, so every caller of this type shares the same event instances.
        /// </summary>
        public static TEventType GetEvent<TEventType>() where TEventType : EventBase
        {
            return AppSolution.GetEvent<TEventType>();
        }

        public static TrackingMethod TrackingMethod
        {
            get
            {
                return _trackingMethod;
            }
            set
            {
                _trackingMethod = value;
            }
        }

        /// <summary>
        /// Resolved again on every read: Segment gives the segment manager, Face gives the face
        /// manager, and any other value gives the general editing manager. A reference kept across
        /// a TrackingMethod change keeps pointing at the previous manager.
        /// </summary>
        public static EditingManager Manager
        {
            get
            {
                if (_trackingMethod == TrackingMethod.Segment)
                    return _segmentManager;
                if (_trackingMethod == TrackingMethod.Face)
                    return _faceManager;

                return _editingManager;
            }
        }

        public static EditingManager SegmentManager
        {
            get
            {
                return _segmentManager;
            }
        }

        public static EditingManager FaceManager
        {
            get
            {
                return _faceManager;
            }
        }

        public static EditingManager EditingManager
        {
            get
            {
                return _editingManager;
            }
        }

        public static EngineTimelineManager EngineManager
        {
            get { return engineTimelineManager; }
        }
        
        public static MotionTrackerOption TrackerOption
        {
            get
            {
                return trakcerOption;
            }
            set
            {
                trakcerOption = value;
            }
        }

        public static Configuration Configuration
        {
            get { return AppSolution.Configuration; }
        }

        /// <summary>
        /// The movie wizard's theme (configuration).
        /// </summary>
        public static System.Guid ConfigurationThemeGuid
        {
            // Reads and writes straight through to the shared AppSolution configuration, so a set
            // here changes that configuration for everyone, not a local copy.
            get { return Configuration.MovieWizard.ThemeGuid; }
            set { Configuration.MovieWizard.ThemeGuid = value; }
        }

        public static EncodingConfig EncodingConfig
        {
            get
            {
                return AppSolution.EncodingConfig;
            }
        }

        #region As Engine ;

        /// <summary>
        /// Plain flag with no change notification; readers have to poll it.
        /// </summary>
        private static bool _isLoadingMovie = false;
        public static bool IsLoadingMovie
        {
            get { return _isLoadingMovie; }
            set { _isLoadingMovie = value; }
        }

        public static int CurrentEditId
        {
            get
            {
                // Comes from whichever manager is current, so the same call can return different
                // ids before and after a TrackingMethod change.
                return Manager.CurrentItem.EditId;
            }
        }

        public static IEditItem GetEditingItem(int editId)
        {
            return Manager.GetEditItem(editId);
        }

        public static EditingStatus CurrentStatus
        {
            get
            {
                return Manager.EditingStatus;
            }
        }

        public static string DebugFold
        {
            get
            {
                return AppData.EditingDebugFolder;
            }
        }

        #endregion

        #region MTResourceTokenizer

        public static List<KeyValuePair<string, int>> NeedParseAudios
        {
            get
            {
                // Created lazily and then kept, so every caller shares and mutates the same list.
                if (needParseAudios == null)
                {
                    needParseAudios = new List<KeyValuePair<string, int>>();
                }
                return needParseAudios;
            }
        }


        public static string MTProjectPath { get;set; }
        public static string MTVideoPath { get; set; }

        public static string MTReplacedVideoPath { get; set; }
        #endregion

        #region ParentProcessInfos
        public static int ParentProcessId { get { return _parentProcessId; } set { _parentProcessId = value; } }
        /// <summary>
        /// Stays -1 until ParentProcessId is assigned.
        /// </summary>
        private static int _parentProcessId = -1;

        #endregion
        public static string InitPath { get; set; }


        /// <summary>
        /// Plain auto properties with no notification; they only hold what callers set.
        /// </summary>
        public static bool ManualySaveProjectBeforeExit { get; set; }

        public static bool ExportBeforeExit { get; set; }
    }
}
