/*
 * Lists disc actions: None is 0, then HandoverTo 1 through Playback 5.
 */
namespace Elnolin.Sdk.Helper.Disc
{
    public enum LevelTwo
    {
        None = 0,
        HandoverTo,
        GetCDInformation,
        EditCDInformation,
        ImportTrack,
        Playback
    }
}
