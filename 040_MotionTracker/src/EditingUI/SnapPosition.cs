/*
 * Models snap targets and turns a group of them into the guide line to draw. SnapPosition is one
 * target with a kind and end points. PositionSnapGroup gathers targets that share one coordinate,
 * Position, and GetSnapLine spans that coordinate across their extent. ObjectSnapGroup holds
 * several PositionSnapGroups with a shared SnapOffset, and SnapLine is the result: a start point
 * and an end point.
 */
using System;
using System.Windows;
using System.Collections.Generic;

namespace MotionTracker.EditingUI
{
    internal class SnapPosition
    {
        public SnapPositionType Type { get; set; }
        /// <summary>
        /// Point targets are read only through StartPoint; Line and GuideLine targets use both
        /// StartPoint and EndPoint.
        /// </summary>
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }

        public SnapPosition(SnapPositionType type)
        {
            this.Type = type;
        }          
    }

    internal class PositionSnapGroup
    {
        public PositionSnapGroup()
        {
            this._snapGroup = new List<SnapPosition>();
        }

        /// <summary>
        /// The fixed coordinate of the guide: its y for a horizontal line, its x for a vertical
        /// one.
        /// </summary>
        public double Position { get; set; }      
        public double Offset { get; set; }
        public SnapSourceType SourceType { get; set; }

        private List<SnapPosition> _snapGroup;
        /// <summary>
        /// Exposes the list built in the constructor itself, with no setter, so callers add to it
        /// in place and it is never null.
        /// </summary>
        public List<SnapPosition> SnapGroup
        {
            get
            {
                return this._snapGroup;
            }
        }

        /// <summary>
        /// Builds the guide line drawn for this group: it runs at Position across the span covered
        /// by the group's Point, Line and GuideLine targets. Returns null when no Line, Point or
        /// GuideLine target is present, or when the orientation is neither horizontal nor vertical.
        /// </summary>
        public SnapLine GetSnapLine(SnapOrientation orientation)
        {
            // A group holding only other kinds of target gives no guide, and an empty group gives
            // none either.
            bool hasEdgeSnapTarget = false;

            foreach(var item in this.SnapGroup)
            {
                if((item.Type == SnapPositionType.Line) || (item.Type == SnapPositionType.Point) || (item.Type == SnapPositionType.GuideLine))
                {
                    hasEdgeSnapTarget = true;
                    break;
                }
            }

            if (hasEdgeSnapTarget == false)
            {
                return null;
            }
          
            if(orientation == SnapOrientation.Horizontal)
            {
                // The seeds are inverted so the first target replaces both; since a qualifying
                // target exists, both bounds end up finite.
                double xMin = double.MaxValue;
                double xMax = double.MinValue;
                double y = this.Position;

                foreach (var item in this.SnapGroup)
                {
                    // GuideLine targets span from their start to their end, as Line targets do.
                    if (item.Type == SnapPositionType.Point)
                    {
                        xMin = Math.Min(xMin, item.StartPoint.X);
                        xMax = Math.Max(xMax, item.StartPoint.X);
                    }
                    else if ((item.Type == SnapPositionType.Line) || (item.Type == SnapPositionType.GuideLine))
                    {
                        xMin = Math.Min(xMin, item.StartPoint.X);
                        xMax = Math.Max(xMax, item.StartPoint.X);
                        xMin = Math.Min(xMin, item.EndPoint.X);
                        xMax = Math.Max(xMax, item.EndPoint.X);
                    }
                }

                // Example: Position 50 with a Point at x 10 and a Line from x 30 to x 80 gives a
                // line from (10, 50) to (80, 50).
                return new SnapLine(new Point(xMin, y), new Point(xMax, y));
            }
            else if (orientation == SnapOrientation.Vertical)
            {
                double yMin = double.MaxValue;
                double yMax = double.MinValue;
                // Mirrors the horizontal case with the axes swapped: x is fixed and the span runs
                // over the targets' y values.
                double x = this.Position;

                foreach (var item in this.SnapGroup)
                {
                    if (item.Type == SnapPositionType.Point)
                    {
                        yMin = Math.Min(yMin, item.StartPoint.Y);
                        yMax = Math.Max(yMax, item.StartPoint.Y);
                    }
                    else if ((item.Type == SnapPositionType.Line) || (item.Type == SnapPositionType.GuideLine))
                    {
                        yMin = Math.Min(yMin, item.StartPoint.Y);
                        yMax = Math.Max(yMax, item.StartPoint.Y);
                        yMin = Math.Min(yMin, item.EndPoint.Y);
                        yMax = Math.Max(yMax, item.EndPoint.Y);
                    }
                }

                return new SnapLine(new Point(x, yMin), new Point(x, yMax));
            }
            else
            {
                return null;
            }
        }
    }

    internal class ObjectSnapGroup
    {
        public ObjectSnapGroup()
        {
            this._snapGroup = new List<PositionSnapGroup>();
        }

        public double SnapOffset { get; set; }

        private List<PositionSnapGroup> _snapGroup;
        /// <summary>
        /// Named SnapPosition but holds PositionSnapGroup entries; like SnapGroup, it is the live
        /// list made in the constructor.
        /// </summary>
        public List<PositionSnapGroup> SnapPosition
        {
            get
            {
                return this._snapGroup;
            }
        }
    }

    public class SnapLine
    {
        public SnapLine(Point start, Point end)
        {
            this.StartPoint = start;
            this.EndPoint = end;
        }

        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }

        /// <summary>
        /// Set neither by the constructor nor by GetSnapLine, so lines from GetSnapLine carry the
        /// enum's default value.
        /// </summary>
        internal SnapOrientation Type { get; set; }
    }
}
