/*
 * Keyframe kinds that mark the start and end of zoom-in and zoom-out.
 */
namespace DorleRex.ViewModels
{
    public enum KeyFrameType
    {
        StartZoomIn,
        EndZoomIn,
        StartZoomOut,
        EndZoomOut
    }
}
