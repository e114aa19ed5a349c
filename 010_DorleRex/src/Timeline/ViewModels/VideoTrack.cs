using DorleRex.Helper;
using DorleRex.Playback;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorleRex.Timeline.ViewModels
{
	public class VideoTrack : Track
	{
		public VideoTrack(FilePlaybackController playbackController, TimelineViewModel timelineViewModel) : base(playbackController, timelineViewModel)
		{
		}

		/// <summary>
		/// Saves a snapshot of the current clip order for undo. A new edit always clears redo.
		/// </summary>
		public void AddUndo()
		{
			this.redoClipList.Clear();
			IList<TrimItem> list = new List<TrimItem>();
			for (int i = 0; i < this.Items.Count; i++)
			{
				TrimItem trimItem = (this.Items[i] as TrimItem);
				list.Add(trimItem);
			}
			this.previousClipList.Add(list);
		}

		public List<TrimItem> Cut(long currentTime, bool isDragging)
		{
			long num = DorleRex.Helper.RefTime.DurationToFrameCount(this.timelineViewModel.Duration, this.timelineViewModel.FrameRate);
			// A cut at frame 0 or at or past the timeline's last frame would leave an empty piece,
			// so it is rejected.
			if (currentTime >= num || currentTime <= 0L)
			{
				return null;
			}
			TrimItem trimItem = null;
			int num2 = 0;
			foreach (VisualItem visualItem in this.Items)
			{
				// Only a strictly interior point splits a clip; a point on a boundary finds
				// nothing and returns null.
				if (visualItem.StartTimeFrame < currentTime && visualItem.EndTimeFrame > currentTime)
				{
					trimItem = (visualItem as TrimItem);
					break;
				}
				num2++;
			}
			if (trimItem != null)
			{
				this.AddUndo();
				if (!isDragging)
				{
					VideoEditHistory.AddHistory(new TrackUndoRedoOperation(this));
				}
				TrimItem trimItem2 = new TrimItem(trimItem.StartTime, DorleRex.Helper.RefTime.FrameCountToDuration(currentTime, this.timelineViewModel.FrameRate), this.timelineViewModel);
				trimItem2.StartTimeInFile = trimItem.StartTimeInFile;
				// The left piece keeps the original file start and is as long as its timeline
				// span. For example, timeline 100–400 with file 50 gives a cut at 250 a left piece
				// with file range 50–200.
				trimItem2.EndTimeInFile = trimItem2.StartTimeInFile + trimItem2.EndTime - trimItem2.StartTime;
				TrimItem trimItem3 = new TrimItem(DorleRex.Helper.RefTime.FrameCountToDuration(currentTime, this.timelineViewModel.FrameRate), trimItem.EndTime, this.timelineViewModel);
				// The right piece begins in the file exactly where the left piece ends, so no
				// frames are lost between them.
				trimItem3.StartTimeInFile = trimItem2.EndTimeInFile;
				trimItem3.EndTimeInFile = trimItem.EndTimeInFile;
				this.Items.Remove(trimItem);
				// The two pieces replace the original at its index, which keeps the track ordered.
				this.Items.Insert(num2, trimItem2);
				this.Items.Insert(num2 + 1, trimItem3);
				if (this.playbackController.MediaPlayer.State == MediaPlayerState.Play)
				{
					this.playbackController.Pause();
				}
				this.playbackController.MediaPlayer.RestructureTimeline(Enumerable.ToList<TrimItem>(Enumerable.OfType<TrimItem>(this.Items)), DorleRex.Helper.RefTime.FrameCountToDuration(currentTime, this.timelineViewModel.FrameRate));
				this.TimelineViewModel.GetTimelineThumbnails(true, new List<TrimItem>
				{
					trimItem2,
					trimItem3
				});
				return new List<TrimItem>
				{
					trimItem2,
					trimItem3
				};
			}
			return null;
		}

		public List<PropertyUndoRedoOperation> Trim(List<VisualItem> deleteItems, bool isDragging)
		{
			if (this.playbackController.MediaPlayer.State == MediaPlayerState.Play)
			{
				this.playbackController.Pause();
			}
			IList<TrimItem> list = new List<TrimItem>();
			for (int i = 0; i < this.Items.Count; i++)
			{
				TrimItem trimItem = (this.Items[i] as TrimItem);
				list.Add(trimItem);
			}
			if (!isDragging)
			{
				this.previousClipList.Add(list);
			}
			// num is the playhead in ticks, moved here so it stays on the same content after the
			// deleted clips are removed.
			long num = DorleRex.Helper.RefTime.FrameCountToDuration(this.timelineViewModel.CurrentTime, this.timelineViewModel.FrameRate);
			long num3 = num;
			foreach (VisualItem item in deleteItems)
			{
				this.Items.Remove(item);
				long ticks = item.StartTime;
				long ticks2 = item.EndTime;
				// The removed span is clamped to the player's duration.
				if (ticks2 >= this.playbackController.MediaPlayer.Duration.Ticks)
				{
					ticks2 = this.playbackController.MediaPlayer.Duration.Ticks;
				}
				if (num3 > ticks2)
				{
					// If the playhead is after a removed clip, it moves back by that clip's
					// length. If it is inside the clip, it lands just after the clip's start.
					num -= ticks2 - ticks;
				}
				else if (ticks <= num3 && num3 <= ticks2)
				{
					num = ticks + 1L - (num3 - num);
				}
			}
			// Remaining clips are packed left so the timeline has no gaps. For example, clips
			// 0–100 and 300–500 become 0–100 and 100–300.
			this.redoClipList.Clear();
			long num2 = 0L;
			IList<TrimItem> list2 = new List<TrimItem>();
			for (int j = 0; j < this.Items.Count; j++)
			{
				TrimItem trimItem2 = (this.Items[j] as TrimItem);
				// EndTime must be set before StartTime, because the new end uses the old start.
				if (trimItem2.StartTime > num2)
				{
					trimItem2.EndTime = num2 + trimItem2.EndTime - trimItem2.StartTime;
					trimItem2.StartTime = num2;
				}
				num2 = trimItem2.EndTime;
				list2.Add(trimItem2);
			}
			this.playbackController.IsUpdatePosition = true;
			this.playbackController.MediaPlayer.RestructureTimeline(list2, num);
			TrackUndoRedoOperation value = new TrackUndoRedoOperation(this);
			UndoRedoOperation value2 = this.timelineViewModel.SubtitleTrack.TrimSubtitles(deleteItems);
			UndoRedoOperation value3 = this.timelineViewModel.ZoomTrack.TrimZooms(deleteItems);
			List<PropertyUndoRedoOperation> list3 = new List<PropertyUndoRedoOperation>();
			list3.Add(value);
			if (value2 != null)
			{
				list3.Add((PropertyUndoRedoOperation)value2);
			}
			// The zoom-track snapshot comes before the zoom trim result, so the list keeps that
			// order.
			list3.Add(new TrackUndoRedoOperation(this.timelineViewModel.ZoomTrack));
			if (value3 != null)
			{
				list3.Add((PropertyUndoRedoOperation)value3);
			}
			List<PropertyUndoRedoOperation> collection = this.timelineViewModel.AudioTrack.TrimAudio(deleteItems);
			if (collection != null)
			{
				list3.AddRange(collection);
			}
			return list3;
		}

		public override void Undo()
		{
			if (this.previousClipList.Count <= 0)
			{
				return;
			}
			if (this.playbackController.MediaPlayer.State == MediaPlayerState.Play)
			{
				this.playbackController.Pause();
			}
			IList<TrimItem> list = new List<TrimItem>();
			long num = 0L;
			bool flag = false;
			// Converts the playback position into a file offset inside the clip under the
			// playhead, so the position can be placed again after the clip list is swapped.
			for (int i = 0; i < this.Items.Count; i++)
			{
				TrimItem trimItem = (this.Items[i] as TrimItem);
				list.Add(trimItem);
				if (!flag)
				{
					if (num + trimItem.EndTimeInFile - trimItem.StartTimeInFile < this.playbackController.Position.Ticks)
					{
						num += trimItem.EndTimeInFile - trimItem.StartTimeInFile;
					}
					else
					{
						num = this.playbackController.Position.Ticks - num + trimItem.StartTimeInFile;
						flag = true;
					}
				}
			}
			this.redoClipList.Add(list);
			this.Items.Clear();
			IList<TrimItem> list2 = this.previousClipList[this.previousClipList.Count - 1];
			for (int j = 0; j < list2.Count; j++)
			{
				this.Items.Add(list2[j]);
				if (list2[j].IsSelected)
				{
					this.SelectItems.Add(list2[j]);
				}
			}
			this.previousClipList.RemoveAt(this.previousClipList.Count - 1);
			long num2 = 0L;
			for (int k = 0; k < this.Items.Count; k++)
			{
				TrimItem trimItem2 = (this.Items[k] as TrimItem);
				if (trimItem2.EndTimeInFile < num)
				{
					num2 += trimItem2.EndTimeInFile - trimItem2.StartTimeInFile;
				}
				else
				{
					// This maps the file offset back to a timeline position in the restored list.
					// A negative result falls to 0.
					num2 += num - trimItem2.StartTimeInFile;
					if (num2 >= 0L)
					{
						break;
					}
					num2 = 0L;
					break;
				}
			}
			long num3 = 0L;
			for (int l = 0; l < this.Items.Count; l++)
			{
				TrimItem trimItem3 = (this.Items[l] as TrimItem);
				// Restored clips keep their old timeline times, so they are packed from 0 again.
				if (trimItem3.StartTime != num3)
				{
					trimItem3.EndTime = num3 + trimItem3.EndTime - trimItem3.StartTime;
					trimItem3.StartTime = num3;
				}
				num3 = trimItem3.EndTime;
			}
			this.playbackController.MediaPlayer.RestructureTimeline(Enumerable.ToList<TrimItem>(Enumerable.OfType<TrimItem>(this.Items)), num2);
			this.TimelineViewModel.GetTimelineThumbnails(true, null);
		}

		public override void Redo()
		{
			if (this.redoClipList.Count <= 0)
			{
				return;
			}
			if (this.playbackController.MediaPlayer.State == MediaPlayerState.Play)
			{
				this.playbackController.Pause();
			}
			IList<TrimItem> list = new List<TrimItem>();
			long num = 0L;
			bool flag = false;
			for (int i = 0; i < this.Items.Count; i++)
			{
				TrimItem trimItem = (this.Items[i] as TrimItem);
				list.Add(trimItem);
				if (!flag)
				{
					if (num + trimItem.EndTimeInFile - trimItem.StartTimeInFile < this.playbackController.Position.Ticks)
					{
						num += trimItem.EndTimeInFile - trimItem.StartTimeInFile;
					}
					else
					{
						num = this.playbackController.Position.Ticks - num + trimItem.StartTimeInFile;
						flag = true;
					}
				}
			}
			this.previousClipList.Add(list);
			this.Items.Clear();
			IList<TrimItem> list2 = this.redoClipList[this.redoClipList.Count - 1];
			for (int j = 0; j < list2.Count; j++)
			{
				this.Items.Add(list2[j]);
				if (list2[j].IsSelected)
				{
					this.SelectItems.Add(list2[j]);
				}
			}
			this.redoClipList.RemoveAt(this.redoClipList.Count - 1);
			long num2 = 0L;
			for (int k = 0; k < this.Items.Count; k++)
			{
				TrimItem trimItem2 = (this.Items[k] as TrimItem);
				if (trimItem2.EndTimeInFile < num)
				{
					num2 += trimItem2.EndTimeInFile - trimItem2.StartTimeInFile;
				}
				else
				{
					// If the file offset falls before this clip, redo places the playhead 1 tick
					// into it.
					if (trimItem2.StartTimeInFile >= num)
					{
						num2 += 1L;
						break;
					}
					num2 += num - trimItem2.StartTimeInFile;
					break;
				}
			}
			long num3 = 0L;
			for (int l = 0; l < this.Items.Count; l++)
			{
				TrimItem trimItem3 = (this.Items[l] as TrimItem);
				if (trimItem3.StartTime != num3)
				{
					trimItem3.EndTime = num3 + trimItem3.EndTime - trimItem3.StartTime;
					trimItem3.StartTime = num3;
				}
				num3 = trimItem3.EndTime;
			}
			this.playbackController.MediaPlayer.RestructureTimeline(Enumerable.ToList<TrimItem>(Enumerable.OfType<TrimItem>(this.Items)), num2);
			this.TimelineViewModel.GetTimelineThumbnails(true, null);
		}

		/// <summary>
		/// Thumbnails are released before the items are dropped; both undo and redo history are
		/// cleared.
		/// </summary>
		public override void Reset()
		{
			this.previousClipList.Clear();
			this.redoClipList.Clear();
			foreach (VisualItem visualItem in this.Items)
			{
				(visualItem as TrimItem).ClearThumbnails();
			}
			this.Items.Clear();
		}

		private IList<IList<TrimItem>> previousClipList = new List<IList<TrimItem>>();

		private IList<IList<TrimItem>> redoClipList = new List<IList<TrimItem>>();
	}
}
