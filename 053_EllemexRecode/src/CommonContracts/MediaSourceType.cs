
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
        MusicOnlyFile,
        // The same kinds under the names the sources give: a DVD source is a video DVD, a file with
        // video a video file (the playback view offers rotation and the chapter split by them).
        Dvd = DvdVideo,
        MoviePicturesFile = VideoFile
    }
}
