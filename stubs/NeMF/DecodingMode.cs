// Stand-in for NeMF.DecodingMode of the maker's NeMF engine: how the player decodes video, by the
// graphics hardware or through the VMR9 renderer (INeMFPlayer.BindWindow).
namespace NeMF
{
    public enum DecodingMode
    {
        NeMF_VMR9,
        NeMF_HWA
    }
}
