// Stand-in for NEEPro.TimelinePlayerType of the maker's NEEPro editing engine: which renderer a timeline player uses.
namespace NEEPro
{
    public enum TimelinePlayerType
    {
        TIMELINE_PLAYER_TYPE_DX11,
        TIMELINE_PLAYER_TYPE_DX11_VOS,
        TIMELINE_PLAYER_VIDEO,
    }
}
