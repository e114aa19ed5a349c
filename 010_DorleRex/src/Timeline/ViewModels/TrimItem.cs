/*
 * Represents one clip on the video track and lets the user shorten it by dragging its edge thumbs.
 * Each clip keeps its place on the timeline in StartTime/EndTime and its source range in
 * StartTimeInFile/EndTimeInFile, while a drag only moves the Display* frame values, so the real
 * bounds stay as they are until the drag is committed. A drag runs DragStarted, then DragDelta on
 * each move, then DragCompleted, and the three share the target frame through finalTime. On
 * completion the track's Cut splits the clip at that frame and its Trim removes the piece that was
 * dragged over, and the resulting operations go to VideoEditHistory. Mouse handlers, attached in
 * OnLoaded and removed in OnUnLoaded, keep the track's selection in step with clicks.
 */
using DorleRex.Helper;
using DorleRex.Playback;
using DorleRex.Timeline.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DorleRex.Timeline.ViewModels
{
	public class TrimItem : VisualItem
	{
		/// <summary>
		/// True when the left button went down on an item that was already selected; the button-up
		/// handler then narrows or toggles the selection.
		/// </summary>
		private bool preSelected;

		/// <summary>
		/// Set by either DragStarted and cleared by the matching DragCompleted; while it is false,
		/// DragDelta and DragCompleted leave the clip alone.
		/// </summary>
		private bool isTrimming;

		/// <summary>
		/// The loaded view element; mouse positions and the TimelineGrid lookup are taken relative
		/// to it, and it is null after unloading.
		/// </summary>
		private FrameworkElement _view;

		/// <summary>
		/// Mouse position at drag start. The right thumb records it relative to _view and the left
		/// thumb relative to TimelineGrid, and each DragDelta measures against the same element.
		/// </summary>
		private Point _startPoint;

		/// <summary>
		/// Timeline bounds in the duration units that RefTime converts to frame counts; unlike the
		/// file range, they shift when earlier clips are removed and packed.
		/// </summary>
		private long startTime;

		private long endTime;

		private bool isSelected;

		/// <summary>
		/// Created once in the constructor and never replaced, so UpdateTimelineFrames only
		/// re-raises its change notification.
		/// </summary>
		private ObservableCollection<FrameWithIndex> _timelineFrames;

		/// <summary>
		/// A new value also resets DisplayStartTimeFrame to the real start frame, which drops any
		/// drag preview, and notifies the derived frame, display and Duration properties; an
		/// unchanged value raises nothing.
		/// </summary>
		public override long StartTime
		{
			get
			{
				return this.startTime;
			}
			set
			{
				if (this.startTime != value)
				{
					this.startTime = value;
					this.DisplayStartTimeFrame = this.StartTimeFrame;
					base.ReportPropertyChanged("StartTime");
					base.ReportPropertyChanged("StartTimeFrame");
					base.ReportPropertyChanged("DisplayStartTimeFrame");
					base.ReportPropertyChanged("Duration");
				}
			}
		}

		/// <summary>
		/// Computed on each read from startTime and the timeline's frame rate, so Timeline must be
		/// set; the base constructor runs before this class's constructor calls the setter.
		/// </summary>
		public override long StartTimeFrame
		{
			get
			{
				return RefTime.DurationToFrameCount(this.startTime, base.Timeline.FrameRate);
			}
		}

		/// <summary>
		/// Mirrors StartTime for the end bound: it resets DisplayEndTimeFrame and notifies Duration
		/// along with the end properties.
		/// </summary>
		public override long EndTime
		{
			get
			{
				return this.endTime;
			}
			set
			{
				if (this.endTime != value)
				{
					this.endTime = value;
					this.DisplayEndTimeFrame = this.EndTimeFrame;
					base.ReportPropertyChanged("EndTime");
					base.ReportPropertyChanged("EndTimeFrame");
					base.ReportPropertyChanged("DisplayEndTimeFrame");
					base.ReportPropertyChanged("Duration");
				}
			}
		}

		public override long EndTimeFrame
		{
			get
			{
				return RefTime.DurationToFrameCount(this.endTime, base.Timeline.FrameRate);
			}
		}

		/// <summary>
		/// Source range inside the media file. The constructor copies the timeline range into it,
		/// and VideoTrack.Cut overwrites it so the two pieces cover the original range end to end.
		/// Undo and Redo use it to map the playhead to a file position.
		/// </summary>
		public long StartTimeInFile { get; set; }

		public long EndTimeInFile { get; set; }

		public override bool IsSelected
		{
			get
			{
				return this.isSelected;
			}
			set
			{
				if (this.isSelected != value)
				{
					this.isSelected = value;
					base.ReportPropertyChanged("IsSelected");
				}
			}
		}

		public ObservableCollection<FrameWithIndex> TimelineFrames
		{
			get
			{
				return this._timelineFrames;
			}
		}

		/// <summary>
		/// Each frame is disposed before the list is cleared, because the references are gone
		/// afterwards.
		/// </summary>
		public void ClearThumbnails()
		{
			foreach (FrameWithIndex frame in this.TimelineFrames)
			{
				frame.Dispose();
			}
			this.TimelineFrames.Clear();
		}

		public void UpdateTimelineFrames()
		{
			base.ReportPropertyChanged("TimelineFrames");
		}

		/// <summary>
		/// The clip starts with its file range equal to its timeline range and no effect.
		/// </summary>
		public TrimItem(long startTime, long endTime, TimelineViewModel timelineViewModel) : base(timelineViewModel, timelineViewModel.VideoTrack)
		{
			this.EffectType = EffectType.None;
			this.StartTime = (this.StartTimeInFile = startTime);
			this.EndTime = (this.EndTimeInFile = endTime);
			this._timelineFrames = new ObservableCollection<FrameWithIndex>();
		}

		/// <summary>
		/// Thumbs are found by name in the view's namescope; if one is absent, that edge simply
		/// cannot be trimmed.
		/// </summary>
		protected override void OnLoaded(object sender)
		{
			FrameworkElement frameworkElement = sender as FrameworkElement;
			if (frameworkElement != null)
			{
				this._view = frameworkElement;
				frameworkElement.PreviewMouseLeftButtonDown += this.Element_PreviewMouseLeftButtonDown;
				frameworkElement.PreviewMouseLeftButtonUp += this.Element_PreviewMouseLeftButtonUp;
				frameworkElement.PreviewMouseRightButtonDown += this.Element_PreviewMouseRightButtonDown;
				Thumb leftThumb = frameworkElement.FindName("ItemLeftThumb") as Thumb;
				Thumb rightThumb = frameworkElement.FindName("ItemRightThumb") as Thumb;
				if (leftThumb != null)
				{
					leftThumb.DragDelta += new DragDeltaEventHandler(this.LeftThumb_DragDelta);
					leftThumb.DragStarted += new DragStartedEventHandler(this.LeftThumb_DragStarted);
					leftThumb.DragCompleted += new DragCompletedEventHandler(this.LeftThumb_DragCompleted);
				}
				if (rightThumb != null)
				{
					rightThumb.DragDelta += new DragDeltaEventHandler(this.RightThumb_DragDelta);
					rightThumb.DragStarted += new DragStartedEventHandler(this.RightThumb_DragStarted);
					rightThumb.DragCompleted += new DragCompletedEventHandler(this.RightThumb_DragCompleted);
				}
			}
		}

		/// <summary>
		/// Completes a click that began on an already selected item. Without Ctrl, the track's
		/// selection shrinks to this item; with Ctrl, this item is deselected. Nothing happens
		/// while an item is being added or trimmed, or when the press itself selected the item.
		/// </summary>
		private void Element_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (!(this.Timeline.IsAddingVisualItem || this.Timeline.IsTrimming))
			{
				if (this.IsSelected && this.preSelected)
				{
					if (Keyboard.Modifiers != ModifierKeys.Control)
					{
						this.Track.UnSelectOthers(this);
					}
					else
					{
						this.Track.SetSelector(this, false, true);
					}
				}
			}
		}

		/// <summary>
		/// Detaches exactly what OnLoaded attached; removing through new delegate instances works
		/// because delegates with the same target and method compare equal.
		/// </summary>
		protected override void OnUnLoaded(object sender)
		{
			FrameworkElement frameworkElement = sender as FrameworkElement;
			if (frameworkElement != null)
			{
				this._view = null;
				frameworkElement.PreviewMouseLeftButtonDown -= this.Element_PreviewMouseLeftButtonDown;
				frameworkElement.PreviewMouseLeftButtonUp -= this.Element_PreviewMouseLeftButtonUp;
				frameworkElement.PreviewMouseRightButtonDown -= this.Element_PreviewMouseRightButtonDown;
				Thumb leftThumb = frameworkElement.FindName("ItemLeftThumb") as Thumb;
				Thumb rightThumb = frameworkElement.FindName("ItemRightThumb") as Thumb;
				if (leftThumb != null)
				{
					leftThumb.DragDelta -= new DragDeltaEventHandler(this.LeftThumb_DragDelta);
					leftThumb.DragStarted -= new DragStartedEventHandler(this.LeftThumb_DragStarted);
					leftThumb.DragCompleted -= new DragCompletedEventHandler(this.LeftThumb_DragCompleted);
				}
				if (rightThumb != null)
				{
					rightThumb.DragDelta -= new DragDeltaEventHandler(this.RightThumb_DragDelta);
					rightThumb.DragStarted -= new DragStartedEventHandler(this.RightThumb_DragStarted);
					rightThumb.DragCompleted -= new DragCompletedEventHandler(this.RightThumb_DragCompleted);
				}
			}
		}

		/// <summary>
		/// A press on an unselected item selects it at once. Without Ctrl, every selector on the
		/// timeline is cleared first; with Ctrl, only other tracks are cleared, so this track's
		/// selection grows. A press on a selected item only sets preSelected and leaves the change
		/// to button-up.
		/// </summary>
		private void Element_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (!(this.Timeline.IsAddingVisualItem || this.Timeline.IsTrimming))
			{
				if (!this.IsSelected)
				{
					if (Keyboard.Modifiers != ModifierKeys.Control)
					{
						this.Timeline.ClearAllSelectors();
					}
					else
					{
						this.Timeline.UnSelectOtherTrack(this.Track);
					}
					this.Track.SetSelector(this, true, true);
					this.preSelected = false;
				}
				else
				{
					this.preSelected = true;
				}
			}
		}

		/// <summary>
		/// The right button never deselects: a selected item keeps the current selection, and
		/// otherwise this item becomes the only selection.
		/// </summary>
		private void Element_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (!this.IsSelected)
			{
				this.Timeline.ClearAllSelectors();
				this.Track.SetSelector(this, true, true);
			}
		}

		/// <summary>
		/// Pauses playback and stops position updates for the drag. TrimOffset is the pixel gap
		/// between the clip's end on TimelineGrid and the mouse. finalTime starts at the current
		/// end, so a drag that does not move changes nothing.
		/// </summary>
		private void RightThumb_DragStarted(object sender, DragStartedEventArgs e)
		{
			this.isTrimming = true;
			this.Timeline.IsDragging = true;
			this.finalTime = this.EndTimeFrame;
			if (this.Timeline.PlaybackController.MediaPlayerState == MediaPlayerState.Play)
			{
				this.Timeline.PlaybackController.Pause();
			}
			this.Timeline.PlaybackController.IsUpdatePosition = false;
			Grid grid = FrameworkElementExtension.FindParentByName(this._view, "TimelineGrid") as Grid;
			if (grid != null)
			{
				double mouseX = Mouse.GetPosition(grid).X;
				this.Timeline.TrimOffset = TimeLineConstant.ConvertTimeToUIWidth(this.Timeline.Zoom, this.EndTimeFrame) - mouseX;
			}
			this._startPoint = Mouse.GetPosition(this._view);
		}

		/// <summary>
		/// Turns the horizontal mouse travel since DragStarted into a target frame: the offset is
		/// rounded for the current zoom, converted to frames and added to the real end frame. Only
		/// the display end and the seek position change here.
		/// </summary>
		private void RightThumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			Point position = Mouse.GetPosition(this._view);
			double offset = position.X - this._startPoint.X;
			offset = TimeLineConstant.GetRoundUIWidthFromUIWidth(this.Timeline.Zoom, offset);
			if (this.isTrimming)
			{
				long newTime = TimeLineConstant.ConvertUIWidthToTime(this.Timeline.Zoom, offset) + this.EndTimeFrame;
				double distance = Math.Abs(TimeLineConstant.ConvertTimeToUIWidth(this.Timeline.Zoom, newTime) - TimeLineConstant.ConvertTimeToUIWidth(this.Timeline.Zoom, this.Timeline.CurrentTime));
				// Within 10 pixels of the playhead, the target snaps to the playhead frame and
				// IsSnapped is set. If the snapped frame lies outside the clip, the sign of the
				// raw offset still picks the clamp side.
				if (distance <= 10.0)
				{
					newTime = this.Timeline.CurrentTime;
					this.Timeline.IsSnapped = true;
				}
				else
				{
					this.Timeline.IsSnapped = false;
				}
				long start = this.StartTimeFrame;
				long end = this.EndTimeFrame;
				// The target is held within the clip, so a drag can only shrink it. With frames
				// 0–100, a target of 120 (positive offset) gives 100, and a target of -5 gives 0.
				if (newTime <= end && newTime >= start)
				{
					this.finalTime = newTime;
				}
				else if (offset > 0.0)
				{
					this.finalTime = end;
				}
				else
				{
					this.finalTime = start;
				}
				this.DisplayEndTimeFrame = this.finalTime;
				this.Timeline.Seek(this.DisplayEndTimeFrame, true);
				base.ReportPropertyChanged("DisplayEndTimeFrame");
				base.ReportPropertyChanged("DisplayDuration");
			}
		}

		/// <summary>
		/// Commits the drag when the target differs from the end: the display end goes back to the
		/// real end, and the part after the target is removed. If the target equals the start, the
		/// whole clip goes and AddUndo takes the snapshot; otherwise Cut splits at the target,
		/// taking the snapshot itself, and the right piece is removed. If Cut returns null, as at
		/// frame 0 or at or past the timeline end, nothing is removed.
		/// </summary>
		private void RightThumb_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			if (this.isTrimming)
			{
				this.isTrimming = false;
				if (this.EndTimeFrame != this.finalTime)
				{
					this.DisplayEndTimeFrame = this.EndTimeFrame;
					VideoTrack videoTrack = (VideoTrack)this.Track;
					TrimItem removedItem = null;
					if (this.StartTimeFrame == this.finalTime)
					{
						removedItem = this;
						videoTrack.AddUndo();
					}
					else
					{
						List<TrimItem> parts = videoTrack.Cut(this.finalTime, true);
						if (parts != null && parts.Count > 1)
						{
							removedItem = parts[1];
						}
					}
					if (removedItem != null)
					{
						List<PropertyUndoRedoOperation> operations = new List<PropertyUndoRedoOperation>();
						// isDragging true keeps Trim from taking a second snapshot, so a single
						// undo restores the clip from before both the cut and the removal.
						List<PropertyUndoRedoOperation> trimOperations = videoTrack.Trim(new List<VisualItem> { removedItem }, true);
						this.Timeline.GetTimelineThumbnails(true, null);
						operations.AddRange(trimOperations);
						VideoEditHistory.AddHistory(operations);
						this.finalTime = -1L;
					}
				}
				else
				{
					this.Timeline.IsDragging = false;
				}
				this.Timeline.TrimOffset = 0.0;
			}
			// IsSnapped is cleared even when no trim was in progress.
			this.Timeline.IsSnapped = false;
		}

		/// <summary>
		/// Same setup as the right thumb, but measured from the clip's start frame, and the start
		/// point is taken relative to TimelineGrid.
		/// </summary>
		private void LeftThumb_DragStarted(object sender, DragStartedEventArgs e)
		{
			this.isTrimming = true;
			this.Timeline.IsDragging = true;
			this.finalTime = this.StartTimeFrame;
			if (this.Timeline.PlaybackController.MediaPlayerState == MediaPlayerState.Play)
			{
				this.Timeline.PlaybackController.Pause();
			}
			this.Timeline.PlaybackController.IsUpdatePosition = false;
			Grid grid = FrameworkElementExtension.FindParentByName(this._view, "TimelineGrid") as Grid;
			if (grid != null)
			{
				double mouseX = Mouse.GetPosition(grid).X;
				this.Timeline.TrimOffset = TimeLineConstant.ConvertTimeToUIWidth(this.Timeline.Zoom, this.StartTimeFrame) - mouseX;
			}
			this._startPoint = Mouse.GetPosition(grid);
		}

		/// <summary>
		/// Mirror of the right-thumb delta for the start: the target is the start frame plus the
		/// travel, snapped and held within the clip, and only DisplayStartTimeFrame and the seek
		/// position change.
		/// </summary>
		private void LeftThumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			Grid grid = FrameworkElementExtension.FindParentByName(this._view, "TimelineGrid") as Grid;
			Point position = Mouse.GetPosition(grid);
			double offset = position.X - this._startPoint.X;
			offset = TimeLineConstant.GetRoundUIWidthFromUIWidth(this.Timeline.Zoom, offset);
			if (this.isTrimming)
			{
				long newTime = TimeLineConstant.ConvertUIWidthToTime(this.Timeline.Zoom, offset) + this.StartTimeFrame;
				double distance = Math.Abs(TimeLineConstant.ConvertTimeToUIWidth(this.Timeline.Zoom, newTime) - TimeLineConstant.ConvertTimeToUIWidth(this.Timeline.Zoom, this.Timeline.CurrentTime));
				if (distance <= 10.0)
				{
					newTime = this.Timeline.CurrentTime;
					this.Timeline.IsSnapped = true;
				}
				else
				{
					this.Timeline.IsSnapped = false;
				}
				long start = this.StartTimeFrame;
				long end = this.EndTimeFrame;
				if (newTime <= end && newTime >= start)
				{
					this.finalTime = newTime;
				}
				else if (offset > 0.0)
				{
					this.finalTime = end;
				}
				else
				{
					this.finalTime = start;
				}
				this.DisplayStartTimeFrame = this.finalTime;
				this.Timeline.Seek(this.DisplayStartTimeFrame, true);
				base.ReportPropertyChanged("DisplayStartTimeFrame");
				base.ReportPropertyChanged("DisplayDuration");
			}
		}

		/// <summary>
		/// Mirror of the right-thumb commit that removes the part before the target: after a Cut
		/// the left piece (parts[0]) goes, and a target equal to the end frame removes the whole
		/// clip.
		/// </summary>
		private void LeftThumb_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			if (this.isTrimming)
			{
				this.isTrimming = false;
				if (this.StartTimeFrame != this.finalTime)
				{
					this.DisplayStartTimeFrame = this.StartTimeFrame;
					VideoTrack videoTrack = (VideoTrack)this.Track;
					TrimItem removedItem = null;
					if (this.EndTimeFrame == this.finalTime)
					{
						removedItem = this;
						videoTrack.AddUndo();
					}
					else
					{
						List<TrimItem> parts = videoTrack.Cut(this.finalTime, true);
						if (parts != null && parts.Count > 1)
						{
							removedItem = parts[0];
						}
					}
					if (removedItem != null)
					{
						List<PropertyUndoRedoOperation> operations = new List<PropertyUndoRedoOperation>();
						List<PropertyUndoRedoOperation> trimOperations = videoTrack.Trim(new List<VisualItem> { removedItem }, true);
						this.Timeline.GetTimelineThumbnails(true, null);
						operations.AddRange(trimOperations);
						VideoEditHistory.AddHistory(operations);
						this.finalTime = -1L;
					}
				}
				else
				{
					this.Timeline.IsDragging = false;
				}
				this.Timeline.TrimOffset = 0.0;
			}
			this.Timeline.IsSnapped = false;
		}

		/// <summary>
		/// Frame the current drag will trim to; it is -1 after a committed removal until the next
		/// DragStarted sets it.
		/// </summary>
		private long finalTime = -1L;
	}
}
