/*
 * Export content choice. Both is first, so it is the default value.
 */
namespace DorleRex.Playback
{
    public enum ExportType
    {
        Both,
        VideoOnly,
        AudioOnly
    }
}
