/*
 * Keeps one movie's editing timeline: an ordered track list whose effect tracks mirror effect
 * tracks held in a native engine timeline, along with marks, duration, zoom and selection helpers
 * for the editor. Effect tracks are inserted at index 0, AddTrack places video tracks from index 1
 * downward, and the last two slots are read as the music and narration tracks. FileImported,
 * PreCheckMissingFiles and EngineTimelineInitialized rebuild the engine timeline and then load a
 * saved project, turning its effect set back into tracks through Load or LoadSegmentEffectSet
 * depending on the tracking method. MissingClipArts carries missing image paths and their
 * replacements from the check to the load. Track list changes pass through TrackCollection, which
 * wires handlers and raises TimelineChanged, and are recorded as list undo units that replay
 * through the explicit IUndoableList members.
 */
using SelleVan.Assets;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.AssetsManager.Frame;
using SelleVan.Common;
using SelleVan.Editing.Internal;
using SelleVan.Movie.Interface;
using SelleVan.MovieOption;
using SelleVan.Utilities.UndoRedo;
using MotionTracker.MTResources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using MFEditing;
using SelleVan.MovieOption.Interface;
using NEEPro;
using RectI = NEEPro.TLRect2;

namespace SelleVan.Editing
{
    /// <summary>
    /// Timeline is the core editing element of a movie. It contains tracks which in turn contain movie items.
    /// </summary>
    public sealed class Timeline : DataNode, IUndoableList<Track>, SelleVan.Utilities.UndoRedo.IUndoableObject, IDisposable, IMovie
    {
        #region const
        /// <summary>
        /// Value Clear() gives MarkOut when it resets the timeline; it uses the same unit as
        /// MarkOut.
        /// </summary>
        private const long DEFAULT_MARKOUT = 600;
        #endregion

        #region Fields
        /// <summary>
        /// Identity exposed through IMovie; each instance generates a fresh id, and the Id setter
        /// can replace it.
        /// </summary>
        private MovieId _id = MovieId.NewID();
        /// <summary>
        /// Wrapper for the native timeline. It is null until FileImported, PreCheckMissingFiles or
        /// InitializeEngineTimeline creates one, and ReleaseEngineTimeline deinitializes it and
        /// sets it back to null, which is why many members test it before use.
        /// </summary>
        private EngineTimeline _engineTimeline;
        /// <summary>
        /// Key passed to EditingSolution.GetEditingItem on every access to reach this movie's
        /// library, setting and undo history; nothing is cached from that lookup.
        /// </summary>
        private int _editId;

        /// <summary>
        /// Backing field for CurrentTime; changes raise the CurrentTimeChanged event rather than a
        /// property-changed notification.
        /// </summary>
        private long _currentTime = 0;

        /// <summary>
        /// Set by Dispose(bool) after the first run, so a later Dispose call does not dispose the
        /// effect tracks or release the engine timeline a second time.
        /// </summary>
        private bool _disposed = false;

        private double _zoomRatio = 0;

        private bool _isWorkspaceEnabled;
        /// <summary>
        /// The initialize paths always set this and _durationWithInvisibleItems together, to the
        /// tracker video duration converted to a frame count.
        /// </summary>
        private long _duration = 0;
        private long _durationWithInvisibleItems = 0;

        /// <summary>
        /// The live track list. It is null until Initialize runs, so members that enumerate it, the
        /// finalizer included, need Initialize to have been called first.
        /// </summary>
        private TrackCollection _tracks;
        /// <summary>
        /// Cached read-only view of _tracks; it is set to null after each track-list clear and
        /// rebuilt on the next ReadOnlyTracks read.
        /// </summary>
        private ReadOnlyObservableCollection<Track> _readOnlyTracks;
        private ObservableCollection<GuideLine> _guideLines;

        /// <summary>
        /// Created on demand by CreateAutoModeDefaultTrack; this class never inserts it into
        /// _tracks.
        /// </summary>
        public Track _autoModeDefaultTrack;

        /// <summary>
        /// Start and end marks; the setters record undo units, and SaveEngineTimeline converts both
        /// from frame counts to engine durations.
        /// </summary>
        private long _markIn = 0;
        private long _markOut = 0;
        private TrackHeight _height = TrackHeight.Medium;
        private MovieMode _movieMode = MovieMode.ExpressMode;
        private Guid _associatedAuthoringMenu = Guid.Empty;

        /// <summary>
        /// Raised by LoadEngineTimeline after the saved effect set has been turned into tracks,
        /// even when that load threw and the exception was only logged.
        /// </summary>
        public event EventHandler ProjectLoadCompleted;
        #region Events
        /// <summary>
        /// Raised when Timeline marks have changed
        /// </summary>
        public event TimelineMarkChangeEventHandler MarkChanged;

        /// <summary>
        /// Raised when Timeline duration have changed
        /// </summary>
        public event TimelineDurationChangeEventHandler DurationChanged;

        /// <summary>
        /// Raised when timeline's current time chanaged
        /// </summary>
        public event EventHandler CurrentTimeChanged;

        /// <summary>
        /// Raised when Timeline changed, it includes track or item added or removed and moved.
        /// </summary>
        public event TimelineChangedEventHandler TimelineChanged;

        /// <summary>
        /// Raised through NotifyLimitationObjects; IsAllowedToInsert carries the matching limit
        /// test.
        /// </summary>
        public event EventHandler OutOfLimitationObjectsHandler;

        /// <summary>
        /// Maps a missing clip-art or mask image path to a replacement path. PreCheckMissingFiles
        /// adds keys with empty values, and Load and LoadSegmentEffectSet treat an empty value as
        /// having no usable replacement.
        /// </summary>
        public Dictionary<string, string> MissingClipArts = new Dictionary<string, string>();
        #endregion
        #endregion
        #region Properties

        public MovieId Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Background next-step effects of the VOS tracker. It is created on the first
        /// BgNextStepEffects read, and FileImported, FileCleared and the finalizer clear it and
        /// drop it.
        /// </summary>
        private VOSNextStepEffects _bgNextStepEffects = null;
        public VOSNextStepEffects BgNextStepEffects
        {
            get
            {
                // Lazy creation means reading the property after a reset yields a new, empty
                // instance bound to this timeline.
                if (_bgNextStepEffects == null)
                {
                    _bgNextStepEffects = new VOSNextStepEffects(this);
                }
                return _bgNextStepEffects;
            }
        }
        /// <summary>
        /// Gets the AutoModeDefaultTrack
        /// </summary>
        public Track AutoModeDefaultTrack { get { return _autoModeDefaultTrack; } }

        /// <summary>
        /// Gets or set the TimelineId
        /// </summary>
        public Guid LinkTimelineId { get; set; }
        #region Dependency properties
        /// <summary>
        /// Gets or sets the current time in the timeline.
        /// </summary>
        /// <value>
        /// The current time in milliseconds.
        /// </value>
        public long CurrentTime
        {
            get { return this._currentTime; }
            set
            {
                // Only a real change raises CurrentTimeChanged, so setting the same time twice
                // notifies once.
                if (value != this._currentTime)
                {
                    this._currentTime = value;
                    this.NotifyCurrentTimeChanged();
                }
            }
        }

        /// <summary>
        /// Gets the FirstFrame in the timeline.
        /// </summary>
        public long FirstFrame
        {
            get
            {
                // Smallest FirstFrame over all tracks, effect tracks included; GetFirstFrame
                // returns 0 when there are no tracks.
                return GetFirstFrame(false);
            }
        }


        /// <summary>
        /// Gets the FirstSourceFrame in the timeline.
        /// </summary>
        public long FirstSourceFrame
        {
            get
            {
                // Same minimum, but taken from FirstSourceFrame and only over tracks that are not
                // effect tracks.
                return GetFirstFrame(true);
            }
        }

