/*
 * Command-line recording target: full screen, or a window.
 */
namespace DorleRex.Helper
{
    public enum CommandLineRecordMode
    {
        FullScreen,
        Window
    }
}
