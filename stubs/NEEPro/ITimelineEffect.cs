// Stand-in for NEEPro.ITimelineEffect of the maker's editing engine (COM interop): one effect on an effect track, with its time span and properties.
namespace NEEPro
{
    public interface ITimelineEffect
    {
        string UUID { get; }

        TLEffectType type { get; }

        bool Visible { get; set; }

        TLTimeSpan TimeSpan { get; set; }

        IPropertySet GetPropertySet();

        IClipArt AsClipArt();

        IMaskedEffect AsMaskedEffect();

        IMotionTracker AsMotionTracker();

        IFaceTracker AsFaceTracker();

        IVOSTracker AsVosTracker();

        ITextEffect AsTextEffect();

        IUrlSetter AsUrlSetter();

        IVideoEffect AsVideoEffect();

        IMouseCursor AsMouseCursor();

        IPreviewControl AsPreviewContorl();
    }
}
