/*
 * Zoom actions: step in, step out, or return to the default factor.
 */
namespace NorveBex.ViewModel
{
    public enum ZoomCommandType
    {
        zoomIn,
        zoomOut,
        reset,
    }
}
