/*
 * Enumerates the writable CD, DVD and BD media kinds this model distinguishes.
 */
namespace Ellemex.Framework.Burn.ViewModel
{
    public enum MediaType
    {
        CD_R,
        CD_RW,
        DVD_R,
        DVD_RW,
        DVD_PLUS_R,
        DVD_PLUS_RW,
        BD_R,
        BD_RE
    }
}
