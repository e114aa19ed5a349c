using Ellemex.Library;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.Localizations
{
    /// <summary>
    /// This enum describes the possible export Formats.
    /// </summary>
    public enum ExportType
    {
        /// <summary>
        /// The file export format type is "MPEG-1".
        /// </summary>
        [LocalizableDescription("IDS_EXPORT_TYPE_MPEG_1")]
        [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_bypass_16.png")]
        Mpeg1,

        /// <summary>
        /// The file export format type is "MPEG-2".
        /// </summary>
        [LocalizableDescription("IDS_EXPORT_TYPE_MPEG_2")]
        [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_bypass_16.png")]
        Mpeg2,

        /// <summary>
        /// The file export format type is "MPEG-4".
        /// </summary>
        [LocalizableDescription("IDS_EXPORT_TYPE_MPEG_4")]
        [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_bypass_16.png")]
        Mpeg4,

        /// <summary>
        /// The file export format type is "MPEG-4 AVC/H.264".
        /// </summary>
        [LocalizableDescription("IDS_EXPORT_TYPE_MPEG_4_AVC")]
        [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_bypass_16.png")]
        Mpeg4Avc
    }
}
