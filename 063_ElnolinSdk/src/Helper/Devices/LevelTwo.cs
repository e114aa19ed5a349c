/*
 * Lists device actions; None is 0, and SwitchViews through Playback are 1 to 4.
 */
namespace Elnolin.Sdk.Helper.Devices
{
    public enum LevelTwo
    {
        None = 0,
        SwitchViews,
        Import,
        EjectDevice,
        Playback
    }
}
