// ReSharper disable InconsistentNaming

using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Sdk.ViewModels
{
    #region Enum

    /// <summary>
    /// Two names share value 5: Samsung and its alias NMLSamsumTV. Parsing either name gives the
    /// same value, and Enum.ToString on 5 may return either name.
    /// </summary>
    public enum DLNADeviceType
    {
        Xbox = 0,
        IOSReceiver = 1,
        AndroidReceiver = 2,
        IOSPlayer = 3,
        AndroidPlayer = 4,
        Samsung = 5,
        /// <summary>
        /// These SuppressMessage attributes only silence code analysis naming rules and have no
        /// effect at run time.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "ISIO")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        Digit_ISIO_S2 = 6,
        /// <summary>
        /// Unknown has no explicit value, so it becomes 7 because it follows Digit_ISIO_S2 = 6.
        /// Inserting a member before it would shift that number.
        /// </summary>
        Unknown,
        // The hub's name for the Samsung TV receiver.
        NMLSamsumTV = Samsung,
    }

    /// <summary>
    /// Only Original is numbered, so the values run in order: Original 0, the three MPEG2 members 1
    /// to 3, the three M3U8 members 4 to 6 and Unknown 7. Reordering members changes any stored
    /// numbers.
    /// </summary>
    public enum DLNAVideoResourceInfo
    {
        Original = 0,
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        MPEG2_Performance,
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        MPEG2_Middle,
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        MPEG2_Quality,
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        M3U8_Performance,
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        M3U8_Middle,
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        M3U8_Quality, 
        Unknown
    }

    /// <summary>
    /// The values are Original 0, WAV 1, PCM 2, M3U8 3 and Unknown 4, assigned by position after
    /// the explicit 0.
    /// </summary>
    public enum DLNAMusicResourceInfo
    {
        Original = 0,
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "WAV")]
        WAV, 
        PCM,
        M3U8, 
        Unknown
    }

    /// <summary>
    /// The values are Original 0, JPEG_Low 1, JPEG_Middle 2, JPEG_High 3, JPEG_4K 4 and Unknown 5,
    /// assigned by position.
    /// </summary>
    public enum DLNAPictureResourceInfo
    {
        Original = 0,
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "JPEG")]
        JPEG_Low,
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "JPEG")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        JPEG_Middle,
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "JPEG")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        JPEG_High,
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "JPEG")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        JPEG_4K,
        Unknown
    }

    /// <summary>
    /// The values run from AVCAAC_TTS 0 up to FLV 8. There is no Unknown member, so
    /// default(DLNAVideoTranscodeStreamType) is AVCAAC_TTS.
    /// </summary>
    public enum DLNAVideoTranscodeStreamType
    {
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "TTS")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "AVCAAC")]
        AVCAAC_TTS = 0,
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "TTS")]
        MPEG2_TTS, 
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        MPEG2_PS,
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "MOBILE")]
        MPEG4PS_MOBILE,
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "PORTABLE")]
        MPEG4PS_PORTABLE, 
        MPEG4PS, 
        MPEG1, 
        WMV,
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "FLV")]
        FLV
    }

    /// <summary>
    /// The values run from LPCM 0 up to WMA 5. With no Unknown member, an uninitialized value reads
    /// as LPCM.
    /// </summary>
    public enum DLNAAudioTranscodeStreamType
    {
        LPCM = 0,
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "WAV")]
        WAV,
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "LCAAC")]
        LCAAC,
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "AACTS")]
        AACTS,
        MP3,
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "WMA")]
        WMA
    }

    #endregion
}
