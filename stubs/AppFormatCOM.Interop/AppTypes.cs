// Stand-in for AppFormatCOM.Interop.AppTypes of the maker's disc-format engine (COM interop): a
// disc's application format. The hub maps it by number to its ApplicationType, so the values match
// those.
namespace AppFormatCOM.Interop
{
    public enum AppTypes
    {
        Unknown = 0,
        CD_ROM = 1,
        CD_DA = 2,
        AUDIO_CD = 3,
        DTS_CD = 4,
        DVD_ROM = 5,
        XVD_PLUS = 6,
        HD_DVD_ROM = 7,
        XVD_X = 8
    }
}
