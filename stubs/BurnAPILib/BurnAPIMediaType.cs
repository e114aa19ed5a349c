// Stand-in for the BurnAPI COM library: the kind of disc in a recorder.

namespace BurnAPILib
{
    public enum BurnAPIMediaType
    {
        BURNAPI_MEDIA_DVD_R,
        BURNAPI_MEDIA_RW,
        BURNAPI_MEDIA_RAM,
        BURNAPI_MEDIA_PLUS_RW,
        BURNAPI_MEDIA_PLUS_RW_DL
    }
}
