/*
 * Names the device-area screens; None is 0, and DevicesScreen ends the list at 5.
 */
namespace Elnolin.Sdk.Helper.Devices
{
    public enum ContextScreen
    {
        None = 0,
        DeviceSettingScreen,
        PreviewScreen,
        FullScreenPlaybackScreen,
        PlaybackScreen,
        DevicesScreen
    }
}
