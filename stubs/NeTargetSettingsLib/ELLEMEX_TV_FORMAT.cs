// Stand-in for NeTargetSettingsLib.ELLEMEX_TV_FORMAT of the maker's target-settings engine (COM interop): the TV standard of a project.
namespace NeTargetSettingsLib
{
    public enum ELLEMEX_TV_FORMAT
    {
        cEllemexTvFormatNTSC,
        cEllemexTvFormatPAL,
        // The spellings the hub (PublishViewModelExtensions) uses.
        ELLEMEX_TV_NTSC = cEllemexTvFormatNTSC,
        ELLEMEX_TV_PAL = cEllemexTvFormatPAL,
    }
}
