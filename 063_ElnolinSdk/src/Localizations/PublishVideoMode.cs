using System.Diagnostics.CodeAnalysis;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.Localizations
{
    /// <summary>
    /// This enumeration represents video modes for publishing.
    /// </summary>
    public enum PublishVideoMode
    {
        /// <summary>
        /// The defined video publishing mode means "using windows regional settings".
        /// </summary>
        [LocalizableDescription("IDS_OPTIONSDLG_VIDEO_MODE_REGIONAL_SETTINGS")]
        UseRegionalSettings,

        /// <summary>
        /// The defined video publishing mode means "PAL".
        /// </summary>
        [LocalizableDescription("IDS_OPTIONSDLG_VIDEO_MODE_PAL")]
        Pal,

        /// <summary>
        /// The defined video publishing mode means "NTSC".
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ntsc")]
        [LocalizableDescription("IDS_OPTIONSDLG_VIDEO_MODE_NTSC")]
        Ntsc
    }
}
