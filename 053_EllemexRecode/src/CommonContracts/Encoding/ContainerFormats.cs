
namespace Ellemex.Recode.CommonContracts.Encoding
{
    public enum ContainerFormats
    {
        AVCHD,
        BlueRay,
        MP4,
        MKV,
        Undefined,
        MP3,
        OGG,
        AIFF,
        APE,
        FLAC,
        WMA,
        AAC,
        M4A,
        WAV,
        AVI,
        IsoFile,
        VOB,
        MPG,
        WMV,
        MatroskaClass,
        ASF,
        MPEG2,
        M2TS,
        MP4_AVC,
        MP4_AAC
    }
}
