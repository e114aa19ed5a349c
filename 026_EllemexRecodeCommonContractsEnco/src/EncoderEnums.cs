/*
 * Defines the enums that describe a conversion job: its target, video codec, signal type,
 * sub-profile and output size. Many members are aliases that reuse a primary member's value, so
 * parsing any of the alternative names gives the same number. Because aliases share one value,
 * ToString on such a value may return any of the names that share it. Some members carry
 * Description or LocalizableDescription attributes; the others have no display text here.
 */
using System.ComponentModel;
using System.Linq;
using System.Text;
using Ellemex.Recode.CommonContracts;


namespace Ellemex.Recode.CommonContracts.Encoding
{
    /// <summary>
    /// The target type of a converting job.
    /// </summary>
    public enum TargetType
    {
        /// <summary>
        /// Value wasn't specified yet
        /// </summary>
        [LocalizableDescription("idsUnknown")]
        Unknown,
        /// <summary>
        /// Place the output of the conversion in disc
        /// </summary>
        [LocalizableDescription("idsJobTargetDisc")]
        BurnToDisc,
        /// <summary>
        /// Place the output of the conversion in hard driver
        /// </summary>
        [LocalizableDescription("idsJobTargetHDD")]
        SaveToHDD,
        /// <summary>
        /// Place the output of the conversion in ISO format
        /// </summary>
        [LocalizableDescription("idsJobTargetISO")]
        SaveToIso,
        /// <summary>
        /// These members have no initializer, so they continue on from SaveToIso (3):
        /// FILE_STREAMING is 4, DvdVr 5, DvdVideo 6, DvdVideo_8cm 7 and SpecificMediaFile 8.
        /// </summary>
        FILE_STREAMING,
        DvdVr,
        DvdVideo,
        DvdVideo_8cm,
        SpecificMediaFile,

        // The names the Recode program also writes for the same targets.
        MEDIA = SaveToHDD,
        /// <summary>
        /// Like MEDIA just above, this alias equals 2. Parsing "TargetTypeFolder" gives the same
        /// value as SaveToHDD.
        /// </summary>
        TargetTypeFolder = SaveToHDD,
        ISOIMAGE = SaveToIso,
        TargetTypeISO = SaveToIso,
        DISC = BurnToDisc,
        Dvd = BurnToDisc,
        /// <summary>
        /// A member added after this one without an initializer would take this value plus one,
        /// which is 2, and so would collide with SaveToHDD. New targets need an explicit value or
        /// must go before the alias block.
        /// </summary>
        TargetTypeDVDDisc = BurnToDisc
    }

    /// <summary>
    /// The video encoding type.
    /// </summary>
    public enum VideoEncoding
    {
        /// <summary>
        /// Values run from 0 here to 20 at Encoding_Xpress_Pro, all implicit. Inserting a member
        /// anywhere above the alias block renumbers every member after it.
        /// </summary>
        [LocalizableDescription("idsUnknown")]
        Unknown,
        [Description("H.263")]
        H_263,
        [Description("AVC/H.264")]
        H_264,
        [Description("MPEG-2")]
        Mpeg2,
        /// <summary>
        /// This shares the "MPEG-2" description with Mpeg2 but has its own value, 4 against 3. A
        /// lookup by description text alone cannot tell the two apart.
        /// </summary>
        [Description("MPEG-2")]
        Mpeg2LibRecode,
        [Description("MPEG-4 SP/ASP")]
        Mpeg4,
        [Description("Theora")]
        Theora,
        [Description("VC-1")]
        VC_1,
        [Description("WMV9")]
        WMV9,
        [Description("HEVC/H.265")]
        H_265,
        Mpeg1,
        VobDVD,
        Mpeg2DVD,
        ProResProxy,
        ProRes4444,
        DNxHD444,
        DNxHD444_10bit,
        VP9,
        XvidAVC,
        QuickTime,
        Encoding_Xpress_Pro,

