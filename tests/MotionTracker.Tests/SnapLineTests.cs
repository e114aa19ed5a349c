/*
 * Reaches the preview's non-public snap types by reflection through SnapLine's assembly. It builds
 * one group at position 50 that holds a single guide-line target running from (0,50) to (640,50).
 * It then checks that GetSnapLine for the horizontal orientation returns a line with exactly the
 * guide's start and end points.
 */
using System;
using System.Collections;
using System.Windows;
using MotionTracker.EditingUI;
using Xunit;

namespace MotionTracker.Tests
{
    /// <summary>
    /// The line the preview draws for a group of snap targets (PositionSnapGroup.GetSnapLine, an
    /// internal type of the preview, reached by reflection).
    /// </summary>
    public class SnapLineTests
    {
        /// <summary>
        /// Looked up by full name, since the types are not public and typeof cannot name them from
        /// this assembly.
        /// </summary>
        private static readonly Type GroupType = typeof(SnapLine).Assembly.GetType("MotionTracker.EditingUI.PositionSnapGroup");
        private static readonly Type PositionType = typeof(SnapLine).Assembly.GetType("MotionTracker.EditingUI.SnapPosition");

        /// <summary>
        /// Returns a boxed enum value from the preview's namespace, for passing to the reflected
        /// constructor and method.
        /// </summary>
        private static object EnumValue(string type, string name)
        {
            return System.Enum.Parse(typeof(SnapLine).Assembly.GetType("MotionTracker.EditingUI." + type), name);
        }

        [Fact]
        public void AGuideLineTargetAloneGivesALineAlongTheGuide()
        {
            object group = Activator.CreateInstance(GroupType);
            GroupType.GetProperty("Position").SetValue(group, 50.0);
            // SnapPosition's constructor takes the position's type as its argument.
            object guide = Activator.CreateInstance(PositionType, EnumValue("SnapPositionType", "GuideLine"));
            PositionType.GetProperty("StartPoint").SetValue(guide, new Point(0, 50));
            PositionType.GetProperty("EndPoint").SetValue(guide, new Point(640, 50));
            ((IList)GroupType.GetProperty("SnapGroup").GetValue(group)).Add(guide);

            // The boxed orientation is wrapped in an object array as Invoke expects, and the
            // result is cast back to the public SnapLine.
            SnapLine line = (SnapLine)GroupType.GetMethod("GetSnapLine").Invoke(group, new[] { EnumValue("SnapOrientation", "Horizontal") });

            Assert.Equal(new Point(0, 50), line.StartPoint);
            Assert.Equal(new Point(640, 50), line.EndPoint);
        }
    }
}
