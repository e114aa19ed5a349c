/*
 * Represents one audio clip on the timeline's audio track. It holds where the clip sits on the
 * timeline (StartTime/EndTime) and the matching range inside the source file
 * (StartTimeInFile/EndTimeInFile), and raises change notifications for the frame and display
 * values bound to the view. When its view loads, it hooks mouse handlers for click selection and
 * drag handlers on the two edge thumbs; unloading unhooks them. A thumb drag only moves
 * DisplayStartTimeFrame or DisplayEndTimeFrame as a preview, tracked in finalTime. On release, the
 * change is committed through the owning AudioTrack by cutting at finalTime and trimming away the
 * cut-off piece, then recorded in VideoEditHistory.
 */
using DorleRex.Helper;
using DorleRex.Resource.Language;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DorleRex.Timeline.ViewModels
{
    public class AudioItem : VisualItem
    {
        /// <summary>
        /// Set on left button down when the item was already selected, so the button-up handler
        /// decides whether to narrow or toggle the selection instead of doing it on press.
        /// </summary>
        private bool preSelected;
        /// <summary>
        /// True between a thumb's DragStarted and DragCompleted; the delta and completed handlers
        /// leave the clip alone while it is false.
        /// </summary>
        private bool isTrimming;
        /// <summary>
        /// The loaded view element, set in OnLoaded and cleared in OnUnLoaded; used as a
        /// mouse-position origin and to find the TimelineGrid ancestor during trims.
        /// </summary>
        private FrameworkElement _view;
        /// <summary>
        /// Mouse position captured when a thumb drag starts; each drag delta measures the
        /// horizontal distance from it.
        /// </summary>
        private Point _startPoint;

        private string filePath;
        private long startTime;
        private long endTime;
        private bool isSelected;

        #region cstor

        public AudioItem(long startTime, TimelineViewModel timelineViewModel) :
            this(startTime, timelineViewModel, null)
        {
        }

        /// <summary>
        /// EndTime and EndTimeInFile are left at zero here; callers such as AudioTrack.AddAudioFile
        /// set them afterwards.
        /// </summary>
        public AudioItem(long startTime, TimelineViewModel timelineViewModel, string filePath) :
            base(timelineViewModel, timelineViewModel.AudioTrack)
        {
            this.EffectType = EffectType.Audio;
            // The in-file offset starts equal to the timeline start; AudioTrack overwrites it when
            // the clip is placed, cut or sub-clipped.
            StartTime = StartTimeInFile = startTime;
            FilePath = filePath;
        }

        /// <summary>
        /// Used for pieces made by cuts and trims, where both ends are known; the in-file range
        /// starts equal to the timeline range and the caller then sets the real file offsets.
        /// </summary>
        public AudioItem(long startTime, long endTime, TimelineViewModel timelineViewModel, string filePath) :
            base(timelineViewModel, timelineViewModel.AudioTrack)
        {
            this.EffectType = EffectType.Audio;
            StartTime = StartTimeInFile = startTime;
            EndTime = EndTimeInFile = endTime;
            FilePath = filePath;
        }

        #endregion

        #region properties

        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                if (filePath != value)
                {
                    filePath = value;
                    ReportPropertyChanged("FilePath");
                    // FileName is derived from filePath, so it is announced whenever the path
                    // changes.
                    ReportPropertyChanged("FileName");
                }
            }
        }

        public string FileName
        {
            get
            {
                // A null or empty path yields an empty name instead of being passed to
                // Path.GetFileName.
                if (!string.IsNullOrEmpty(filePath))
                {
                    return Path.GetFileName(filePath);
                }
                return string.Empty;
            }
        }

        public override long StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                if (startTime != value)
                {
                    startTime = value;
                    // Resets the drag preview start to the committed frame, so a finished trim or
                    // relayout shows the real position; Duration and DisplayDuration are announced
                    // because they depend on the start.
                    DisplayStartTimeFrame = StartTimeFrame;
                    ReportPropertyChanged("StartTime");
                    ReportPropertyChanged("StartTimeFrame");
                    ReportPropertyChanged("DisplayStartTimeFrame");
                    ReportPropertyChanged("Duration");
                    ReportPropertyChanged("DisplayDuration");
                }
            }
        }

        public override long StartTimeFrame
        {
            get
            {
                // Computed on each read from the stored time and the timeline's frame rate, not
                // stored.
                return RefTime.DurationToFrameCount(startTime, Timeline.FrameRate);
            }
        }

        public override long EndTime
        {
            get
            {
                return endTime;
            }
            set
            {
                if (endTime != value)
                {
                    endTime = value;
                    // Resets the drag preview end to the committed frame, as StartTime does for
                    // the start.
                    DisplayEndTimeFrame = EndTimeFrame;
                    ReportPropertyChanged("EndTime");
                    ReportPropertyChanged("EndTimeFrame");
                    ReportPropertyChanged("DisplayEndTimeFrame");
                    ReportPropertyChanged("Duration");
                    ReportPropertyChanged("DisplayDuration");
                }
            }
        }

        public override long EndTimeFrame
        {
            get
            {
                return RefTime.DurationToFrameCount(endTime, Timeline.FrameRate);
            }
        }

        /// <summary>
        /// Offset in the source file that plays at StartTime; with EndTimeInFile it keeps the file
        /// span in step with the timeline span when clips are cut or sub-clipped.
        /// </summary>
        public long StartTimeInFile
        {
            get;
            set;
        }

        public long EndTimeInFile
        {
            get;
            set;
        }

        /// <summary>
        /// Static, so one value is shared by every AudioItem; AudioTrack.AddAudioFile overwrites it
        /// each time a file is added.
        /// </summary>
        public static int Volume
        {
            get;
            set;
        }

        public override bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    ReportPropertyChanged("IsSelected");
                }
            }
        }

        #endregion

        /// <summary>
        /// Keeps the element as _view and wires selection handlers on it and trim handlers on the
        /// ItemLeftThumb and ItemRightThumb parts if the template has them; a missing thumb just
        /// leaves that edge without trimming.
        /// </summary>
        protected override void OnLoaded(object sender)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
            {
                _view = element;
                element.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Element_PreviewMouseLeftButtonDown);
                element.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Element_PreviewMouseLeftButtonUp);
                element.PreviewMouseRightButtonDown += new MouseButtonEventHandler(Element_PreviewMouseRightButtonDown);

                Thumb leftThumb = element.FindName("ItemLeftThumb") as Thumb;
                Thumb rightThumb = element.FindName("ItemRightThumb") as Thumb;

                if (leftThumb != null)
                {
                    leftThumb.DragDelta += new DragDeltaEventHandler(LeftThumb_DragDelta);
                    leftThumb.DragStarted += new DragStartedEventHandler(LeftThumb_DragStarted);
                    leftThumb.DragCompleted += new DragCompletedEventHandler(LeftThumb_DragCompleted);
                }

                if (rightThumb != null)
                {
                    rightThumb.DragDelta += new DragDeltaEventHandler(RightThumb_DragDelta);
                    rightThumb.DragStarted += new DragStartedEventHandler(RightThumb_DragStarted);
                    rightThumb.DragCompleted += new DragCompletedEventHandler(RightThumb_DragCompleted);
                }
            }
        }

        /// <summary>
        /// Unsubscribing with new delegate instances works because delegates over the same target
        /// and method compare equal.
        /// </summary>
        protected override void OnUnLoaded(object sender)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
            {
                _view = null;
                element.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(Element_PreviewMouseLeftButtonDown);
                element.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(Element_PreviewMouseLeftButtonUp);
                element.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(Element_PreviewMouseRightButtonDown);

                Thumb leftThumb = element.FindName("ItemLeftThumb") as Thumb;
                Thumb rightThumb = element.FindName("ItemRightThumb") as Thumb;

                if (leftThumb != null)
                {
                    leftThumb.DragDelta -= new DragDeltaEventHandler(LeftThumb_DragDelta);
                    leftThumb.DragStarted -= new DragStartedEventHandler(LeftThumb_DragStarted);
                    leftThumb.DragCompleted -= new DragCompletedEventHandler(LeftThumb_DragCompleted);
                }

                if (rightThumb != null)
                {
                    rightThumb.DragDelta -= new DragDeltaEventHandler(RightThumb_DragDelta);
                    rightThumb.DragStarted -= new DragStartedEventHandler(RightThumb_DragStarted);
                    rightThumb.DragCompleted -= new DragCompletedEventHandler(RightThumb_DragCompleted);
                }
            }
        }

        #region Select

        /// <summary>
        /// Ignored while the timeline is adding an item or trimming, so a thumb drag does not also
        /// change the selection.
        /// </summary>
        private void Element_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Timeline.IsAddingVisualItem || Timeline.IsTrimming)
            {
                return;
            }

            if (!IsSelected)
            {
                // Exact comparison: only Ctrl alone counts as a Ctrl-click; Ctrl+Shift takes the
                // plain-click path and clears every selector.
                if (Keyboard.Modifiers != ModifierKeys.Control)
                {
                    Timeline.ClearAllSelectors();
                }
                else
                {
                    // Ctrl-click keeps the existing selection on this track but drops selections
                    // on other tracks, so Ctrl multi-selection stays within one track.
                    Timeline.UnSelectOtherTrack(Track);
                }
                Track.SetSelector(this, true, true);
                preSelected = false;
            }
            else
            {
                // Already selected: the decision waits for button up, so pressing on one item of a
                // multi-selection does not collapse it.
                preSelected = true;
            }
        }

        private void Element_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Timeline.IsAddingVisualItem || Timeline.IsTrimming)
            {
                return;
            }

            // Acts only when the item was already selected at press time: a plain click narrows
            // the selection to this item, a Ctrl-click toggles it off.
            if (IsSelected && preSelected && Keyboard.Modifiers != ModifierKeys.Control)
            {
                Track.UnSelectOthers(this);
            }
            else if (IsSelected && preSelected && Keyboard.Modifiers == ModifierKeys.Control)
            {
                Track.SetSelector(this, false, true);
            }
        }

        private void Element_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Right-click on an unselected item makes it the only selection; on a selected item
            // the current selection is left as it is.
            if (!IsSelected)
            {
                Timeline.ClearAllSelectors();
                Track.SetSelector(this, true, true);
            }
        }

        #endregion

        #region Trim

        /// <summary>
        /// Begins an end-edge trim: pauses playback, stops the controller's position updates and
        /// seeds finalTime with the current end, so an unmoved drag commits nothing.
        /// </summary>
        private void RightThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            isTrimming = true;
            Timeline.IsDragging = true;
            finalTime = EndTimeFrame;

            if (Timeline.PlaybackController.MediaPlayerState == Playback.MediaPlayerState.Play)
            {
                Timeline.PlaybackController.Pause();
            }
            Timeline.PlaybackController.IsUpdatePosition = false;
            Grid timelineGrid = _view.FindParentByName("TimelineGrid") as Grid;
            if (timelineGrid != null)
            {
                double pos = Mouse.GetPosition(timelineGrid).X;
                // TrimOffset is the UI distance between the clip's end edge and the pointer in
                // TimelineGrid; it is reset to 0 when the drag completes.
                Timeline.TrimOffset = Helper.TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, EndTimeFrame) - pos;
            }
            _startPoint = Mouse.GetPosition(_view);
        }

        private void RightThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Point pt = Mouse.GetPosition(_view);
            double distanceMoved = pt.X - _startPoint.X;
            // The raw distance is rounded through GetRoundUIWidthFromUIWidth at the current zoom
            // before being converted to frames.
            distanceMoved = Helper.TimeLineConstant.GetRoundUIWidthFromUIWidth(Timeline.Zoom, distanceMoved);
            if (isTrimming)
            {
                // Candidate new end frame: the dragged distance in frames at the current zoom,
                // added to the committed end frame.
                long deltaTime = Helper.TimeLineConstant.ConvertUIWidthToTime(Timeline.Zoom, distanceMoved) + EndTimeFrame;
                // Snap: if the candidate lies within 10 UI units of Timeline.CurrentTime at the
                // current zoom, the playhead frame is used and IsSnapped is raised for the view.
                if (Math.Abs(Helper.TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, deltaTime) - Helper.TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, Timeline.CurrentTime)) <= 10)
                {
                    deltaTime = Timeline.CurrentTime;
                    Timeline.IsSnapped = true;
                }
                else
                {
                    Timeline.IsSnapped = false;
                }
                long start = StartTimeFrame;
                long end = EndTimeFrame;
                // The end can only move inward: a candidate inside [start, end] is taken, one
                // outside pins finalTime to the side given by drag direction. E.g. start 100, end
                // 300: 250 gives 250, 350 dragged right gives 300, 80 dragged left gives 100.
                if (deltaTime <= end && deltaTime >= start)
                {
                    finalTime = deltaTime;
                }
                else if (distanceMoved > 0)
                {
                    if (finalTime != end)
                    {
                        finalTime = end;
                    }
                }
                else
                {
                    if (finalTime != start)
                    {
                        finalTime = start;
                    }
                }
                // Only the display value moves during the drag; the real EndTime stays until
                // DragCompleted, and the seek shows the frame at the preview edge.
                DisplayEndTimeFrame = finalTime;
                Timeline.Seek(DisplayEndTimeFrame, true);
                ReportPropertyChanged("DisplayEndTimeFrame");
                ReportPropertyChanged("DisplayDuration");
            }
        }
        /// <summary>
        /// Frame the active drag would commit, shared by both thumbs; -1 when no commit is pending,
        /// and reset to -1 after a committed trim.
        /// </summary>
        long finalTime = -1;
        /// <summary>
        /// Commits an end trim when finalTime moved: the part of the clip from finalTime to its end
        /// is removed and the track closes the gap.
        /// </summary>
        private void RightThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (isTrimming)
            {
                isTrimming = false;
                if (EndTimeFrame != finalTime)
                {
                    // Drops the preview back to the real end; the actual shortening happens
                    // through the track below.
                    DisplayEndTimeFrame = EndTimeFrame;
                    AudioItem item = null;
                    // Trimmed all the way to the start means removing the whole clip;
                    // AudioTrack.Cut only splits strictly inside a clip, so this case snapshots
                    // with AddUndo directly.
                    if (StartTimeFrame == finalTime)
                    {
                        item = this;
                        ((AudioTrack)Track).AddUndo();
                    }
                    else
                    {
                        // Cut with isDragging true takes the undo snapshot but adds no history, so
                        // one history entry covers cut and trim. E.g. clip frames 100..300 with
                        // finalTime 250 gives pieces 100..250 and 250..300, and the second is
                        // discarded.
                        List<AudioItem> items = ((AudioTrack)Track).Cut(finalTime, true);
                        if (items != null && items.Count > 1)
                        {
                            item = items.ElementAt(1);
                        }
                    }
                    if (item != null)
                    {
                        List<PropertyUndoRedoOperation> undoOperations = new List<PropertyUndoRedoOperation>();
                        // Trim with isDragging true takes no snapshot of its own, since one was
                        // taken above; it removes the piece, packs the remaining clips and
                        // rebuilds the audio engine.
                        List<PropertyUndoRedoOperation> trimOperations = ((AudioTrack)Track).Trim(new List<VisualItem> { item }, true);
                        undoOperations.AddRange(trimOperations);
                        VideoEditHistory.AddHistory(undoOperations);
                        finalTime = -1;
                    }
                }
                else
                {
                    // Nothing changed, so the drag state is cleared here.
                    Timeline.IsDragging = false;
                }
                Timeline.TrimOffset = 0;
            }
            // The snap flag is cleared even when no trim was active.
            Timeline.IsSnapped = false;
        }

        /// <summary>
        /// Mirror of the end-edge start: finalTime is seeded with the current start frame, and the
        /// start point is taken relative to TimelineGrid, the container LeftThumb_DragDelta
        /// measures against.
        /// </summary>
        private void LeftThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            isTrimming = true;
            Timeline.IsDragging = true;
            finalTime = StartTimeFrame;
            if (Timeline.PlaybackController.MediaPlayerState == Playback.MediaPlayerState.Play)
            {
                Timeline.PlaybackController.Pause();
            }
            Timeline.PlaybackController.IsUpdatePosition = false;
            Grid timelineGrid = _view.FindParentByName("TimelineGrid") as Grid;
            if (timelineGrid != null)
            {
                double pos = Mouse.GetPosition(timelineGrid).X;
                Timeline.TrimOffset = Helper.TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, StartTimeFrame) - pos;
            }
            _startPoint = Mouse.GetPosition(timelineGrid);
        }

        private void LeftThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement container = _view.FindParentByName("TimelineGrid") as Grid;
            Point pt = Mouse.GetPosition(container);
            double distanceMoved = pt.X - _startPoint.X;
            distanceMoved = Helper.TimeLineConstant.GetRoundUIWidthFromUIWidth(Timeline.Zoom, distanceMoved);
            if (isTrimming)
            {
                // Candidate new start frame; the same 10-unit playhead snap and [start, end] clamp
                // as the end edge follow, so the start can only move inward.
                long deltaTime = Helper.TimeLineConstant.ConvertUIWidthToTime(Timeline.Zoom, distanceMoved) + StartTimeFrame;
                if (Math.Abs(Helper.TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, deltaTime) - Helper.TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, Timeline.CurrentTime)) <= 10)
                {
                    deltaTime = Timeline.CurrentTime;
                    Timeline.IsSnapped = true;
                }
                else
                {
                    Timeline.IsSnapped = false;
                }
                long start = StartTimeFrame;
                long end = EndTimeFrame;
                if (deltaTime <= end && deltaTime >= start)
                {
                    finalTime = deltaTime;
                }
                else if (distanceMoved > 0)
                {
                    if (finalTime != end)
                    {
                        finalTime = end;
                    }
                }
                else
                {
                    if (finalTime != start)
                    {
                        finalTime = start;
                    }
                }
                // Preview only; StartTime is unchanged until LeftThumb_DragCompleted.
                DisplayStartTimeFrame = finalTime;
                Timeline.Seek(DisplayStartTimeFrame, true);
                ReportPropertyChanged("DisplayStartTimeFrame");
                ReportPropertyChanged("DisplayDuration");
            }
        }

        private void LeftThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (isTrimming)
            {
                isTrimming = false;
                if (StartTimeFrame != finalTime)
                {
                    DisplayStartTimeFrame = StartTimeFrame;
                    AudioItem item = null;
                    // Trimmed all the way to the end means removing the whole clip, snapshotted
                    // directly as on the end edge.
                    if (EndTimeFrame == finalTime)
                    {
                        item = this;
                        ((AudioTrack)Track).AddUndo();
                    }
                    else
                    {
                        // Here the first piece is discarded: clip 100..300 with finalTime 150
                        // keeps 150..300, which RelayoutContiguous then moves left to close the
                        // gap.
                        List<AudioItem> items = ((AudioTrack)Track).Cut(finalTime, true);
                        if (items != null && items.Count > 1)
                        {
                            item = items.ElementAt(0);
                        }
                    }
                    if (item != null)
                    {
                        List<PropertyUndoRedoOperation> undoOperations = new List<PropertyUndoRedoOperation>();
                        List<PropertyUndoRedoOperation> trimOperations = ((AudioTrack)Track).Trim(new List<VisualItem> { item }, true);
                        undoOperations.AddRange(trimOperations);
                        VideoEditHistory.AddHistory(undoOperations);
                        finalTime = -1;
                    }
                }
                else
                {
                    Timeline.IsDragging = false;
                }
                Timeline.TrimOffset = 0;
            }
            Timeline.IsSnapped = false;
        }

        #endregion
    }
}
