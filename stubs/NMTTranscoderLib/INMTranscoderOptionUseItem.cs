// Stand-in for the NMT transcoder COM library: whether an item takes part in the transcode.
namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionUseItem
    {
        void SetUseItem(NMT_OPTION_USEITEM_STATE state);

        NMT_OPTION_USEITEM_STATE GetUseItem();
    }
}
