/*
 * Keeps the video track's clips in timeline order and edits them by splitting (Cut) and removing
 * (Trim), rebuilding the media player's timeline after each change. Undo and redo use two stacks
 * of whole clip-list snapshots: an edit pushes the current list onto previousClipList and clears
 * redoClipList, Undo moves the current list to redoClipList and restores the top of
 * previousClipList, and Redo does the reverse. After a removal or restore, clips are packed end to
 * end and the playhead is moved to stay on the same content. Trim also has the subtitle, zoom and
 * audio tracks trim, and returns all resulting undo operations.
 */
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
		/// Any new edit drops the redo history. The snapshot is a new list holding the same
		/// TrimItem objects, so later time changes on an item show in it as well; Undo and Redo
		/// re-pack positions after restoring.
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

		/// <summary>
		/// currentTime is a frame number. A cut at or before frame 0, at or past the timeline's
		/// last frame, or exactly on a clip boundary (where no clip strictly contains it) returns
		/// null and changes nothing. Otherwise the clip is replaced at its index by two pieces.
		/// </summary>
		public List<TrimItem> Cut(long currentTime, bool isDragging)
		{
			long timelineEndFrame = DorleRex.Helper.RefTime.DurationToFrameCount(this.timelineViewModel.Duration, this.timelineViewModel.FrameRate);
			if (currentTime >= timelineEndFrame || currentTime <= 0L)
			{
				return null;
			}
			TrimItem trimItem = null;
			int itemIndex = 0;
			foreach (VisualItem visualItem in this.Items)
			{
				if (visualItem.StartTimeFrame < currentTime && visualItem.EndTimeFrame > currentTime)
				{
					trimItem = (visualItem as TrimItem);
					break;
				}
				itemIndex++;
			}
			if (trimItem != null)
			{
				this.AddUndo();
				if (!isDragging)
				{
					// While dragging, no history entry is added here, because the caller records
					// the whole trim as one entry.
					VideoEditHistory.AddHistory(new TrackUndoRedoOperation(this));
				}
				TrimItem leftPiece = new TrimItem(trimItem.StartTime, DorleRex.Helper.RefTime.FrameCountToDuration(currentTime, this.timelineViewModel.FrameRate), this.timelineViewModel);
				leftPiece.StartTimeInFile = trimItem.StartTimeInFile;
				// Example: a clip at timeline 10s–30s and file 50s–70s, cut at 15s, gives a left
				// piece at 10s–15s (file 50s–55s) and a right piece at 15s–30s (file 55s–70s).
				leftPiece.EndTimeInFile = leftPiece.StartTimeInFile + leftPiece.EndTime - leftPiece.StartTime;
				TrimItem rightPiece = new TrimItem(DorleRex.Helper.RefTime.FrameCountToDuration(currentTime, this.timelineViewModel.FrameRate), trimItem.EndTime, this.timelineViewModel);
				rightPiece.StartTimeInFile = leftPiece.EndTimeInFile;
				rightPiece.EndTimeInFile = trimItem.EndTimeInFile;
				this.Items.Remove(trimItem);
				this.Items.Insert(itemIndex, leftPiece);
				this.Items.Insert(itemIndex + 1, rightPiece);
				if (this.playbackController.MediaPlayer.State == MediaPlayerState.Play)
				{
					this.playbackController.Pause();
				}
				this.playbackController.MediaPlayer.RestructureTimeline(Enumerable.ToList<TrimItem>(Enumerable.OfType<TrimItem>(this.Items)), DorleRex.Helper.RefTime.FrameCountToDuration(currentTime, this.timelineViewModel.FrameRate));
				this.TimelineViewModel.GetTimelineThumbnails(true, new List<TrimItem>
				{
					leftPiece,
					rightPiece
				});
				return new List<TrimItem>
				{
					leftPiece,
					rightPiece
				};
			}
			return null;
		}

		/// <summary>
		/// Removes deleteItems, closes the gaps and moves the playhead. With isDragging true, no
		/// snapshot is taken, since the drag path already took one. The result lists the track's
		/// operation, a subtitle operation if any, a zoom-track operation, a zoom operation if any,
		/// and then any audio operations.
		/// </summary>
		public List<PropertyUndoRedoOperation> Trim(List<VisualItem> deleteItems, bool isDragging)
		{
			if (this.playbackController.MediaPlayer.State == MediaPlayerState.Play)
			{
				this.playbackController.Pause();
			}
			IList<TrimItem> clipsBefore = new List<TrimItem>();
			for (int i = 0; i < this.Items.Count; i++)
			{
				TrimItem trimItem = (this.Items[i] as TrimItem);
				clipsBefore.Add(trimItem);
			}
			if (!isDragging)
			{
				this.previousClipList.Add(clipsBefore);
			}
			// newPosition is the playhead in ticks, moved here so it stays on the same content after the
			// deleted clips are removed.
			long newPosition = DorleRex.Helper.RefTime.FrameCountToDuration(this.timelineViewModel.CurrentTime, this.timelineViewModel.FrameRate);
			long oldPosition = newPosition;
			foreach (VisualItem item in deleteItems)
			{
				this.Items.Remove(item);
				long removedStart = item.StartTime;
				long removedEnd = item.EndTime;
				// A removed end past the player's duration is held to the duration, so the shift
				// never counts time beyond the media.
				if (removedEnd >= this.playbackController.MediaPlayer.Duration.Ticks)
				{
					removedEnd = this.playbackController.MediaPlayer.Duration.Ticks;
				}
				// Example: with the playhead at 40s, removing 10s–20s moves it to 30s, and
				// removing 35s–50s moves it to one tick past 35s, less any shift from clips
				// removed earlier in the loop.
				if (oldPosition > removedEnd)
				{
					newPosition -= removedEnd - removedStart;
				}
				else if (removedStart <= oldPosition && oldPosition <= removedEnd)
				{
					newPosition = removedStart + 1L - (oldPosition - newPosition);
				}
			}
			this.redoClipList.Clear();
			long nextStart = 0L;
			IList<TrimItem> packedItems = new List<TrimItem>();
			// Slides each clip left to where the previous one ends, keeping its length; clips only
			// move earlier. For example, after 10–20 is removed, clips at 0–10 and 20–30 become
			// 0–10 and 10–20.
			for (int j = 0; j < this.Items.Count; j++)
			{
				TrimItem packedItem = (this.Items[j] as TrimItem);
				if (packedItem.StartTime > nextStart)
				{
					packedItem.EndTime = nextStart + packedItem.EndTime - packedItem.StartTime;
					packedItem.StartTime = nextStart;
				}
				nextStart = packedItem.EndTime;
				packedItems.Add(packedItem);
			}
			this.playbackController.IsUpdatePosition = true;
			this.playbackController.MediaPlayer.RestructureTimeline(packedItems, newPosition);
			TrackUndoRedoOperation trackOperation = new TrackUndoRedoOperation(this);
			UndoRedoOperation subtitleOperation = this.timelineViewModel.SubtitleTrack.TrimSubtitles(deleteItems);
			UndoRedoOperation zoomOperation = this.timelineViewModel.ZoomTrack.TrimZooms(deleteItems);
			List<PropertyUndoRedoOperation> operations = new List<PropertyUndoRedoOperation>();
			operations.Add(trackOperation);
			if (subtitleOperation != null)
			{
				operations.Add((PropertyUndoRedoOperation)subtitleOperation);
			}
			operations.Add(new TrackUndoRedoOperation(this.timelineViewModel.ZoomTrack));
			if (zoomOperation != null)
			{
				operations.Add((PropertyUndoRedoOperation)zoomOperation);
			}
			List<PropertyUndoRedoOperation> collection = this.timelineViewModel.AudioTrack.TrimAudio(deleteItems);
			if (collection != null)
			{
				operations.AddRange(collection);
			}
			return operations;
		}

		/// <summary>
		/// Returns at once when no snapshot exists. The playhead is first turned into a file
		/// position: clip file lengths are summed up to the clip that holds Position, and the rest
		/// is added to that clip's StartTimeInFile. For example, file ranges 0s–10s and 30s–50s
		/// with Position 15s give 15 − 10 + 30 = 35s.
		/// </summary>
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
			IList<TrimItem> currentItems = new List<TrimItem>();
			long fileOffset = 0L;
			bool offsetFound = false;
			for (int i = 0; i < this.Items.Count; i++)
			{
				TrimItem trimItem = (this.Items[i] as TrimItem);
				currentItems.Add(trimItem);
				if (!offsetFound)
				{
					if (fileOffset + trimItem.EndTimeInFile - trimItem.StartTimeInFile < this.playbackController.Position.Ticks)
					{
						fileOffset += trimItem.EndTimeInFile - trimItem.StartTimeInFile;
					}
					else
					{
						fileOffset = this.playbackController.Position.Ticks - fileOffset + trimItem.StartTimeInFile;
						offsetFound = true;
					}
				}
			}
			this.redoClipList.Add(currentItems);
			this.Items.Clear();
			IList<TrimItem> restoredItems = this.previousClipList[this.previousClipList.Count - 1];
			for (int j = 0; j < restoredItems.Count; j++)
			{
				this.Items.Add(restoredItems[j]);
				if (restoredItems[j].IsSelected)
				{
					this.SelectItems.Add(restoredItems[j]);
				}
			}
			this.previousClipList.RemoveAt(this.previousClipList.Count - 1);
			long newPosition = 0L;
			// Maps the file position back onto the restored clips: full lengths of clips ending
			// before it are summed, plus the offset into the first clip that does not end before
			// it. If the total turns negative, as when the position lies before that clip's file
			// start, the playhead goes to 0.
			for (int k = 0; k < this.Items.Count; k++)
			{
				TrimItem restoredItem = (this.Items[k] as TrimItem);
				if (restoredItem.EndTimeInFile < fileOffset)
				{
					newPosition += restoredItem.EndTimeInFile - restoredItem.StartTimeInFile;
				}
				else
				{
					newPosition += fileOffset - restoredItem.StartTimeInFile;
					if (newPosition >= 0L)
					{
						break;
					}
					newPosition = 0L;
					break;
				}
			}
			long nextStart = 0L;
			// Unlike in Trim, != lets each clip move earlier or later, so it lands right after the
			// previous one.
			for (int l = 0; l < this.Items.Count; l++)
			{
				TrimItem packedItem = (this.Items[l] as TrimItem);
				if (packedItem.StartTime != nextStart)
				{
					packedItem.EndTime = nextStart + packedItem.EndTime - packedItem.StartTime;
					packedItem.StartTime = nextStart;
				}
				nextStart = packedItem.EndTime;
			}
			this.playbackController.MediaPlayer.RestructureTimeline(Enumerable.ToList<TrimItem>(Enumerable.OfType<TrimItem>(this.Items)), newPosition);
			this.TimelineViewModel.GetTimelineThumbnails(true, null);
		}

		/// <summary>
		/// Mirror of Undo with the two stacks swapped.
		/// </summary>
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
			IList<TrimItem> currentItems = new List<TrimItem>();
			long fileOffset = 0L;
			bool offsetFound = false;
			for (int i = 0; i < this.Items.Count; i++)
			{
				TrimItem trimItem = (this.Items[i] as TrimItem);
				currentItems.Add(trimItem);
				if (!offsetFound)
				{
					if (fileOffset + trimItem.EndTimeInFile - trimItem.StartTimeInFile < this.playbackController.Position.Ticks)
					{
						fileOffset += trimItem.EndTimeInFile - trimItem.StartTimeInFile;
					}
					else
					{
						fileOffset = this.playbackController.Position.Ticks - fileOffset + trimItem.StartTimeInFile;
						offsetFound = true;
					}
				}
			}
			this.previousClipList.Add(currentItems);
			this.Items.Clear();
			IList<TrimItem> restoredItems = this.redoClipList[this.redoClipList.Count - 1];
			for (int j = 0; j < restoredItems.Count; j++)
			{
				this.Items.Add(restoredItems[j]);
				if (restoredItems[j].IsSelected)
				{
					this.SelectItems.Add(restoredItems[j]);
				}
			}
			this.redoClipList.RemoveAt(this.redoClipList.Count - 1);
			long newPosition = 0L;
			for (int k = 0; k < this.Items.Count; k++)
			{
				TrimItem restoredItem = (this.Items[k] as TrimItem);
				if (restoredItem.EndTimeInFile < fileOffset)
				{
					newPosition += restoredItem.EndTimeInFile - restoredItem.StartTimeInFile;
				}
				else
				{
					// When the file position lies before this clip's file start, the playhead
					// lands one tick after the sum so far, just inside the clip.
					if (restoredItem.StartTimeInFile >= fileOffset)
					{
						newPosition += 1L;
						break;
					}
					newPosition += fileOffset - restoredItem.StartTimeInFile;
					break;
				}
			}
			long nextStart = 0L;
			for (int l = 0; l < this.Items.Count; l++)
			{
				TrimItem packedItem = (this.Items[l] as TrimItem);
				if (packedItem.StartTime != nextStart)
				{
					packedItem.EndTime = nextStart + packedItem.EndTime - packedItem.StartTime;
					packedItem.StartTime = nextStart;
				}
				nextStart = packedItem.EndTime;
			}
			this.playbackController.MediaPlayer.RestructureTimeline(Enumerable.ToList<TrimItem>(Enumerable.OfType<TrimItem>(this.Items)), newPosition);
			this.TimelineViewModel.GetTimelineThumbnails(true, null);
		}

		/// <summary>
		/// Empties both history stacks and disposes each clip's thumbnails before the clips are
		/// removed; each item is cast to TrimItem.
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
