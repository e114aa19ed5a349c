using System.ComponentModel;

namespace Ellemex.Recode.CommonContracts.Encoding
{
    public enum AudioEncoding
    {
        Undefined,
        DolbyDigitalAc3Dual,
        Default,
        LPCM,
        AC3,
        Wave,
        None,
        DELite,
        Lpcm,
        Mpeg2,
        AAC,
        ATSC,
        AMR_NB,
        HEAAC,
        HEAACv2,
        WAVE_DPLNC,
        WMA9,
        MP2,
        DTS,
        dts_ES_discrete6,
        Real_Cook,
        FLAC,
        // The caption of MP3 under any of its names.
        [Description("MP3")]
        MP3,
        MPEG4,
        MPEG,

        // The names the Recode program also writes for the same encodings.
        AUDIOENC_MP3 = MP3,
        Mp3 = MP3
    }
}
