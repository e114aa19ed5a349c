using DorleRex.Helper;
using DorleRex.Playback;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DorleRex.Timeline.ViewModels
{
    /// <summary>
    /// Holds the zoom items of the timeline, with the recorded mouse events that automatic zoom and
    /// re-centring read: all events, and the clicks and moves by time stamp. One recording is edited
    /// at a time, so the events are kept once for the program (the player reads the moves without a
    /// track at hand).
    /// </summary>
    public class ZoomTrack : Track
    {
        public ZoomTrack(FilePlaybackController playbackController, TimelineViewModel timelineViewModel) :
            base(playbackController, timelineViewModel)
        {
        }

        public static List<MouseEventInfo> MouseEventInfo { get; } = new List<MouseEventInfo>();

        public static Dictionary<long, Point> MouseClicks { get; } = new Dictionary<long, Point>();

        public static Dictionary<long, Point> MouseMoves { get; } = new Dictionary<long, Point>();

        /// <summary>
        /// A new zoom at the asked place, at the default zoom level, handed to the player.
        /// </summary>
        public override VisualItem CreateItem(Track track, long position, long startTime, long endTime)
        {
            ZoomItem zoomItem = new ZoomItem(this);
            zoomItem.IsInit = true;
            zoomItem.Position = position;
            zoomItem.StartTime = startTime;
            zoomItem.EndTime = endTime;
            zoomItem.ZoomLevel = zoomItem.OriginalZoomLevel;
            zoomItem.IsInit = false;

            // position is 1-based, so the item is inserted at index position - 1.
            Items.Insert((int)position - 1, zoomItem);
            playbackController.AddEffectItem(zoomItem);
            UpdateItemCount();
            return zoomItem;
        }

        /// <summary>
        /// Follows a cut of the video: a zoom inside a cut range is deleted, one that overlaps it
        /// loses the overlap, and one after it moves earlier by the length cut before it. Returns
        /// the changed items as one undo step.
        /// </summary>
        public UndoRedoOperation TrimZooms(List<VisualItem> trimItems)
        {
            if (Items == null)
                return null;

            playbackController.IsTriming(true);

            UndoRedoOperation undoOp = new UndoRedoOperation();
            foreach (ZoomItem item in Items.OfType<ZoomItem>().ToList())
            {
                long newStart = item.StartTimeFrame;
                long newEnd = item.EndTimeFrame;
                bool deleted = false;
                // Ranges are applied from the last to the first, so each works on frames that
                // the earlier ranges haven't moved yet.
                foreach (VisualItem trimItem in trimItems.OrderByDescending(t => t.StartTimeFrame))
                {
                    long start = trimItem.StartTimeFrame;
                    long end = trimItem.EndTimeFrame;
                    long removedBefore = System.Math.Max(0, System.Math.Min(newStart, end) - start);
                    long removedInside = System.Math.Max(0, System.Math.Min(newEnd, end) - System.Math.Max(newStart, start));
                    if (newStart >= start && newEnd <= end)
                    {
                        deleted = true;
                        break;
                    }
                    newEnd -= removedInside + removedBefore;
                    newStart -= removedBefore;
                }

                if (deleted || newStart >= newEnd)
                {
                    DeleteItem(item, false);
                    item.StartAction(UndoType.Delete);
                    item.EndAction();
                    undoOp.Items.Add(item);
                }
                else if (newStart != item.StartTimeFrame || newEnd != item.EndTimeFrame)
                {
                    item.StartAction(UndoType.PropertyChanged);
                    item.StartTimeFrame = newStart;
                    item.EndTimeFrame = newEnd;
                    if (item.EndAction())
                    {
                        undoOp.Items.Add(item);
                    }
                }
            }

            playbackController.IsTriming(false);
            UpdateItemCount();
            return undoOp;
        }
    }
}