        /// <summary>
        /// Gets the Timeline duration.
        /// </summary>
        public long Duration
        {
            get { return _duration; }
            internal set
            {
                // Only PropertyChanged is raised here; the DurationChanged event is raised only
                // through NotifyDurationChanged.
                if (_duration != value)
                {
                    _duration = value;
                    NotifyPropertyChanged("Duration");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Duration of containing both visible and invisible items
        /// </summary>
        public long DurationWithInvisilbleItems
        {
            get { return _durationWithInvisibleItems; }
            private set
            {
                if (_durationWithInvisibleItems != value)
                {
                    _durationWithInvisibleItems = value;
                    NotifyPropertyChanged("DurationWithInvisilbleItems");
                }
            }
        }

        /// <summary>
        /// Gets or sets the ZoomRatio of this timeline.
        /// </summary>
        /// <value>
        /// The milliseconds that can be placed in a pixel.
        /// </value>
        public double ZoomRatio
        {
            get { return this._zoomRatio; }
            set
            {
                // An unchanged ratio raises nothing, so bindings are not refreshed needlessly.
                if (this._zoomRatio != value)
                {
                    this._zoomRatio = value;
                    this.NotifyPropertyChanged("ZoomRatio");
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the tracks in this timeline.
        /// </summary>
        public TrackHeight Height
        {
            get { return this._height; }
            set
            {
                // Unlike the other setters, this one raises PropertyChanged on every assignment,
                // even when the value is the same.
                this._height = value;
                this.NotifyPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the workspace is enabled.
        /// </summary>
        /// <value>
        /// Boolean value.
        /// </value>
        public bool IsWorkspaceEnabled
        {
            get { return _isWorkspaceEnabled; }
            set
            {
                if (this._isWorkspaceEnabled != value)
                {

                    // The undo unit stores the old and new flag before the field changes, so an
                    // undo sets the previous value back through this same setter.
                    ObjectUndoUnit.SetProperty(this, "IsWorkspaceEnabled", _isWorkspaceEnabled, value);
                    this._isWorkspaceEnabled = value;
                    this.NotifyPropertyChanged("IsWorkspaceEnabled");

                    // Enabling sends the stored marks to MarkChanged listeners. Disabling sends
                    // MarkIn 0 and MarkOut -1 instead and leaves the stored MarkIn and MarkOut as
                    // they are, so enabling again brings them back.
                    if (_isWorkspaceEnabled)
                    {
                        NotifyPropertyChanged("MarkIn");
                        NotifyPropertyChanged("MarkOut");
                        NotifyMarkChanged(TimelineMarkChangeType.MarkIn, MarkIn);
                        NotifyMarkChanged(TimelineMarkChangeType.MarkOut, MarkOut);
                    }
                    else
                    {
                        NotifyMarkChanged(TimelineMarkChangeType.MarkIn, 0);
                        NotifyMarkChanged(TimelineMarkChangeType.MarkOut, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the markIn in the timeline.
        /// </summary>
        /// <value>
        /// MarkIn in milliseconds.
        /// </value>
        public long MarkIn
        {
            get { return this._markIn; }
            set
            {
                if (this._markIn != value)
                {
                    // The undo unit records the old value before assignment. MarkChanged is not
                    // raised here, only PropertyChanged; listeners on MarkChanged hear of marks
                    // through IsWorkspaceEnabled or NotifyMarkChanged.
                    ObjectUndoUnit.SetProperty(this, "MarkIn", _markIn, value);
                    this._markIn = value;
                    this.NotifyPropertyChanged("MarkIn");
                }
            }
        }

        /// <summary>
        /// Gets or sets the markOut in the timeline.
        /// </summary>
        /// <value>
        /// MarkOut in milliseconds.
        /// </value>
        public long MarkOut
        {
            get { return this._markOut; }
            set
            {
                if (this._markOut != value)
                {
                    // Same pattern as MarkIn: undo unit first, then the field, then
                    // PropertyChanged only.
                    ObjectUndoUnit.SetProperty(this, "MarkOut", _markOut, value);
                    this._markOut = value;
                    this.NotifyPropertyChanged("MarkOut");
                }
            }
        }
        #endregion

        #region Other properties

        /// <summary>
        /// Returns a read-only observable collection of all the Track objects.
        /// </summary>
        public ReadOnlyObservableCollection<Track> ReadOnlyTracks
        {
            get
            {
                // The wrapper follows _tracks live; it is recreated after clears only because the
                // field is reset to null there.
                if (_readOnlyTracks == null)
                {
                    _readOnlyTracks = new ReadOnlyObservableCollection<Track>(_tracks);
                }
                return _readOnlyTracks;
            }
        }

        /// <summary>
        /// Reports whether the standard layout holds a spare empty track. A timeline with five or
        /// fewer tracks always gives false.
        /// </summary>
        public bool HasEmptyTracks
        {
            get
            {
                if (_tracks.Count > 5)
                {
                    // Count - 3 is the lowest slot above the two bottom audio tracks read by
                    // MusicTrack and NarrationTrack; it is both the starting point of the search
                    // and the default upper bound for the second loop.
                    int endTrackIndex = _tracks.Count - 3;
                    // Walks upward to index 2. The first track whose video and audio parts are
                    // both visible is taken as the main track and ends the scan. A track passed
                    // before it that is not fully visible and whose audio part is empty makes the
                    // result true at once.
                    for (int i = _tracks.Count - 3; i > 1; i--)
                    {
                        VideoTrack track = _tracks[i] as VideoTrack;
                        if (track != null)
                        {
                            if (track.IsVisible && track.AudioTrack.IsVisible)
                            {
                                endTrackIndex = i;
                                break;
                            }
                            else if (track.AudioTrack.Items.Count == 0)
                            {
                                return true;
                            }
                        }
                    }

                    // Checks the tracks above the main track. Example: with 7 tracks and the main
                    // track at index 4, endTrackIndex is 4 and this loop looks at indexes 1 and 2,
                    // reporting true for a visible video or audio part with no items.
                    for (int i = 1; i < endTrackIndex - 1; i++)
                    {
                        VideoTrack track = _tracks[i] as VideoTrack;
                        if (track != null)
                        {
                            if ((track.IsVisible && track.Items.Count == 0) || (track.AudioTrack.IsVisible && track.AudioTrack.Items.Count == 0))
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Removal is refused while any effect track is motion tracking, and the last remaining
        /// track can never be removed.
        /// </summary>
        public bool CanRemoveTrack
        {
            get
            {
                if (IsMotionTracking())
                    return false;

                if (_tracks.Count > 1)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Gets a collection of all guide lines.
        /// </summary>
        /// <value>
        /// The guide lines.
        /// </value>
        public ObservableCollection<GuideLine> GuideLines
        {
            get
            {
                // Created on first read, so GuideLines never returns null.
                if (_guideLines == null)
                    _guideLines = new ObservableCollection<GuideLine>();
                return _guideLines;
            }
        }

        /// <summary>
        /// Gets the tracks collection.
        /// </summary>
        public ObservableCollection<Track> Tracks
        {
            get { return _tracks; }
        }

        /// <summary>
        /// Gets a value indicating whether there is any item on any track.
        /// </summary>
        /// <value>
        /// <c>true</c> if [exist item on track]; otherwise, <c>false</c>.
        /// </value>
        public bool IsExistItemsOnTrack
        {
            get
            {
                // True as soon as any top-level track has an item; audio parts of video tracks are
                // not looked at here.
                if (this.Tracks != null && this.Tracks.Count > 0)
                {
                    foreach (var track in this.Tracks)
                    {
                        if (track.Items.Count > 0)
                            return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the track just above (index - 1) the first selected track that is not at index
        /// 0, cast to EffectTrack, so a non-effect track in that slot gives null. Any exception
        /// during the scan also yields null.
        /// </summary>
        public EffectTrack TopSelectEffectTrack
        {
            get
            {
                try
                {
                    for (int index = 0; index < _tracks.Count; index++)
                    {
                        if (this._tracks[index].IsSelected)
                        {
                            if (index > 0)
                            {
                                return _tracks[index - 1] as EffectTrack;
                            }
                        }
                    }
                    return null;
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
        }

        public EffectItem TopSelectEffectItem
        {
            get
            {
                try
                {
                    // -1 means no track is selected; the upward loop then never runs and the
                    // result is null.
                    int selectedTrackIndex = -1;
                    for (int index = 0; index < _tracks.Count; index++)
                    {
                        if (this._tracks[index].IsSelected)
                        {
                            selectedTrackIndex = index;
                            break;
                        }
                    }

                    EffectItem result = null;
                    // Scans from just above the selected track toward index 0 and stops at the
                    // first motion tracking track that has hidden effects; tracks farther up are
                    // not examined.
                    for (int index = selectedTrackIndex - 1; index >= 0; index--)
                    {
                        var track = this._tracks[index] as MotionTrackingTrack;
                        if (track != null && track.HiddenEffects.Count > 0)
                        {
                            // Start value for a minimum search: the hidden effect with the
                            // smallest ZIndex wins. Example: ZIndex values 3, 1 and 2 return the
                            // item with 1. An effect whose ZIndex is not below this start is never
                            // picked.
                            int findedZIndex = 210000000;
                            foreach (var item in track.HiddenEffects)
                            {
                                if (item.ZIndex < findedZIndex)
                                {
                                    result = item;
                                    findedZIndex = item.ZIndex;
                                }
                            }
                            break;
                        }
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
        }

        public EffectTrack SelectEffectTrack
        {
            get
            {
                try
                {
                    // With exactly one selected track that track is returned; with several, the
                    // first that is also highlighted wins; with none the result is null. A
                    // selected track that is not an EffectTrack also gives null through the cast.
                    int selectedTrackCount = this.SelectEffectTrackCount;
                    if (1 == selectedTrackCount)
                    {
                        for (int index = 0; index < _tracks.Count; index++)
                        {
                            if (this._tracks[index].IsSelected)
                            {
                                return this._tracks[index] as EffectTrack;
                            }
                        }
                    }
                    else if (selectedTrackCount > 1)
                    {
                        for (int index = 0; index < _tracks.Count; index++)
                        {
                            if (this._tracks[index].IsSelected && this._tracks[index].IsHighLight)
                            {
                                return this._tracks[index] as EffectTrack;
                            }
                        }
                    }
                    return null;
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
        }

        public int SelectEffectTrackCount
        {
            get
            {
                try
                {
                    // Counts selected tracks of any kind, not only effect tracks; an exception
                    // yields 0.
                    int selectedCount = 0;
                    for (int index = 0; index < _tracks.Count; index++)
                    {
                        if (this._tracks[index].IsSelected)
                        {
                            selectedCount++;
                        }
                    }
                    return selectedCount;
                }
                catch (Exception ex)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets the text track of the Timeline
        /// </summary>
        public VideoTrack TextTrack
        {
            // Takes the track directly above the main video track, so it relies on MainVideoTrack
            // being found.
            get { return _tracks[_tracks.IndexOf(MainVideoTrack) - 1] as VideoTrack; }
        }

        /// <summary>
        /// Gets the main video track (source track) of the timeline
        /// </summary>
        public VideoTrack MainVideoTrack
        {
            get
            {
                // Searches from Count - 3 up to index 1, never index 0, and returns the lowest
                // track whose video and audio parts are both visible; this is the track the other
                // helpers treat as the main track.
                for (int i = _tracks.Count - 3; i > 0; i--)
                {
                    VideoTrack video = _tracks[i] as VideoTrack;
                    if (video != null && video.IsVisible && video.AudioTrack.IsVisible)
                    {
                        return video;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the music track of the timeline
        /// </summary>
        public AudioTrack MusicTrack
        {
            get
            {
                // The second-to-last slot counts as music only when it is a visible AudioTrack; a
                // list with fewer than two tracks gives null.
                if (_tracks.Count > 1)
                {
                    AudioTrack music = _tracks[_tracks.Count - 2] as AudioTrack;
                    if (music != null && music.IsVisible)
                    {
                        return music;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the narration track of the timeline
        /// </summary>
        public AudioTrack NarrationTrack
        {
            get
            {
                // The last slot counts as narration only when it is a visible AudioTrack.
                if (_tracks.Count > 1)
                {
                    AudioTrack narration = _tracks[_tracks.Count - 1] as AudioTrack;
                    if (narration != null && narration.IsVisible)
                    {
                        return narration;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the movie mode.
        /// </summary>
        public MovieMode MovieMode
        {
            get
            {
                return this._movieMode;
            }
            set
            {
                // Only a real change raises PropertyChanged.
                if (this._movieMode != value)
                {
                    _movieMode = value;
                    this.NotifyPropertyChanged("MovieMode");
                }
            }
        }

        public bool IsModified { get; set; }

        /// <summary>
        /// Gets or sets a value whether the current movie is a simple slideshow movie
        /// </summary>
        public bool IsSlideshow
        {
            get
            {
                // True only when some video track holds items and none of the items seen is a
                // VideoItem or TextItem. The count of non-empty video tracks is tested before each
                // track is examined, and a count above one returns false.
                bool imageFound = false;
                int videoTrackCount = 0;
                foreach (Track track in _tracks)
                {
                    if (videoTrackCount > 1)
                        return false;

                    if (track is VideoTrack)
                    {
                        VideoTrack videoTrack = track as VideoTrack;
                        if (videoTrack.Items.Count > 0)
                        {
                            videoTrackCount++;
                            imageFound = true;
                            foreach (var item in videoTrack.Items)
                            {
                                if (item is VideoItem || item is TextItem)
                                    return false;
                            }
                        }
                    }
                }
                return imageFound;
            }
        }

        public Guid AssociatedAuthoringMenu
        {
            get { return _associatedAuthoringMenu; }
            set { _associatedAuthoringMenu = value; }
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Number of inserted sources weighed against the configured object limit in
        /// IsAllowedToInsert.
        /// </summary>
        internal int InsertedSourceCount { get; set; }

        /// <summary>
        /// Gets a value whether user allows to insert assets. 
        /// </summary>
        internal bool IsAllowedToInsert
        {
            // Example: with a configured limit of 100, inserting is allowed while
            // InsertedSourceCount is 0 to 99, or at any count when DisableLimitationObjectsCheck
            // is set.
            get { return DisableLimitationObjectsCheck || InsertedSourceCount < EditingSolution.Configuration.Timeline.ObjectLimitation; }
        }

        internal bool DisableLimitationObjectsCheck { get; set; }

        internal double FrameRate
        {
            // Read from the current movie setting on every access, so a setting replaced by
            // FileImported applies without resetting this class.
            get { return MySetting.FrameRate.DoubleValue; }
        }

        internal ILibrary MyLibrary
        {
            get { return EditingSolution.GetEditingItem(_editId).Library; }
        }

        internal IMovieSetting MySetting
        {
            get { return EditingSolution.GetEditingItem(_editId).Setting; }
        }

        /// <summary>
        /// Yields each top-level track and, right after a video track, its attached audio track, so
        /// every audio part follows its video part.
        /// </summary>
        internal IEnumerable<Track> AllTracks
        {
            get
            {
                foreach (Track track in Tracks)
                {
                    yield return track;
                    if (track is VideoTrack)
                    {
                        yield return (track as VideoTrack).AudioTrack;
                    }
                }
            }
        }

        /// <summary>
        /// Yields only the VideoItems on the main track whose GroupID is empty; grouped items and
        /// other item kinds are left to AllTrackOtherItems.
        /// </summary>
        internal IEnumerable<VisualItem> AllMainVideoTrackItems
        {
            get
            {
                var t = this.MainVideoTrack;

                if (null != t)
                {
                    foreach (var item in t.Items)
                    {
                        if (item is VideoItem)
                        {
                            if (Guid.Empty == (item as SourceItem).GroupID)
                            {
                                yield return item;
                            }
                        }
                    }
                }

                yield break;
            }
        }

        /// <summary>
        /// Complement of AllMainVideoTrackItems over the timeline: everything on non-main tracks,
        /// main-track items other than ungrouped VideoItems, and audio items except those linked to
        /// an item on the main video track.
        /// </summary>
        internal IEnumerable<VisualItem> AllTrackOtherItems
        {
            get
            {
                foreach (Track track in Tracks)
                {
                    if (track is VideoTrack)
                    {
                        VideoTrack videoTrack = track as VideoTrack;

                        // MainVideoTrack is a scan, not a cached field, so it is recomputed for
                        // each video track visited.
                        if (videoTrack != MainVideoTrack)
                        {
                            foreach (VisualItem item in videoTrack.Items)
                            {
                                yield return item;
                            }
                        }
                        else
                        {
                            foreach (VisualItem item in videoTrack.Items)
                            {
                                if (item is VideoItem)
                                {
                                    var vid = item as SourceItem;
                                    if (vid.GroupID == Guid.Empty)
                                    {
                                        continue;
                                    }
                                }
                                yield return item;
                            }
                        }

                        //The items in video.AudioTrack may have no effect, so we need to find all the tracker
                        foreach (VisualItem item in videoTrack.AudioTrack.Items)
                        {
                            if (item is SourceItem)
                            {
                                var srcItem = item as SourceItem;
                                // A linked audio item is skipped when its partner lives on the
                                // main video track; unlinked source items and non-source items are
                                // always yielded.
                                if (null != srcItem.LinkedItem)
                                {
                                    if (srcItem.LinkedItem.FindParent<Track>() != MainVideoTrack)
                                    {
                                        yield return item;
                                    }
                                }
                                else
                                {
                                    yield return item;
                                }
                            }
                            else
                            {
                                yield return item;
                            }
                        }
                    }
                    else
                    {
                        foreach (VisualItem item in track.Items)
                        {
                            yield return item;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Every item on every track, with each video track's audio items right after its video
        /// items; GetMovieItem and ObjectsNumberInTimeline walk this sequence.
        /// </summary>
        internal IEnumerable<VisualItem> AllTrackItems
        {
            get
            {
                foreach (Track track in Tracks)
                {
                    if (track is VideoTrack)
                    {
                        VideoTrack videoTrack = track as VideoTrack;
                        foreach (VisualItem item in videoTrack.Items)
                        {
                            yield return item;
                        }

                        foreach (VisualItem item in videoTrack.AudioTrack.Items)
                        {
                            yield return item;
                        }
                    }
                    else
                    {
                        foreach (VisualItem item in track.Items)
                        {
                            yield return item;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only image and video items on the video part of video tracks; audio parts and other
        /// track kinds yield nothing.
        /// </summary>
        public IEnumerable<VisualItem> AllVideoAndImageItems
        {
            get
            {
                foreach (Track track in Tracks)
                {
                    if (track is VideoTrack)
                    {
                        VideoTrack videoTrack = track as VideoTrack;
                        foreach (VisualItem item in videoTrack.Items)
                        {
                            if (item is ImageItem || item is VideoItem)
                            {
                                yield return item;
                            }
                        }
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Counts objects toward the insert limit. Each item counts once unless it is an AudioItem
        /// linked to another item, and each source item adds its custom effects plus one for each
        /// fade-in and fade-out transition. Example: an item with 2 custom effects and a fade-in
        /// transition counts 1 + 2 + 1 = 4.
        /// </summary>
        internal int ObjectsNumberInTimeline
        {
            get
            {
                int count = 0;
                foreach (VisualItem item in AllTrackItems)
                {
                    if (!(item is AudioItem) || (item as AudioItem).LinkedItem == null)
                        count++;

                    if (item is SourceItem)
                    {
                        SourceItem srcItem = item as SourceItem;
                        count += srcItem.CustomEffects.Count;

                        if (srcItem.FadeInTransition != null)
                            count++;

                        if (srcItem.FadeOutTransition != null)
                            count++;
                    }
                }

                return count;
            }
        }
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Only stores the mode and the edit id; Initialize must run before the track list exists.
        /// </summary>
        public Timeline(MovieMode mode, int editId)
        {
            this._movieMode = mode;
            this._editId = editId;
        }

        /// <summary>
        /// Finalizer: clears the background next-step effects and each effect track, then runs
        /// Dispose(false). The trailing ReleaseEngineTimeline call finds the field already null
        /// after that Dispose has released it.
        /// </summary>
        ~Timeline()
        {
            if (_bgNextStepEffects != null)
            {
                _bgNextStepEffects.ClearAll();
                _bgNextStepEffects = null;
            }
            foreach (Track track in _tracks)
            {
                if (track is EffectTrack)
                {
                    (track as EffectTrack).ClearAll();
                }
            }
            Dispose(false);

            ReleaseEngineTimeline();
        }
        #endregion
        public EngineTimeline EngineTimeline
        {
            get
            {
                return _engineTimeline;
            }
        }

        /// <summary>
        /// Deinitializes the native timeline and drops the reference, then forces a garbage
        /// collection, waits for pending finalizers and sleeps 50 ms before returning. With no
        /// engine timeline it does nothing.
        /// </summary>
        public void ReleaseEngineTimeline()
        {
            if (_engineTimeline != null)
            {
                _engineTimeline.DeInitialize();
                _engineTimeline = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Thread.Sleep(50);
            }
        }
        #region Methods
        /// <summary>
        /// Initilize the Timeline, each project has only one timeline
        /// </summary>
        public void Initialize()
        {
            // Creates the track collection only once, so repeated calls keep the existing tracks
            // and only refresh the durations.
            if (_tracks == null)
            {
                _tracks = new TrackCollection(this);
            }

            // Duration is stored as a frame count converted by RefTime from the tracker video
            // duration at the current FrameRate, and both duration values start equal.
            Duration = RefTime.DurationToFrameCount((long)EditingSolution.TrackerOption.video.duration, FrameRate);
            DurationWithInvisilbleItems = Duration;
        }

        private void InitializeEngineTimeline()
        {
            // A live native timeline is released only after the frame manager's worker thread is
            // paused for closing the player.
            if (null != _engineTimeline && _engineTimeline.Timeline != null)
            {
                FrameManager.Instance.PauseWorkThreadForClosingPlayer();
                ReleaseEngineTimeline();
            }

            Duration = RefTime.DurationToFrameCount((long)EditingSolution.TrackerOption.video.duration, FrameRate);
            DurationWithInvisilbleItems = Duration;

            // The new engine timeline shares this movie's undo history, and
            // EngineTimelineInitialized runs only when InitializeOrLoad reports that it
            // initialized.
            _engineTimeline = new EngineTimeline();
            _engineTimeline.UndoHistory = UndoHistory;
            _engineTimeline.InitializeOrLoad();

            if (_engineTimeline.IsInitialized)
            {
                EngineTimelineInitialized();
            }
        }

        /// <summary>
        /// trigged by ImportFile command
        /// </summary>
        public void FileImported()
        {
            // Resets to a fresh project for an imported file: time, background effects, effect
            // tracks, track list, undo history and movie setting, then builds a new engine
            // timeline. Effect tracks are cleared before the list is emptied, since after the
            // clear they can no longer be reached.
            this.CurrentTime = 0;// reset current time

            if (null != _bgNextStepEffects)
            {
                _bgNextStepEffects.ClearAll();
                _bgNextStepEffects = null;
            }

            foreach (Track track in _tracks)
            {
                if (track is EffectTrack)
                {
                    (track as EffectTrack).ClearAll();
                }
            }
            // Clearing raises a Reset change that TrackCollection handles.
            _tracks.Clear();
            this._readOnlyTracks = null;

            if (UndoHistory != null)
            {
                // Flushing drops undo units that still refer to the removed tracks.
                UndoHistory.Flush();
            }

            // The movie setting is rebuilt from the tracker options before the engine timeline is
            // created, so FrameRate and resolution reads during initialization see the imported
            // file.
            MovieSetting setting = new MovieSetting();
            setting.SetSettingFromTrackerOption(EditingSolution.TrackerOption);
            EditingSolution.Manager.SetMovieSetting(setting);

            InitializeEngineTimeline();
        }

        public void InternalInitilizeEngineTimeline()
        {
            // Reruns the post-initialization work on an engine timeline that is already
            // initialized. EngineTimelineInitialized is async void, so when it awaits VOS setup it
            // returns early and the Clear below runs first; its own snapshot of MissingClipArts
            // puts the entries back before loading.
            if (_engineTimeline != null && _engineTimeline.IsInitialized && _engineTimeline.Timeline != null)
            {
                EngineTimelineInitialized();
            }

            MissingClipArts.Clear();
        }

        public void FileCleared()
        {
            // Same teardown as FileImported, without rebuilding the movie setting or creating a
            // new engine timeline.
            this.CurrentTime = 0;// reset current time

            if (null != _bgNextStepEffects)
            {
                _bgNextStepEffects.ClearAll();
                _bgNextStepEffects = null;
            }

            foreach (Track track in _tracks)
            {
                if (track is EffectTrack)
                {
                    (track as EffectTrack).ClearAll();
                }
            }

            _tracks.Clear();
            this._readOnlyTracks = null;

            if (UndoHistory != null)
            {
                UndoHistory.Flush();
            }
        }

        /// <summary>
        /// Initialize EngineTimeline
        /// </summary>
        private async void EngineTimelineInitialized()
        {
            // Runs after the engine timeline reports initialized: reapplies the setting for a
            // saved project, creates VOS engine and infer objects when missing, builds default
            // tracks, refreshes the duration, loads the saved effect set, watches the video file
            // and announces VOS readiness. Being async void, it hands control back to the caller
            // at its first await, and the caller cannot observe its exceptions.
            NVTrace.TraceOutput("Engine timeline is initialized.");

            if (!string.IsNullOrEmpty(EditingSolution.MTProjectPath))
            {
                MovieSetting encoding = new MovieSetting();
                encoding.SetSettingFromTrackerOption(EditingSolution.TrackerOption);
                EditingSolution.Manager.SetMovieSetting(encoding);
            }

            // Copy taken before any await, so entries cleared while this method is suspended can
            // be restored below.
            var missingClipArtsSnapshot = new Dictionary<string, string>(this.MissingClipArts);

            if (EditingSolution.TrackingMethod == Common.TrackingMethod.VOS)
            {
                int tick;

                if (EngineTimeline.VosEngine == null)
                {
                    tick = Environment.TickCount;
                    await EngineTimeline.CreateVosEngineAsync();
                    NVTrace.TraceOutput("CreateVosEngine costs {0} ms.", Environment.TickCount - tick);

                    EngineTimeline.VosEngine = EditingSolution.EngineManager.EditingEngine.GetVosEngine();
                }

                // The engine timeline can be released while this method awaits, hence the null
                // checks before and after the await.
                if (null != _engineTimeline && _engineTimeline.VosInfer == null)
                {
                    tick = Environment.TickCount;
                    await _engineTimeline.CreateVosInfer(EditingSolution.Configuration.Editing.IsEnableHWA);
                    NVTrace.TraceOutput("CreateVosInfer costs {0} ms.", Environment.TickCount - tick);

                    if (null != _engineTimeline)
                    {
                        _engineTimeline.VosInfer = EngineTimeline.VosEngine.GetVosInfer();
                    }
                }

                // Restores the snapshot so LoadEngineTimeline below still sees the missing paths
                // and their replacements.
                this.MissingClipArts.Clear();
                foreach (var item in missingClipArtsSnapshot)
                {
                    this.MissingClipArts[item.Key] = item.Value;
                }
            }

            if (null != _engineTimeline)
            {
                // CreateTimeline adds a default effect track only when no project path is set; a
                // saved project's tracks come from LoadEngineTimeline instead.
                CreateTimeline();

                // The duration is refreshed only for a positive video duration; otherwise the
                // value set earlier stays.
                if (EditingSolution.TrackerOption.video.duration > 0)
                {
                    Duration = RefTime.DurationToFrameCount((long)EditingSolution.TrackerOption.video.duration, FrameRate);
                    DurationWithInvisilbleItems = Duration;
                }

                if (!String.IsNullOrEmpty(EditingSolution.MTProjectPath))
                {
                    LoadEngineTimeline();

                }

                // The tracked video file is registered with the file watcher whether or not a
                // project was loaded.
                FileWatcher.Instance.Register(EditingSolution.TrackerOption.video.path);

                if (EditingSolution.TrackingMethod == Common.TrackingMethod.VOS)
                {
                    EditingSolution.GetEvent<VosReadyEvent>().Publish(new VosReadyEventArgs());
                }
            }
        }

        public void NotifyProjectLoaded()
        {
            // Only acts when the category manager is initialized, and then expects _engineTimeline
            // to be set.
            if (CategoryManager.Instance.IsInitialized)
            {
                //notify vos tracker that the project is being loaded, should not remove tracker when initialize
                _engineTimeline.NotifyProjectIsLoaded();
            }
        }

        private bool CheckEffectFileExists(string filePath)
        {
            // A path that exists as given wins at once; otherwise the effect folder next to the
            // executable is tried.
            if (File.Exists(filePath))
                return true;

            string moduleName = Process.GetCurrentProcess().MainModule.FileName;
            int index = moduleName.LastIndexOf("\\");
            string curDir = moduleName.Substring(0, index);

            // Keeps the part from the last "GraphicObjects" onward. Example:
            // "...\GraphicObjects\Star.png" is checked as "<exe
            // folder>\Effect\GraphicObjects\Star.png"; a path without that folder name is appended
            // in full.
            if (filePath.Contains("GraphicObjects"))
            {
                int start = filePath.LastIndexOf("GraphicObjects");
                filePath = filePath.Substring(start);
            }

            if (File.Exists(curDir + "\\Effect\\" + filePath))
                return true;

            return false;
        }

        /// <summary>
        /// we add this method to deal with missing effect, such as missing clipArts
        /// add PreLoadEngineTimeline Method to check if there are some missing files
        /// </summary>
        public void PreCheckMissingFiles()
        {
            // Rebuilds a fresh engine timeline, loads the project file into it when the category
            // manager is initialized, and records every clip-art image and non-empty mask image
            // that CheckEffectFileExists cannot find as a MissingClipArts key with an empty
            // replacement. It does not call EngineTimelineInitialized, so the track list stays
            // empty.
            this.CurrentTime = 0;// reset current time
            _tracks.Clear();
            this._readOnlyTracks = null;

            if (UndoHistory != null)
            {
                UndoHistory.Flush();
            }

            MovieSetting setting = new MovieSetting();
            setting.SetSettingFromTrackerOption(EditingSolution.TrackerOption);
            EditingSolution.Manager.SetMovieSetting(setting);

            if (_engineTimeline != null && _engineTimeline.Timeline != null)
            {
                ReleaseEngineTimeline();
            }

            Duration = RefTime.DurationToFrameCount((long)EditingSolution.TrackerOption.video.duration, FrameRate);
            DurationWithInvisilbleItems = Duration;

            _engineTimeline = new EngineTimeline();
            _engineTimeline.UndoHistory = UndoHistory;

            if (CategoryManager.Instance.IsInitialized)
            {
                _engineTimeline.Load(EditingSolution.MTProjectPath);
            }

            if (null != _engineTimeline && null != _engineTimeline.TimelineEffectSet)
            {
                var imageTimelineEffectSet = _engineTimeline.TimelineEffectSet;
                var trackSize = imageTimelineEffectSet.TrackSize;

                if (trackSize > 0)
                {
                    // MissingClipArts is cleared only when the effect set has tracks, so an empty
                    // set leaves earlier entries in place.
                    MissingClipArts.Clear();

                    IList<ITimelineEffectTrack> invalidEffectTracks = new List<ITimelineEffectTrack>();

                    for (uint index = 0; index < trackSize; index++)
                    {
                        ITimelineEffectTrack timelineEffectTrack = imageTimelineEffectSet.GetEffectTrack(index);

                        uint effectSize = timelineEffectTrack.EffectSize;
                        for (uint j = 0; j < effectSize; j++)
                        {
                            ITimelineEffect timelineEffect = timelineEffectTrack.GetEffect(j);
                            if (timelineEffect == null)
                                continue;

                            // The UUID is matched as an exact, case-sensitive string; CompareTo
                            // returns 0 only for equal strings.
                            if (timelineEffect.UUID.CompareTo("8CB3FF1E-BF18-492E-B04C-31003824D266") == 0)//ClipArt uuid
                            {
                                IClipArt clipArt = timelineEffect.AsClipArt();
                                if (clipArt != null)
                                {
                                    string clipArtPath = clipArt.GetImagePath();
                                    if (!CheckEffectFileExists(clipArtPath))
                                    {
                                        // Keys use the path as stored in the project, so the same
                                        // missing image used twice becomes one entry.
                                        MissingClipArts[clipArtPath] = "";
                                    }
                                }
                            }
                            else if (timelineEffect.UUID.CompareTo("5DB5D887-50B6-4C92-9040-79842C1F40D2") == 0) // mask effect
                            {
                                IMaskedEffect maskEffect = timelineEffect.AsMaskedEffect();
                                if (maskEffect != null)
                                {
                                    string maskPath = maskEffect.MaskImage;
                                    if (maskPath != "" && !CheckEffectFileExists(maskPath))
                                    {
                                        MissingClipArts[maskPath] = "";
                                    }
                                }
                            }
                        }
                    }

                    foreach (var timelineEffectTrack in invalidEffectTracks)
                    {
                        imageTimelineEffectSet.Remove(timelineEffectTrack);
                    }
                }
            }
        }

        private void LoadSegmentEffectSet(ITimelineEffectSet timelineEffectSet)
        {
            // Rebuilds VOS segment tracks from the engine effect set in passes over the same
            // engine tracks: repair or hide mask effects with a missing image, create a track for
            // each segment tracker and find the background tracker, attach mask and video effects
            // to their tracker by id, then add tracker results. A null set logs and returns; a set
            // with no tracks gets one new effect track.
            if (null == timelineEffectSet)
            {
                NVTrace.TraceOutput("Load Exception: effect set is null");
                return;
            }

            // Background items are emptied first so a reload does not keep items from an earlier
            // load.
            BgNextStepEffects.AllEffectItems.Clear();
            uint trackSize = timelineEffectSet.TrackSize;
            if (0 == trackSize)
            {
                NVTrace.TraceOutput("Load Exception: TrackSize is 0");
                AddNewEffectTrack();

                return;
            }

            for (uint index = 0; index < trackSize; index++)
            {
                ITimelineEffectTrack timelineEffectTrack = timelineEffectSet.GetEffectTrack(index);
                if (null != timelineEffectTrack)
                {
                    uint effectSize = timelineEffectTrack.EffectSize;

                    for (uint j = 0; j < effectSize; j++)
                    {
                        ITimelineEffect timelineEffect = timelineEffectTrack.GetEffect(j);
                        if (timelineEffect != null && timelineEffect.UUID.CompareTo("5DB5D887-50B6-4C92-9040-79842C1F40D2") == 0) // mask effect
                        {
                            IMaskedEffect maskEffect = timelineEffect.AsMaskedEffect();
                            if (maskEffect != null)
                            {
                                string maskPath = maskEffect.MaskImage;
                                if (!String.IsNullOrEmpty(maskPath) && MissingClipArts.ContainsKey(maskPath))
                                {
                                    string replaceMaskPath = MissingClipArts[maskPath];
                                    bool isMissMask = true;
                                    // The replacement path is used only when it is non-empty, an
                                    // editing engine exists and the image metadata reader finds at
                                    // least one entry for it.
                                    if (replaceMaskPath.Length > 0 && EditingSolution.EngineManager.EditingEngine != null)
                                    {
                                        INEImageMetaData metaData = EditingSolution.EngineManager.EditingEngine.CreateImageMetaData();
                                        try
                                        {
                                            metaData.openURL(replaceMaskPath);
                                            if (metaData.GetMetaDataCount() > 0)
                                            {
                                                maskEffect.MaskImage = replaceMaskPath;
                                                isMissMask = false;
                                            }
                                        }
                                        finally
                                        {
                                            // The COM metadata object is released even when
                                            // openURL throws, and failures of the release itself
                                            // are swallowed.
                                            try
                                            {
                                                if (Marshal.IsComObject(metaData)) Marshal.ReleaseComObject(metaData);
                                            }
                                            catch { }
                                        }
                                    }

                                    // With no usable replacement the mask is cleared and the
                                    // effect hidden, but the effect stays in the set.
                                    if (isMissMask)
                                    {
                                        maskEffect.MaskImage = string.Empty;
                                        timelineEffect.Visible = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //1. load vos effect track
            IVOSTracker vosTracker = null;
            // Name FinalizeAllVOSEffect gives the background engine track; an engine track with
            // this name carries the background tracker rather than a segment track.
            string bgPattern = "Background_VOS_Track_" + EffectGuids.VOSTracking.ToString("D").ToUpper();

            for (uint index = 0; index < trackSize; index++)
            {
                ITimelineEffectTrack timelineEffectTrack = timelineEffectSet.GetEffectTrack(index);
                if (null != timelineEffectTrack)
                {
                    uint effectSize = timelineEffectTrack.EffectSize;
                    if (0 == effectSize)
                    {
                        continue;
                    }

                    for (uint j = 0; j < effectSize; j++)
                    {
                        ITimelineEffect timelineEffect = timelineEffectTrack.GetEffect(j);
                        if (timelineEffect != null && timelineEffect.UUID.CompareTo(EffectGuids.VOSTracking.ToString("D").ToUpper()) == 0)
                        {
                            // A non-background tracker becomes one SegmentTrackingTrack bound to
                            // its engine track and effect and given the VOS infer object; the
                            // break stops at the first VOS tracker effect in that engine track.
                            if (timelineEffectTrack.Name != bgPattern)
                            {
                                //create segment track
                                var track = AddNewEffectTrack(false) as SegmentTrackingTrack;
                                track.Name = timelineEffectTrack.Name;
                                track.NeEffectTrack = timelineEffectTrack;
                                track.NeVOSTrackerEffect = timelineEffect;
                                track.VOSTracker.SetInfer(_engineTimeline.VosInfer);
                                // Trackers loaded from a project count as finalized.
                                track.IsFinalized = true;
                                break;
                            }
                            else
                            {
                                //find background vos tracker
                                vosTracker = timelineEffect.AsVosTracker();
                                if (null != vosTracker)
                                    vosTracker.SetInfer(_engineTimeline.VosInfer);
                            }
                        }
                    }
                }
            }

            //2. load maskeffect
            for (uint index = 0; index < trackSize; index++)
            {
                ITimelineEffectTrack timelineEffectTrack = timelineEffectSet.GetEffectTrack(index);
                if (null != timelineEffectTrack)
                {
                    uint effectSize = timelineEffectTrack.EffectSize;
                    for (uint j = 0; j < effectSize; j++)
                    {
                        ITimelineEffect timelineEffect = timelineEffectTrack.GetEffect(j);
                        // Considers video-type effects that are not VOS trackers. A mask image
                        // that no longer exists is cleared and its effect hidden, then the
                        // effect's tracker id decides whether it belongs to the background tracker
                        // or to a segment track.
                        if (timelineEffect != null &&
                            timelineEffect.UUID.CompareTo(EffectGuids.VOSTracking.ToString("D").ToUpper()) != 0 &&
                            timelineEffect.type == TLEffectType.TLEffectType_Video) //this means the mask effec
                        {
                            IMaskedEffect maskEffect = timelineEffect.AsMaskedEffect();
                            if (null != maskEffect)
                            {
                                if (!String.IsNullOrEmpty(maskEffect.MaskImage) && !File.Exists(maskEffect.MaskImage))
                                {
                                    maskEffect.MaskImage = "";
                                    timelineEffect.Visible = false;
                                }
                                int trackerID = maskEffect.GetTrackerID();
                                // A match with the background tracker applies the effect to the
                                // background and turns it into a background next-step item.
                                if (null != vosTracker && vosTracker.GetID() == trackerID)
                                {
                                    maskEffect.SetTracker(vosTracker);
                                    maskEffect.ApplyToBackground = true;

                                    AssetId assetid = LibraryHelper.GetEffectAssetId(new Guid(timelineEffect.UUID));
                                    if (assetid != null)
                                    {
                                        double frameRate = EditingSolution.Manager.CurrentItem.Setting.FrameRate.DoubleValue;
                                        IEffectAsset effectAsset = assetid.EffectAsset;

                                        Debug.Assert(effectAsset != null, "effect asset is null when load track " + timelineEffectTrack.Name);
                                        var span = timelineEffect.TimeSpan;

                                        // Start and length come from the engine time span
                                        // converted to frames at the current frame rate; the item
                                        // is created with start frame, frame count and frame rate.
                                        var assetItem = new EffectItem(assetid, effectAsset.NeeGuid, RefTime.DurationToFrameCount((long)span.start, frameRate),
                                            RefTime.DurationToFrameCount((long)(span.end - span.start), frameRate), frameRate)
                                        {
                                            UndoHistory = UndoHistory,
                                            NeEffectCom = timelineEffect,
                                            NeEffectTrack = timelineEffectTrack,
                                            IsVisible = timelineEffect.Visible,
                                        };

                                        BgNextStepEffects.AllEffectItems.Add(assetItem);
                                    }

                                }
                                else
                                {
                                    // Otherwise every segment track whose tracker id matches takes
                                    // the effect: the mask effect becomes the track's mask, and
                                    // any other effect becomes one of its next-step items.
                                    foreach (Track track in _tracks)
                                    {
                                        if (track is EffectTrack)
                                        {
                                            var segmentTrack = track as SegmentTrackingTrack;

                                            if (segmentTrack.NeVOSTrackerEffect != null && segmentTrack.VOSTracker.GetID() == trackerID)
                                            {
                                                maskEffect.SetTracker(segmentTrack.VOSTracker);
                                                maskEffect.ApplyToBackground = false;

                                                //find mask and video effect separately
                                                if (timelineEffect.UUID.CompareTo(EffectGuids.MaskEffect.ToString("D").ToUpper()) == 0)
                                                {
                                                    segmentTrack.NeMaskTrack = timelineEffectTrack;
                                                    segmentTrack.NeMaskEffect = timelineEffect;
                                                    segmentTrack.IsFinalized = true;
                                                }
                                                else
                                                {
                                                    AssetId assetid = LibraryHelper.GetEffectAssetId(new Guid(timelineEffect.UUID));
                                                    if (assetid != null)
                                                    {
                                                        double frameRate = EditingSolution.Manager.CurrentItem.Setting.FrameRate.DoubleValue;
                                                        IEffectAsset effectAsset = assetid.EffectAsset;

                                                        Debug.Assert(effectAsset != null, "effect asset is null when load track " + track.Name);
                                                        var span = timelineEffect.TimeSpan;

                                                        var assetItem = new EffectItem(assetid, effectAsset.NeeGuid, RefTime.DurationToFrameCount((long)span.start, frameRate),
                                                            RefTime.DurationToFrameCount((long)(span.end - span.start), frameRate), frameRate)
                                                        {
                                                            UndoHistory = UndoHistory,
                                                            NeEffectCom = timelineEffect,
                                                            NeEffectTrack = timelineEffectTrack,
                                                            IsVisible = timelineEffect.Visible,
                                                        };

                                                        // A visible effect sets the track's next-step effect
                                                        // type; with several visible effects the last one
                                                        // processed decides.
                                                        if (timelineEffect.Visible)
                                                        {
                                                            //restore the selected next step effect type in segment tracker
                                                            segmentTrack.VOSNextStepEffects.SegmentEffectType = SegmentEffectMapper.GetType(assetItem.NeeGuid);
                                                        }

                                                        // A hidden engine track hides the track's items;
                                                        // this step never makes them visible.
                                                        if (!timelineEffectTrack.Visible && segmentTrack.IsItemsVisible)
                                                            segmentTrack.IsItemsVisible = timelineEffectTrack.Visible;

                                                        // An unnamed engine track is named "<track name> -
                                                        // <item name>".
                                                        if (String.IsNullOrEmpty(timelineEffectTrack.Name))
                                                            timelineEffectTrack.Name = segmentTrack.Name + " - " + assetItem.Name;

                                                        segmentTrack.VOSNextStepEffects.AllEffectItems.Add(assetItem);
                                                    }
                                                }

                                                // Each matched engine track is recorded at the front
                                                // of the list, so RemoveTrack and MoveTrack can
                                                // handle it with the segment track.
                                                segmentTrack.AttachedNeEffectTracks.Insert(0, timelineEffectTrack);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //3. add tracker results, and here we inactive segment effect track to prevent next step effects from being destroyed.
            foreach (Track track in _tracks)
            {
                if (track is EffectTrack)
                {
                    var segmentTrack = track as SegmentTrackingTrack;
                    // Tracker results are added over the whole range from 0 to Duration.
                    segmentTrack.AddVOSTrackerResult(0, Duration); //Object list still includes invisible objects
                    // Once background effects exist, segment tracks that are not selected lose
                    // their border.
                    if (BgNextStepEffects.AllEffectItems.Count > 0 && !segmentTrack.IsSelected)
                    {
                        segmentTrack.ShowBorder(false);
                    }
                }
            }
        }

        private void Load(ITimelineEffectSet timelineEffectSet)
        {
            // Rebuilds motion tracking tracks from the engine effect set for tracking methods
            // other than VOS: replaces or drops missing clip art, creates a track for each tracker
            // engine track, attaches video effects to the track whose tracker they use, then adds
            // hidden effects where none were loaded. A null set logs and returns; a set with no
            // tracks gets one new effect track.
            if (null == timelineEffectSet)
            {
                NVTrace.TraceOutput("Load Exception: effect set is null");
                return;
            }

            uint trackSize = timelineEffectSet.TrackSize;
            if (0 == trackSize)
            {
                NVTrace.TraceOutput("Load Exception: TrackSize is 0");
                AddNewEffectTrack();

                return;
            }

            IList<ITimelineEffectTrack> invalidEffectTracks = new List<ITimelineEffectTrack>();

            // First pass: a clip-art effect whose image is listed in MissingClipArts gets its
            // replacement when the image can be read; otherwise its whole engine track is marked
            // for removal.
            for (uint i = 0; i < trackSize; i++)
            {
                ITimelineEffectTrack timelineEffectTrack = timelineEffectSet.GetEffectTrack(i);

                uint effectSize = timelineEffectTrack.EffectSize;
                for (uint j = 0; j < effectSize; j++)
                {
                    ITimelineEffect timelineEffect = timelineEffectTrack.GetEffect(j);
                    if (timelineEffect == null)
                        continue;

                    if (timelineEffect.UUID.CompareTo("8CB3FF1E-BF18-492E-B04C-31003824D266") == 0)//ClipArt uuid
                    {
                        IClipArt clipArt = timelineEffect.AsClipArt();
                        if (clipArt != null)
                        {

                            string clipArtPath = clipArt.GetImagePath();
                            if (MissingClipArts.ContainsKey(clipArtPath))
                            {
                                string clipArtReplacedPath = MissingClipArts[clipArtPath];
                                bool isMissClipArt = true;
                                if (clipArtReplacedPath.Length > 0 && EditingSolution.EngineManager.EditingEngine != null)
                                {
                                    INEImageMetaData metaData = EditingSolution.EngineManager.EditingEngine.CreateImageMetaData();
                                    try
                                    {
                                        metaData.openURL(clipArtReplacedPath);
                                        if (metaData.GetMetaDataCount() > 0)
                                        {
                                            // Width and height come from the replacement image's
                                            // metadata, so the clip art takes that image's own
                                            // size.
                                            uint width = (uint)metaData.GetImageInfo(NeImageInfoKey.NE_IMAGE_INFO_IMAGE_WIDTH);
                                            uint height = (uint)metaData.GetImageInfo(NeImageInfoKey.NE_IMAGE_INFO_IMAGE_HEIGHT);
                                            clipArt.SetImagePath(clipArtReplacedPath);
                                            clipArt.SetImageSize(width, height);
                                            isMissClipArt = false;
                                        }
                                    }
                                    finally
                                    {
                                        try
                                        {
                                            if (Marshal.IsComObject(metaData)) Marshal.ReleaseComObject(metaData);
                                        }
                                        catch { }
                                    }
                                }

                                if (isMissClipArt)
                                {
                                    invalidEffectTracks.Add(timelineEffectTrack);
                                }
                            }
                        }
                    }
                }
            }

            // Tracks are removed after the scan so the indexes used inside it do not shift;
            // trackSize is read again below for the same reason.
            foreach (var timelineEffectTrack in invalidEffectTracks)
            {
                timelineEffectSet.Remove(timelineEffectTrack);
            }

            trackSize = timelineEffectSet.TrackSize;

            for (uint i = 0; i < trackSize; i++)
            {
                ITimelineEffectTrack timelineEffectTrack = timelineEffectSet.GetEffectTrack(i);
                if (null != timelineEffectTrack)
                {
                    // Engine tracks named with the face tracking guid are skipped in both
                    // remaining passes.
                    if (timelineEffectTrack.Name != EffectGuids.FaceTracking.ToString())
                    {
                        uint size = timelineEffectTrack.EffectSize;
                        // An empty engine track still gets an effect track, so its name, engine
                        // link and visibility are kept.
                        if (0 == size)
                        {
                            var emptyEgTrack = AddNewEffectTrack(false);
                            emptyEgTrack.Name = timelineEffectTrack.Name;
                            emptyEgTrack.NeEffectTrack = timelineEffectTrack;
                            emptyEgTrack.IsItemsVisible = timelineEffectTrack.Visible;
                        }
                        else
                        {
                            for (uint j = 0; j < size; j++)
                            {
                                ITimelineEffect timelineEffect = timelineEffectTrack.GetEffect(j);
                                // Only the first effect of the obsolete free-region type in an
                                // engine track creates a motion tracking track; the break skips
                                // the rest of that engine track.
                                if (timelineEffect != null && timelineEffect.type == TLEffectType.TLEffectType_FreeRegion_Obsolete)
                                {
                                    MotionTrackingTrack track = AddNewEffectTrack(false) as MotionTrackingTrack;
                                    track.Name = timelineEffectTrack.Name;
                                    track.NeEffectTrack = timelineEffectTrack;
                                    track.NeMotionTrackerEffect = timelineEffect;
                                    track.IsItemsVisible = timelineEffectTrack.Visible;

                                    IMotionTracker motionTracker = timelineEffect.AsMotionTracker();
                                    if (motionTracker != null)
                                    {
                                        track.DefaultRect = motionTracker.ROI;
                                        track.DefaultShape = TLGeometry.Rectangle;

                                        TLMotionTrackingParams trackingParam = motionTracker.Params;

                                        // Only the value -1 counts as set for these two flags.
                                        track.IsTrackerScaleUsed = trackingParam.use_scale == -1;
                                        track.IsFixedArea = trackingParam.is_static == -1;
                                        // Integer division: a confidence of 57 gives a moderate
                                        // value of 5.
                                        track.TrackerModerate = (int)trackingParam.confidence / 10;
                                    }

                                    track.LoadMotionTrackerResult();
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            for (uint i = 0; i < trackSize; i++)
            {
                ITimelineEffectTrack timelineEffectTrack = timelineEffectSet.GetEffectTrack(i);
                if (null != timelineEffectTrack)
                {
                    if (timelineEffectTrack.Name != EffectGuids.FaceTracking.ToString())
                    {
                        uint effectSize = timelineEffectTrack.EffectSize;

                        for (uint j = 0; j < effectSize; j++)
                        {
                            ITimelineEffect timelineEffect = timelineEffectTrack.GetEffect(j);
                            // Third pass: a video effect with a tracker attaches to every motion
                            // track that uses the same tracker; the break below ends the scan of
                            // this engine track after the first such effect.
                            if (timelineEffect != null && timelineEffect.type == TLEffectType.TLEffectType_Video)
                            {
                                IVideoEffect videoEffect = timelineEffect.AsVideoEffect();
                                if (videoEffect != null)
                                {
                                    IMotionTracker tracker = videoEffect.GetTracker();
                                    if (null != tracker)
                                    {
                                        foreach (Track track in _tracks)
                                        {
                                            if (track is EffectTrack)
                                            {
                                                var motionTrack = track as MotionTrackingTrack;

                                                if (null != motionTrack.NeMotionTrackerEffect && tracker.IsSameTracker(motionTrack.NeMotionTrackerEffect.AsMotionTracker()))
                                                {
                                                    //find mask and video effect separately
                                                    Guid uuid = new Guid(timelineEffect.UUID);
                                                    AssetId assetid = LibraryHelper.GetEffectAssetId(uuid);

                                                    if (assetid != null)
                                                    {
                                                        double frameRate = EditingSolution.Manager.CurrentItem.Setting.FrameRate.DoubleValue;
                                                        IEffectAsset effectAsset = assetid.EffectAsset;

                                                        Debug.Assert(effectAsset != null, "effect asset is null when load track " + track.Name);
                                                        var span = timelineEffect.TimeSpan;

                                                        var assetItem = new EffectItem(assetid, effectAsset.NeeGuid, RefTime.DurationToFrameCount((long)span.start, frameRate),
                                                            RefTime.DurationToFrameCount((long)(span.end - span.start), frameRate), frameRate)
                                                        {
                                                            UndoHistory = UndoHistory,
                                                            NeEffectCom = timelineEffect,
                                                            NeEffectTrack = timelineEffectTrack,
                                                            IsVisible = timelineEffect.Visible,
                                                        };

                                                        // Text and clip-art effects become editable in the
                                                        // preview, and text effects also get a text property
                                                        // object.
                                                        if (EffectGuids.IsText(uuid) || EffectGuids.IsClipArt(uuid))
                                                        {
                                                            assetItem.IsEditableInPreview = true;

                                                            if (EffectGuids.IsText(uuid))
                                                            {
                                                                assetItem.PropertyText = new FXPropertyText();
                                                            }
                                                        }
                                                        // The effect's source size is set to the current
                                                        // movie resolution.
                                                        videoEffect.SetSourceSize((uint)EditingSolution.Manager.CurrentItem.Setting.Resolution.Width,
                                                            (uint)EditingSolution.Manager.CurrentItem.Setting.Resolution.Height);

                                                        motionTrack.IsItemsVisible = timelineEffectTrack.Visible;
                                                        motionTrack.HiddenEffects.Insert(0, assetItem);
                                                        IKeyframeList list = tracker.GetTrackedBox();

                                                        // For a tracker that is not a fixed area, an empty
                                                        // tracked box list hides the item.
                                                        if (!motionTrack.IsFixedArea && list != null && list.IsEmpty())
                                                        {
                                                            assetItem.IsVisible = false;
                                                        }

                                                        var roiSelector = videoEffect.GetROISelector();
                                                        // A borderless ROI selector maps to a rectangle and
                                                        // any other border type to an ellipse.
                                                        motionTrack.DefaultShape = roiSelector.BorderType == BorderType.Borderless ? TLGeometry.Rectangle : TLGeometry.Ellipse;


                                                        if (string.IsNullOrEmpty(timelineEffectTrack.Name))
                                                            timelineEffectTrack.Name = motionTrack.Name + " - " + assetItem.Name;
                                                    }

                                                    motionTrack.AttachedNeEffectTracks.Insert(0, timelineEffectTrack);
                                                }
                                            }
                                        }

                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            foreach (Track track in _tracks)
            {
                if (track is EffectTrack)
                {
                    var motionTrack = track as MotionTrackingTrack;
                    // A tracker track with items but no hidden effect from the file gets default
                    // hidden effects.
                    if (null != motionTrack.NeMotionTrackerEffect && motionTrack.Items.Count > 0 && motionTrack.HiddenEffects.Count == 0)
                    {
                        motionTrack.AddHiddenEffects();
                    }
                }
            }

            NVTrace.TraceOutput("Load timeline UI successfully");
        }

        public void SaveEngineTimeline(string projectName)
        {
            if (null == _engineTimeline) { return; }
            // Marks are converted from frame counts to engine durations at the current FrameRate
            // before saving.
            _engineTimeline.MarkIn = Common.RefTime.FrameCountToDuration(MarkIn, this.FrameRate);
            _engineTimeline.MarkOut = Common.RefTime.FrameCountToDuration(MarkOut, this.FrameRate);

            bool isInSegmentTrackingMode = false;
            if (TrackStep.MotiongTracking == this.TrackStep && EditingSolution.TrackingMethod == Common.TrackingMethod.VOS)
            {
                isInSegmentTrackingMode = true;
            }

            // In the VOS motion tracking step the next-step effects are made visible for the save
            // and hidden again afterwards, so the project file stores them visible while the
            // editor keeps them hidden.
            if (isInSegmentTrackingMode)
            {
                BgNextStepEffects.RestoreVisibleForAllEffect();
                foreach (Track track in _tracks)
                {
                    if (track is SegmentTrackingTrack)
                    {
                        (track as SegmentTrackingTrack).VOSNextStepEffects.RestoreVisibleForAllEffect();
                    }
                }
            }
            _engineTimeline.Save(projectName);

            if (isInSegmentTrackingMode)
            {
                BgNextStepEffects.HideAllEffect();
                foreach (Track track in _tracks)
                {
                    if (track is SegmentTrackingTrack)
                    {
                        (track as SegmentTrackingTrack).VOSNextStepEffects.HideAllEffect();
                    }
                }
            }
        }

        public ITimelineExporter InitTimelineExpoter(string path, ref ITimeline exportTimeline, int hwa)
        {
            // The exporter comes straight from the engine timeline, which may replace
            // exportTimeline through the ref parameter.
            return _engineTimeline.GetExporter(path, ref exportTimeline, hwa);
        }

        public void LoadEngineTimeline(string url)
        {
            _engineTimeline.Load(url);
        }

        public void LoadEngineTimeline()
        {
            // Does nothing until the engine timeline is initialized and a project path is set.
            if (!_engineTimeline.IsInitialized)
                return;

            if (!String.IsNullOrEmpty(EditingSolution.MTProjectPath))
            {
                Mouse.SetCursor(Cursors.Wait);

                // Marks are zeroed before the load; their setters record undo units when the
                // values change.
                MarkIn = MarkOut = 0;
                try
                {
                    // The tracking method picks the loader: segment effects for VOS, motion
                    // tracker effects otherwise.
                    if (EditingSolution.TrackingMethod != Common.TrackingMethod.VOS)
                    {
                        Load(_engineTimeline.TimelineEffectSet);
                    }
                    else
                    {
                        LoadSegmentEffectSet(_engineTimeline.TimelineEffectSet);
                    }
                }
                catch (Exception e)
                {
                    // A load exception is only logged; ProjectLoadCompleted is still raised and
                    // the cursor restored.
                    NVTrace.ExceptionOutput(e);
                }

                if (ProjectLoadCompleted != null)
                {
                    ProjectLoadCompleted(this, EventArgs.Empty);
                }
                Mouse.SetCursor(Cursors.Arrow);
            }
        }

        /// <summary>
        /// Adds a normal video track.
        /// </summary>
        public void AddTrack(bool hasVideo, bool hasAudio)
        {
            // Inserts the new track at index 1.
            this.AddTrack(hasVideo, hasAudio, 1);
        }

        public EffectTrack AddNewEffectTrack(bool bAddNeeTrack = true)
        {
            // The name number is one more than the count of effect tracks that are not fixed
            // areas. Example: with two trackers already present the new one is "Tracker 3" in the
            // resource text, and its index argument is 2.
            int trackerNameIndex = this.GetMotionTrackerCount() + 1;
            string trackerName = string.Format("{0} {1}", MotionTracker.MTResources.Strings.Tracker, trackerNameIndex);
            EffectTrack track;

            // All tracks are deselected so the new one ends up as the only selected track.
            foreach (var theTrack in _tracks)
            {
                theTrack.IsSelected = false;
            }

            if (EditingSolution.TrackingMethod == Common.TrackingMethod.VOS)
            {
                track = new SegmentTrackingTrack(trackerName, trackerNameIndex - 1);
            }
            else
            {
                track = new MotionTrackingTrack(trackerName, trackerNameIndex - 1);
            }

            // Effect tracks go to the top of the list, and the insert is recorded for undo at the
            // same index.
            _tracks.Insert(0, track);
            ListUndoUnit<Track>.ListInsert(this, track, 0);

            UpdateTracksIndex();
            // Loaders pass false because they bind an existing engine track afterwards; otherwise
            // a new engine track is created and, for VOS, given tracker effects with the infer
            // object.
            if (bAddNeeTrack && _engineTimeline != null)
            {
                track.NeEffectTrack = _engineTimeline.AddEffectTrack();

                if (EditingSolution.TrackingMethod == Common.TrackingMethod.VOS)
                    (track as SegmentTrackingTrack).AddVOSTrackerEffects(_engineTimeline.VosInfer);
            }

            track.IsSelected = true;

            return track;
        }

        public EffectTrack AddFixedArea(TrackerShape trackerShape, TLRect areaRect, long startTime, long endTime)
        {
            // Named and numbered from the count of fixed-area trackers, in the same way
            // AddNewEffectTrack counts trackers.
            int trackerNameIndex = this.GetFixedAreaTrackerCount() + 1;
            string trackerName = string.Format("{0} {1}", MotionTracker.MTResources.Strings.Fixed, trackerNameIndex);
            MotionTrackingTrack track;

            foreach (var theTrack in _tracks)
            {
                theTrack.IsSelected = false;
            }

            track = new MotionTrackingTrack(trackerName, trackerNameIndex - 1);
            // The fixed-area flag is set before insertion, so GetMotionTrackerCount does not count
            // this track.
            track.IsFixedArea = true;

            _tracks.Insert(0, track);
            ListUndoUnit<Track>.ListInsert(this, track, 0);

            track.IsSelected = true;
            track.DefaultRect = areaRect;
            track.DefaultShape = trackerShape == TrackerShape.Rectangle ? TLGeometry.Rectangle : TLGeometry.Ellipse;

            UpdateTracksIndex();
            if (_engineTimeline != null)
            {
                track.NeEffectTrack = _engineTimeline.AddEffectTrack();
            }

            // The fixed-area item spans startTime to endTime and is added after the engine track
            // exists.
            track.AddFixedAreaItem(startTime, endTime);

            return track;
        }

        public void StartMotionTracking(Track track, TLRect rect, int moderate, bool useScale, TLGeometry trackShape)
        {
            // Only MotionTrackingTrack instances can start motion tracking; anything else is
            // logged and ignored.
            MotionTrackingTrack motionTrack = track as MotionTrackingTrack;
            if (null == motionTrack)
            {
                NVTrace.ErrorOutput("Only effect track can do motion tracking");
                return;
            }

            // An engine track is created on demand for a track that lacks one.
            if (null == motionTrack.NeEffectTrack)
            {
                motionTrack.NeEffectTrack = _engineTimeline.AddEffectTrack();
            }

            // This flag makes IsMotionTracking() true and blocks CanRemoveTrack until
            // StopMotionTracking clears it.
            motionTrack.IsMotionTracking = true;
            motionTrack.AddTrackerEffects(rect, moderate, useScale, trackShape);
        }

        public void StartSegmentTracking(Track track)
        {
            SegmentTrackingTrack segTrack = track as SegmentTrackingTrack;
            if (null == segTrack)
            {
                NVTrace.ErrorOutput("Only effect track can do segment tracking");
                return;
            }

            // The undo history is flushed before segment tracking starts, so earlier edits can no
            // longer be undone afterwards.
            if (UndoHistory != null)
            {
                UndoHistory.Flush();
            }

            if (null == segTrack.NeEffectTrack)
            {
                segTrack.NeEffectTrack = _engineTimeline.AddEffectTrack();
            }

            segTrack.IsMotionTracking = true;
            segTrack.AddVOSTrackerEffects(_engineTimeline.VosInfer);
        }

        public void StartFaceTracking(int minFaceBox)
        {
            // Face tracking is enabled, with the minimum box size, only when AddFaceTracking
            // succeeds.
            if (this.EngineTimeline.AddFaceTracking())
            {
                this.EngineTimeline.EnableFaceTracking(true);
                this.EngineTimeline.SetFackTrackingMinBoxSize((uint)minFaceBox);
            }
        }

        public void StopAutoTracking(TrackerType trackerType)
        {
            // Only face tracking is stopped here; other tracker types are ignored.
            if (trackerType == TrackerType.FaceTrack)
            {
                this.EngineTimeline.EnableFaceTracking(false);
            }
        }

        public TLRect AutoTrackingDone()
        {
            // An empty rect is returned when there is no face tracker or it found no tracklets.
            TLRect detectedRect = new TLRect();

            IFaceTracker faceTracker = this.EngineTimeline.FaceTrackingEffect.AsFaceTracker();
            if (faceTracker == null)
                return detectedRect;

            int trackerCount = faceTracker.TrackletCount;
            if (trackerCount == 0)
                return detectedRect;

            // A single empty placeholder track is removed so the detected faces replace it.
            if (_tracks.Count == 1 && _tracks[0].Items.Count == 0)
            {
                RemoveTrack(0);
            }

            // Each face tracklet gets its own motion tracking track, filled with that tracklet's
            // boxes as keyframes.
            for (int count = 0; count < trackerCount; count++)
            {
                MotionTrackingTrack newTrack = AddNewEffectTrack() as MotionTrackingTrack;
                newTrack.AddTrackerEffects(new TLRect(), 5, true, TLGeometry.Rectangle);

                IMotionTracker engineTracker = newTrack.NeMotionTrackerEffect.AsMotionTracker();
                if (engineTracker != null)
                {
                    // Engine tracking is switched off because the keyframes come from the face
                    // tracker.
                    engineTracker.EnableTracking = false;

                    IKeyframeList keyframeList = engineTracker.GetTrackedBox();
                    faceTracker.ResetBoxListEnum(count);
                    RectI face;
                    int index = 0;
                    do
                    {
                        face = faceTracker.EnumBoxList(count);
                        // A box with zero width and height ends the list for this tracklet.
                        if (face.width == 0 && face.height == 0)
                            break;

                        IKeyframe keyframe = keyframeList.Add(face.Pos);
                        //set the first keyframe value
                        TLRect static_video_rect = new TLRect();
                        // Pixel boxes are scaled to the timeline frame size. Example: x 320 in a
                        // 1280-wide frame gives 0.25.
                        static_video_rect.x = (Double)face.x / EditingSolution.TrackerOption.timeline.width;
                        static_video_rect.y = (Double)face.y / EditingSolution.TrackerOption.timeline.height;
                        static_video_rect.width = (Double)face.width / EditingSolution.TrackerOption.timeline.width;
                        static_video_rect.height = (Double)face.height / EditingSolution.TrackerOption.timeline.height;
                        // The first box also becomes the tracker's ROI.
                        if (index == 0)
                            engineTracker.ROI = static_video_rect;

                        keyframe.Value.FromRect(static_video_rect);

                        index++;

                    } while (face.width != 0 && face.height != 0);
                    UpdateTracksIndex();

                    // The returned rect comes from the last track created.
                    detectedRect = newTrack.MotionTrackerCompleted(true);
                }
            }

            return detectedRect;
        }
        public ITimelineEffectTrack GetNewNeEffectTrack()
        {
            return _engineTimeline.AddEffectTrack();
        }
        public void StopMotionTracking()
        {
            // Clears the tracking flag on every effect track and marks the timeline modified so
            // IsChanged reports it.
            foreach (Track track in _tracks)
            {
                if (track is EffectTrack)
                {
                    (track as EffectTrack).IsMotionTracking = false;
                }
            }

            this.IsModified = true;
        }

        public bool IsMotionTracking()
        {
            foreach (Track track in _tracks)
            {
                if (track is EffectTrack && (track as EffectTrack).IsMotionTracking)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the track.
        /// </summary>
        /// <param name="hasVideo">if set to <c>true</c> [has video].</param>
        /// <param name="hasAudio">if set to <c>true</c> [has audio].</param>
        /// <param name="index">The index.</param>
        public void AddTrack(bool hasVideo, bool hasAudio, int index)
        {
            // At least one of video or audio must be visible, otherwise ArgumentException is
            // thrown.
            if (!hasVideo && !hasAudio)
                throw new ArgumentException("One visible track is required.");

            VideoTrack track = new VideoTrack(null, this);
            track.IsVisible = hasVideo;
            track.AudioTrack.IsVisible = hasAudio;

            if (hasVideo)
            {
                _tracks.Insert(index, track);
                ListUndoUnit<Track>.ListInsert(this, track, index);
            }
            else
            {
                // Audio-only tracks go just above the last two slots. Example: with 6 tracks one
                // is inserted at index 4, so music and narration stay last.
                int insertIndex = _tracks.Count - 2;
                _tracks.Insert(insertIndex, track);
                ListUndoUnit<Track>.ListInsert(this, track, insertIndex);
            }

            UpdateTracksIndex();
        }

        /// <summary>
        /// Adds a new source track with the items and start time.
        /// </summary>
        public void AddTrack(bool hasVideo, bool hasAudio, IList<VisualItem> items, long startTime)
        {
            AddTrack(hasVideo, hasAudio);
            if (items != null && items.Count > 0)
            {
                // Items go into Tracks[1], which holds the new track when it has video.
                Tracks[1].Insert(items, startTime, TrackOperateMode.AddNewTracks);
            }
        }

        /// <summary>
        /// Add a new track into track collection in Timeline
        /// </summary>
        public void AddTrack(VideoTrack track)
        {
            if (track == null)
                throw new ArgumentException("Added VideoTrack can not be null.");

            // An existing video track is inserted at index 1 and the insert is recorded for undo.
            _tracks.Insert(1, track);
            ListUndoUnit<Track>.ListInsert(this, track, 1);

            UpdateTracksIndex();

            // OnTrackDurationChanged is called only when the added track brings items.
            if (track.Items.Count > 0 || track.AudioTrack.Items.Count > 0)
                OnTrackDurationChanged(this, new DurationChangedEventArgs(DurationChangedAction.Add, 0, 0));
        }

        /// <summary>
        /// Removes the specific track from tracks.
        /// </summary>
        /// <param name="track">The track which is to be removed.</param>
        public void RemoveTrack(Track track)
        {
            if (track == null)
                throw new ArgumentNullException("track");

            // A track not in the list is ignored; a null track throws.
            int index = _tracks.IndexOf(track);
            if (index >= 0)
            {
                track.IsSelected = false;
                _tracks.RemoveAt(index);

                // For an effect track, its engine track and every attached engine track are
                // removed from the native timeline.
                if (_engineTimeline != null)
                {
                    var effectTrack = track as EffectTrack;
                    if (null != effectTrack && null != effectTrack.NeEffectTrack)
                    {
                        _engineTimeline.RemoveEffectTrack(effectTrack.NeEffectTrack);
                    }

                    if (null != effectTrack)
                    {
                        foreach (var attachedEffectTrack in effectTrack.AttachedNeEffectTracks)
                        {
                            if (null != attachedEffectTrack)
                            {
                                _engineTimeline.RemoveEffectTrack(attachedEffectTrack);
                            }

                        }
                    }
                }

                // Items are removed before the undo unit is recorded, and the track indexes are
                // renumbered last.
                track.RemoveAll();
                ListUndoUnit<Track>.ListRemoveAt(this, track, index);

                UpdateTracksIndex();
            }
        }


        public bool HasEffectItemInTracks()
        {
            foreach (Track track in _tracks)
            {
                var effectTrack = track as EffectTrack;
                // True for a motion track with any visible hidden effect, or any clip-art or text
                // effect, and for a segment track with any item.
                if (effectTrack is MotionTrackingTrack)
                {
                    foreach (var item in (effectTrack as MotionTrackingTrack).HiddenEffects)
                    {
                        if (item.IsVisible || item.NeeGuid == EffectGuids.ClipArt || item.NeeGuid == EffectGuids.TextEffect)
                            return true;
                    }
                }
                else if (effectTrack is SegmentTrackingTrack)
                {
                    if (effectTrack.Items.Count > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Remove the track corresponding to the specific index from tracks.
        /// </summary>
        /// <param name="index">Index of the track.</param>
        public void RemoveTrack(int index)
        {
            // The indexer throws for an index outside the list.
            Track track = _tracks[index];

            if (track != null)
            {
                RemoveTrack(track);
            }
        }

        /// <summary>
        /// Moves the track corresponding to the specific old index to the new index.
        /// </summary>
        /// <param name="oldIndex">The old index.</param>
        /// <param name="newIndex">The new index.</param>
        public void MoveTrack(int oldIndex, int newIndex)
        {
            // For an effect track moved onto another effect track, the engine tracks are reordered
            // first; the UI list is then moved in every case where both indexes are non-negative.
            if (oldIndex >= 0 && newIndex >= 0)
            {
                EffectTrack oldSelectedEffectTrack = _tracks[oldIndex] as EffectTrack;

                if (null != oldSelectedEffectTrack)
                {
                    if (oldIndex < newIndex)
                    {
                        EffectTrack selectedTrack = _tracks[newIndex] as EffectTrack;
                        if (null != selectedTrack)
                        {
                            // When either engine track is empty or the target is a segment track,
                            // the moved track goes below the target group and its attached tracks
                            // are pulled back above it.
                            if (selectedTrack.NeEffectTrack.EffectSize == 0 || oldSelectedEffectTrack.NeEffectTrack.EffectSize == 0 || selectedTrack is SegmentTrackingTrack)
                            {
                                // Finds the smallest engine index among the target and its
                                // attached tracks, so the moved track lands below the whole group.
                                int selectedIndex = selectedTrack.NeEffectTrack.Index;
                                ITimelineEffectTrack newSelectedEffectTrack = selectedTrack.NeEffectTrack;

                                foreach (var track in selectedTrack.AttachedNeEffectTracks)
                                {
                                    if (track.Index < selectedIndex)
                                    {
                                        selectedIndex = track.Index;
                                        newSelectedEffectTrack = track;
                                    }
                                }

                                _engineTimeline.MoveBelow(oldSelectedEffectTrack.NeEffectTrack, newSelectedEffectTrack);
                                // Attached tracks are moved in descending index order, each
                                // directly above the moved track.
                                foreach (var track in oldSelectedEffectTrack.AttachedNeEffectTracks.Cast<ITimelineEffectTrack>().OrderByDescending(e => e.Index).ToList())
                                    _engineTimeline.MoveUpper(track, oldSelectedEffectTrack.NeEffectTrack);
                            }
                            else
                            {
                                _engineTimeline.MoveEffectTrackBelow(oldSelectedEffectTrack.NeEffectTrack, selectedTrack.NeEffectTrack);

                                // The engine track that was next to the moved one is passed to the
                                // undo unit, which moves the attached tracks.
                                if (oldIndex + 1 <= this._tracks.Count - 1)
                                {
                                    ITimelineEffectTrack secondSelectedEffectTrack = (this._tracks[oldIndex + 1] as EffectTrack).NeEffectTrack;

                                    NeTrackIndexUndoUnit.MoveDownAllAttachedToIndex(this, _engineTimeline.TimelineEffectSet,
                                        oldSelectedEffectTrack.NeEffectTrack, secondSelectedEffectTrack, selectedTrack.NeEffectTrack);
                                }
                            }
                        }
                    }
                    else if (oldIndex > newIndex)
                    {
                        EffectTrack selectedTrack = _tracks[newIndex] as EffectTrack;
                        if (null != selectedTrack)
                        {
                            if (selectedTrack.NeEffectTrack.EffectSize == 0 || oldSelectedEffectTrack.NeEffectTrack.EffectSize == 0 || selectedTrack is SegmentTrackingTrack)
                            {
                                // Finds the largest engine index among the target and its attached
                                // tracks, so the moved track lands above the whole group.
                                int selectedIndex = selectedTrack.NeEffectTrack.Index;
                                ITimelineEffectTrack newSelectedEffectTrack = selectedTrack.NeEffectTrack;

                                foreach (var track in selectedTrack.AttachedNeEffectTracks)
                                {
                                    if (track.Index > selectedIndex)
                                    {
                                        selectedIndex = track.Index;
                                        newSelectedEffectTrack = track;
                                    }
                                }

                                _engineTimeline.MoveUpper(oldSelectedEffectTrack.NeEffectTrack, newSelectedEffectTrack);

                                foreach (var track in oldSelectedEffectTrack.AttachedNeEffectTracks.Cast<ITimelineEffectTrack>().OrderByDescending(e => e.Index).ToList())
                                    _engineTimeline.MoveUpper(track, oldSelectedEffectTrack.NeEffectTrack);
                            }
                            else
                            {
                                _engineTimeline.MoveEffectTrackUpper(oldSelectedEffectTrack.NeEffectTrack, selectedTrack.NeEffectTrack);

                                // The engine track that was just above the moved one is passed to
                                // the undo unit, which moves the attached tracks.
                                if (oldIndex >= 1)
                                {
                                    ITimelineEffectTrack secondSelectedEffectTrack = (this._tracks[oldIndex - 1] as EffectTrack).NeEffectTrack;

                                    NeTrackIndexUndoUnit.MoveUpAllAttachedToIndex(this, _engineTimeline.TimelineEffectSet,
                                        oldSelectedEffectTrack.NeEffectTrack, secondSelectedEffectTrack, selectedTrack.NeEffectTrack);
                                }
                            }
                        }
                    }
                }


                Track movedTrack = _tracks[oldIndex];
                _tracks.RemoveAt(oldIndex);
                _tracks.Insert(newIndex, movedTrack);
                // ListMove takes (newIndex, oldIndex), the same order as IUndoableList.Move.
                ListUndoUnit<Track>.ListMove(this, newIndex, oldIndex);
            }
        }

        public void NeeTrackMoveBelow(ITimelineEffectTrack src, ITimelineEffectTrack dst)
        {
            _engineTimeline.MoveBelow(src, dst);
        }

        public void NeeTrackMoveUpper(ITimelineEffectTrack src, ITimelineEffectTrack dst)
        {
            _engineTimeline.MoveUpper(src, dst);
        }

        public void RemoveNeeTrack(ITimelineEffectTrack src)
        {
            _engineTimeline.RemoveEffectTrack(src);
        }

        /// <summary>
        /// Notifies the lock enabled.
        /// </summary>
        public void NotifyLockEnabled()
        {
            // Walks from bottom to top and notifies the audio part of each video track as well.
            for (int i = _tracks.Count - 1; i >= 0; i--)
            {
                Track track = _tracks[i];
                VideoTrack videoTrack = track as VideoTrack;

                if (videoTrack != null)
                {
                    videoTrack.NotifyLockEnabled();

                    if (videoTrack.AudioTrack != null)
                        videoTrack.AudioTrack.NotifyLockEnabled();
                }
                else
                    track.NotifyLockEnabled();
            }
        }

        public void LockTrackForMultiExport(bool locked)
        {
            for (int i = _tracks.Count - 1; i >= 0; i--)
            {
                Track track = _tracks[i];

                VideoTrack videoTrack = track as VideoTrack;
                if (videoTrack != null)
                {
                    // The main video track and its audio part stay unlocked; every other track
                    // takes the requested lock state.
                    if (videoTrack == MainVideoTrack)
                    {
                        videoTrack.IsItemsLocked = false;
                        videoTrack.AudioTrack.IsItemsLocked = false;
                    }
                    else
                    {
                        videoTrack.IsItemsLocked = locked;
                        if (videoTrack.AudioTrack != null)
                            videoTrack.AudioTrack.IsItemsLocked = locked;
                    }
                }
                else
                    track.IsItemsLocked = locked;
            }
        }

        /// <summary>
        /// Removes all the empty tracks.
        /// </summary>
        public void RemoveEmptyTracks()
        {
            // Trims empty tracks around the main track. The first loop walks up from Count - 3 to
            // the main track, removing tracks below it that are not fully visible and whose audio
            // part is empty; each such track kept raises the minimum track count by one.
            int endTrackIndex = _tracks.Count - 3;
            int minTrackCount = 5;
            VideoTrack mainTrack = null;
            for (int i = _tracks.Count - 3; i > 1; i--)
            {
                VideoTrack track = _tracks[i] as VideoTrack;
                if (track != null)
                {
                    if (track.IsVisible && track.AudioTrack.IsVisible)
                    {
                        mainTrack = track;
                        endTrackIndex = i;
                        break;
                    }

                    if (track.AudioTrack.Items.Count == 0)
                    {
                        _tracks.RemoveAt(i);
                        ListUndoUnit<Track>.ListRemoveAt(this, track, i);
                        // Raising i undoes the loop's decrement, so the same index is examined
                        // again after the list shifts.
                        i++;
                        endTrackIndex--;
                        track = null;
                    }
                    else
                    {
                        minTrackCount++;
                        endTrackIndex++;
                    }
                }
            }

            // Above the main track, fully empty tracks are removed while the list holds more than
            // the minimum count, and a half-empty track hides its empty part. These removals skip
            // RemoveTrack's cleanup and only record undo units.
            for (int i = 1; _tracks.Count > minTrackCount && i < endTrackIndex - 1; i++)
            {
                VideoTrack track = _tracks[i] as VideoTrack;
                if (track != null && mainTrack != track)
                {
                    if (track.Items.Count == 0 && track.AudioTrack.Items.Count == 0)
                    {
                        _tracks.RemoveAt(i);
                        ListUndoUnit<Track>.ListRemoveAt(this, track, i);
                        // Lowering i undoes the loop's increment, so the track shifted into this
                        // index is examined next.
                        i--;
                        endTrackIndex--;
                        track = null;
                    }
                    else if (track.AudioTrack.Items.Count == 0)
                    {
                        track.AudioTrack.IsVisible = false;
                    }
                    else if (track.Items.Count == 0)
                    {
                        track.IsVisible = false;
                    }
                }
            }

            UpdateTracksIndex();
        }

        /// <summary>
        /// Removes all the selected tracks.
        /// </summary>
        public void RemoveSelectedTracks()
        {
            // Selected tracks are collected first so the list is not changed while it is
            // enumerated; if every track goes, a new effect track is added.
            List<Track> selectedTracks = new List<Track>();
            foreach (var track in _tracks)
            {
                if (track.IsSelected)
                    selectedTracks.Add(track);
            }

            foreach (var track in selectedTracks)
            {
                int index = _tracks.IndexOf(track);
                if (index >= 0)
                    this.RemoveTrack(index);

            }

            if (_tracks.Count <= 0)
            {
                this.AddNewEffectTrack();
            }
        }

        /// <summary>
        /// Removes all the tracks
        /// </summary>
        public void RemoveAllTracks()
        {
            // Removes from the end so earlier indexes stay valid, then always adds one new effect
            // track.
            for (int i = _tracks.Count - 1; i >= 0; i--)
            {
                this.RemoveTrack(i);
            }

            this.AddNewEffectTrack();
        }

        /// <summary>
        /// Removes other tracks except selected tracks.
        /// </summary>
        public void RemoveOtherTracks()
        {
            // Keeps only the selected tracks; if none were selected the list empties and a new
            // effect track is added.
            List<Track> selectedTracks = new List<Track>();
            foreach (var track in _tracks)
            {
                if (track.IsSelected)
                    selectedTracks.Add(track);
            }

            List<Track> otherTracks = new List<Track>();
            foreach (var track in _tracks)
            {
                if (!selectedTracks.Contains(track))
                    otherTracks.Add(track);
            }

            foreach (var track in otherTracks)
            {
                int index = _tracks.IndexOf(track);
                if (index >= 0)
                    this.RemoveTrack(index);
            }

            if (_tracks.Count <= 0)
            {
                this.AddNewEffectTrack();
            }
        }

        public bool IsChanged(bool bClear = false)
        {
            // Because of ||, the history is asked, and possibly cleared, only when IsModified is
            // false; with bClear IsModified is reset afterwards.
            bool bRet = this.IsModified;
            if (UndoHistory != null)
            {
                bRet = bRet || UndoHistory.IsChanged(bClear);
            }
            if (bClear)
                this.IsModified = false;
            return bRet;
        }

        /// <summary>
        /// Finds the item in timeline with the itemId.
        /// </summary>
        /// <param name="id">The item id.</param>
        /// <returns></returns>
        public IMovieItem GetMovieItem(ItemId id)
        {
            // Linear search over every item; returns null when no item has the id.
            foreach (VisualItem item in AllTrackItems)
            {
                if (item.ItemID == id)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Releases all resources used by this IMovie object.
        /// </summary>
        public void Dispose()
        {
            // Suppressing finalization keeps the finalizer from clearing tracks again after an
            // explicit dispose.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Resets the timeline to its default state.
        /// </summary>
        public void Clear()
        {
            // Mark and workspace setters record undo units that the flush below discards; default
            // tracks are created only when no project path is set.
            this.CurrentTime = 0;
            this.IsWorkspaceEnabled = false;
            this.MarkIn = 0;
            this.MarkOut = DEFAULT_MARKOUT;
            this.ZoomRatio = 0;
            _tracks.Clear();
            this._readOnlyTracks = null;

            if (UndoHistory != null)
            {
                UndoHistory.Flush();
            }

            CreateDefaultTracks();
        }

        public void AfterMovieLoaded()
        {
            // In express mode, each hidden text item on the text track is linked to the first text
            // item of the main-track composite item that VisualItemRangeCompare matches with it,
            // so its text property changes reach that item.
            if (MovieMode == MovieMode.ExpressMode)
            {
                foreach (VisualItem item in TextTrack.Items)
                {
                    TextItem textItem = item as TextItem;
                    if (textItem != null && !textItem.IsNeeVisible)
                    {
                        IList<VisualItem> textItems = new List<VisualItem>(1);
                        textItems.Add(item);
                        VisualItem mainItem = MainVideoTrack.Items.Intersect(textItems, new VisualItemRangeCompare()).ToList().FirstOrDefault();
                        if (mainItem is CompositeItem)
                        {
                            CompositeItem compositeItem = mainItem as CompositeItem;
                            if (compositeItem.TextItems.Count > 0)
                            {
                                TextItem syncItem = compositeItem.TextItems[0] as TextItem;
                                if (syncItem != null)
                                {
                                    textItem.TextEffectProperty.PropertyChanged += syncItem.OnSyncTextEffectPropertyChanged;
                                }
                            }
                        }
                    }
                }
            }
        }

        public int GetMotionTrackerCount()
        {
            int count = 0;
            // Counts effect tracks that are not fixed areas; GetFixedAreaTrackerCount counts the
            // rest.
            for (int i = _tracks.Count - 1; i >= 0; i--)
            {
                EffectTrack track = _tracks[i] as EffectTrack;
                if (track != null && !track.IsFixedArea)
                    count++;
            }

            return count;
        }

        public int GetFixedAreaTrackerCount()
        {
            int count = 0;
            for (int i = _tracks.Count - 1; i >= 0; i--)
            {
                EffectTrack track = _tracks[i] as EffectTrack;
                if (track != null && track.IsFixedArea)
                    count++;
            }

            return count;
        }

        public void NeeUpdateVideoPath(string newPath)
        {
            // Passes the new video path to the engine timeline; without one it does nothing.
            if (_engineTimeline != null)
            {
                _engineTimeline.UpdateVideoPath(newPath);
            }
        }

        public Track CreateAutoModeDefaultTrack()
        {
            // Created once and reused; the track is not added to the track list.
            if (_autoModeDefaultTrack == null)
            {
                _autoModeDefaultTrack = new AutoTrackingTrack(MotionTracker.MTResources.Strings.AutoTracking);
            }

            return _autoModeDefaultTrack;
        }

        private void CreateTimeline()
        {
            CreateDefaultTracks();
        }

        private void CreateDefaultTracks()
        {
            // A saved project supplies its own tracks when loaded, so a default effect track is
            // only added without a project path.
            if (string.IsNullOrEmpty(EditingSolution.MTProjectPath))
            {
                AddNewEffectTrack();
            }
        }
        #endregion

        #region private class
        /// <summary>
        /// Track list that wires each track to the owning timeline when added and unhooks its
        /// handlers when removed, raising the timeline's TimelineChanged for each change before the
        /// base notification.
        /// </summary>
        class TrackCollection : ObservableCollection<Track>
        {
            private Timeline Timeline { get; set; }

            public TrackCollection(Timeline timeline)
            {
                Timeline = timeline;
            }

            /// <summary>
            /// Adds one at a time, so each track raises its own Add notification.
            /// </summary>
            public void Add(IList<Track> tracks)
            {
                foreach (var track in tracks)
                    base.Add(track);
            }

            protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:

                        foreach (Track track in e.NewItems)
                        {
                            // An added track and its audio part get the duration and linkage
                            // handlers, the undo history and the frame rate; the audio part's
                            // parent is its video track.
                            track.DurationChanged += Timeline.OnTrackDurationChanged;
                            track.LinkageItemChanged += ItemHelper.OnLinkageItemChanged;
                            track.UndoHistory = Timeline.UndoHistory;
                            track.Parent = Timeline;
                            track.FrameRate = Timeline.FrameRate;
                            VideoTrack vd = track as VideoTrack;
                            if (vd != null)
                            {
                                vd.AudioTrack.DurationChanged += Timeline.OnTrackDurationChanged;
                                vd.AudioTrack.LinkageItemChanged += ItemHelper.OnLinkageItemChanged;
                                vd.AudioTrack.UndoHistory = Timeline.UndoHistory;
                                vd.AudioTrack.Parent = vd;
                                vd.AudioTrack.FrameRate = Timeline.FrameRate;
                            }
                        }

                        Timeline.NotifyTimelineChanged(new TimelineChangedEventArgs(TimelineChangeAction.AddTrack));
                        break;

                    case NotifyCollectionChangedAction.Remove:

                        foreach (Track track in e.OldItems)
                        {
                            // Removal only unhooks handlers; parent and undo history are left on
                            // the track.
                            track.DurationChanged -= Timeline.OnTrackDurationChanged;
                            track.LinkageItemChanged -= ItemHelper.OnLinkageItemChanged;

                            VideoTrack vd = track as VideoTrack;
                            if (vd != null)
                            {
                                vd.AudioTrack.DurationChanged -= Timeline.OnTrackDurationChanged;
                                vd.AudioTrack.LinkageItemChanged -= ItemHelper.OnLinkageItemChanged;
                            }
                        }

                        Timeline.NotifyTimelineChanged(new TimelineChangedEventArgs(TimelineChangeAction.RemoveTrack));
                        break;

                    case NotifyCollectionChangedAction.Replace:

                        // A replace unhooks the old tracks, wires the new ones and reports
                        // AddTrack.
                        foreach (Track track in e.OldItems)
                        {
                            track.DurationChanged -= Timeline.OnTrackDurationChanged;
                            track.LinkageItemChanged -= ItemHelper.OnLinkageItemChanged;

                            VideoTrack vd = track as VideoTrack;
                            if (vd != null)
                            {
                                vd.AudioTrack.DurationChanged -= Timeline.OnTrackDurationChanged;
                                vd.AudioTrack.LinkageItemChanged -= ItemHelper.OnLinkageItemChanged;
                            }
                        }

                        foreach (Track track in e.NewItems)
                        {
                            track.DurationChanged += Timeline.OnTrackDurationChanged;
                            track.LinkageItemChanged += ItemHelper.OnLinkageItemChanged;
                            track.UndoHistory = Timeline.UndoHistory;
                            VideoTrack vd = track as VideoTrack;
                            if (vd != null)
                            {
                                vd.AudioTrack.DurationChanged += Timeline.OnTrackDurationChanged;
                                vd.AudioTrack.LinkageItemChanged += ItemHelper.OnLinkageItemChanged;
                                vd.AudioTrack.UndoHistory = Timeline.UndoHistory;
                            }
                        }

                        Timeline.NotifyTimelineChanged(new TimelineChangedEventArgs(TimelineChangeAction.AddTrack));

                        break;

                    case NotifyCollectionChangedAction.Reset:
                        // A Reset raised by ObservableCollection.Clear carries no old items, so
                        // this branch only acts when OldItems is supplied.
                        if (e.OldItems != null)
                        {
                            foreach (Track track in e.OldItems)
                            {
                                track.DurationChanged -= Timeline.OnTrackDurationChanged;
                                track.LinkageItemChanged -= ItemHelper.OnLinkageItemChanged;

                                VideoTrack vd = track as VideoTrack;
                                if (vd != null)
                                {
                                    vd.AudioTrack.DurationChanged -= Timeline.OnTrackDurationChanged;
                                    vd.AudioTrack.LinkageItemChanged -= ItemHelper.OnLinkageItemChanged;
                                }
                            }

                            Timeline.NotifyTimelineChanged(new TimelineChangedEventArgs(TimelineChangeAction.RemoveTrack));
                        }
                        break;
                }
                // Listeners of the collection are notified after the tracks are wired and the
                // timeline event is raised.
                base.OnCollectionChanged(e);
            }
        }
        #endregion

        #region IUndoableObject Members

        #region IUndoableList<Track> Members

        void IUndoableList<Track>.Insert(int index, Track track)
        {
            // Called by undo units: changes the list and renumbers indexes without recording a new
            // undo unit.
            _tracks.Insert(index, track);
            UpdateTracksIndex();
        }

        void IUndoableList<Track>.Insert(IList<int> indexes, IList<Track> items)
        {
            throw new NotSupportedException();
        }

        void IUndoableList<Track>.RemoveAt(int index)
        {
            // Undo path for a single-track removal; renumbers indexes and records no undo unit.
            _tracks.RemoveAt(index);
            UpdateTracksIndex();
        }

        void IUndoableList<Track>.RemoveAt(IList<int> indexes)
        {
            throw new NotSupportedException();
        }

        void IUndoableList<Track>.Replace(int index, Track item)
        {
            throw new NotSupportedException();
        }

        void IUndoableList<Track>.Replace(int startIndex, IList<Track> items)
        {
            throw new NotSupportedException();
        }

        void IUndoableList<Track>.Move(int newIndex, int oldIndex)
        {
            try
            {
                // Argument order matches ListMove; an out-of-range move is logged and skipped.
                _tracks.Move(oldIndex, newIndex);
            }
            catch (ArgumentOutOfRangeException e)
            {
                NVTrace.ExceptionOutput(e);
            }
        }

        void IUndoableList<Track>.Move(IList<int> newIndexes, IList<int> oldIndexes)
        {
            throw new NotSupportedException();
        }

        #endregion
        /// <summary>
        /// Remove all items in List
        /// </summary>
        void IUndoableList<Track>.Clear()
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Internal Methods

        internal void UpdateTracksIndex()
        {
            // Numbers video tracks from the bottom up, skipping index 0 and non-video tracks.
            // Example: with 5 tracks whose video tracks sit at 2 and 1, they receive indexes 1 and
            // 2.
            int index = 1;
            for (int i = _tracks.Count - 1; i > 0; i--)
            {
                VideoTrack track = _tracks[i] as VideoTrack;
                if (track != null)
                {
                    track.Index = index;
                    index++;
                }
            }
        }

        internal void OnTrackDurationChanged(object sender, DurationChangedEventArgs e)
        {
        }

        private long GetFirstFrame(bool isSourceOnly)
        {
            // long.MaxValue marks no track seen and becomes 0 on return.
            long result = long.MaxValue;
            foreach (Track track in Tracks)
            {
                if (isSourceOnly)
                {
                    if (!(track is EffectTrack))
                    {
                        result = Math.Min(result, track.FirstSourceFrame);
                    }
                }
                else
                {
                    result = Math.Min(result, track.FirstFrame);
                }
            }

            return (result == long.MaxValue) ? 0 : result;
        }

        internal long GetDuration(bool withInvisibleItems)
        {
            // Takes the maximum over tracks and the audio parts of video tracks. Example: a video
            // track of 300 frames whose audio part lasts 450 gives 450.
            long result = 0;
            foreach (Track track in Tracks)
            {
                if (withInvisibleItems)
                {
                    VideoTrack vTrack = track as VideoTrack;
                    if (vTrack != null)
                    {
                        result = Math.Max(result, vTrack.AudioTrack.DurationWithInvisibleItems);
                    }

                    result = Math.Max(result, track.DurationWithInvisibleItems);
                }
                else
                {
                    VideoTrack vTrack = track as VideoTrack;
                    if (vTrack != null)
                    {
                        result = Math.Max(result, vTrack.AudioTrack.Duration);
                    }

                    result = Math.Max(result, track.Duration);
                }
            }

            return result;
        }

        public bool CanToVOSEffectStep()
        {
            // Allowed once any segment track has items, is finalized or has an add action
            // recorded.
            foreach (Track track in _tracks)
            {
                if (track is SegmentTrackingTrack)
                {
                    SegmentTrackingTrack segTrack = track as SegmentTrackingTrack;
                    if (null != segTrack)
                    {
                        if ((segTrack.Items.Count > 0 || segTrack.IsFinalized || segTrack.AreaActionList.HasAddAction()))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public void FinalizeAllVOSEffect()
        {
            // Finalizes each segment track and adds its next-step effects; unselected tracks lose
            // their border.
            foreach (Track track in _tracks)
            {
                if (track is SegmentTrackingTrack)
                {
                    SegmentTrackingTrack segTrack = track as SegmentTrackingTrack;
                    segTrack.FinalizeVOSObject();
                    segTrack.AddNextStepEffects();

                    if (!segTrack.IsSelected)
                        segTrack.ShowBorder(false);
                }
            }

            // With no background effects yet, a background engine track is created with the name
            // LoadSegmentEffectSet looks for, given a VOS tracker for the whole video duration and
            // background effects built against the bottom engine track.
            if (BgNextStepEffects.AllEffectItems.Count == 0)
            {
                ITimelineEffectTrack track = GetNewNeEffectTrack();
                string uuid = EffectGuids.VOSTracking.ToString("D").ToUpper();
                track.Name = "Background_VOS_Track_" + uuid;

                TLTimeSpan span;
                span = new TLTimeSpan();
                span.start = 0;
                span.end = span.start + EditingSolution.TrackerOption.video.duration;

                IVOSTracker tracker = track.AddEffect(span, uuid).AsVosTracker();
                NVTrace.TraceOutput("Add Background VOS Tracker, id: {0}", tracker.GetID());
                tracker.SetInfer(_engineTimeline.VosInfer);

                ITimelineEffectTrack sourceTrack = _engineTimeline.GetBottomEffectTrack();
                BgNextStepEffects.CreateEffects(tracker, sourceTrack, true);
            }
            else
            {
                //segement effect items have added, so restore visibility
                foreach (Track track in _tracks)
                {
                    if (track is SegmentTrackingTrack)
                    {
                        SegmentTrackingTrack segTrack = track as SegmentTrackingTrack;
                        if (null != segTrack)
                        {
                            segTrack.VOSNextStepEffects.RestoreVisibleForAllEffect();
                        }
                    }
                }
            }

            if (UndoHistory != null)
            {
                // Flushing afterwards keeps undo from reaching back across finalization.
                UndoHistory.Flush();
            }
        }

        public void HideAllSegmentEffects()
        {
            // Hides every segment track's next-step effects and shows its border again.
            foreach (Track track in _tracks)
            {
                if (track is SegmentTrackingTrack)
                {
                    SegmentTrackingTrack segTrack = track as SegmentTrackingTrack;
                    segTrack.VOSNextStepEffects.HideAllEffect();

                    segTrack.ShowBorder(true);
                }
            }
        }

        public void ShowBorder(bool show)
        {
            foreach (Track track in _tracks)
            {
                if (track is SegmentTrackingTrack)
                {
                    SegmentTrackingTrack segTrack = track as SegmentTrackingTrack;
                    segTrack.ShowBorder(show);
                }
            }
        }

        public void ShowMask(bool show)
        {
            foreach (Track track in _tracks)
            {
                if (track is SegmentTrackingTrack)
                {
                    SegmentTrackingTrack segTrack = track as SegmentTrackingTrack;
                    segTrack.ShowMask(show);
                }
            }
        }

        public void AddNextStepEffects()
        {
            foreach (Track track in _tracks)
            {
                if (track is SegmentTrackingTrack)
                {
                    SegmentTrackingTrack segTrack = track as SegmentTrackingTrack;
                    segTrack.AddNextStepEffects();
                }
            }
        }

        public void ShowMaskEffect(bool show)
        {
            foreach (Track track in _tracks)
            {
                if (track is SegmentTrackingTrack)
                {
                    SegmentTrackingTrack segTrack = track as SegmentTrackingTrack;
                    segTrack.ShowMaskEffect(show);
                }
            }
        }


        public TrackStep TrackStep
        {
            get { return _trackStep; }
            set
            {
                _trackStep = value;
                // In the effect step only the selected segment tracks show a border; in other
                // steps each unfinalized segment track shows its mask only while selected.
                if (_trackStep == TrackStep.EffectStep)
                {
                    foreach (Track track in _tracks)
                    {
                        if (track is SegmentTrackingTrack)
                        {
                            (track as SegmentTrackingTrack).ShowBorder((track as SegmentTrackingTrack).IsSelected);
                        }
                    }
                }
                else
                {
                    foreach (Track track in _tracks)
                    {
                        if (track is SegmentTrackingTrack)
                        {
                            SegmentTrackingTrack segTrack = track as SegmentTrackingTrack;

                            if (!segTrack.IsFinalized)
                                segTrack.ShowMask(segTrack.IsSelected);
                        }
                    }
                }
            }
        }

        #endregion

        #region Notify
        internal void NotifyMarkChanged(TimelineMarkChangeType type, long value)
        {
            if (MarkChanged != null)
                MarkChanged(this, new TimelineMarkChangeEventArgs(type, value));
        }

        internal void NotifyDurationChanged(long value)
        {
            // Raises DurationChanged and then TimelineChanged with the duration action.
            if (DurationChanged != null)
                DurationChanged(this, new TimelineDurationChangeEventArgs(value));
            NotifyTimelineChanged(new TimelineChangedEventArgs(TimelineChangeAction.TimelineDuration));
        }

        private void NotifyCurrentTimeChanged()
        {
            if (CurrentTimeChanged != null)
                CurrentTimeChanged(this, EventArgs.Empty);
        }

        internal void NotifyTimelineChanged(TimelineChangedEventArgs e)
        {
            if (TimelineChanged != null)
                TimelineChanged(this, e);
        }

        internal void NotifyLimitationObjects()
        {
            if (OutOfLimitationObjectsHandler != null)
                OutOfLimitationObjectsHandler(this, EventArgs.Empty);
        }
        #endregion

        private void Dispose(bool disposing)
        {
            // The disposing flag is not read; both paths dispose the effect tracks and release the
            // engine timeline once.
            if (!_disposed)
            {
                foreach (Track track in _tracks)
                {
                    EffectTrack effectTrack = track as EffectTrack;
                    if (effectTrack != null)
                        effectTrack.Dispose();
                }

                ReleaseEngineTimeline();

                _disposed = true;
            }
        }

        public void ReleaseComObjects()
        {
            // Clears effect tracks and releases the engine timeline without marking the timeline
            // disposed.
            foreach (Track track in _tracks)
            {
                if (track is EffectTrack)
                {
                    (track as EffectTrack).ClearAll();
                }
            }

            ReleaseEngineTimeline();
        }

        #region Nested Types

        /// <summary>
        /// Backing field for TrackStep; set only through that property.
        /// </summary>
        private TrackStep _trackStep;

        #endregion

        #region IUndoableObject Members

        /// <summary>
        /// Looked up on every read through the edit id; tracks receive the value current when
        /// TrackCollection wires them.
        /// </summary>
        public Utilities.UndoRedo.History UndoHistory { get { return EditingSolution.GetEditingItem(_editId).History; } }

        #endregion
    }


}