        // The names the Recode program also writes for the same encodings.
        Undefined = Unknown,
        /// <summary>
        /// These four aliases all equal Unknown (0), which is also default(VideoEncoding).
        /// </summary>
        Unspecified = Unknown,
        None = Unknown,
        NONE = Unknown,
        H264 = H_264,
        Avc = H_264,
        AVC = H_264,
        MPEG4_AVC = H_264,
        H265 = H_265,
        Hevc = H_265,
        HEVC = H_265,
        EncodingHEVC = H_265,
        MPEG2 = Mpeg2,
        MPEG4 = Mpeg4,
        /// <summary>
        /// Both DVD names map to VobDVD (11), not to Mpeg2DVD (12). Mpeg2OnDvd is the only alias of
        /// Mpeg2DVD.
        /// </summary>
        EncodingDVDStandard = VobDVD,
        DVD = VobDVD,
        Mpeg2OnDvd = Mpeg2DVD
    }

    /// <summary>
    /// The video signal type. 
    /// </summary>
    public enum VideoSignalType
    {
        Unknown,        // The default value
        Progressive,    // Progressive presentation
        Passthrough,    // Passthrough the interlacing information from the video source
        BottomFieldFirst,    // Interlaced presentation: bottom-field-first
        TopFieldFirst,    // Interlaced presentation: top-field-first
        SignalInterlaced,    // Interlaced presentation, field order not given

        /// <summary>
        /// Equals Progressive (1), so the two names parse to the same value.
        /// </summary>
        SignalProgressive = Progressive
    }

    /// <summary>
    /// Every primary member has an explicit value from 0 to 20, so reordering them keeps their
    /// numbers. The aliases below reuse 1, 2, 5, 6, 7 and 8.
    /// </summary>
    public enum SubProfile
    {
        Unknown = 0,

        AppleIPOD25 = 1,

        AppleIPOD40 = 2,

        SonyPS3 = 3,

        SonyPSP = 4,

        HDHEVCSubProfile = 5,

        UltraHD4KSubProfile = 6,

        UltraHD4KHEVCSubProfile = 7,

        UltraHD8KHEVCSubProfile = 8,

        H2654KISO = 9,

        H2654KVimeo = 10,

        H2658KISO = 11,

        H265_8Bit_Interlaced = 12,

        H265_10Bit_Interlaced = 13,

        H265_12Bit_Interlaced = 14,

        HEVCSubProfileDefaultSetting = 15,

        HEVCSubProfileMain = 16,

        HEVCSubProfileMainStillPicture = 17,

        ZentevikBluRayXpressProSubProfileDefaultSetting = 18,

        ZentevikBluRayXpressProSubProfileHD = 19,

        ZentevikBluRayXpressProSubProfileHDHigh = 20,

        // The names the Recode program also writes for the same sub-profiles.
        AppleIPOD_25 = AppleIPOD25,

        AppleIPOD_40 = AppleIPOD40,

        /// <summary>
        /// uHD_BestQuality is 5 (HDHEVCSubProfile). AvcUHD is 6, while UHD_2160P is 7
        /// (UltraHD4KHEVCSubProfile), not 6.
        /// </summary>
        uHD_BestQuality = HDHEVCSubProfile,

        AvcUHD = UltraHD4KSubProfile,

        UHD_2160P = UltraHD4KHEVCSubProfile,

        UHD_4320P = UltraHD8KHEVCSubProfile
    }

    /// <summary>
    /// Fixed sizes encode width times 10000 plus height. For example, HDTV is 19201080, so value /
    /// 10000 gives 1920 and value % 10000 gives 1080. Splitting works only while the height stays
    /// below 10000. The largest value, 81924320, fits in an int.
    /// </summary>
    public enum Resolution
    {
        [LocalizableDescription("idsUnknown")]
        Unknown = -1,

        /// <summary>
        /// KeepOriginal, Automatic and SameAsSource are all 0 and carry the same attribute.
        /// </summary>
        [LocalizableDescription("idsAutomatic")]
        KeepOriginal = 0,

