/*
 * Holds the audio clips of the timeline's audio track and edits them as one sequence. Adding a
 * file appends it after the last clip, and trims and undo/redo repack the clips end to end from
 * time zero through RelayoutContiguous. Undo and redo keep their own stacks of item-list
 * snapshots, pushed before an edit. VideoEditHistory receives a TrackUndoRedoOperation for the
 * edits the timeline records. After each structural change, RestructureAudioEngine pauses playback
 * and hands the full clip list and current position to the media player.
 */
using DorleRex.Helper;
using DorleRex.Log;
using DorleRex.Playback;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorleRex.Timeline.ViewModels
{
    public class AudioTrack: Track
    {
        // previousClipList and redoClipList store snapshots of the clips for undo and redo
        private IList<IList<AudioItem>> previousClipList = new List<IList<AudioItem>>();
        /// <summary>
        /// Snapshots hold the same AudioItem objects as Items, not copies; a new edit clears the
        /// redo stack through AddUndo or Trim.
        /// </summary>
        private IList<IList<AudioItem>> redoClipList = new List<IList<AudioItem>>();

        public AudioTrack(FilePlaybackController playbackController, TimelineViewModel timelineViewModel):
            base(playbackController, timelineViewModel)
        {
        }

        /// <summary>
        /// Appends a clip for filePath right after the last clip. E.g. the last clip ends at 5000
        /// and the clip length is 2000: the new clip spans 5000..7000 on the timeline and 0..2000
        /// in the file. Returns null, with no undo snapshot, for an empty path, when the track
        /// already reaches the timeline Duration, or when EndTime is not positive.
        /// </summary>
        public AudioItem AddAudioFile(string filePath, int volume)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return null;
            }
            long startPos = Items.Count > 0 ? Items.Last().EndTime : 0;
            long totalDuration = timelineViewModel.Duration;
            if(startPos >= totalDuration)
            {
                return null;
            }
            AudioItem item = new AudioItem(0, timelineViewModel, filePath);

            // Sets the static volume shared by all AudioItems before the item reaches the
            // controller.
            AudioItem.Volume = volume;
            playbackController.AddEffectItem(item);
            // The item was built with start 0, so its EndTime after AddEffectItem is taken as the
            // clip length.
            long value = item.EndTime;
            if (value <= 0)
            {
                return null;
            }

            // Snapshot before Items changes, so Undo restores the track without this clip.
            AddUndo();
            VideoEditHistory.AddHistory(new TrackUndoRedoOperation(this));

            long end = startPos + value;
            item.StartTimeInFile = 0;
            item.EndTimeInFile = value;
            item.StartTime = startPos;
            item.EndTime = end;
            Items.Add(item);
            UpdateItemCount();
            return item;
        }

        /// <summary>
        /// Gives the media player the current audio items and the playback position in ticks so
        /// playback matches the edited list; does nothing without a controller or player.
        /// </summary>
        private void RestructureAudioEngine()
        {
            if (playbackController == null || playbackController.MediaPlayer == null)
            {
                return;
            }
            if (playbackController.MediaPlayer.State == MediaPlayerState.Play)
            {
                playbackController.Pause();
            }
            long currentPos = playbackController.Position.Ticks;
            playbackController.MediaPlayer.RestructureAudio(Items.OfType<AudioItem>().ToList(), currentPos);
        }

        /// <summary>
        /// Pushes a snapshot of the current items onto the undo stack and empties redo, because a
        /// new edit invalidates anything that could be redone.
        /// </summary>
        public void AddUndo()
        {
            redoClipList.Clear();
            IList<AudioItem> audioClips = new List<AudioItem>();
            foreach (var item in Items)
            {
                audioClips.Add(item as AudioItem);
            }
            previousClipList.Add(audioClips);
        }

        /// <summary>
        /// currentTime is a frame number. Only a clip whose frame range strictly contains it is
        /// split, so a cut at a clip boundary, at frame 0 or below, or in empty space returns null
        /// and records nothing.
        /// </summary>
        public List<AudioItem> Cut(long currentTime, bool isDragging)
        {
            if (currentTime <= 0)
            {
                return null;
            }

            AudioItem item = null;
            int index = 0;
            foreach (var visual in Items)
            {
                if (visual.StartTimeFrame < currentTime && visual.EndTimeFrame > currentTime)
                {
                    item = visual as AudioItem;
                    break;
                }
                index++;
            }
            if (item != null)
            {
                AddUndo();
                // When dragging, the caller records one combined history entry after its trim, so
                // none is added here.
                if (!isDragging)
                {
                    VideoEditHistory.AddHistory(new TrackUndoRedoOperation(this));
                }
                
                // E.g. a clip at timeline 0..1000 with file range 200..1200, cut at time 400:
                // first is 0..400 (file 200..600) and second is 400..1000 (file 600..1200).
                long cutFrameTime = RefTime.FrameCountToDuration(currentTime, timelineViewModel.FrameRate);
                AudioItem first = new AudioItem(item.StartTime, cutFrameTime, timelineViewModel, item.FilePath);
                first.StartTimeInFile = item.StartTimeInFile;
                first.EndTimeInFile = first.StartTimeInFile + first.EndTime - first.StartTime;
                AudioItem second = new AudioItem(cutFrameTime, item.EndTime, timelineViewModel, item.FilePath);
                second.StartTimeInFile = first.EndTimeInFile;
                second.EndTimeInFile = item.EndTimeInFile;
                // The two pieces take the original's slot in order, keeping Items sorted by time.
                Items.Remove(item);
                Items.Insert(index, first);
                Items.Insert(index + 1, second);

                RestructureAudioEngine();
                return new List<AudioItem> { first, second };
            }
            return null;
        }

        /// <summary>
        /// Removes deleteItems and packs the rest from time zero; with isDragging true no snapshot
        /// is taken here, because the thumb-drag caller already took one through Cut or AddUndo.
        /// </summary>
        public List<PropertyUndoRedoOperation> Trim(List<VisualItem> deleteItems, bool isDragging) //Audio Track
        {
            if (playbackController.MediaPlayer.State == MediaPlayerState.Play)
            {
                playbackController.Pause();
            }
            IList<AudioItem> audioClips = new List<AudioItem>();
            foreach (var item in Items)
            {
                audioClips.Add(item as AudioItem);
            }
            if (!isDragging)
            {
                previousClipList.Add(audioClips);
            }

            foreach (var item in deleteItems)
            {
                Items.Remove(item);
            }

            redoClipList.Clear();
            RelayoutContiguous();

            RestructureAudioEngine();

            return new List<PropertyUndoRedoOperation>() { new TrackUndoRedoOperation(this) };
        }

        /// <summary>
        /// Removes the time ranges covered by trimItems from every clip, keeping the audible parts
        /// as new sub-clips, then packs them; returns null without change when either list is
        /// empty.
        /// </summary>
        public List<PropertyUndoRedoOperation> TrimAudio(List<VisualItem> trimItems)
        {
            if (Items == null || Items.Count == 0 || trimItems == null || trimItems.Count == 0)
            {
                return null;
            }

            if (playbackController.MediaPlayer.State == MediaPlayerState.Play)
            {
                playbackController.Pause();
            }

            IList<AudioItem> audioClips = new List<AudioItem>();
            foreach (var item in Items)
            {
                audioClips.Add(item as AudioItem);
            }
            previousClipList.Add(audioClips);
            redoClipList.Clear();

            // Sorting by start lets each clip be walked left to right with one forward-moving
            // segStart.
            List<long[]> cutRanges = trimItems
                .Select(t => new long[] { t.StartTime, t.EndTime })
                .OrderBy(r => r[0])
                .ToList();

            List<AudioItem> newSegments = new List<AudioItem>();

            foreach (AudioItem clip in Items.OfType<AudioItem>().ToList())
            {
                long segStart = clip.StartTime;

                // E.g. clip 0..100 with cuts 20..30 and 50..60 yields 0..20, 30..50 and the tail
                // 60..100; overlapping cuts are absorbed because segStart only moves forward via
                // Math.Max.
                foreach (long[] range in cutRanges)
                {
                    long cutStart = range[0];
                    long cutEnd = range[1];

                    // Skip if no overlap
                    if (cutEnd <= segStart || cutStart >= clip.EndTime)
                        continue;

                    // Create audible segment before this cut
                    if (cutStart > segStart)
                    {
                        newSegments.Add(CreateSubClip(clip, segStart, cutStart));
                    }

                    // Advance segment start past the cut
                    segStart = Math.Max(segStart, cutEnd);

                    // Clip fully consumed; later ranges cannot leave anything of it.
                    if (segStart >= clip.EndTime)
                        break;
                }

                // Remaining tail after last cut
                if (segStart < clip.EndTime)
                {
                    newSegments.Add(CreateSubClip(clip, segStart, clip.EndTime));
                }
            }

            // Replace items and relayout contiguous
            Items.Clear();
            // Segments are re-sorted because they were gathered clip by clip; a clip wholly inside
            // a cut produced none and disappears.
            foreach (AudioItem seg in newSegments.OrderBy(s => s.StartTime))
            {
                Items.Add(seg);
            }

            // Packing closes the cut gaps: the example above becomes 0..20, 20..40, 40..80.
            RelayoutContiguous();
            RestructureAudioEngine();
            UpdateItemCount();

            return new List<PropertyUndoRedoOperation>()
            {
                new TrackUndoRedoOperation(this)
            };
        }

        /// <summary>
        /// Keeps the in-file offset aligned with the timeline offset: source at 100 with file start
        /// 500 and sub-clip 130..160 give file range 530..560.
        /// </summary>
        private AudioItem CreateSubClip(AudioItem source, long start, long end)
        {
            var subClip = new AudioItem(start, end, timelineViewModel, source.FilePath);
            subClip.StartTimeInFile = source.StartTimeInFile + (start - source.StartTime);
            subClip.EndTimeInFile = source.StartTimeInFile + (end - source.StartTime);
            return subClip;
        }

        /// <summary>
        /// Walks Items in list order from time zero, moving each clip to start where the previous
        /// one ended while keeping its length; e.g. 0..20 then 30..50 becomes 0..20 then 20..40.
        /// Each entry must be an AudioItem, as the cast result is used unchecked.
        /// </summary>
        private void RelayoutContiguous()
        {
            long cursor = 0;
            foreach (var item in Items)
            {
                AudioItem a = item as AudioItem;
                if (a.StartTime != cursor)
                {
                    long dur = a.EndTime - a.StartTime;
                    // The duration is read before either end changes, so setting EndTime first
                    // does not alter it.
                    a.EndTime = cursor + dur;
                    a.StartTime = cursor;
                }
                cursor = a.EndTime;
            }
        }

        /// <summary>
        /// Pushes the current list to redo, restores the newest undo snapshot, adds its selected
        /// items to SelectItems, then repacks and rebuilds the audio engine; does nothing when no
        /// snapshot exists.
        /// </summary>
        public override void Undo()
        {
            if (previousClipList.Count > 0)
            {
                if (playbackController.MediaPlayer.State == MediaPlayerState.Play)
                {
                    playbackController.Pause();
                }
                IList<AudioItem> audioClips = new List<AudioItem>();
                foreach (var item in Items)
                {
                    audioClips.Add(item as AudioItem);
                }
                redoClipList.Add(audioClips);

                Items.Clear();
                foreach (var item in previousClipList[previousClipList.Count - 1])
                {
                    Items.Add(item);
                    if (item.IsSelected)
                    {
                        SelectItems.Add(item);
                    }
                }
                
                previousClipList.RemoveAt(previousClipList.Count - 1);

                RelayoutContiguous();
                RestructureAudioEngine();

                UpdateItemCount();
            }
        }

        /// <summary>
        /// Mirror of Undo: the current list goes onto the undo stack and the newest redo snapshot
        /// is restored.
        /// </summary>
        public override void Redo()
        {
            if (redoClipList.Count > 0)
            {
                if (playbackController.MediaPlayer.State == MediaPlayerState.Play)
                {
                    playbackController.Pause();
                }
                IList<AudioItem> audioClips = new List<AudioItem>();
                foreach (var item in Items)
                {
                    audioClips.Add(item as AudioItem);
                }
                previousClipList.Add(audioClips);

                Items.Clear();
                foreach (var item in redoClipList[redoClipList.Count - 1])
                {
                    Items.Add(item);
                    if (item.IsSelected)
                    {
                        SelectItems.Add(item);
                    }
                }
                
                redoClipList.RemoveAt(redoClipList.Count - 1);

                RelayoutContiguous();
                RestructureAudioEngine();

                UpdateItemCount();
            }
        }

        /// <summary>
        /// Drops both snapshot stacks along with the clips, so no undo or redo reaches the state
        /// before the reset.
        /// </summary>
        public override void Reset()
        {
            previousClipList.Clear();
            redoClipList.Clear();
            Items.Clear();
            ClearAllSelectors();
            UpdateItemCount();
        }
    }
}
