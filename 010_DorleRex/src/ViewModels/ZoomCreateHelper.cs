/*
 * Thins recorded mouse events. Clicks that repeat within a short time at nearly the same spot
 * collapse to one, and moves shorter than a few pixels from the last kept move are dropped.
 * FilterEvents runs both filters over the same list and merges the results back in time order. A
 * separate overload applies the move rule to timestamp-to-point pairs.
 */
using DorleRex.Helper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DorleRex.ViewModels
{
    public static class ZoomCreateHelper
    {
        public const int START_ZOOM_IN_OFFSET_TIME = -5000000;
        public const int END_ZOOM_IN_OFFSET_TIME = 5000000;

        public const int START_ZOOM_OUT_OFFSET_TIME = 10000000;
        public const int END_ZOOM_OUT_OFFSET_TIME = 20000000;


        // Đại diện EventType
        public const ulong WM_LBUTTONDOWN = 0x0201;
        /// <summary>
        /// Left and right button-down codes both count as clicks in FilterClickEvents.
        /// </summary>
        public const ulong WM_RBUTTONDOWN = 0x0204;
        public const ulong WM_MOUSEMOVE = 0x0200;

        // Ngưỡng xử lý
        private const int ClickDebounceTime = 3000000;
        /// <summary>
        /// A click is dropped only when it is both closer in time than ClickDebounceTime and closer
        /// than this distance to the last kept click; meeting just one of the two keeps it.
        /// </summary>
        private const double ClickPositionTolerance = 5.0; // ±5px
        private const double MoveDistanceTolerance = 3.0;  // ≥3px thì giữ lại

        // ✅ Hàm giữ lại cả WM_LBUTTONDOWN và WM_MOUSEMOVE
        public static List<MouseEventInfo> FilterEvents(List<MouseEventInfo> events)
        {
            // Events of any other type are dropped. OrderBy is stable, so when a click and a move
            // share a TimeStamp the click stays first.
            var filteredClicks = FilterClickEvents(events);
            var filteredMoves = FilterMoveEvents(events);

            return filteredClicks
                .Concat(filteredMoves)
                .OrderBy(e => e.TimeStamp)
                .ToList();
        }

        // ✅ Lọc click gần nhau
        public static List<MouseEventInfo> FilterClickEvents(List<MouseEventInfo> events)
        {
            var orderedClicks = events
                .Where(e => e.EventType == WM_LBUTTONDOWN || e.EventType == WM_RBUTTONDOWN)
                .OrderBy(e => e.TimeStamp)
                .ToList();

            var filteredEvents = new List<MouseEventInfo>();
            MouseEventInfo lastClick = null;

            // The comparison is with the last kept click, not the previous raw one: for same-spot
            // clicks at 0, 2,000,000 and 3,500,000, the second is dropped and the third is kept,
            // since it is 3,500,000 after the kept click at 0.
            foreach (var click in orderedClicks)
            {
                if (lastClick != null)
                {
                    bool isNearClick = click.TimeStamp - lastClick.TimeStamp < ClickDebounceTime;
                    var deltaX = click.Position.X - lastClick.Position.X;
                    var deltaY = click.Position.Y - lastClick.Position.Y;
                    var distance = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);

                    if (isNearClick && distance < ClickPositionTolerance)
                        continue;
                }

                filteredEvents.Add(click);
                lastClick = click;
            }

            return filteredEvents;
        }

        // ✅ Lọc mousemove nếu quá gần
        public static List<MouseEventInfo> FilterMoveEvents(List<MouseEventInfo> events)
        {
            var orderedMoves = events
                .Where(e => e.EventType == WM_MOUSEMOVE)
                .OrderBy(e => e.TimeStamp)
                .ToList();

            var filteredEvents = new List<MouseEventInfo>();
            MouseEventInfo lastMove = null;

            // Distance is measured from the last kept move, so slow drift still gets through:
            // moves at x = 0, 1, 2, 3 keep only 0 and 3.
            foreach (var move in orderedMoves)
            {
                if (lastMove != null)
                {
                    var deltaX = move.Position.X - lastMove.Position.X;
                    var deltaY = move.Position.Y - lastMove.Position.Y;
                    var distance = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);

                    if (distance < MoveDistanceTolerance) // cách < 3px => bỏ
                        continue;
                }

                filteredEvents.Add(move);
                lastMove = move;
            }

            return filteredEvents;
        }

        // ✅ Hàm cho zoomMouseMoveEvents
        public static Dictionary<long, Point> FilterMoveEvents(IEnumerable<KeyValuePair<long, Point>> events)
        {
            var filteredEvents = new Dictionary<long, Point>();
            // An X of double.MinValue marks that nothing has been kept yet, so the first pair is
            // always added. Pairs are taken in the order given, with no sorting, and a repeated
            // key among kept pairs makes Add throw ArgumentException.
            Point lastPosition = new Point(double.MinValue, double.MinValue);

            foreach (var kvp in events)
            {
                if (lastPosition.X != double.MinValue)
                {
                    var deltaX = kvp.Value.X - lastPosition.X;
                    var deltaY = kvp.Value.Y - lastPosition.Y;
                    var distance = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);

                    if (distance < MoveDistanceTolerance) // cách nhau < 3px thì bỏ qua
                        continue;
                }

                filteredEvents.Add(kvp.Key, kvp.Value);
                lastPosition = kvp.Value;
            }

            return filteredEvents;
        }
    }
}
