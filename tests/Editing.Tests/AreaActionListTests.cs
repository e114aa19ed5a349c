using System.Collections.Generic;
using NEEPro;
using SelleVan.Editing;
using SelleVan.Utilities.UndoRedo;
using Xunit;

namespace Editing.Tests
{
    /// <summary>
    /// The segmentation points of a frame: the list and the tracker hold them in the same order,
    /// since the tracker removes a point by its position among the frame's points.
    /// </summary>
    public class AreaActionListTests
    {
        private class PointTracker : IVOSTracker
        {
            public readonly List<double> Points = new List<double>();
            public int GetID() { return 1; }
            public void SetInfer(IVosInfer infer) { }
            public void SetScoreThreshold(double score) { }
            public void SetEnableTracking(int enable) { }
            public void ActiveEditing(int active) { }
            public void AddPoints(TLPoint2D point, int positive, uint framePos) { Points.Add(point.x); }
            public void RemovePoints(uint framePos, int index) { Points.RemoveAt(index); }
            public void ClearPoints(uint framePos) { Points.Clear(); }
            public bool FindMask(uint framePos) { return false; }
            public void AddData(uint framePos) { }
            public void RemoveData(uint framePos) { }
            void IVOSTracker.Finalize() { }
        }

        [Fact]
        public void UndoOfAMiddlePointRemovalRestoresTheTrackerOrder()
        {
            // Three points on frame 5, placed as SegmentTrackingTrack does; the middle one is
            // removed and the removal undone.
            PointTracker tracker = new PointTracker();
            AreaActionList list = new AreaActionList();
            List<AreaActionItem> items = new List<AreaActionItem>();
            foreach (double x in new[] { 1.0, 2.0, 3.0 })
            {
                AreaActionItem item = new AreaActionItem("Add", x, 0, 5, tracker);
                items.Add(item);
                list.AddArea(item);
                tracker.AddPoints(new TLPoint2D { x = x }, 1, 5);
            }
            tracker.RemovePoints(5, list.GetIndex(items[1]));
            list.RemoveArea(items[1]);

            ((IUndoableList<AreaActionItem>)list).Insert(1, items[1]);

            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, tracker.Points);
        }
    }
}
