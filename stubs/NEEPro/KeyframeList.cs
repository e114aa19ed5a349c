// Stand-in for the engine's keyframe list (COM) behind NEEPro.IKeyframeList: boxes ordered by frame position; a segment can be cut out and put back.
using System.Collections.Generic;

namespace NEEPro
{
    public class KeyframeList : IKeyframeList
    {
        private readonly SortedList<double, Keyframe> keyframes = new SortedList<double, Keyframe>();

        public IKeyframe Head
        {
            get { return keyframes.Count > 0 ? keyframes.Values[0] : null; }
        }

        public IKeyframe Tail
        {
            get { return keyframes.Count > 0 ? keyframes.Values[keyframes.Count - 1] : null; }
        }

        public bool IsEmpty()
        {
            return keyframes.Count == 0;
        }

        public IKeyframe Add(double pos)
        {
            Keyframe keyframe;
            if (!keyframes.TryGetValue(pos, out keyframe))
            {
                keyframe = new Keyframe(this, pos);
                keyframes.Add(pos, keyframe);
            }
            return keyframe;
        }

        public IKeyframe Find(double pos)
        {
            Keyframe keyframe;
            return keyframes.TryGetValue(pos, out keyframe) ? keyframe : null;
        }

        internal IKeyframe After(double pos)
        {
            int index = keyframes.IndexOfKey(pos);
            return index >= 0 && index + 1 < keyframes.Count ? keyframes.Values[index + 1] : null;
        }

        /// <summary>Takes the keyframes from startPos to endPos (both included) out and returns them.</summary>
        public IKeyframeList RemoveSegment(double startPos, double endPos)
        {
            KeyframeList removed = new KeyframeList();
            foreach (Keyframe keyframe in new List<Keyframe>(keyframes.Values))
            {
                if (keyframe.Pos >= startPos && keyframe.Pos <= endPos)
                {
                    keyframes.Remove(keyframe.Pos);
                    removed.Add(keyframe.Pos);
                    ((Keyframe)removed.Find(keyframe.Pos)).Value = keyframe.Value;
                }
            }
            return removed;
        }

        public TLInterpolateMode Interpolate { get; private set; }

        public void SetInterpolate(TLInterpolateMode mode)
        {
            Interpolate = mode;
        }

        public void Clear()
        {
            keyframes.Clear();
        }

        public void AddSegment(IKeyframeList segment)
        {
            for (IKeyframe keyframe = segment == null ? null : segment.Head; keyframe != null; keyframe = keyframe.Next)
            {
                ((Keyframe)Add(keyframe.Pos)).Value = keyframe.Value;
            }
        }
    }
}
