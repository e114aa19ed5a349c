
namespace Ellemex.Recode.CommonContracts
{
    public enum MediaSourceType
    {
        VideoFile,
        DvdVideo,
        VIDEO,
        MusicCd,
        MusicCdTrack,
        MultipleBitmapFiles,
        BitmapFile,
        AudioFile,
        DvdDisc,
        BDDisc,
        AVCHD,
        MediaFile,
        AVMMediaFile,
        DvdFileStructure,
        MediaSourceDVDVideo,
        MediaSourceVCD,
        MediaSourceVideoCD,
        MediaSourceBDBDVideo,
        MediaSourceFile,
        MediaSourceAudio,
        Dvd,
        MusicOnlyFile,
        MoviePicturesFile
    }
}
