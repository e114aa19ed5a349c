// Stand-in for NEEPro.TLAppType of the maker's NEEPro editing engine (COM interop): which application saved an engine project file.
namespace NEEPro
{
    public enum TLAppType
    {
        TL_APP_CLASSIC_EDITOR,
        TL_APP_MOTION_TRACKER,
    }
}
