// Stand-in for NEEPro.TLObjectType of the maker's NEEPro editing engine (COM interop): the kind of a media object placed on a timeline track.
namespace NEEPro
{
    public enum TLObjectType
    {
        TL_OBJECT_VIDEO,
        TL_OBJECT_AUDIO,
        TL_VIDEO_STREAM_OBJECT,
        TL_AUDIO_STREAM_OBJECT,
    }
}
