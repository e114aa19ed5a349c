/*
 * Declares the timeline's command objects as static readonly CompositeCommand fields, one for each
 * timeline action. The actions cover clipboard editing, track management, mark in/out, view and
 * zoom, selection, tool switching, markers, black-bar removal, trimming and transitions, fades,
 * effects, waveform, grouping and music/rhythm fitting. Each instance is created once when the
 * class is first initialized, and every caller reaches that same object. Code that invokes a
 * command and code that responds to it can therefore meet through these fields without referencing
 * each other. The class has no methods, so all behaviour comes from the CompositeCommand objects
 * and from the code that uses them.
 */
using System.Windows;

using SelleVan.Common;


namespace MotionTracker.EditingUI
{
	public static class TimelineCommands
	{
        /// <summary>
        /// Copy, cut, paste and delete act on timeline items. Readonly keeps each reference fixed
        /// after initialization, so callers may hold on to it.
        /// </summary>
        public static readonly CompositeCommand CopyItemsCommand = new CompositeCommand();
        public static readonly CompositeCommand CutItemsCommand = new CompositeCommand();
        public static readonly CompositeCommand PasteItemsCommand = new CompositeCommand();
        public static readonly CompositeCommand DeleteItemsCommand = new CompositeCommand();
        /// <summary>
        /// These are the track-level actions. RemoveSelectedTracksCommand, RemoveAllTracksCommand
        /// and RemoveOtherTracksCommand are three distinct objects, so anything attached to one is
        /// not attached to the others.
        /// </summary>
        public static readonly CompositeCommand RemoveEmptyTrackCommand = new CompositeCommand();
        public static readonly CompositeCommand AddTrackCommand = new CompositeCommand();
        public static readonly CompositeCommand RemoveTrackCommand = new CompositeCommand();
        public static readonly CompositeCommand ExpandFixedAreaCommand = new CompositeCommand();
        public static readonly CompositeCommand AddFixedAreaCommand = new CompositeCommand();
        public static readonly CompositeCommand RemoveSelectedTracksCommand = new CompositeCommand();
        public static readonly CompositeCommand RemoveAllTracksCommand = new CompositeCommand();
        public static readonly CompositeCommand RemoveOtherTracksCommand = new CompositeCommand();
        /// <summary>
        /// MarkInCommand and MarkOutCommand are separate instances from SetMarkInCommand and
        /// SetMarkOutCommand further down. Triggering one pair does not reach whatever is attached
        /// to the other pair.
        /// </summary>
        public static readonly CompositeCommand MarkInCommand = new CompositeCommand();
        public static readonly CompositeCommand MarkOutCommand = new CompositeCommand();
        public static readonly CompositeCommand SwitchTimelineViewCommand = new CompositeCommand();
        /// <summary>
        /// These cover view switching and scale: zoom in, zoom out, set an explicit zoom, full
        /// scale, and track height changes.
        /// </summary>
        public static readonly CompositeCommand ZoomInCommand = new CompositeCommand();
        public static readonly CompositeCommand ZoomOutCommand = new CompositeCommand();
        public static readonly CompositeCommand SetZoomCommand = new CompositeCommand();
        public static readonly CompositeCommand FullScaleCommand = new CompositeCommand();
        public static readonly CompositeCommand ChangeTrackHeightCommand = new CompositeCommand();
        /// <summary>
        /// These are the selection commands, including the directional Left, Right, Up and Down
        /// sides.
        /// </summary>
        public static readonly CompositeCommand SelectAllCommand = new CompositeCommand();
        public static readonly CompositeCommand SelectNothingCommand = new CompositeCommand();
        public static readonly CompositeCommand SelectLeftSideCommand = new CompositeCommand();
        public static readonly CompositeCommand SelectRightSideCommand = new CompositeCommand();
        public static readonly CompositeCommand SelectUpSideCommand = new CompositeCommand();
        public static readonly CompositeCommand SelectDownSideCommand = new CompositeCommand();
        /// <summary>
        /// These move the selection between tracks or along the time axis.
        /// </summary>
        public static readonly CompositeCommand TrackUpCommand = new CompositeCommand();
        public static readonly CompositeCommand TrackDownCommand = new CompositeCommand();
        public static readonly CompositeCommand MoveLeftCommand = new CompositeCommand();
        public static readonly CompositeCommand MoveRightCommand = new CompositeCommand();
        /// <summary>
        /// These switch the active editing tool among cutter, slip, roll, standard, rectangular
        /// marquee and magnet.
        /// </summary>
        public static readonly CompositeCommand SelectCutterCommand = new CompositeCommand();
        public static readonly CompositeCommand SelectSlipCommand = new CompositeCommand();
        public static readonly CompositeCommand SelectRollCommand = new CompositeCommand();
        public static readonly CompositeCommand SelectStandardToolCommand = new CompositeCommand();
        public static readonly CompositeCommand SelectRectangularMarqueeCommand = new CompositeCommand();
        public static readonly CompositeCommand SelectMagnetCommand = new CompositeCommand();
        public static readonly CompositeCommand SetMarkInCommand = new CompositeCommand();
        public static readonly CompositeCommand SetMarkOutCommand = new CompositeCommand();
        /// <summary>
        /// These are the marker actions. RemoveMarkerCommand, RemoveCurrentTimeMarkerCommand and
        /// AddOrRemoveMarkerCommand each stand as their own instance.
        /// </summary>
        public static readonly CompositeCommand AddMarkerCommand = new CompositeCommand();
        public static readonly CompositeCommand RemoveMarkerCommand = new CompositeCommand();
        public static readonly CompositeCommand RemoveCurrentTimeMarkerCommand = new CompositeCommand();
        public static readonly CompositeCommand ClearAllMarkersCommand = new CompositeCommand();
		public static readonly CompositeCommand GoToNextMarkerCommand = new CompositeCommand();
		public static readonly CompositeCommand GoToPrevMarkerCommand = new CompositeCommand();
        public static readonly CompositeCommand RenameMarkerCommand = new CompositeCommand();
		public static readonly CompositeCommand EnableWorkSpaceCommand = new CompositeCommand();
		public static readonly CompositeCommand AddOrRemoveMarkerCommand = new CompositeCommand();
        /// <summary>
        /// This group is the black-bar commands: a master entry, plus variants for the current
        /// clip, all clips, newly applied clips, and undo.
        /// </summary>
        public static readonly CompositeCommand RidBlackBarsMasterCommand = new CompositeCommand();
        public static readonly CompositeCommand RidBlackBarsCommand = new CompositeCommand();
        public static readonly CompositeCommand RidBlackBarsForAllClipsCommand = new CompositeCommand();
        public static readonly CompositeCommand RidBlackBarsForApplyNewClipsCommand = new CompositeCommand();
        public static readonly CompositeCommand UndoRidBlackBarsCommand = new CompositeCommand();
        /// <summary>
        /// These are clip-wide editing actions, namely pre-trim, transition for all clips, fades,
        /// effect removal, waveform display and ungrouping.
        /// </summary>
        public static readonly CompositeCommand PreTrimCommand = new CompositeCommand();
        public static readonly CompositeCommand SetTransitionForAllClipsCommand = new CompositeCommand();
        public static readonly CompositeCommand FadeInCommand = new CompositeCommand();
        public static readonly CompositeCommand FadeOutCommand = new CompositeCommand();
        public static readonly CompositeCommand DelecteAllEffectsCommand = new CompositeCommand();
        public static readonly CompositeCommand ShowWaveFormCommand = new CompositeCommand();
        public static readonly CompositeCommand UnGroupCommand = new CompositeCommand();
        /// <summary>
        /// These fit the slideshow and the music to each other and manage beat and rhythm markers.
        /// </summary>
        public static readonly CompositeCommand FitSlideshowToMusicCommand = new CompositeCommand();
        public static readonly CompositeCommand FitMusicToSlideshowCommand = new CompositeCommand();
        public static readonly CompositeCommand RemoveAllBeatRhythmMarkersCommand = new CompositeCommand();
        public static readonly CompositeCommand ReadjustToRhythmCommand = new CompositeCommand();
        public static readonly CompositeCommand AddNewRhythmMarkerCommand = new CompositeCommand();
    }
}
