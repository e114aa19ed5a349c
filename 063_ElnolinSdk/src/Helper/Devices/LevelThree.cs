/*
 * Lists device playback kinds: None is 0, then PlayPhotos 1 through 4.
 */
namespace Elnolin.Sdk.Helper.Devices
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
