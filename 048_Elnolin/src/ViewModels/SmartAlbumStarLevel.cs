/*
 * Star rating match: exactly that level, or that level and higher.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum SmartAlbumStarLevel
    {
        [LocalizableDescription("IDS_ONLY")]
        Only,
        [LocalizableDescription("IDS_OR_HIGHER")]
        Higher,
    }
}
