/*
 * Names the disc screens: None 0, EditCDInformation 1, PlaybackScreen 2, DiscScreen 3.
 */
namespace Elnolin.Sdk.Helper.Disc
{
    public enum ContextScreen
    {
        None = 0,
        EditCDInformation,
        PlaybackScreen,
        DiscScreen
    }
}
