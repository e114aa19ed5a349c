// Stand-in for NEEPro.TLLayerType of the maker's NEEPro editing engine (COM interop): the kind of a layer added to a timeline composition.
namespace NEEPro
{
    public enum TLLayerType
    {
        TL_LAYER_VIDEO,
        TL_LAYER_AUDIO,
    }
}
