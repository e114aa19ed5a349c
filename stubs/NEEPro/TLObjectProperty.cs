// Stand-in for NEEPro.TLObjectProperty of the maker's NEEPro editing engine (COM interop): how a media object is placed on a timeline track: its kind and the part of the file it plays.
namespace NEEPro
{
    public struct TLObjectProperty
    {
        public TLObjectType type;
        public TLTimeSpan mediaSpan;
    }
}
