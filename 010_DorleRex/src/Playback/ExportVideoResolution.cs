/*
 * Export resolution choices. Auto gets a localized description key and the others get fixed text.
 * Identifiers take a leading underscore because C# names cannot start with a digit.
 */
using DorleRex.Helper;
using System.ComponentModel;

namespace DorleRex.Playback
{
    public enum ExportVideoResolution
    {
        [LocalizableDescription("IDS_AUTO")]
        Auto,

        [Description("3840x2160 (4K)")]
        _4K,

        [Description("2560x1440 (2K)")]
        _2K,

        [Description("1920x1080 (FHD)")]
        FullHD,

        [Description("1280x720 (HD)")]
        HD,

        [Description("720x480 (480p)")]
        _480p
    }
}
