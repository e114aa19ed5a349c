using System.Diagnostics.CodeAnalysis;
using Ellemex.Library;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.Localizations
{
    /// <summary>
    /// This enum describes the possible types of compilations.
    /// </summary>
    public enum CompilationType
    {
        /// <summary>
        /// A compilation in disc format "DVD-Video".
        /// </summary>
        [LocalizableDescription("IDS_COMPILATION_TYPE_DVDVIDEO")]
        [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_VideoDVD_16.png")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dvd")]
        DvdVideo,

        /// <summary>
        /// A compilation in disc format "AVCHD".
        /// </summary>
        [LocalizableDescription("IDS_COMPILATION_TYPE_AVCHD")]
        [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_VideoDVD_16.png")]
        Avchd,

        /// <summary>
        /// A compilation in disc format "Blu-ray".
        /// </summary>
        [LocalizableDescription("IDS_COMPILATION_TYPE_BLURAY")]
        [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_VideoBD_16.png")]
        BluRay,

        /// <summary>
        /// A compilation in disc format "Audio CD".
        /// </summary>
        [LocalizableDescription("IDS_COMPILATION_TYPE_AUDIOCD")]
        [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_AudioCD_16.png")]
        AudioCD,

        /// <summary>
        /// A compilation in disc format "MP3 CD".
        /// </summary>
        [LocalizableDescription("IDS_COMPILATION_TYPE_MP3CD")]
        [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_MP3CD_16.png")]
        MP3CD,

        /// <summary>
        /// A compilation in disc format "Data CD or DVD".
        /// </summary>
        [LocalizableDescription("IDS_COMPILATION_TYPE_DATADISC")]
        [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_VideoDVD_16.png")]
        DataDisc,

        /// <summary>
        /// A data compilation written to a DVD as an ISO file system.
        /// </summary>
        IsoDVD
    }
}
