// Stand-in for NeTargetSettingsLib.ELLEMEX_PROJECT of the maker's target-settings engine (COM interop): the kind of project (disc or file) that target settings are made for.
namespace NeTargetSettingsLib
{
    public enum ELLEMEX_PROJECT
    {
        ELLEMEX_PROJ_DVD,
        CMN_PROJECT_HDDVD,
        CMN_PROJECT_BLURAY,
        CMN_PROJECT_MPEG4_ONLY,
        CMN_PROJECT_AVCHD,
        CMN_PROJECT_HDMOVIE,
        CMN_PROJECT_HDMOVIE_DLNA,
        CMN_PROJECT_HDMOVIE_DLNA_ONLY,
    }
}