        [LocalizableDescription("idsAutomatic")]
        Automatic = KeepOriginal,

        [LocalizableDescription("idsAutomatic")]
        SameAsSource = KeepOriginal,

        [LocalizableDescription("idsCustom")]
        Custom = 1,

        /// <summary>
        /// Equals Custom (1) but has no attribute of its own.
        /// </summary>
        USER_DEFINIED = Custom,

        [Description("176 x 144")]
        Res_176x144 = (176 * 10000 + 144),

        [Description("320 x 240")]
        QVGA = (320 * 10000 + 240),

        [Description("352 x 288")]
        Res_352x288 = (352 * 10000 + 288),

        [Description("379 x 240")]
        Res_379x240 = (379 * 10000 + 240),

        [Description("480 x 272")]
        Res_480x272 = (480 * 10000 + 272),

        [Description("480 x 480")]
        Res_480x480 = (480 * 10000 + 480),

        [Description("480 x 320")]
        HVGA = (480 * 10000 + 320),

        [Description("640 x 360")]
        Res_640x360 = (640 * 10000 + 360),

        [Description("640 x 480")]
        VGA = (640 * 10000 + 480),

        [Description("704 x 576")]
        Res_704x576 = (704 * 10000 + 576),

        [Description("720 x 480")]
        Res_720x480 = (720 * 10000 + 480),

        [Description("720 x 576")]
        PAL = (720 * 10000 + 576),

        [Description("800 x 480")]
        WVGA = (800 * 10000 + 480),

        [Description("960 x 544")]
        Res_960x544 = (960 * 10000 + 544),

        [Description("960 x 640")]
        Res_960x640 = (960 * 10000 + 640),

        [Description("1024 x 600")]
        Res_1024x600 = (1024 * 10000 + 600),

        [Description("1024 x 768")]
        XGA = (1024 * 10000 + 768),

        [Description("1280 x 720")]
        HD_720p = (1280 * 10000 + 720),

        [Description("1280 x 768")]
        WXGA = (1280 * 10000 + 768),

        [Description("1280 x 800")]
        Res_1280x800 = (1280 * 10000 + 800),

        /// <summary>
        /// XGAPlus is declared after the 1280-wide sizes, but its value (11520864) is smaller.
        /// Enum.GetValues, which orders by value, therefore lists it before HD_720p.
        /// </summary>
        [Description("1152 x 864")]
        XGAPlus = (1152 * 10000 + 864),

        [Description("1440 x 1080")]
        Res_1440x1080 = (1440 * 10000 + 1080),

        [Description("1920 x 1080")]
        HDTV = (1920 * 10000 + 1080),

        [Description("2048 x 1080")]
        Res_2048x1080 = (2048 * 10000 + 1080),

        [Description("2560 x 1080")]
        Res_2560x1080 = (2560 * 10000 + 1080),

        [Description("2560 x 1440")]
        Res_2560x1440 = (2560 * 10000 + 1440),

        [Description("2560 x 1600")]
        Res_2560x1600 = (2560 * 10000 + 1600),

        [Description("3840 x 2160")]
        Res_3840x2160 = (3840 * 10000 + 2160),

        [Description("4096 x 2048")]
        Res_4096x2048 = (4096 * 10000 + 2048),

        [Description("4096 x 2160")]
        Res_4096x2160 = (4096 * 10000 + 2160),

        [Description("4096 x 2304")]
        UltraHDTV = (4096 * 10000 + 2304),

        /// <summary>
        /// Encodes as 76804320, which splits into width 7680 and height 4320.
        /// </summary>
        [Description("7680 x 4320")]
        Res_7680x4320 = (7680 * 10000 + 4320),

        [Description("8192 x 4096")]
        Res_8192x4096 = (8192 * 10000 + 4096),

        [Description("8192 x 4320")]
        Res_8192x4320 = (8192 * 10000 + 4320)
    }

}
