// Stand-in for the engine's segmentation tracker (COM) behind NEEPro.IVOSTracker: keeps the user's points and the frames that hold mask data; no mask is computed.
using System.Collections.Generic;

namespace NEEPro
{
    public class VOSTracker : IVOSTracker
    {
        private static int nextId;
        private readonly int id = System.Threading.Interlocked.Increment(ref nextId);
        private readonly Dictionary<uint, List<KeyValuePair<TLPoint2D, int>>> points = new Dictionary<uint, List<KeyValuePair<TLPoint2D, int>>>();
        private readonly HashSet<uint> masks = new HashSet<uint>();

        public int GetID() { return id; }

        public void SetInfer(IVosInfer infer) { }

        public void SetScoreThreshold(double score) { }

        public void SetEnableTracking(int enable) { }

        public void ActiveEditing(int active) { }

        public void AddPoints(TLPoint2D point, int positive, uint framePos)
        {
            List<KeyValuePair<TLPoint2D, int>> list;
            if (!points.TryGetValue(framePos, out list))
            {
                points[framePos] = list = new List<KeyValuePair<TLPoint2D, int>>();
            }
            list.Add(new KeyValuePair<TLPoint2D, int>(point, positive));
            masks.Add(framePos);
        }

        public void RemovePoints(uint framePos, int index)
        {
            List<KeyValuePair<TLPoint2D, int>> list;
            if (points.TryGetValue(framePos, out list) && index >= 0 && index < list.Count)
            {
                list.RemoveAt(index);
            }
        }

        public void ClearPoints(uint framePos)
        {
            points.Remove(framePos);
        }

        public bool FindMask(uint framePos) { return masks.Contains(framePos); }

        public void AddData(uint framePos) { masks.Add(framePos); }

        public void RemoveData(uint framePos) { masks.Remove(framePos); }

        /// <summary>Releases what the tracker holds.</summary>
        public new void Finalize()
        {
            points.Clear();
            masks.Clear();
        }
    }
}
