// Stand-in for the engine's effect (COM) behind NEEPro.ITimelineEffect: an effect plug-in placed over a span. No plug-in runs here: the effect keeps its settings, and each of its interfaces (tracker, mask, text, clip art...) keeps what the program sets on it.
namespace NEEPro
{
    public class TimelineEffect : ITimelineEffect
    {
        private readonly PropertySet propertySet = new PropertySet();
        private MotionTrackerClass motionTracker;
        private FaceTracker faceTracker;
        private VOSTracker vosTracker;
        private EffectParts parts;

        public TimelineEffect(string uuid, TLTimeSpan span)
        {
            UUID = uuid;
            TimeSpan = span;
            Visible = true;
        }

        public string UUID { get; private set; }

        public TLEffectType type
        {
            get { return TLEffectType.TLEffectType_Video; }
        }

        public bool Visible { get; set; }

        public TLTimeSpan TimeSpan { get; set; }

        public IPropertySet GetPropertySet()
        {
            return propertySet;
        }

        private EffectParts Parts
        {
            get { return parts ?? (parts = new EffectParts()); }
        }

        public IClipArt AsClipArt() { return Parts; }

        public IMaskedEffect AsMaskedEffect() { return Parts; }

        public ITextEffect AsTextEffect() { return Parts; }

        public IUrlSetter AsUrlSetter() { return Parts; }

        public IVideoEffect AsVideoEffect() { return Parts; }

        public IMouseCursor AsMouseCursor() { return Parts; }

        public IPreviewControl AsPreviewContorl() { return Parts; }

        public IMotionTracker AsMotionTracker()
        {
            return motionTracker ?? (motionTracker = new MotionTrackerClass());
        }

        public IFaceTracker AsFaceTracker()
        {
            return faceTracker ?? (faceTracker = new FaceTracker());
        }

        public IVOSTracker AsVosTracker()
        {
            return vosTracker ?? (vosTracker = new VOSTracker());
        }
    }
}
