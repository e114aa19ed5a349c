// Stand-in for the engine's keyframe (COM) behind NEEPro.IKeyframe: a box at a frame position in a keyframe list.
namespace NEEPro
{
    public class Keyframe : IKeyframe
    {
        private readonly KeyframeList owner;

        public Keyframe(KeyframeList owner, double pos)
        {
            this.owner = owner;
            Pos = pos;
            Value = new TLVariant(new TLRect());
        }

        public double Pos { get; private set; }

        public TLVariant Value { get; internal set; }

        public IKeyframe Next
        {
            get { return owner.After(Pos); }
        }
    }
}
