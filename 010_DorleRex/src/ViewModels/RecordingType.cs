/*
 * Recording area types numbered explicitly from 0, with undefine as the zero default.
 */
namespace DorleRex.ViewModels
{
    public enum RecordingType
    {
        undefine = 0,
        FullScreen = 1,
        Window = 2,
        FreeForm = 3
    }
}
