/*
 * Lists disc playback kinds, with the same names and values 0 to 4 as the Devices list.
 */
namespace Elnolin.Sdk.Helper.Disc
{
    public enum LevelThree
    {
        None = 0,
        PlayPhotos,
        PlayVideos,
        PlayMusic,
        PlayVideosInThirdPartyPlayer
    }
}
